/*
 * Holds sound choices for scene events, each guarded by a condition on the event's agent or
 * target. WillTrigger asks only whether any choice applies. GetTriggeredEvent picks one applying
 * choice at random and returns its sounds with $...$ macros filled in from the event data and the
 * match. The StringBuilder and index list are reused between calls, so a call must not overlap
 * another on the same instance.
 */
using Branevia.SuperstarSoccer.Balance.Character;
using Branevia.SuperstarSoccer.Match;
using Branevia.SuperstarSoccer.Utilities;
using System.Collections.Generic;
using System.Text;
using UnityEngine;


namespace Branevia.SuperstarSoccer.Sound
{
	[System.Serializable]
	public class SoundTriggerable : EventTriggerable
	{
		[System.Flags]
		public enum EPlayCondition
		{
			None = 0,

			AgentIsCaptain = 1,
			AgentIsMinion = 2,

			TargetIsCaptain = 3,
			TargetIsMinion = 4
		}


		[System.Serializable]
		public class ChoiceList
		{
			public EPlayCondition Condition;
			public List<string> Sounds = new List<string>();
		}


		public EPlayCondition Condition;
		public List<string> Sounds = new List<string>();
		public List<ChoiceList> AdditionalChoices = new List<ChoiceList>();

		// Cache
		private StringBuilder m_cachedBuilder = new StringBuilder(50);
		/// <summary>
		/// Indices of choices whose condition holds in the current call; -1 stands for the main
		/// Sounds list.
		/// </summary>
		private List<int> m_validSounds = new List<int>(6);


		public override bool WillTrigger(Environment.SceneTriggerData p_data)
		{
			bool willTrigger = EvaluateChoice(Condition, p_data);
			// Stops at the first choice that matches, because one match is enough to trigger.
			for (int i = 0; !willTrigger && i < AdditionalChoices.Count; ++i)
				willTrigger |= EvaluateChoice(AdditionalChoices[i].Condition, p_data);

			return willTrigger;
		}


		public override TriggeredEventInfo GetTriggeredEvent(Environment.SceneTriggerData p_data)
		{
			// Example: the main condition holds and AdditionalChoices[1] holds, so the list is
			// [-1, 1]; Random.Range(0, 2) excludes 2 and returns 0 or 1, picking the main Sounds
			// or choice 1 with equal odds.
			m_validSounds.Clear();
			if (EvaluateChoice(Condition, p_data))
				m_validSounds.Add(-1);

			for (int i = 0; i < AdditionalChoices.Count; ++i)
			{
				if (EvaluateChoice(AdditionalChoices[i].Condition, p_data))
					m_validSounds.Add(i);
			}

			// No choice applies, so an event with a null sound list is returned.
			if (m_validSounds.Count == 0)
				return new SoundEventInfo(this, null);

			int randomIndex = Random.Range(0, m_validSounds.Count);
			var selectedList = (m_validSounds[randomIndex] < 0 ? Sounds : AdditionalChoices[m_validSounds[randomIndex]].Sounds);

			// A fresh list is built on each call, so the event's list does not change when the
			// cached builder is reused.
			var playedSounds = new List<string>();
			for (int j = 0; j < selectedList.Count; ++j)
				playedSounds.Add(ReplaceMacros(selectedList[j], p_data));

			return new SoundEventInfo(this, playedSounds);
		}


		private bool EvaluateChoice(EPlayCondition p_condition, Environment.SceneTriggerData p_data)
		{
			// Agent or target conditions fail when that actor is null, so events without an actor
			// match only None.
			return p_condition == EPlayCondition.None

				|| p_condition == EPlayCondition.AgentIsCaptain &&   p_data.Agent != null && p_data.Agent.IsCaptain
				|| p_condition == EPlayCondition.AgentIsMinion &&    p_data.Agent != null && p_data.Agent.IsMinion

				|| p_condition == EPlayCondition.TargetIsCaptain && p_data.Target != null && p_data.Target.IsCaptain
				|| p_condition == EPlayCondition.TargetIsMinion &&  p_data.Target != null && p_data.Target.IsMinion;
		}


		private string ReplaceMacros(string p_text, Environment.SceneTriggerData p_data)
		{
			// Check if anything to replace
			if (!p_text.Contains("$"))
				return p_text;

			m_cachedBuilder.Length = 0;
			m_cachedBuilder.Append(p_text);

			// Scene >> Field land
			if (p_data.FieldSide != FieldSide.Undefined)
			{
				// Presence is checked on the original text while replacements go into the builder,
				// so text inserted by one macro is not tested for later tokens.
				if (p_text.Contains("$FIELDSIDE$")) m_cachedBuilder.Replace("$FIELDSIDE$", MatchEnums.GetFieldSideKey(p_data.FieldSide));
				if (p_text.Contains("$FIELDCAPTAIN$")) m_cachedBuilder.Replace("$FIELDCAPTAIN$", CharacterEnums.GetCaptainKey(MatchController.GetTeamCaptain(p_data.FieldSide)));
			}

			// Scene >> Agent
			if (p_data.Agent != null)
			{
				if (p_text.Contains("$AGENT$")) m_cachedBuilder.Replace("$AGENT$", GetActorKey(p_data.Agent));
				if (p_text.Contains("$AGENTCAPTAIN$")) m_cachedBuilder.Replace("$AGENTCAPTAIN$", GetActorCaptainKey(p_data.Agent));
			}

			// Scene >> Target
			if (p_data.Target != null)
			{
				if (p_text.Contains("$TARGET$")) m_cachedBuilder.Replace("$TARGET$", GetActorKey(p_data.Target));
				if (p_text.Contains("$TARGETCAPTAIN$")) m_cachedBuilder.Replace("$TARGETCAPTAIN$", GetActorCaptainKey(p_data.Target));
			}

			// Match >> Left, Right and Stadium
			if (p_text.Contains("$LEFTCAPTAIN$")) m_cachedBuilder.Replace("$LEFTCAPTAIN$", CharacterEnums.GetCaptainKey(MatchController.LeftSideCaptain));
			if (p_text.Contains("$RIGHTCAPTAIN$")) m_cachedBuilder.Replace("$RIGHTCAPTAIN$", CharacterEnums.GetCaptainKey(MatchController.RightSideCaptain));
			if (p_text.Contains("$STADIUM$")) m_cachedBuilder.Replace("$STADIUM$", MatchEnums.GetStadiumModelKey(MatchController.Stadium));

			return m_cachedBuilder.ToString();
		}


		private string GetActorKey(Actor.CharacterActor p_actor)
		{
			// A captain is named by its model's captain key, and a minion by its own name key.
			return (p_actor.IsCaptain ? CharacterEnums.GetCaptainKey(p_actor.Model) : p_actor.MinionNameKey);
		}


		private string GetActorCaptainKey(Actor.CharacterActor p_actor)
		{
			// The captain key of the actor's team captain, so this works for minions and captains
			// alike.
			return CharacterEnums.GetCaptainKey(p_actor.Captain);
		}
	}
}

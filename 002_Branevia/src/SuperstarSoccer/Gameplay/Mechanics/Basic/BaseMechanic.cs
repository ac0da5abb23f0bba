/*
 * Base for character mechanics. Execute and Finish bracket a run: they subscribe to the actor's
 * animation events for its length and call CustomExecute and CustomFinish. The most recent
 * animation event is stored, so subclasses can poll it once with ReceivedEvent.
 */
using Branevia.SuperstarSoccer.Actor;
using Branevia.SuperstarSoccer.Input;
using Branevia.SuperstarSoccer.Utilities;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Gameplay.Mechanics.Basic
{
	public abstract class BaseMechanic : ActorComponent<CharacterActor>
	{
		public enum AnimationEventSource
		{
			Undefined,
			
			Dribble,
			Tackle,
			Stun,
			Shoot,
			Pass
		}

		public enum AnimationEventTypes
		{
			None = -1,

			ExecuteAction,
			FinishMechanic,

			FinishAction
		}

		// Cached
		protected Coroutine m_executeRoutine;
		/// <summary>
		/// Holds only the latest event; a newer event overwrites one not yet consumed.
		/// </summary>
		protected AnimationEventTypes m_receivedEvent = AnimationEventTypes.None;

		// Properties
		public bool IsRunning { get; private set; }


		#region Executing Methods
		public void Execute(bool p_interruptAllMechanics = false)
		{
			// A second Execute while running is ignored rather than restarting the mechanic.
			if (IsRunning)
			{
				return;
			}

			// Interrupt mechanics
			if (Actor != null)
			{
				if (p_interruptAllMechanics)
				{
					Actor.Mechanics.InterruptAllMechanics ();
				}

				Actor.PlayerAnimation.AnimationEvent.AddListener (HandleAnimationEvent);
			}

			// Cleared so that an event from an earlier run is not read as this run's.
			m_receivedEvent = AnimationEventTypes.None;

			// Set before CustomExecute, so a subclass that finishes immediately inside it still
			// passes Finish's running check.
			IsRunning = true;
			CustomExecute();		
		}

		public void Finish()
		{
			if (!IsRunning)
			{
				return;
			}

			// Subclasses that store their coroutine here have it stopped; others stop their own.
			if(m_executeRoutine != null)
			{
				StopCoroutine(m_executeRoutine);
				m_executeRoutine = null;
			}

			if (Actor != null)
			{
				Actor.PlayerAnimation.AnimationEvent.RemoveListener (HandleAnimationEvent);
			}
			
			CustomFinish();
			// Cleared after CustomFinish, so IsRunning is still true while CustomFinish runs.
			IsRunning = false;
		}

		public void HandleAnimationEvent(AnimationEventTypes p_eventType, CharacterAction p_eventSource)
		{
			m_receivedEvent = p_eventType;
			CustomHandleAnimationEvent (p_eventType, p_eventSource);
		}

		protected virtual void CustomHandleAnimationEvent (AnimationEventTypes p_eventType, CharacterAction p_eventSource)
		{
			
		}
		#endregion

		protected bool ReceivedEvent(AnimationEventTypes p_event)
		{
			if (m_receivedEvent == p_event)
			{
				// The match is consumed, so each event reports true only once.
				m_receivedEvent = AnimationEventTypes.None;

				return true;
			}
			else
			{
				return false;
			}
		}

		public static float GetAnimationEventTime(AnimationClip p_clip, string p_eventName)
		{
			foreach(var animEvent in p_clip.events)
			{
				if(animEvent.functionName == p_eventName)
				{
					return animEvent.time;
				}
			}

			// Also returns 0 when no event matches, which looks the same as an event at time 0.
			return 0f;
		}

		#region Execute Routine Methods
		protected abstract void CustomExecute();
		protected abstract void CustomFinish();
		#endregion
	}
}

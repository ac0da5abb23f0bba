/*
 * Keeps tackles in step across clients. A local tackle start gets an id, is recorded in
 * m_tackleData and is broadcast with the ball owner's id and position. Remote clients replay it,
 * adjusting its speed and direction to where the target stands locally. Hit and miss events then
 * settle each tackle, and entries still waiting for confirmation can be rolled back: either when a
 * miss arrives, or when a per-frame prediction judges that the target could not have reached the
 * tackle line in time. m_lastTackleId maps each attacker to its latest tackle id, so later lookups
 * by character find the right entry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Branevia.SuperstarSoccer.Actor;
using Branevia.SuperstarSoccer.Gameplay;
using Branevia.SuperstarSoccer.Input;
using Branevia.SuperstarSoccer.Network.Events;
using Branevia.SuperstarSoccer.Network.Util;
using static Branevia.SuperstarSoccer.Signals.Gameplay;
using static Branevia.SuperstarSoccer.Signals.Input;
using Branevia.SuperstarSoccer.Utilities;
using Branevia.Utilities;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Network.Handlers.Gameplay {
	internal class TackleHandler : BaseEventHandler {
		/// <summary>
		/// Per-tackle state shared by the send, receive and coroutine paths, keyed by mechanic id.
		/// The two Waiting flags track whether a confirmation from the other side is still pending.
		/// </summary>
		private class TackleDataEntry {
			public int Id;

			public int Timestamp;

			public Vector3 StartPosition;

			public Vector3 Direction;

			public bool WaitingForAttackedTackleConfirmation;

			public CharacterActor Attacker;

			public CharacterActor Victim;

			public float Duration;

			public bool WaitingForSufferedTackleConfirmation;
		}

		/// <summary>
		/// Set in Awake so that the static ShouldRollbackTackle and Log can reach instance state;
		/// they depend on Awake having run first.
		/// </summary>
		private static TackleHandler m_instance;

		/// <summary>
		/// As an sbyte this counter wraps from 127 to -128, so ids repeat after 256 tackles from
		/// one client.
		/// </summary>
		private sbyte m_nextTackleId;

		private int m_activeTacklesCount;

		[Header("Rollback parameters")]
		public float RollbackPredictionThreshold = 0.45f;

		[Header("Coordinate transformation parameters")]
		public float MinSpeedFactor = 0.85f;

		public float MaxSpeedFactor = 1.2f;

		public float MaxAngleChangeDegrees = 90f;

		private Dictionary<int, TackleDataEntry> m_tackleData = new Dictionary<int, TackleDataEntry>();

		private Dictionary<CharacterActor, int> m_lastTackleId = new Dictionary<CharacterActor, int>();

		private void Awake() {
			m_instance = this;
		}

		private static void Log(string p_format, params object[] p_args) {
			if (DebugMessenger.CheckDebugActivation<TackleHandler>(m_instance)) {
				DebugMessenger.LogFormat<TackleHandler>("[TackleHandler on frame " + Time.frameCount + ", time: " + Time.time + "] " + p_format, m_instance, p_args);
			}
		}

		private void OnEnable() {
			OnTackleBegin.AddListener(new Action<CharacterActor, Vector3>(HandleTackleBegin));
		}

		private void OnDisable() {
			OnTackleBegin.RemoveListener(new Action<CharacterActor, Vector3>(HandleTackleBegin));
		}

		/// <summary>
		/// The counter is shifted past bit 20 and XORed with the client id, so ids from different
		/// clients stay distinct as long as client ids fit in the low 20 bits. For example, client
		/// 3 with counter 2 gives 3 ^ 2097152 = 2097155. A negative counter sign-extends and gives
		/// a negative id.
		/// </summary>
		private int GetNewMechanicId() {
			sbyte tackleId = m_nextTackleId;
			m_nextTackleId = (sbyte)(m_nextTackleId + 1);
			return NetworkManager.LocalClientId ^ (tackleId << 20);
		}

		private void ClearMechanicId(int p_id) {
			if (m_tackleData.ContainsKey(p_id)) {
				m_tackleData.Remove(p_id);
			}
		}

		private static float GetTimeToTackleLine(Vector3 p_position, float p_speed, TackleDataEntry p_tackle) {
			Vector3 startPosition = p_tackle.StartPosition;
			Vector3 direction = p_tackle.Direction.normalized;
			return GetTimeToTackleLine(p_position, p_speed, startPosition, direction);
		}

		/// <summary>
		/// Returns the perpendicular distance from the position to the infinite line through the
		/// start point along the direction, divided by speed. For example, position (3,0,4), start
		/// (0,0,0) and direction (0,0,1) give a distance of 3, so a speed of 6 gives 0.5 s.
		/// </summary>
		private static float GetTimeToTackleLine(Vector3 p_position, float p_speed, Vector3 p_startPoint, Vector3 p_direction) {
			Vector3 alongLine = Vector3.Project(p_position - p_startPoint, p_direction);
			float distanceToLine = Vector3.Distance(p_position, p_startPoint + alongLine);
			return distanceToLine / p_speed;
		}

		/// <summary>
		/// Waits out the tackle as its victim. If the tackle was not confirmed meanwhile, a miss is
		/// reported, and the entry is cleared once the full duration has elapsed.
		/// </summary>
		private IEnumerator WaitForTackleSuccessRoutine(int p_id) {
			TackleDataEntry tackle = m_tackleData[p_id];
			tackle.WaitingForSufferedTackleConfirmation = true;
			float remainingTime = tackle.Duration;
			while (remainingTime > 0f) {
				CharacterActor targetCharacter = tackle.Victim;
				if (targetCharacter != null && targetCharacter.IsLocal) {
					Vector3 characterPosition = targetCharacter.transform.position;
					float characterSpeed = targetCharacter.CharacterMovement.MaxSpeed;
					float timeToTackleLine = GetTimeToTackleLine(characterPosition, characterSpeed, tackle);
					// Stops waiting early once a local victim could not reach the line even with
					// 20% to spare. For example, a time to the line of 0.7 s scaled by 0.8 gives
					// 0.56 s, which exceeds 0.5 s remaining, so the loop ends.
					if (timeToTackleLine * 0.8f > remainingTime) {
						break;
					}
				}
				remainingTime -= Time.deltaTime;
				yield return null;
			}
			if (tackle.WaitingForSufferedTackleConfirmation) {
				SendTackleDidntHitCharacterEvent(p_id);
			}
			// After an early break the routine still sleeps the leftover time, so the entry
			// outlives the tackle and late events can still find it.
			if (remainingTime > 0f) {
				yield return new WaitForSeconds(remainingTime);
			}
			ClearMechanicId(p_id);
		}

		public static bool ShouldRollbackTackle(CharacterActor p_attacker, CharacterActor p_target) {
			int tackleId;
			if (!m_instance.m_lastTackleId.TryGetValue(p_attacker, out tackleId)) {
				return false;
			}
			TackleDataEntry tackleDataEntry;
			if (!m_instance.m_tackleData.TryGetValue(tackleId, out tackleDataEntry)) {
				return false;
			}
			// Timestamps are in milliseconds, as the 0.001 factor shows. A tackle stamped at 10000
			// with a duration of 0.6, checked at 10200, has 0.4 s left.
			float remainingDuration = 0.001f * (tackleDataEntry.Timestamp - NetworkManager.MatchTimestamp) + tackleDataEntry.Duration;
			return ShouldRollbackTackle(remainingDuration, p_target, tackleDataEntry.StartPosition, tackleDataEntry.Direction);
		}

		private static bool ShouldRollbackTackle(float p_remainingDuration, TackleDataEntry tackle) {
			return ShouldRollbackTackle(p_remainingDuration, tackle.Victim, tackle.StartPosition, tackle.Direction);
		}

		/// <summary>
		/// Compares the target's time to reach the tackle line, now and at the tackle's end,
		/// against the remaining duration. Each ratio is clamped to 0..1 and weighted 0.7 for now
		/// and 0.3 for the end. For example, with 0.4 s left and times of 0.2 and 0.1, the score is
		/// 0.5·0.7 + 0.25·0.3 = 0.425, which is below the 0.45 threshold, so there is no rollback.
		/// </summary>
		public static bool ShouldRollbackTackle(float p_remainingDuration, CharacterActor p_target, Vector3 p_startPosition, Vector3 p_direction) {
			int nowTimestamp = NetworkManager.MatchTimestamp;
			PlayerState stateNow = p_target.NetworkCharacter.GetStateAtTimestamp(nowTimestamp, 999999);
			float characterSpeed = p_target.CharacterMovement.MaxSpeed;
			float timeToLineNow = GetTimeToTackleLine(stateNow.Position, characterSpeed, p_startPosition, p_direction);
			float timeToLineRatioNow = Mathf.Clamp01(timeToLineNow / p_remainingDuration);
			int endTimestamp = NetworkManager.MatchTimestamp + Mathf.RoundToInt(1000f * p_remainingDuration);
			PlayerState stateAtEnd = p_target.NetworkCharacter.GetStateAtTimestamp(endTimestamp, 999999);
			float timeToLineAtEnd = GetTimeToTackleLine(stateAtEnd.Position, characterSpeed, p_startPosition, p_direction);
			float timeToLineRatioAtEnd = Mathf.Clamp01(timeToLineAtEnd / p_remainingDuration);
			float nowWeight = 0.7f;
			float endWeight = 0.3f;
			float rollbackScore = timeToLineRatioNow * nowWeight + timeToLineRatioAtEnd * endWeight;
			if (rollbackScore > m_instance.RollbackPredictionThreshold) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// Runs on the attacker's side after a ball-involved hit on a remote victim. It re-checks
		/// the prediction every frame until the tackle ends or a hit or miss event clears the
		/// waiting flag, and it rolls back at most once.
		/// </summary>
		private IEnumerator RollbackPredictionRoutine(int p_id) {
			TackleDataEntry tackle = m_tackleData[p_id];
			// Skips one frame before reading the timestamps.
			yield return null;
			float elapsedTime = 0f;
			float initialTimestampDeltaTime = 0.001f * (tackle.Timestamp - NetworkManager.MatchTimestamp);
			float remainingActiveTime = initialTimestampDeltaTime + tackle.Duration;
			while (remainingActiveTime > 0f && tackle.WaitingForAttackedTackleConfirmation) {
				if (ShouldRollbackTackle(remainingActiveTime, tackle)) {
					RollbackTackle(tackle);
					break;
				}
				elapsedTime += Time.deltaTime;
				remainingActiveTime -= Time.deltaTime;
				yield return null;
			}
		}

		/// <summary>
		/// Only tackles by local characters during a match are recorded and broadcast; remote
		/// tackles arrive through HandleTackleEvent instead.
		/// </summary>
		private void HandleTackleBegin(CharacterActor p_character, Vector3 p_direction) {
			if (!(NetworkManager.IsInGame && p_character.IsLocal)) {
				return;
			}
			int newMechanicId = GetNewMechanicId();
			m_tackleData[newMechanicId] = new TackleDataEntry();
			m_tackleData[newMechanicId].Id = newMechanicId;
			// Recorded before sending so that lookups by attacker already resolve to this new id.
			m_lastTackleId[p_character] = newMechanicId;
			SendTackleEvent(newMechanicId, p_character.NetworkCharacter, p_direction);
			m_tackleData[newMechanicId].Attacker = p_character;
			m_tackleData[newMechanicId].Timestamp = NetworkManager.MatchTimestamp;
			m_tackleData[newMechanicId].StartPosition = p_character.transform.position;
			m_tackleData[newMechanicId].Direction = p_direction;
			m_tackleData[newMechanicId].Duration = p_character.Mechanics.GetTackleDuration();
		}

		private void HandleTackleKnockdown(CharacterActor p_attacker, CharacterActor p_victim) {
			if (!NetworkManager.IsInGame) {
				return;
			}
			int tackleId;
			if (!m_lastTackleId.TryGetValue(p_attacker, out tackleId)) {
				return;
			}
			TackleDataEntry tackleDataEntry = m_tackleData[tackleId];
			bool ballInvolved = p_attacker.HasBall || p_victim.HasBall;
			// The victim's client has the final say: it reports the hit. When the ball changed
			// hands, that settles the tackle locally, so the entry is dropped at once.
			if (p_victim.IsLocal) {
				SendTackleHitCharacterEvent(tackleId, p_attacker.NetworkCharacter, p_victim.NetworkCharacter, ballInvolved);
				if (ballInvolved) {
					tackleDataEntry.WaitingForSufferedTackleConfirmation = false;
					ClearMechanicId(tackleId);
				}
			} else if (ballInvolved) {
				tackleDataEntry.WaitingForAttackedTackleConfirmation = true;
				tackleDataEntry.Victim = p_victim;
				StartCoroutine(RollbackPredictionRoutine(tackleId));
			}
		}

		private void SendTackleEvent(int p_id, NetworkCharacter p_character, Vector3 p_direction) {
			BallOwner owner = Ball.Instance.Owner;
			TackleEvent tackleEvent = EventPool<TackleEvent>.Get();
			tackleEvent.MechanicId = p_id;
			tackleEvent.CharacterId = p_character.CharacterId.Value;
			tackleEvent.TackleDirection = new PackedVector3(p_direction);
			tackleEvent.Timestamp = NetworkManager.MatchTimestamp;
			tackleEvent.StartPosition = new PackedVector3(p_character.transform.position);
			// With nobody holding the ball, id -1 and a point 1000 units straight down are sent in
			// place of a target.
			tackleEvent.TargetCharacterId = ((!(owner != null)) ? ((sbyte)(-1)) : owner.Actor.NetworkCharacter.CharacterId.Value);
			tackleEvent.TargetPosition = new PackedVector3((!(owner != null)) ? (1000f * Vector3.down) : owner.transform.position);
			NetworkManager.SendEvent<TackleEvent>(EventCodes.Tackle, tackleEvent, false);
		}

		private void SendTackleHitCharacterEvent(int p_id, NetworkCharacter p_attacker, NetworkCharacter p_victim, bool p_ballWasStolen) {
			TackleHitCharacterEvent tackleHitCharacterEvent = EventPool<TackleHitCharacterEvent>.Get();
			tackleHitCharacterEvent.MechanicId = p_id;
			tackleHitCharacterEvent.AttackerCharacterId = p_attacker.CharacterId.Value;
			tackleHitCharacterEvent.VictimCharacterId = p_victim.CharacterId.Value;
			tackleHitCharacterEvent.BallWasStolen = p_ballWasStolen;
			NetworkManager.SendEvent<TackleHitCharacterEvent>(EventCodes.TackleHitCharacter, tackleHitCharacterEvent, false);
		}

		private void SendTackleDidntHitCharacterEvent(int p_id) {
			TackleDidntHitCharacterEvent tackleDidntHitCharacterEvent = EventPool<TackleDidntHitCharacterEvent>.Get();
			tackleDidntHitCharacterEvent.MechanicId = p_id;
			NetworkManager.SendEvent<TackleDidntHitCharacterEvent>(EventCodes.TackleDidntHitCharacter, tackleDidntHitCharacterEvent, false);
		}

		public override void HandleEvent(byte p_eventCode, byte[] p_rawData, int p_senderID, NetworkManager p_manager) {
			// Events from this client are ignored because the tackle was already handled locally
			// when it was sent.
			if (p_senderID != NetworkManager.LocalClientId) {
				switch (p_eventCode) {
					case EventCodes.Tackle:
						HandleTackleEvent(GetEventData<TackleEvent>(p_rawData));
						break;
					case EventCodes.TackleHitCharacter:
						HandleTackleHitCharacterEvent(GetEventData<TackleHitCharacterEvent>(p_rawData));
						break;
					case EventCodes.TackleDidntHitCharacter:
						HandleTackleDidntHitCharacterEvent(GetEventData<TackleDidntHitCharacterEvent>(p_rawData));
						break;
				}
			}
		}

		/// <summary>
		/// Vector3.Angle is unsigned, so the sign is taken from the y component of the cross
		/// product. From (0,0,1) to (1,0,0) the cross product is (0,1,0), giving +90. Mathf.Sign
		/// treats 0 as positive.
		/// </summary>
		private float OrientedAngle(Vector3 p_from, Vector3 p_to) {
			float angle = Vector3.Angle(p_from, p_to);
			angle *= Mathf.Sign(Vector3.Cross(p_from, p_to).y);
			return angle;
		}

		private void HandleTackleEvent(TackleEvent p_data) {
			NetworkCharacter attacker = NetworkCharacterList.GetCharacter(p_data.CharacterId);
			if (attacker != null) {
				Vector3 direction = p_data.TackleDirection.AsUnityVector3;
				float speedFactor = 1f;
				NetworkCharacter target = NetworkCharacterList.GetCharacter(p_data.TargetCharacterId);
				Vector3 startPosition = p_data.StartPosition.AsUnityVector3;
				Vector3 targetPosition = p_data.TargetPosition.AsUnityVector3;
				if (target != null) {
					// The attacker-to-target offset as the sender saw it is compared with the
					// offset seen locally now.
					Vector3 sentOffset = targetPosition - startPosition;
					Vector3 currentOffset = target.transform.position - attacker.transform.position;
					// The tackle speed scales with how much farther or nearer the target is
					// locally, clamped to [MinSpeedFactor, MaxSpeedFactor]. For example, a sent
					// distance of 5 against a local distance of 6 gives 1.2, while a local
					// distance of 3 gives 0.6, which is raised to 0.85.
					speedFactor = Mathf.Clamp(currentOffset.magnitude / sentOffset.magnitude, MinSpeedFactor, MaxSpeedFactor);
					float sentAngle = OrientedAngle(sentOffset, direction);
					float currentAngle = OrientedAngle(currentOffset, direction);
					// The direction is turned about the vertical axis by the change in the
					// target's signed angle relative to it, clamped to ±MaxAngleChangeDegrees.
					float angle = Mathf.Clamp(sentAngle - currentAngle, 0f - MaxAngleChangeDegrees, MaxAngleChangeDegrees);
					direction = Quaternion.AngleAxis(angle, Vector3.up) * direction;
				}
				TackleDataEntry tackleDataEntry = new TackleDataEntry();
				tackleDataEntry.Id = p_data.MechanicId;
				tackleDataEntry.Timestamp = p_data.Timestamp;
				// The start position is the attacker's local position, not the one that was sent,
				// so line checks on this client use the replayed tackle's own origin.
				tackleDataEntry.StartPosition = attacker.transform.position;
				tackleDataEntry.Direction = direction;
				m_tackleData[p_data.MechanicId] = tackleDataEntry;
				m_lastTackleId[attacker.Actor] = p_data.MechanicId;
				attacker.LastMechanicTimestamp = p_data.Timestamp;
				// Running mechanics are interrupted before the replayed tackle starts.
				attacker.Actor.Mechanics.InterruptAllMechanics();
				attacker.Actor.Mechanics.Tackle(direction, speedFactor);
				tackleDataEntry.Duration = attacker.Actor.Mechanics.GetTackleDuration();
			}
			// These debug helpers run for every received tackle, even when the attacker id did not
			// resolve. The auto pass fires only if a local character holds the ball once the delay
			// ends.
			if (NetworkManager.DebugOptions.AutoDribble) {
				CoroutineTools.InvokeLater(NetworkManager.DebugOptions.AutoDribbleDelay, delegate {
					OnDribbleInput.Dispatch(0);
				});
			}
			if (NetworkManager.DebugOptions.AutoPass) {
				CoroutineTools.InvokeLater(NetworkManager.DebugOptions.AutoPassDelay, delegate {
					BallOwner owner = Ball.Instance.Owner;
					if (owner != null && owner.Actor.IsLocal) {
						OnPassInputBegin.Dispatch(0, owner.Actor);
						OnPassInputEnd.Dispatch(0, owner.Actor);
					}
				});
			}
		}

		private void HandleTackleHitCharacterEvent(TackleHitCharacterEvent p_data) {
			if (NetworkManager.IsInGame) {
				TackleDataEntry tackleDataEntry;
				if (!m_tackleData.TryGetValue(p_data.MechanicId, out tackleDataEntry)) {
					return;
				}
				// A hit without a stolen ball leaves the entry in place. Clearing the flag also
				// ends RollbackPredictionRoutine's loop.
				if (p_data.BallWasStolen) {
					tackleDataEntry.WaitingForAttackedTackleConfirmation = false;
					ClearMechanicId(p_data.MechanicId);
				}
			}
		}

		/// <summary>
		/// Undoes a predicted hit: a stunned victim is hard-interrupted, and the attacker's action
		/// is reset only while its confirmation is still pending.
		/// </summary>
		private void RollbackTackle(TackleDataEntry p_tackle) {
			if (p_tackle.Victim.IsStunned) {
				p_tackle.Victim.Mechanics.InterruptAllMechanics(CharacterMechanics.MechanicInterruptMode.Hard);
			}
			if (p_tackle.WaitingForAttackedTackleConfirmation) {
				p_tackle.Attacker.CurrentAction = CharacterAction.None;
			}
		}

		private void HandleTackleDidntHitCharacterEvent(TackleDidntHitCharacterEvent p_data) {
			TackleDataEntry tackleDataEntry;
			if (!m_tackleData.TryGetValue(p_data.MechanicId, out tackleDataEntry)) {
				return;
			}
			// The rollback must run before the flag is cleared below, because RollbackTackle
			// checks that same flag before resetting the attacker.
			if (tackleDataEntry.WaitingForAttackedTackleConfirmation) {
				RollbackTackle(tackleDataEntry);
			}
			tackleDataEntry.WaitingForAttackedTackleConfirmation = false;
			ClearMechanicId(p_data.MechanicId);
		}
	}
}

/*
 * Turns match, gameplay, camera and ball-collision signals into named scene triggers. Each trigger
 * is broadcast through OnSceneTrigger together with a SceneTriggerData that carries a field side,
 * an acting character and a target character. Handlers are subscribed in OnEnable and removed in
 * OnDisable. Several handlers read MatchController, FieryBallSystem, DangerZoneController or
 * Ball.Instance to decide which trigger variant fires, and some compare values against the public
 * speed thresholds. The only state kept between calls is the goal-streak counter; Update lets a
 * trigger be fired from the inspector for testing.
 */
using System;
using Branevia.SuperstarSoccer.Actor;
using Branevia.SuperstarSoccer.Balance;
using UnityEngine;
using Branevia.SuperstarSoccer.Balance.Mechanics;
using Branevia.SuperstarSoccer.Gameplay;
using Branevia.SuperstarSoccer.Gameplay.DangerZone;
using Branevia.SuperstarSoccer.Gameplay.FieryBall;
using Branevia.SuperstarSoccer.Gameplay.PowerUps;
using Branevia.SuperstarSoccer.Input;
using Branevia.SuperstarSoccer.Match;
using static Branevia.SuperstarSoccer.Signals.Environment;
using static Branevia.SuperstarSoccer.Signals.Gameplay;
using static Branevia.SuperstarSoccer.Signals.Match;
using Branevia.SuperstarSoccer.Utilities;

namespace Branevia.SuperstarSoccer.Environment
{
	public class SceneTriggerDispatcher : MonoBehaviour
	{
		/// <summary>
		/// Set in Awake, so the last instance to wake is the one stored; Dispatch only reads it to
		/// pass to the debug log.
		/// </summary>
		static SceneTriggerDispatcher m_instance;

		/// <summary>
		/// Side that scored most recently, paired with the count below; both are read and written
		/// only by HandleGoalScored.
		/// </summary>
		FieldSide m_lastGoalSide;
		/// <summary>
		/// Number of consecutive goals by m_lastGoalSide since the last side change or the last
		/// streak trigger.
		/// </summary>
		int m_lastGoalCount;

		/// <summary>
		/// Inspector-driven test fields consumed by Update: set DoTest to fire TestTrigger once
		/// with TestFieldSide.
		/// </summary>
		[Header("TESTING STUFF")]
		public SceneTrigger TestTrigger;
		public FieldSide TestFieldSide;
		public bool DoTest;

		/// <summary>
		/// The counter resets after firing, so with the default of 3 a run of six goals by one side
		/// fires GoalStreak twice, after the third and the sixth.
		/// </summary>
		public int CountForGoalStreak = 3; //trigger GoalStreak whenever a team scores this number in a row.  

		/// <summary>
		/// Compared with the shot velocity's length in HandleShoot, using squared values on both
		/// sides.
		/// </summary>
		public float BallSpeedForStrongShoot = 25f;
		/// <summary>
		/// This and the two thresholds below are compared with the force passed by the collision
		/// signals, using a strict greater-than.
		/// </summary>
		public float BallSpeedForHitWall = 10f;
		public float BallSpeedForHitCharacter = 15f;
		public float BallSpeedForGKStrongRebound = 10f;


		#region UNITY CALLS

		void Awake()
		{
			m_instance = this;
		}

		void OnEnable()
		{
			// Every AddListener here has a matching RemoveListener in OnDisable; keep the two
			// lists paired so a disabled dispatcher stops receiving signals and re-enabling does
			// not register a handler twice.
			Signals.Match.OnMatchResumed.AddListener(HandleMatchTimerResumed);
			Signals.Match.OnMatchPaused.AddListener(HandleMatchTimerPaused);
			// Both this handler and the next one listen to the same countdown signal. At 0-0 the
			// restart handler returns early, so the pre-match countdown yields only
			// CountdownStart.
			Signals.Match.OnMatchCountdownStart.AddListener(HandleMatchRestartAfterGoal);
			Signals.Match.OnMatchCountdownStart.AddListener(HandleMatchCountdownStart);
			Signals.Match.OnGoalScored.AddListener(HandleGoalScored);
			Signals.Match.OnMatchStart.AddListener(HandleMatchStarted);
			Signals.Match.OnMatchEnded.AddListener(HandleMatchEnded);
			Signals.Match.OnMatchOvertimeStart.AddListener(HandleMatchOvertime);
			Signals.Match.OnMatchExtendedOvertime.AddListener(HandleMatchExtendedOvertime);
			Signals.Match.OnMatchEndScreenShowResults.AddListener(HandleMatchEndScreenResults);

			Signals.Match.OnMatchEndCutsceneStart.AddListener(HandleMatchEndCutsceneStart);
			Signals.Match.OnCaptainsRunToCenter.AddListener(HandleCaptainsRunToCenter);

			//Ball
			Signals.Gameplay.OnShootBall.AddListener(HandleShoot);
			Signals.Gameplay.OnPerfectShotStatus.AddListener(HandlePerfectShotStatus);
			Signals.Gameplay.OnTackleSuccess.AddListener(HandleTackleSuccess);
			Signals.Gameplay.OnDribbleSuccess.AddListener(HandleDribbleSuccess);
			Signals.Gameplay.OnTackleKnockdown.AddListener(HandleTackleKnockdown);
			Signals.Gameplay.OnDribbleKnockdown.AddListener(HandleDribbleKnockdown);
			Signals.Gameplay.OnFieryLevelIncrease.AddListener(HandleFieryLevelIncrease);
			Signals.Gameplay.OnFieryLevelDecrease.AddListener(HandleFieryLevelDecrease);
			Signals.Gameplay.OnPassActionBegin.AddListener(HandlePassStarted);
			Signals.Gameplay.OnPassSuccess.AddListener(HandlePassSuccess);
			Signals.Gameplay.OnDangerZoneEntered.AddListener(HandleDangerZoneEntered);
			Signals.Gameplay.OnTackleBegin.AddListener(HandleTackleStarted);
			Signals.Gameplay.OnTackleNearMiss.AddListener(HandleTackleNearMiss);
			Signals.Gameplay.OnDribbleBegin.AddListener(HandleDribbleStarted);

			Signals.Gameplay.OnSpecialMoveIntro.AddListener(HandleSpecialMoveIntro);
			Signals.Gameplay.OnSpecialMoveActivate.AddListener(HandleSpecialStarted);
			Signals.Gameplay.OnSpecialMoveDeactivate.AddListener(HandleSpecialEnded);
			Signals.Gameplay.OnSpecialMoveReady.AddListener(HandleSpecialMoveReady);
			Signals.Gameplay.OnSpecialMoveReminder.AddListener(HandleSpecialMoveReminder);
			Signals.Gameplay.OnStartCharging.AddListener(HandleStartCharging);
			Signals.Gameplay.OnStopCharging.AddListener(HandleStopCharging);
			Signals.Gameplay.OnStun.AddListener(HandleSpecialHit);

			Signals.Gameplay.OnPowerUpSpawn.AddListener(HandlePowerUpSpawned);

			// Camera stuff
			Signals.Environment.OnGameplayCameraActivate.AddListener(HandleGameplayCameraActivate);
			Signals.Environment.OnGameplayCameraDeactivate.AddListener(HandleGameplayCameraDeactivate);

			Signals.Environment.OnBallHitWall.AddListener(HandleBallHitWall);
			Signals.Environment.OnBallHitCharacter.AddListener(HandleBallHitCharacter);
			Signals.Environment.OnBallHitGoalPost.AddListener(HandleBallHitGoalPost);
		}

		void OnDisable()
		{
			Signals.Match.OnMatchResumed.RemoveListener(HandleMatchTimerResumed);
			Signals.Match.OnMatchPaused.RemoveListener(HandleMatchTimerPaused);
			Signals.Match.OnMatchCountdownStart.RemoveListener(HandleMatchRestartAfterGoal);
			Signals.Match.OnMatchCountdownStart.RemoveListener(HandleMatchCountdownStart);
			Signals.Match.OnGoalScored.RemoveListener(HandleGoalScored);
			Signals.Match.OnMatchStart.RemoveListener(HandleMatchStarted);
			Signals.Match.OnMatchEnded.RemoveListener(HandleMatchEnded);
			Signals.Match.OnMatchOvertimeStart.RemoveListener(HandleMatchOvertime);
			Signals.Match.OnMatchExtendedOvertime.RemoveListener(HandleMatchExtendedOvertime);
			Signals.Match.OnMatchEndScreenShowResults.RemoveListener(HandleMatchEndScreenResults);
			Signals.Match.OnMatchEndCutsceneStart.RemoveListener(HandleMatchEndCutsceneStart);

			Signals.Match.OnCaptainsRunToCenter.RemoveListener(HandleCaptainsRunToCenter);

			Signals.Gameplay.OnShootBall.RemoveListener(HandleShoot);
			Signals.Gameplay.OnPerfectShotStatus.RemoveListener(HandlePerfectShotStatus);
			Signals.Gameplay.OnTackleSuccess.RemoveListener(HandleTackleSuccess);
			Signals.Gameplay.OnDribbleSuccess.RemoveListener(HandleDribbleSuccess);
			Signals.Gameplay.OnTackleKnockdown.RemoveListener(HandleTackleKnockdown);
			Signals.Gameplay.OnDribbleKnockdown.RemoveListener(HandleDribbleKnockdown);
			Signals.Gameplay.OnFieryLevelIncrease.RemoveListener(HandleFieryLevelIncrease);
			Signals.Gameplay.OnFieryLevelDecrease.RemoveListener(HandleFieryLevelDecrease);
			Signals.Gameplay.OnPassActionBegin.RemoveListener(HandlePassStarted);
			Signals.Gameplay.OnPassSuccess.RemoveListener(HandlePassSuccess);
			Signals.Gameplay.OnDangerZoneEntered.RemoveListener(HandleDangerZoneEntered);
			Signals.Gameplay.OnTackleBegin.RemoveListener(HandleTackleStarted);
			Signals.Gameplay.OnTackleNearMiss.RemoveListener(HandleTackleNearMiss);
			Signals.Gameplay.OnDribbleBegin.RemoveListener(HandleDribbleStarted);

			Signals.Gameplay.OnSpecialMoveIntro.RemoveListener(HandleSpecialMoveIntro);
			Signals.Gameplay.OnSpecialMoveActivate.RemoveListener(HandleSpecialStarted);
			Signals.Gameplay.OnSpecialMoveDeactivate.RemoveListener(HandleSpecialEnded);
			Signals.Gameplay.OnSpecialMoveReady.RemoveListener(HandleSpecialMoveReady);
			Signals.Gameplay.OnSpecialMoveReminder.RemoveListener(HandleSpecialMoveReminder);
			Signals.Gameplay.OnStartCharging.RemoveListener(HandleStartCharging);
			Signals.Gameplay.OnStopCharging.RemoveListener(HandleStopCharging);
			Signals.Gameplay.OnStun.RemoveListener(HandleSpecialHit);

			Signals.Gameplay.OnPowerUpSpawn.RemoveListener(HandlePowerUpSpawned);

			// Camera stuff
			Signals.Environment.OnGameplayCameraActivate.RemoveListener(HandleGameplayCameraActivate);
			Signals.Environment.OnGameplayCameraDeactivate.RemoveListener(HandleGameplayCameraDeactivate);

			Signals.Environment.OnBallHitWall.RemoveListener(HandleBallHitWall);
			Signals.Environment.OnBallHitCharacter.RemoveListener(HandleBallHitCharacter);
			Signals.Environment.OnBallHitGoalPost.RemoveListener(HandleBallHitGoalPost);
		}

		#endregion


		#region PUBLIC API

		/// <summary>
		/// Static, so any code can fire a trigger without holding the component. With the defaults
		/// the side is Undefined and both actors are null, so listeners must allow for missing
		/// characters.
		/// </summary>
		public static void Dispatch(SceneTrigger p_trigger,
			FieldSide p_fieldSide = FieldSide.Undefined,
			CharacterActor p_agent = null,
			CharacterActor p_target = null)
		{
			// A fresh data object is built for every call, so listeners never see values left over
			// from an earlier trigger.
			var data = new SceneTriggerData
			{
				FieldSide = p_fieldSide,
				Agent = p_agent,
				Target = p_target
			};
			OnSceneTrigger.Dispatch(p_trigger, data);
			DebugMessenger.LogFormat<SceneTriggerDispatcher>("Dispatched {0} {1}", m_instance, p_trigger, p_fieldSide);
		}

		#endregion

		#region SIGNAL HANDLERS

		void HandleMatchTimerResumed()
		{
			// When the timer is active, i.e. regular play or overtime
			Dispatch(SceneTrigger.MatchTimerResumed);
		}

		void HandleMatchTimerPaused()
		{
			// Paused as was any non-regular-play time
			Dispatch(SceneTrigger.MatchTimerPaused);
		}

		void HandleMatchCountdownStart() // From intro or after a goal
		{
			Dispatch(SceneTrigger.CountdownStart);
		}

		void HandleMatchRestartAfterGoal()
		{
			// At 0-0 no goal has been scored yet, so this countdown is the opening one and no
			// restart trigger is sent.
			if (MatchController.LeftTeamScore == 0 && MatchController.RightTeamScore == 0)
			{
				return;
			}

			var lastScoringTeam = MatchController.LastGoalScorer;
			var lastScoredTeamCharacters = MatchController.GetTeamCharacters(lastScoringTeam);
			var lastDefendingTeamCharacters = MatchController.GetTeamCharacters(lastScoringTeam.GetOppositeTeam());
			// The field side is the scoring team's. The agent is the scorer's captain and the
			// target is the conceding team's captain.
			Dispatch(SceneTrigger.MatchRestartAfterGoal, lastScoringTeam, lastScoredTeamCharacters.Captain, lastDefendingTeamCharacters.Captain);
		}

		void HandleMatchEndScreenResults(FieldSide p_side)
		{
			// Victory requires the winning side p_side to be under local-player control. If the
			// winner is an AI side, including a match where both sides are AI, the result is
			// PlayerDefeat.
			var isPlayerLeftWinner = MatchController.LeftTeamControl == TeamControl.LocalPlayer && p_side == FieldSide.Left;
			var isPlayerRightWinner = MatchController.RightTeamControl == TeamControl.LocalPlayer && p_side == FieldSide.Right;
			var winnerCaptain = MatchController.GetTeamCharacters(p_side).Captain;
			var loserCaptain = MatchController.GetTeamCharacters(p_side.GetOppositeTeam()).Captain;

			// Both branches pass the winner's captain as agent and the loser's as target; only the
			// trigger differs.
			if (isPlayerLeftWinner ||
				isPlayerRightWinner)
			{
				Dispatch(SceneTrigger.PlayerVictory, p_side, winnerCaptain, loserCaptain);
			}
			else
			{
				Dispatch(SceneTrigger.PlayerDefeat, p_side, winnerCaptain, loserCaptain);
			}
		}

		void HandleMatchEndCutsceneStart()
		{
			Dispatch(SceneTrigger.EndMatchCutsceneStart);
		}

		void HandleCaptainsRunToCenter(CharacterActor p_leftCaptain, CharacterActor p_rightCaptain)
		{
			Dispatch(SceneTrigger.IntroCaptainsMoveToCenter, FieldSide.Undefined, p_leftCaptain, p_rightCaptain);
		}

		void HandleMatchOvertime()
		{
			Dispatch(SceneTrigger.OvertimeStart);
		}

		void HandleMatchExtendedOvertime()
		{
			Dispatch(SceneTrigger.ExtendedOvertime);
		}

		void HandleStartCharging(BallOwner p_owner, ChargeBarData p_chargeData)
		{
			// The actor's current action decides between pass and shot charging. Any other action
			// dispatches nothing.
			if (p_owner.Actor.CurrentAction == CharacterAction.PassCharging ||
				p_owner.Actor.CurrentAction == CharacterAction.PassChargingDuringReceivingPass)
			{
				Dispatch(SceneTrigger.StartChargingPass, p_owner.Team, p_owner.Actor);
			}
			else if (p_owner.Actor.CurrentAction == CharacterAction.ShootCharging ||
					 p_owner.Actor.CurrentAction == CharacterAction.ShootChargingDuringReceivingPass)
			{
				// A fiery level above 0 selects the star-ball variant of the kick-charge trigger.
				if (FieryBallSystem.CurrentLevel > 0)
				{
					Dispatch(SceneTrigger.StartChargingKickStarBall, p_owner.Team, p_owner.Actor);
				}
				else
				{
					Dispatch(SceneTrigger.StartChargingKick, p_owner.Team, p_owner.Actor);
				}
			}
		}

		void HandleStopCharging(BallOwner p_owner)
		{
			Dispatch(SceneTrigger.StopCharging, p_owner.Team, p_owner.Actor);
		}

		void HandlePassStarted(BallOwner p_agent, BallOwner p_target)
		{
			Dispatch(SceneTrigger.BallPass, p_agent.Team, p_agent.Actor, p_target.Actor);
		}

		void HandlePassSuccess(FieldSide p_side, BallOwner p_agent, BallOwner p_target)
		{
			Dispatch(SceneTrigger.PassSuccess, p_side, p_agent.Actor, p_target.Actor);
		}

		void HandleTackleStarted(CharacterActor p_agent, Vector3 p_direction)
		{
			Dispatch(SceneTrigger.TackleStart, p_agent.Team, p_agent);
		}

		void HandleTackleNearMiss(CharacterActor p_agent)
		{
			// The target is the current ball owner, so without an owner the near miss is not
			// reported.
			if (p_agent != null && Ball.Instance.Owner != null)
			{
				Dispatch(SceneTrigger.TackleNarrowlyMissed, p_agent.Team, p_agent, Ball.Instance.Owner.Actor);
			}
		}

		void HandleDribbleStarted(CharacterActor p_agent, Vector3 p_direction)
		{
			Dispatch(SceneTrigger.DribbleStart, p_agent.Team, p_agent);
		}

		void HandlePowerUpSpawned(PowerUpTrigger p_trigger)
		{
			// Power-up types not listed here dispatch nothing.
			switch (p_trigger.PowerUpType)
			{
				case PowerUp.PowerUpTypes.SpecialMoveBarBonus:
					Dispatch(SceneTrigger.GrizzlyEventBurrito);
					break;
				case PowerUp.PowerUpTypes.ShootingPowerUp:
					Dispatch(SceneTrigger.GrizzlyEventCalzone);
					break;
				case PowerUp.PowerUpTypes.RunningPowerUp:
					Dispatch(SceneTrigger.GrizzlyEventCupcake);
					break;
			}
		}

		void HandleSpecialMoveIntro(CharacterActor p_agent)
		{
			Dispatch(SceneTrigger.SpecialIntro, p_agent.Team, p_agent);
		}

		void HandleSpecialStarted(CharacterActor p_agent)
		{
			Dispatch(SceneTrigger.SpecialStart, p_agent.Team, p_agent);
		}

		void HandleSpecialEnded(CharacterActor p_agent)
		{
			Dispatch(SceneTrigger.SpecialEnd, p_agent.Team, p_agent);
		}

		void HandleSpecialHit(CharacterActor p_agent, CharacterActor p_target, float p_duration, StunVulnerability.Actions p_stunType)
		{
			// Only the listed special-action stun types count as a special hit; stuns from any
			// other action are ignored.
			switch (p_stunType)
			{
				case StunVulnerability.Actions.RigbySpecialAction:
				case StunVulnerability.Actions.AmethystSpecialAction:
				case StunVulnerability.Actions.AnaisSpecialAction:
				case StunVulnerability.Actions.StevenSpecialAction:
				case StunVulnerability.Actions.DarwinSpecialAction:
				case StunVulnerability.Actions.IceBearSpecialAction:
				case StunVulnerability.Actions.UncleGrandpaSpecialAction:
				case StunVulnerability.Actions.PandaBearSpecialAction:
				case StunVulnerability.Actions.FinnSpecialAction:
				case StunVulnerability.Actions.GarnetSpecialAction:
				case StunVulnerability.Actions.PearlSpecialAction:
					Dispatch(SceneTrigger.SpecialHit, p_agent.Team, p_agent, p_target);
					break;
			}
		}

		void HandleSpecialMoveReady(FieldSide p_fieldSide)
		{
			// Training matches suppress the ready and reminder triggers; elsewhere the side's
			// captain is sent as the agent.
			if (!MatchController.IsTrainingMatch)
			{
				Dispatch(SceneTrigger.SpecialReady, p_fieldSide, MatchController.GetTeamCharacters(p_fieldSide).Captain);
			}
		}

		void HandleSpecialMoveReminder(FieldSide p_fieldSide)
		{
			if (!MatchController.IsTrainingMatch)
			{
				Dispatch(SceneTrigger.SpecialReminder, p_fieldSide, MatchController.GetTeamCharacters(p_fieldSide).Captain);
				
			}
		}

		void HandleGoalScored(FieldSide p_fieldSide, CharacterActor p_scorerCharacter)
		{
			// Sent in this order on every goal: Goal, then exactly one of StarBallGoal or
			// RegularBallGoal, then possibly GoalStreak, then one standings trigger.
			Dispatch(SceneTrigger.Goal, p_fieldSide, p_scorerCharacter);

			if (FieryBallSystem.StarBallActive)
			{
				Dispatch(SceneTrigger.StarBallGoal, p_fieldSide, p_scorerCharacter);
			}
			else
			{
				Dispatch(SceneTrigger.RegularBallGoal, p_fieldSide, p_scorerCharacter);
			}

			// A change of scoring side zeroes the count before the increment below. For example,
			// goals by Left, Left, Right leave the count at 1 for Right.
			if(p_fieldSide != m_lastGoalSide)
			{
				m_lastGoalCount = 0;
				m_lastGoalSide = p_fieldSide;
			}

			m_lastGoalCount ++;
			if(m_lastGoalCount == CountForGoalStreak)
			{
				Dispatch(SceneTrigger.GoalStreak, p_fieldSide);
				m_lastGoalCount = 0;
			}

			// Compares the MatchController scores as they stand when the signal arrives. The
			// winning triggers carry that side, while a tie carries Undefined.
			if (MatchController.LeftTeamScore > MatchController.RightTeamScore)
			{
				Dispatch(SceneTrigger.LeftSideWinning, FieldSide.Left);
			}
			else if (MatchController.LeftTeamScore < MatchController.RightTeamScore )
			{
				Dispatch(SceneTrigger.RightSideWinning, FieldSide.Right);
			}
			else
			{
				Dispatch(SceneTrigger.GameIsTied);
			}
		}

		void HandleMatchStarted()
		{
			Dispatch(SceneTrigger.MatchStart);
		}

		void HandleMatchEnded()
		{
			Dispatch(SceneTrigger.MatchEnd);
		}

		void HandleDangerZoneEntered(FieldSide p_side)
		{
			// EnterDangerZone is always sent. The captain follow-up depends on who currently holds
			// the ball.
			Dispatch(SceneTrigger.EnterDangerZone, p_side);

			if (Ball.Instance.Owner.Actor.IsCaptain) return; // Captains don't explicitly "receive passes" from their own captain
			// The captain is looked up for p_side, the side that entered the zone.
			CharacterActor captain = MatchController.GetTeamCharacters(p_side).Captain;
			Dispatch(SceneTrigger.CaptainWellPositioned, p_side, captain);
		}

		void HandleShoot(BallOwner p_ballOwner, Vector3 p_velocity, bool p_isPerfect, bool p_isChipShot)
		{
			Dispatch(SceneTrigger.Shoot, p_ballOwner.Team, p_ballOwner.Actor);

			// Squaring the threshold avoids a square root. With 25 the limit is 625, so a velocity
			// of (20,0,20) with a squared length of 800 counts as strong. Chip shots never count
			// as strong shots or star-ball shots.
			if (!p_isChipShot && p_velocity.sqrMagnitude > BallSpeedForStrongShoot * BallSpeedForStrongShoot)
			{
				Dispatch(SceneTrigger.StrongShoot, p_ballOwner.Team, p_ballOwner.Actor);
			}

			if (!p_isChipShot && FieryBallSystem.CurrentLevel > 0)
			{
				Dispatch(SceneTrigger.StarBallShoot, p_ballOwner.Team, p_ballOwner.Actor);
			}

			// Non-chip shots always count as towards goal. Chip shots pass only if their flat
			// direction falls between the two goal reference points.
			if (!p_isChipShot || IsChipShotTowardsGoal(p_velocity, p_ballOwner.Team))
			{
				Dispatch(SceneTrigger.ShotTowardsGoal, p_ballOwner.Team, p_ballOwner.Actor);
			}
		}

		void HandleBallPossessionChange(FieldSide p_possessedSide, BallOwner p_currentBallOwner, BallOwner p_previousBallOwner)
		{
			Dispatch(SceneTrigger.BallPossessionTeamChange, p_possessedSide, p_currentBallOwner.Actor, p_previousBallOwner.Actor);
		}

		void HandlePerfectShotStatus(BallOwner p_owner)
		{
			Dispatch(SceneTrigger.PerfectShot, p_owner.Team, p_owner.Actor);
		}

		void HandleTackleSuccess(CharacterActor p_attacker, CharacterActor p_victim)
		{
			Dispatch(SceneTrigger.TackleSuccess, p_attacker.Team, p_attacker, p_victim);
			// DangerZoneTackle is an extra trigger sent when the danger zone's side equals the
			// tackler's team.
			if (DangerZoneController.DangerSide == p_attacker.Team)
			{
				Dispatch(SceneTrigger.DangerZoneTackle, p_attacker.Team, p_attacker, p_victim);
			}
		}

		void HandleDribbleSuccess(CharacterActor p_character)
		{
			Dispatch(SceneTrigger.DribbleSuccess, p_character.Team, p_character);
		}

		void HandleTackleKnockdown(CharacterActor p_attacker, CharacterActor p_victim)
		{
			Dispatch(SceneTrigger.TackleKnockdown, p_attacker.Team, p_attacker, p_victim);
		}

		void HandleDribbleKnockdown(CharacterActor p_attacker, CharacterActor p_victim)
		{
			Dispatch(SceneTrigger.DribbleKnockdown, p_attacker.Team, p_attacker, p_victim);
		}

		void HandleFieryLevelIncrease(StarBallEventType p_eventType, FieldSide p_team)
		{
			// StarBallActivate fires only when the level reads exactly 1, so raising the level
			// from 1 to 2 does not repeat it. Event types not listed below produce only this
			// check.
			if (FieryBallSystem.CurrentLevel == 1) 
			{
				Dispatch(SceneTrigger.StarBallActivate, p_team);
			}

			switch (p_eventType)
			{
				case StarBallEventType.QuickMoves:
					Dispatch(SceneTrigger.StarBallQuickMoves);
					break;
				case StarBallEventType.DribbleThatTackle:
					Dispatch(SceneTrigger.StarBallTackleBeaten);
					break;
				case StarBallEventType.StealAChargingBall:
					Dispatch(SceneTrigger.StarBallChargeDenied);
					break;
				case StarBallEventType.HoldThisCharge:
					Dispatch(SceneTrigger.StarBallSuperstarCharge);
					break;
				case StarBallEventType.SweetSpotPass:
					Dispatch(SceneTrigger.StarBallPerfectHeader);
					break;
			}
		}

		void HandleFieryLevelDecrease()
		{
			// Deactivation is sent only when the level reaches 0; a partial decrease dispatches
			// nothing.
			if (FieryBallSystem.CurrentLevel == 0)
			{
				Dispatch(SceneTrigger.StarBallDeactivate);
			}
		}

		void HandleGameplayCameraActivate()
		{
			Dispatch(SceneTrigger.EnterGameplayCamera);
		}
		void HandleGameplayCameraDeactivate()
		{
			Dispatch(SceneTrigger.ExitGameplayCamera);
		}

		void HandleBallHitWall(float p_force)
		{
			// Strict comparison: a force equal to the threshold does not count as a strong hit.
			if (p_force > BallSpeedForHitWall)
			{
				Dispatch(SceneTrigger.BallHitWallStrongly);
			}
		}

		void HandleBallHitCharacter(float p_force, CharacterActor p_character)
		{
			// Any hit on a goalkeeper sends BallHitGoalkeeper, plus a strong-rebound trigger above
			// its own threshold. Goalkeepers never produce BallHitCharacterStrongly, and outfield
			// players produce it only above BallSpeedForHitCharacter.
			if (p_character.IsGoalKeeper)
			{
				Dispatch(SceneTrigger.BallHitGoalkeeper, p_character.Team);
				if (p_force > BallSpeedForGKStrongRebound)
				{
					Dispatch(SceneTrigger.GoalKeeperStrongRebound, p_character.Team);
				}
			}
			else if (p_force > BallSpeedForHitCharacter)
			{
				Dispatch(SceneTrigger.BallHitCharacterStrongly, p_character.Team);
			}
		}

		void HandleBallHitGoalPost(FieldSide p_side)
		{
			Dispatch(SceneTrigger.BallHitGoalPost, p_side);
		}

		/// <summary>
		/// Tests whether the flat shot direction lies inside the angle from the ball to two points
		/// derived from the opposing team's poles. It does this by checking that the direction is
		/// no farther from either edge than the edges are from each other.
		/// </summary>
		private bool IsChipShotTowardsGoal(Vector3 p_shotDirection, FieldSide p_shootingSide)
		{
			var teamPositions = MatchController.GetTeamPositions(p_shootingSide.GetOppositeTeam());

			// The sign of the right pole's z coordinate fixes the z direction. Mathf.Sign returns
			// 1 for 0, so a pole at z = 0 counts as positive.
			var forward = Vector3.forward * Mathf.Sign(teamPositions.RightPole.position.z);
			// The left point is moved 2 units back along that direction and the right point 2
			// units forward, offsetting the two edges in opposite directions along z.
			var p1 = teamPositions.LeftPole.position - forward*2;
			var p2 = teamPositions.RightPole.position + forward*2;
			var v = p_shotDirection;
			var v1 = p1 - Ball.Instance.transform.position;
			var v2 = p2 - Ball.Instance.transform.position;

			// Heights are dropped so the upward arc of a chip does not affect the angle test.
			v.y = 0;
			v1.y = 0;
			v2.y = 0;

			// A purely vertical velocity becomes the zero vector here, so d1 and d2 are 0 and the
			// test passes only when d12 is 0 or less.
			v.Normalize();
			v1.Normalize();
			v2.Normalize();

			var d1 = Vector3.Dot(v1, v);
			var d2 = Vector3.Dot(v, v2);
			var d12 = Vector3.Dot(v1, v2);

			// Worked case: edges at ±30 degrees from the shot give d12 = cos 60 = 0.5 and d1 = d2
			// ≈ 0.866, so the result is true. A shot 10 degrees outside one edge has its far-edge
			// dot at cos 70 ≈ 0.34, which is below 0.5, so the result is false.
			return d1 >= d12 && d2 >= d12;
		}

		#endregion

		#region TESTING STUFF

		void Update()
		{
			// The flag clears itself, so ticking DoTest fires the trigger once, with the chosen
			// side and no actors.
			if(DoTest)
			{
				DoTest = false;
				Dispatch(TestTrigger, TestFieldSide);
			}
		}

		#endregion
	}
}

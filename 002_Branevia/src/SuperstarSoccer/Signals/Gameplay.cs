using UnityEngine;
using Branevia.SuperstarSoccer.Gameplay;
using Branevia.SuperstarSoccer.Match;
using Branevia.SuperstarSoccer.Actor;
using Branevia.SuperstarSoccer.Balance.Mechanics;
using Branevia.SuperstarSoccer.Gameplay.Hazards;
using Branevia.SuperstarSoccer.Gameplay.Hazards.Clarence;
using Branevia.SuperstarSoccer.Gameplay.PowerUps;
using Branevia.SuperstarSoccer.AI;
using Branevia.SuperstarSoccer.Environment;
using Branevia.SuperstarSoccer.Gameplay.FieryBall;
using Branevia.SuperstarSoccer.Input;
using strange.extensions.signal.impl;

namespace Branevia.SuperstarSoccer.Signals
{
	/// <summary>
	/// Static signal hub shared by all gameplay systems. Each field is one StrangeIoC Signal
	/// instance created once, so listeners added anywhere stay attached until removed explicitly.
	/// </summary>
	public static class Gameplay
	{
		#region Net Gameplay
		//  Deprecated:
		public static Signal<BallOwner,BallOwner> OnPassActionBegin = new Signal<BallOwner,BallOwner>();

		//	Deprecated:
		//	Success Pass Action
		//	1st FSide - Local Authority target keeper team
		public static Signal<FieldSide,BallOwner,BallOwner> OnPassSuccess = new Signal<FieldSide,BallOwner,BallOwner>();

		//	Deprecated:
		//	Detects every ball possession change events
		//	1st FSide - current side that possesses the ball (changed)
		public static Signal<FieldSide,BallOwner,BallOwner> OnBallPossessionChange = new Signal<FieldSide,BallOwner,BallOwner>();

		//	Deprecated:
		//	Ball lauch event signal
		//
		//	NOTE:  This signal applies to passing - when user has input PASS whilst ball owner 
		//			this signal is called.
		public static Signal OnLaunchBallEvent = new Signal();

		//	Deprecated:
		//	Not in use - OnBallOwnerSet signal supersedes this signal
		//	The current pass action is forced to abort -- the action will commence when the ball owner
		//	receives they ball.
		public static Signal OnPassActionAbort = new Signal();

		//	Deprecated:
		//	Call this signal when the ball owner is set - must be before Shoot and Pass commands
		public static Signal<BallOwner,bool> OnBallOwnerSet = new Signal<BallOwner,bool>();
		#endregion




		//	Currently used signals:
		//
		#region Input Signals
		//	Input signal when buffer is pressed - triggered by buffer input manager
		//	BufferInputManger contains extra delays in pop-up so timing may be not accurate
		public static Signal<CharacterActor,GameplayInput> OnBufferInputAction = new Signal<CharacterActor,GameplayInput>();
		//	Actual execution call (call with OnBufferInputAction)
		public static Signal<CharacterActor,GameplayInput> OnExecuteInputAction = new Signal<CharacterActor, GameplayInput>();
		#endregion


		#region Input - Charge Signals
		/// <summary>
		/// Timing data handed to the HUD charge bar with OnStartCharging. The sweet spot start and
		/// end bound the window that counts as a perfect release.
		/// </summary>
		public struct ChargeBarData {
			public ChargeType ChargeType;
			public float SweetSpotStart;
			public float SweetSpotEnd;
			public float MaxChargeTime;
		}
		/// <summary>
		/// None is the default value, so a ChargeBarData built with no fields set reports no charge
		/// type.
		/// </summary>
		public enum ChargeType {
			None,
			Shoot,
			Pass,
			ChipShot,
		}

		//	OnStartCharging signal to start an instance of ChargeBar.cs in the HUD;
		public static Signal<BallOwner,ChargeBarData> OnStartCharging = new Signal<BallOwner, ChargeBarData>();
		//	OnStop charging signal to stop item - please call it obviously
		public static Signal<BallOwner> OnStopCharging = new Signal<BallOwner>();
		//	OnMaxCharge - signal called when local character has attained MAX charge
		public static Signal OnMaxCharge = new Signal();
		//	OnPerfectShot - signal called if the charge bar has been let go at the sweet / perfect spot
		public static Signal<BallOwner> OnPerfectShotStatus = new Signal<BallOwner>();

		//	Before SHOOT - this event always occurs - one second executed after start charging
		public static Signal<BallOwner,bool> OnBeforeShoot = new Signal<BallOwner,bool>();
		//	OnShoot - a shoot event has been done - registered one shoot done by local ball owner
		//		Vector3 - Direction in which player is currently facing.
		//		bool	- determines if the adreno burst is on
		//		bool	- determines if the shot is a clarence shot (if true DO NOT trigger cinematic)
		public static Signal<BallOwner,Vector3,bool,bool> OnShootBall = new Signal<BallOwner,Vector3,bool,bool>();//**** Directional data only - because GK determines the result

		//	OnGKChanceRoll - check if defensive miss, or near miss
		public static Signal<FieldSide,float> OnGKChanceRoll = new Signal<FieldSide,float>();
		//	OnGKDefenseReaction - trigger reaction animation for local GK - or to trigger particle
		public static Signal<FieldSide,GoalKeeperAgent.InterceptionData> OnGKDefenseReaction = new Signal<FieldSide, GoalKeeperAgent.InterceptionData>();
		#endregion

		#region Tackle Signal
		//	OnTackleKick signal - executed when the tackle charge bar has been released
		public static Signal<BallOwner,Vector3> OnTackleKick = new Signal<BallOwner,Vector3>();
		//	OnTackleBegin signal - execute the initial tackler dive action
		/// 1st - Tackler
		/// 2nd - Vector3 of facing direction
		public static Signal<CharacterActor,Vector3> OnTackleBegin = new Signal<CharacterActor,Vector3>();
		//	OnTackleEnd signal - execute the final tackler dive action
		public static Signal<CharacterActor> OnTackleEnd = new Signal<CharacterActor>();
		//	OnTackleNearMiss signal - when the tackle action is close in range to the target character
		public static Signal<CharacterActor> OnTackleNearMiss = new Signal<CharacterActor>();
		#endregion

		#region Dribble Signal
		//	OnDribbleBegin - kicks action
		/// 1.  Dribbler
		/// 2.  At this point - Vector3 - facing direction when launched
		public static Signal<CharacterActor, Vector3> OnDribbleBegin = new Signal<CharacterActor, Vector3>();
		//	OnStun - any move connect that causes a stun
		public static Signal<CharacterActor, CharacterActor, float, StunVulnerability.Actions> OnStun = new Signal<CharacterActor, CharacterActor, float, StunVulnerability.Actions>();

		#endregion

		#region Special Move

		//	OnSpecialMoveIntro - handle the intro cinematics play here
		public static Signal<CharacterActor> OnSpecialMoveIntro = new Signal<CharacterActor>();
		//	OnSpecialMoveActivate - activate move effects here (particles, visual effects)
		public static Signal<CharacterActor> OnSpecialMoveActivate = new Signal<CharacterActor>();
		//	OnSpecialMoveDeactivate - handle the death of the special move effect here
		public static Signal<CharacterActor> OnSpecialMoveDeactivate = new Signal<CharacterActor>();
		//	OnSpecialMoveAction - handle an action that is shared between special methods - IE the pass steal - alt pass etc
		public static Signal<CharacterActor,Component> OnSpecialMoveAction = new Signal<CharacterActor,Component>();
		//	OnSpecialMoveSpawn - if the move has a projectile, spawn it at the START of the inital animation
		public static Signal<CharacterActor, CharacterActor, Vector3> OnSpecialMoveSpawn = new Signal<CharacterActor, CharacterActor, Vector3>();
		//	OnSpecialBarUpdate - used to trigger chances in the special bar in hud
		public static Signal<FieldSide,float> OnSpecialBarUpdate = new Signal<FieldSide, float>();
		/// Used to specify the field side which has been ready for their special to trigger the Animator
		/// to transition it using the Bump
		public static Signal<FieldSide> OnSpecialMoveReady = new Signal<FieldSide>();
		/// A special move update reminder
		public static Signal<FieldSide> OnSpecialMoveReminder = new Signal<FieldSide>();
		#endregion

		// OnHazard Events
		/// Arg 1 - Hazard, Contains Hazzard; Hazard is a base class; Contains all the virtualizations for the spawn things
		public static Signal<Hazard> OnHazardSpawn = new Signal<Hazard>();
		/// <summary>
		/// The bool separates a full despawn from a partial one, in the same way
		/// OnClarenceGumDespawned does for gum.
		/// </summary>
		public static Signal<Hazard,bool> OnHazardDespawn = new Signal<Hazard,bool>();

		#region ClarenceHazard + GumBall
		/// Hazard for clarence ball for the client player
		/// Input the value of the FieldSide of the Player triggering
		public static strange.extensions.signal.impl.Signal<int, FieldSide> OnClarenceButtonPress = new strange.extensions.signal.impl.Signal<int, FieldSide>();

		/// Respond to Clarence Chewing pose;
		/// Bool is used for pulling a myth gum; If True, a Myth Gum is detected.
		public static Signal<CharacterActor,bool> OnClarenceGumHitCharacter = new Signal<CharacterActor,bool>();
		/// Handle the cleanup here
		public static Signal<GumProjectileHazard> OnClarenceGumSpawned = new Signal<GumProjectileHazard>();
		/// If bool = false - gum is completely despawned
		public static Signal<GumProjectileHazard,bool> OnClarenceGumDespawned = new Signal<GumProjectileHazard,bool>();
		#endregion


		#region Clarence's Rage Bar

		/// <summary>
		/// Both values go out as plain ints rather than FieldSide, so listeners have to cast them
		/// back themselves.
		/// </summary>
		public static Signal<int, int> OnClarenceHazardStart = new Signal<int, int>();  // <field side of clarence, current hazard state>
		public static Signal OnClarenceHazardEnd = new Signal();

		#endregion // Clarence's Rage Bar

		#region PowerUp
		/// <summary>
		/// Spawn and collection of power-up pickups. OnPowerUpBegin carries the effect and its
		/// float value separately from these.
		/// </summary>
		public static Signal<PowerUpTrigger> OnPowerUpSpawn = new Signal<PowerUpTrigger>();
		public static Signal<PowerUpTrigger, CharacterActor> OnPowerUpCollected = new Signal<PowerUpTrigger, CharacterActor>();


		/// 1 - Character that has collected the power up
		/// 2 - Identifier for the spawning of powerup FX
		public static Signal<CharacterActor, PowerUp.PowerUpTypes, float> OnPowerUpBegin = new Signal<CharacterActor, PowerUp.PowerUpTypes, float>();

		#endregion

		#region Analytics


		/// <summary>
		/// Listed under analytics. The bool and float are passed through to listeners unchanged.
		/// </summary>
		public static Signal<CharacterActor, bool, float> OnLerpShotBegin = new strange.extensions.signal.impl.Signal<CharacterActor, bool, float>();

		/// Catches the event when a player has done a passing
		/// Used for Analytics
		public static Signal<FieldSide,int> OnPerfectReceive = new Signal<FieldSide,int>();//INT - STREAK

		/// Catches the event when a Goalielvl has Defended the thing
		/// Used for Analytics
		public static Signal<FieldSide,GoalKeeperAgent.DefenseReactionType> OnDefenseSuccess = new Signal<FieldSide,GoalKeeperAgent.DefenseReactionType>();//GK Defense reaction SAVE / INTERECEPT

		/// Catches the event when the Tackle has succeeded
		/// Used for analytics
		public static Signal<CharacterActor, CharacterActor> OnTackleSuccess = new Signal<CharacterActor, CharacterActor>(); // <tackler, target>

		/// Cathces the event when DribbleHas Succesd
		/// Used for analytics
		public static Signal<CharacterActor> OnDribbleSuccess = new Signal<CharacterActor>(); //CharacterActor - The dribler

		/// Catches the event when Tackle has knocked down character
		/// Used for analytics + sound
		public static Signal<CharacterActor, CharacterActor> OnTackleKnockdown = new Signal<CharacterActor, CharacterActor>(); // <tackler, target>

		/// Catches the event when the Dribler has been knocked down
		/// Used for analytics + sound
		public static Signal<CharacterActor, CharacterActor> OnDribbleKnockdown = new Signal<CharacterActor, CharacterActor>(); // <dribbler, target>
		#endregion



		//	On Zone Entered - Danger Zone
		/// Danger attack entered
		///  FieldSide refers to the attacker
		public static Signal<FieldSide> OnDangerZoneEntered = new Signal<FieldSide>();


		#region Fiery Ball
		/// <summary>
		/// The int carries the combo count that goes with the star ball event.
		/// </summary>
		public static Signal<StarBallEventType, int> OnFieryLevelCombo = new Signal<StarBallEventType, int>();
		public static Signal<StarBallEventType,FieldSide> OnFieryLevelIncrease = new Signal<StarBallEventType, FieldSide>();
		/// <summary>
		/// Takes no arguments, so listeners cannot tell from the signal itself which side lost
		/// fiery level.
		/// </summary>
		public static Signal OnFieryLevelDecrease = new Signal();
		#endregion


		#region CANNED CHAT
		// Params: FieldSide, Chat Type Enum, Character Select Enum mapped as ints, call with a bool if autolocalize to show chat bubble
		public static Signal<FieldSide, int, int, bool> OnCannedChatMessage = new Signal<FieldSide, int, int,bool>();
		#endregion

		#region GRIZZLY MESSAGER
		/// <summary>
		/// The string is the message text or key shown in the tutorial bubble.
		/// OnTutorialGrizzlyMessageClose hides it.
		/// </summary>
		public static Signal<string> OnTutorialGrizzlyMessageShow = new Signal<string>(); 
		public static Signal OnTutorialGrizzlyMessageClose = new Signal();
		#endregion


		#region TUTORIAL
		//Parameters - TutorialStep
		public static Signal<string, int, int> OnTutorialStepStart = new Signal<string, int, int>(); 
		//Parameters - TutorialStep, Success or Fail
		public static Signal<string, bool> OnTutorialStepComplete = new Signal<string, bool>();
		/// <summary>
		/// Raised once the whole tutorial sequence is over, separate from the completion of each
		/// step.
		/// </summary>
		public static Signal OnTutorialComplete = new Signal();
		#endregion
	}
}

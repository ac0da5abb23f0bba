using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Branevia.Actors.Business;
using Branevia.Actors.FSM;
using Branevia.Common.Math.Delaunay.View;
using Branevia.SuperstarSoccer.Actor;
using Branevia.SuperstarSoccer.AI;
using Branevia.SuperstarSoccer.AI.Formation;
using Branevia.SuperstarSoccer.AI.Player;
using Branevia.SuperstarSoccer.Animation;
using Branevia.SuperstarSoccer.Balance;
using Branevia.SuperstarSoccer.Balance.Character;
using Branevia.SuperstarSoccer.Balance.Mechanics;
using Branevia.SuperstarSoccer.Celebration;
using Branevia.SuperstarSoccer.Characters;
using Branevia.SuperstarSoccer.Data;
using Branevia.SuperstarSoccer.Field;
using Branevia.SuperstarSoccer.GameFlow.Facade;
using Branevia.SuperstarSoccer.GameFlow.Model;
using Branevia.SuperstarSoccer.Gameplay;
using Branevia.SuperstarSoccer.Gameplay.Championship;
using Branevia.SuperstarSoccer.Gameplay.Championship.Model;
using Branevia.SuperstarSoccer.Gameplay.FieryBall;
using Branevia.SuperstarSoccer.Gameplay.Mechanics;
using Branevia.SuperstarSoccer.Gameplay.Mechanics.Basic;
using Branevia.SuperstarSoccer.Gameplay.Mechanics.SpecialMoves;
using Branevia.SuperstarSoccer.Gameplay.Movement;
using Branevia.SuperstarSoccer.Gameplay.PowerUps;
using Branevia.SuperstarSoccer.Gameplay.Tutorial;
using Branevia.SuperstarSoccer.Input;
using Branevia.SuperstarSoccer.Match;
using Branevia.SuperstarSoccer.Profile;
using Branevia.SuperstarSoccer.UI.MainMenu.Screen;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using GameInputManager = Branevia.SuperstarSoccer.Input.InputManager;
using Signals = Branevia.SuperstarSoccer.Signals;
using Formation = Branevia.SuperstarSoccer.AI.Formation.Model.Formation;

namespace Branevia.Tests
{
	// Gameplay, match, AI and balance jobs through the game's own components and facades on the engine stand-in.
	// Each test starts from an empty scene; what it hooks into the game's static state is undone after it.
	public class GameplayTests : IDisposable
	{
		static readonly List<string> s_Exceptions = new List<string>();
		readonly List<Action> m_undo = new List<Action>();
		readonly bool m_normalFlow;

		static GameplayTests()
		{
			// The engine logs what Update, coroutines and signal listeners throw; a test fails on any.
			Application.logMessageReceived += (p_message, p_stack, p_type) => { if (p_type == LogType.Exception) s_Exceptions.Add(p_message); };
		}

		// Loads an empty scene; the balance tables are the shipped ones (Resources/Balance).
		public GameplayTests()
		{
			SceneManager.LoadScene("Test");
			EngineLoop.Frame();
			s_Exceptions.Clear();
			// A match scene played on its own, outside the menus' flow.
			m_normalFlow = GameFlowFacade.IsNormalFlow;
			GameFlowFacade.IsNormalFlow = false;
		}

		public void Dispose()
		{
			SpecialMoveBar.TutorialRegenActive = false;
			GameFlowFacade.IsTrainingMode = false;
			m_undo.ForEach(p_undo => p_undo());
			GameFlowFacade.IsNormalFlow = m_normalFlow;
		}

		static void NoExceptions() { Assert.True(s_Exceptions.Count == 0, string.Join("\n", s_Exceptions)); }

		static void Near(float p_expected, float p_actual, float p_tolerance = 0.0001f) { Assert.InRange(p_actual, p_expected - p_tolerance, p_expected + p_tolerance); }

		static void Near(Vector3 p_expected, Vector3 p_actual) { Assert.True(Vector3.Distance(p_expected, p_actual) < 0.001f, p_expected + " != " + p_actual); }

		// What a game signal dispatches during the test.
		List<T> Record<T>(Signal<T> p_signal)
		{
			List<T> seen = new List<T>();
			Action<T> add = seen.Add;
			p_signal.AddListener(add);
			m_undo.Add(() => p_signal.RemoveListener(add));
			return seen;
		}

		List<U> Record<T, U>(Signal<T, U> p_signal)
		{
			List<U> seen = new List<U>();
			Action<T, U> add = (p_first, p_second) => seen.Add(p_second);
			p_signal.AddListener(add);
			m_undo.Add(() => p_signal.RemoveListener(add));
			return seen;
		}

		List<int> Record(Signal p_signal)
		{
			List<int> seen = new List<int>();
			Action add = () => seen.Add(Time.frameCount);
			p_signal.AddListener(add);
			m_undo.Add(() => p_signal.RemoveListener(add));
			return seen;
		}

		static GameObject Child(GameObject p_parent, string p_name, Vector3 p_position = default)
		{
			GameObject child = new GameObject(p_name);
			child.transform.SetParent(p_parent.transform);
			child.transform.position = p_position;
			return child;
		}

		static Ball MakeBall()
		{
			GameObject ball = new GameObject("Ball");
			ball.AddComponent<Rigidbody>();
			ball.AddComponent<SphereCollider>();
			return ball.AddComponent<Ball>();
		}

		// The match scene's controller (both teams default to Finn captains), ball, star ball, statistics and screens;
		// the match is reset (clock stopped, input off) again after the test.
		MatchController MakeMatch(float p_duration)
		{
			GameObject match = new GameObject("Match");
			match.SetActive(false);
			MatchController controller = match.AddComponent<MatchController>();
			controller.MatchDuration = p_duration;
			match.AddComponent<Animator>();
			match.AddComponent<ScreensManager>();
			FieryBallSystem starBall = match.AddComponent<FieryBallSystem>();
			starBall.PowerList = starBall.GKDefenseChancePenaltyList = new List<float> { 0f, 1f };
			match.AddComponent<MatchStats>();
			match.SetActive(true);
			if (Ball.Instance == null)
				MakeBall();
			MatchController.ResetMatch();
			m_undo.Add(MatchController.ResetMatch);
			return controller;
		}

		// The HUD's two special move bars under the object that holds their balance values.
		static SpecialMoveBarBalance MakeBars(float p_autoFill)
		{
			GameObject hud = new GameObject("Bars");
			hud.SetActive(false);
			foreach (FieldSide side in new[] { FieldSide.Left, FieldSide.Right })
			{
				SpecialMoveBar bar = Child(hud, side + "Bar").AddComponent<SpecialMoveBar>();
				bar.Team = side;
				bar.StandardAutoFillSpeed = p_autoFill;
			}
			hud.SetActive(true);
			return hud.AddComponent<SpecialMoveBarBalance>();
		}

		// The power-up spawner and its pickup prefab, over a 20 x 10 area round the centre spot.
		static PowerUpSpawner MakeSpawner(float p_start, float p_interval)
		{
			GameObject prefabs = new GameObject("Prefabs");
			prefabs.SetActive(false);
			GameObject pickup = Child(prefabs, "PowerUpTrigger");
			pickup.AddComponent<Animator>();
			pickup.AddComponent<PowerUpTrigger>().PowerUpPropsIds = new List<PowerUpTrigger.PowerUpPropAnimatorId>();
			GameObject spawner = new GameObject("PowerUps");
			spawner.SetActive(false);
			PowerUpSpawner powerUps = spawner.AddComponent<PowerUpSpawner>();
			powerUps.PowerUpTriggerPrefab = pickup.GetComponent<PowerUpTrigger>();
			powerUps.SpawnArea = spawner.AddComponent<FieldArea>();
			powerUps.SpawnArea.BottomLeft = Child(spawner, "BottomLeft", new Vector3(-10f, 0f, -5f)).transform;
			powerUps.SpawnArea.TopRight = Child(spawner, "TopRight", new Vector3(10f, 0f, 5f)).transform;
			powerUps.SpawnStartTime = p_start;
			powerUps.SpawnInterval = p_interval;
			spawner.SetActive(true);
			return powerUps;
		}

		static T AddThreeStep<T>(GameObject p_object) where T : ThreeStepMechanic
		{
			T mechanic = p_object.AddComponent<T>();
			mechanic.HoldMovement = p_object.AddComponent<HoldMovementInput>();
			mechanic.MoveMechanic = p_object.AddComponent<MoveCharacter>();
			mechanic.TimeAnimation = p_object.AddComponent<TimeAnimation>();
			mechanic.Loop = p_object.AddComponent<LoopAnimation>();
			return mechanic;
		}

		// The stun collider that a tackle or defensive dribble switches on in its active phase.
		static TriggerBasedMechanic AddStunTrigger(GameObject p_object)
		{
			TriggerBasedMechanic trigger = p_object.AddComponent<TriggerBasedMechanic>();
			trigger.EffectTrigger = Child(p_object, "StunTrigger");
			trigger.EffectTrigger.AddComponent<StunTrigger>();
			return trigger;
		}

		static CharacterMechanics.MechanicAnimationData Clips()
		{
			return new CharacterMechanics.MechanicAnimationData { DefaultIntroAnimation = new AnimationClip(), DefaultActiveAnimation = new AnimationClip(), DefaultRecoveryAnimation = new AnimationClip() };
		}

		// A field player as its prefab holds it, with the role mechanics as prefabs of their own (under an inactive
		// holder, as assets), set up the way MatchController.InstantiateCharacter does.
		static CharacterActor MakePlayer(CharacterModel p_model, FieldSide p_team)
		{
			GameObject prefabs = new GameObject("Prefabs");
			prefabs.SetActive(false);
			GameObject dribble = Child(prefabs, "Dribble"), defensiveDribble = Child(prefabs, "DefensiveDribble");
			AddThreeStep<Dribble>(dribble);
			AddThreeStep<DefensiveDribble>(defensiveDribble).TriggerMechanic = AddStunTrigger(defensiveDribble);

			GameObject root = new GameObject(p_team + " " + p_model);
			root.SetActive(false);
			CharacterActor actor = root.AddComponent<CharacterActor>();
			root.AddComponent<PlayerAnimation>();
			root.AddComponent<NavMeshAgent>();
			root.AddComponent<CharacterMovement>();
			root.AddComponent<CharacterCelebration>();
			root.AddComponent<CharacterPowerUps>().PowerUps = new List<CharacterPowerUps.PowerUpData>
			{
				new CharacterPowerUps.PowerUpData { PowerUp = PowerUp.PowerUpTypes.RunningPowerUp, PowerUpDefaultDuration = 3f },
			};
			foreach (PowerUp.PowerUpTypes type in new[] { PowerUp.PowerUpTypes.RunningPowerUp, PowerUp.PowerUpTypes.SpecialMoveBarBonus })
			{
				PowerUp boost = Child(root, type.ToString()).AddComponent<PowerUp>();
				boost.PowerUpType = type;
				boost.Particle = boost.gameObject.AddComponent<ParticleSystem>();
				boost.Label = Child(boost.gameObject, "Label");
				boost.enabled = false;
			}
			Child(root, "Ball").AddComponent<BallOwner>();

			CharacterMechanics mechanics = Child(root, "Mechanics").AddComponent<CharacterMechanics>();
			GameObject tackle = Child(mechanics.gameObject, "Tackle"), stun = Child(mechanics.gameObject, "Stun");
			mechanics.TackleMechanic = AddThreeStep<Tackle>(tackle);
			mechanics.TackleMechanic.TriggerMechanic = AddStunTrigger(tackle);
			mechanics.StunMechanic = stun.AddComponent<Stun>();
			mechanics.StunMechanic.TimeAnimation = stun.AddComponent<TimeAnimation>();
			mechanics.StunMechanic.LoopAnimation = stun.AddComponent<LoopAnimation>();
			mechanics.StunMechanic.HoldMovement = stun.AddComponent<HoldMovementInput>();
			mechanics.PlayMakerDribble = mechanics.OffensiveDribble = mechanics.GoalKeeperDefense = dribble;
			mechanics.DefensiveDribble = defensiveDribble;
			mechanics.DefaultTackleAnimations = mechanics.DefaultDribbleAnimations = mechanics.DefaultStunAnimations = Clips();

			GameObject model = Child(root, "Model");
			model.AddComponent<Animator>();
			model.AddComponent<CharacterModelInfo>().BallPivot = Child(model, "BallPivot").transform;
			root.SetActive(true);
			actor.Initialize(p_model, p_team, TeamControl.AI, TeamPosition.Child1, model, false, new Material((Shader)null), CharacterModel.Finn);
			actor.BallOwner.BallPivot = actor.ModelInfo.BallPivot;
			return actor;
		}

		// What a mechanic's animation clip would send at its events.
		static void ClipEvent(CharacterActor p_actor, BaseMechanic.AnimationEventTypes p_event, CharacterAction p_source)
		{
			p_actor.PlayerAnimation.DispatchAnimationEvent(p_event, p_source);
			EngineLoop.Frame();
		}

		[Fact]
		public void TackleReachingAnActiveDribbleIsDodgedElseItStuns()
		{
			MakeBall();
			CharacterActor runner = MakePlayer(CharacterModel.OffensiveKid, FieldSide.Left);
			CharacterActor tackler = MakePlayer(CharacterModel.DefensiveKid, FieldSide.Right);
			List<CharacterActor> dribbled = Record(Signals.Gameplay.OnDribbleSuccess);
			StunVulnerability.Actions tackle = StunVulnerability.GetTackleAction(tackler.Model, false);

			runner.Mechanics.Dribble(Vector3.forward);
			EngineLoop.Frame();
			Assert.Equal(CharacterAction.DribbleIntro, runner.CurrentAction);
			ClipEvent(runner, BaseMechanic.AnimationEventTypes.ExecuteAction, CharacterAction.DribbleIntro);
			Assert.Equal(CharacterAction.DribbleActive, runner.CurrentAction);
			Assert.True(runner.Mechanics.StunMechanic.IsStunnableBy(tackler, tackle));
			StunVulnerability.ResolveDribbleVsTackle(tackler, runner, tackle, 1.5f);
			Assert.Equal(new[] { runner }, dribbled);
			Assert.False(runner.IsStunned);
			EngineLoop.Frame();
			Assert.Equal(CharacterAction.None, runner.CurrentAction);

			// Not dribbling, the runner is knocked down until the recovery clip ends.
			StunVulnerability.ResolveDribbleVsTackle(tackler, runner, tackle, 1.5f);
			EngineLoop.Run(120);
			Assert.True(runner.IsStunned);
			Assert.False(runner.CanMove);
			ClipEvent(runner, BaseMechanic.AnimationEventTypes.FinishMechanic, CharacterAction.Stun);
			Assert.Equal(CharacterAction.None, runner.CurrentAction);
			NoExceptions();
		}

		[Fact]
		public void StunRules()
		{
			Ball ball = MakeBall();
			CharacterActor runner = MakePlayer(CharacterModel.OffensiveKid, FieldSide.Left);
			CharacterActor mate = MakePlayer(CharacterModel.PlaymakerKid, FieldSide.Left);
			CharacterActor defender = MakePlayer(CharacterModel.DefensiveKid, FieldSide.Right);
			StunVulnerability.Actions tackle = StunVulnerability.Actions.Tackle;
			Assert.False(runner.Mechanics.StunMechanic.IsStunnableBy(mate, tackle));
			Assert.False(defender.Mechanics.StunMechanic.IsStunnableBy(defender, tackle));

			// A defender's dribble arms its stun trigger, with the dribble action and knockdown time, in its active phase.
			defender.Mechanics.Dribble(Vector3.back);
			GameObject armed = ((DefensiveDribble)defender.Mechanics.RoleDefensiveMechanic).TriggerMechanic.EffectTrigger;
			StunTrigger trigger = armed.GetComponent<StunTrigger>();
			EngineLoop.Frame();
			Assert.False(armed.activeSelf);
			ClipEvent(defender, BaseMechanic.AnimationEventTypes.ExecuteAction, CharacterAction.DribbleIntro);
			Assert.True(armed.activeSelf);
			Assert.Equal(StunVulnerability.Actions.Dribble, trigger.StunActionType);
			Assert.Equal(1.5f, trigger.EffectDuration);

			// Only tackles are dodged: that stun lands on a runner in an active dribble, who drops the ball.
			runner.Mechanics.Dribble(Vector3.forward);
			EngineLoop.Frame();
			ClipEvent(runner, BaseMechanic.AnimationEventTypes.ExecuteAction, CharacterAction.DribbleIntro);
			ball.SetOwner(runner.BallOwner);
			StunVulnerability.ResolveDribbleVsTackle(trigger.Actor, runner, trigger.StunActionType, trigger.EffectDuration);
			Assert.True(runner.IsStunned);
			Assert.Null(ball.Owner);
			Assert.False(runner.Mechanics.StunMechanic.IsStunnableBy(defender, tackle));
			ClipEvent(defender, BaseMechanic.AnimationEventTypes.FinishAction, CharacterAction.DribbleActive);
			Assert.Equal(CharacterAction.DribbleRecovery, defender.CurrentAction);
			Assert.False(armed.activeSelf);

			// A tackle in a dribble's intro, before it turns active, stuns.
			mate.Mechanics.Dribble(Vector3.forward);
			EngineLoop.Frame();
			StunVulnerability.ResolveDribbleVsTackle(defender, mate, tackle, 1f);
			Assert.True(mate.IsStunned);
			NoExceptions();
		}

		[Fact]
		public void AiCarrierOutlivesARivalTackleBegunTwiceAndEndedOnce()
		{
			MakeMatch(180f);
			MakeSpawner(100f, 100f);
			MakeBars(0f);
			CharacterActor carrier = MakePlayer(CharacterModel.OffensiveKid, FieldSide.Left);
			CharacterActor rival = MakePlayer(CharacterModel.DefensiveKid, FieldSide.Right);
			carrier.transform.position = new Vector3(-10f, 0f, 0f);
			rival.transform.position = new Vector3(-10.5f, 0f, 0f);
			GameObject input = new GameObject("InputManager");
			input.AddComponent<GameInputManager>().CharacterIndicatorPrefab = new GameObject("Indicator").AddComponent<ActiveCharacterIndicator>();
			EngineLoop.Frame();
			PlayerInputAgent ai = (PlayerInputAgent)GameInputManager.AddPlayer(FieldSide.Left, TeamControl.AI);
			m_undo.Add(() => Signals.Match.OnMatchReset.Dispatch());
			ai.GoalTargetOffensive = new GameObject("Goal").AddComponent<FieldArea>();
			ai.GoalTargetOffensive.BottomLeft = ai.GoalTargetOffensive.TopRight = Child(ai.GoalTargetOffensive.gameObject, "Spot", new Vector3(20f, 0f, 0f)).transform;
			MatchController.StartMatch();
			ai.CurrentTarget = carrier;
			Ball.Instance.SetOwner(carrier.BallOwner, false);

			// A tackle started again before it ended sends its end once; the AI goes on running the ball to the goal.
			Signals.Gameplay.OnTackleBegin.Dispatch(rival, Vector3.right);
			Signals.Gameplay.OnTackleBegin.Dispatch(rival, Vector3.right);
			Signals.Gameplay.OnTackleEnd.Dispatch(rival);
			EngineLoop.Run(30);
			Assert.True(carrier.transform.position.x > -9f && carrier.HasBall);
			NoExceptions();
		}

		[Fact]
		public void KeeperDiveScalesTheReactionsClipJumpToTheInterceptDistance()
		{
			CharacterActor keeper = MakePlayer(CharacterModel.DefensiveKid, FieldSide.Left);
			JumpDefense dive = AddThreeStep<JumpDefense>(Child(keeper.gameObject, "Dive"));
			dive.CatchIntroAnimation = dive.CatchActiveAnimation = dive.CatchRecoveryAnimation = new AnimationClip();
			dive.PalmIntroAnimation = dive.PalmActiveAnimation = dive.PalmRecoveryAnimation = new AnimationClip();
			dive.SetDirection(new Vector3(3.2f, 0f, 0f));

			dive.Prepare(1f, GoalKeeperAgent.DefenseReactionType.Catch);
			Near(3.2f / keeper.ModelInfo.CatchJumpDistance, dive.MoveMechanic.RootMotionMultiplier);
			dive.Prepare(1f, GoalKeeperAgent.DefenseReactionType.Palm);
			Near(3.2f / keeper.ModelInfo.PalmJumpDistance, dive.MoveMechanic.RootMotionMultiplier);
		}

		enum Step { First, Second }

		sealed class Steps : Fsm<IActor, Step>
		{
			public override void CreateStates() { InitStates(new StateBase[] { new Entered(Step.First, true), new Entered(Step.Second, false) }, Step.First); }
		}

		// A state that, once entered, asks for the next one from its OnEnterState.
		sealed class Entered : Fsm<IActor, Step>.StateBase
		{
			readonly Step m_type;
			readonly bool m_goOn;
			public Entered(Step p_type, bool p_goOn) { m_type = p_type; m_goOn = p_goOn; }
			public override Step StateType { get { return m_type; } }
			public override void OnEnterState() { if (m_goOn) m_fsm.SetNextState(Step.Second); }
		}

		[Fact]
		public void StateMachineTakesAChangeAskedForOnEnteringAtTheNextUpdate()
		{
			Steps steps = new Steps();
			steps.Init(null);
			steps.Update();
			Assert.Equal(Step.First, steps.CurrentStateType);
			steps.Update();
			Assert.Equal(Step.Second, steps.CurrentStateType);
		}

		[Fact]
		public void SpecialMoveBarFillsFromPlaysAndEmptiesWhenSprinting()
		{
			MakeMatch(180f);
			SpecialMoveBarBalance balance = MakeBars(0f);
			balance.OnPassSuccessValue = 0.2f;
			balance.OnDefenseSuccessValue = 0.3f;
			balance.OnShootFailedValue = 0.1f;
			balance.OnGoalScoredValue = 0.25f;
			balance.OnGoalSufferedValue = 0.4f;
			List<FieldSide> ready = Record(Signals.Gameplay.OnSpecialMoveReady);
			EngineLoop.Frame();
			SpecialMoveBar left = SpecialMoveBar.LeftBar, right = SpecialMoveBar.RightBar;

			// Each play adds its value times the captain's charge multiplier (Finn: 1.5); a save is a defence for
			// the keeper's side and a failed shot for the other.
			Signals.Match.OnMatchSetupFinished.Dispatch();
			Signals.Gameplay.OnPassSuccess.Dispatch(FieldSide.Left, null, null);
			Signals.Gameplay.OnDefenseSuccess.Dispatch(FieldSide.Right, GoalKeeperAgent.DefenseReactionType.Catch);
			Near(0.45f, right.BarCompletion);
			Near(0.45f, left.BarCompletion);
			Signals.Match.OnGoalScored.Dispatch(FieldSide.Left, null);
			Near(0.825f, left.BarCompletion);
			Assert.True(SpecialMoveBar.IsRightReady && !SpecialMoveBar.IsLeftReady);
			Signals.Gameplay.OnPassSuccess.Dispatch(FieldSide.Left, null, null);
			Signals.Gameplay.OnPassSuccess.Dispatch(FieldSide.Left, null, null);
			Assert.Equal(1f, left.BarCompletion);
			Assert.Equal(new[] { FieldSide.Right, FieldSide.Left }, ready);

			// Sprinting spends the charge while there is some.
			int frames = 0;
			for (; SpecialMoveBar.ApplySprint(FieldSide.Left); frames++)
				EngineLoop.Frame();
			Assert.InRange(frames, 60, 600);
			Assert.InRange(left.BarCompletion, 0f, 0.01f);
			NoExceptions();
		}

		[Fact]
		public void SpecialMoveBarRules()
		{
			MakeMatch(180f);
			SpecialMoveBarBalance balance = MakeBars(0.1f);
			balance.OnTackleSuccessValue = 0.2f;
			balance.OnTackledValue = 0.1f;
			balance.OnDribbleSuccessValue = 0.3f;
			CharacterActor leftKid = MakePlayer(CharacterModel.OffensiveKid, FieldSide.Left);
			CharacterActor rightKid = MakePlayer(CharacterModel.DefensiveKid, FieldSide.Right);
			List<FieldSide> ready = Record(Signals.Gameplay.OnSpecialMoveReady);
			SpecialMoveBar left = SpecialMoveBar.LeftBar, right = SpecialMoveBar.RightBar;

			// Nothing fills before the match is set up and the captains known; then the bar fills by itself.
			EngineLoop.Run(30);
			Assert.Equal(0f, left.BarCompletion);
			Signals.Match.OnMatchSetupFinished.Dispatch();
			EngineLoop.Run(60);
			Near(0.15f, left.BarCompletion, 0.003f);
			Near(0.15f, right.BarCompletion, 0.003f);

			// Tackles and dribbles count for the side of whoever made them.
			SpecialMoveBar.ResetBar(FieldSide.Left);
			SpecialMoveBar.ResetBar(FieldSide.Right);
			Signals.Gameplay.OnTackleSuccess.Dispatch(rightKid, leftKid);
			Signals.Gameplay.OnDribbleSuccess.Dispatch(leftKid);
			Near(0.3f, right.BarCompletion);
			Near(0.6f, left.BarCompletion);

			// The tutorial refills faster; a bar emptied and filled again is ready again.
			SpecialMoveBar.TutorialRegenActive = true;
			EngineLoop.Run(30);
			SpecialMoveBar.ResetBar(FieldSide.Left);
			EngineLoop.Run(30);
			Assert.Equal(new[] { FieldSide.Left, FieldSide.Right, FieldSide.Left }, ready);
			NoExceptions();
		}

		[Fact]
		public void PowerUpPickupBoostsTheTeamForItsDuration()
		{
			MakeMatch(180f);
			PowerUpSpawner spawner = MakeSpawner(1f, 2f);
			CharacterActor runner = MakePlayer(CharacterModel.OffensiveKid, FieldSide.Left);
			CharacterActor mate = MakePlayer(CharacterModel.PlaymakerKid, FieldSide.Left);
			CharacterActor rival = MakePlayer(CharacterModel.DefensiveKid, FieldSide.Right);
			List<PowerUpTrigger> spawned = Record(Signals.Gameplay.OnPowerUpSpawn);
			MatchController.StartMatch();

			// The first pickup lies in the area once the start time and one interval have run on the match clock.
			EngineLoop.Run(170);
			Assert.Null(spawner.GetNearestPowerUpTrigger(Vector3.zero));
			EngineLoop.Run(20);
			PowerUpTrigger pickup = Assert.Single(spawned);
			Assert.Equal(pickup, spawner.GetNearestPowerUpTrigger(Vector3.zero));
			Assert.True(Mathf.Abs(pickup.transform.position.x) <= 10f && Mathf.Abs(pickup.transform.position.z) <= 5f);

			// Collected, it boosts the collector's whole team for its 3 s.
			pickup.CollectAndActivate(runner);
			Assert.Equal(7f, runner.DataProvider.GetStat(CharacterStat.MoveSpeed));
			Assert.Equal(6.5f, mate.DataProvider.GetStat(CharacterStat.MoveSpeed));
			Assert.Equal(4f, rival.DataProvider.GetStat(CharacterStat.MoveSpeed));
			EngineLoop.Frame();
			Assert.Null(spawner.GetNearestPowerUpTrigger(Vector3.zero));
			EngineLoop.Run(100);
			Assert.True(runner.IsPowerupActive && spawned.Count == 1);

			// The next pickup comes one interval after the last; the boost ends on time.
			EngineLoop.Run(85);
			Assert.Equal(2, spawned.Count);
			Assert.Equal(4.5f, mate.DataProvider.GetStat(CharacterStat.MoveSpeed));
			NoExceptions();
		}

		[Fact]
		public void PowerUpRules()
		{
			MakeMatch(180f);
			PowerUpSpawner spawner = MakeSpawner(0f, 1f);
			MakeBars(0f).OnSpecialMoveBarBonusPowerUpValue = 0.4f;
			CharacterActor runner = MakePlayer(CharacterModel.OffensiveKid, FieldSide.Left);
			CharacterActor rival = MakePlayer(CharacterModel.DefensiveKid, FieldSide.Right);
			List<PowerUpTrigger> spawned = Record(Signals.Gameplay.OnPowerUpSpawn);
			MatchController.StartMatch();
			Signals.Match.OnMatchSetupFinished.Dispatch();

			// Another pickup restarts the boost instead of adding to it; a forced duration (from the network) wins.
			spawner.SpawnPowerUpTrigger(PowerUp.PowerUpTypes.RunningPowerUp, Vector3.zero).CollectAndActivate(runner);
			spawner.SpawnPowerUpTrigger(PowerUp.PowerUpTypes.RunningPowerUp, Vector3.zero).CollectAndActivate(runner, 1f);
			Assert.Equal(7f, runner.DataProvider.GetStat(CharacterStat.MoveSpeed));
			EngineLoop.Run(65);
			Assert.Equal(5f, runner.DataProvider.GetStat(CharacterStat.MoveSpeed));

			// The bar bonus charges the collector's special move bar and no stat.
			spawner.SpawnPowerUpTrigger(PowerUp.PowerUpTypes.SpecialMoveBarBonus, Vector3.zero).CollectAndActivate(rival);
			Near(0.6f, SpecialMoveBar.RightBar.BarCompletion);
			Assert.False(rival.IsPowerupActive);

			// A goal ends the boosts and clears the pickups; none spawns while the clock is stopped, or in training.
			spawner.SpawnPowerUpTrigger(PowerUp.PowerUpTypes.RunningPowerUp, Vector3.zero).CollectAndActivate(runner);
			PowerUpTrigger lying = spawner.SpawnPowerUpTrigger(PowerUp.PowerUpTypes.RunningPowerUp, Vector3.one);
			int before = spawned.Count;
			MatchController.GoalScored(FieldSide.Right, rival);
			Assert.False(runner.IsPowerupActive);
			Assert.False(lying.gameObject.activeSelf);
			EngineLoop.Run(120);
			Assert.Null(spawner.GetNearestPowerUpTrigger(Vector3.zero));
			GameFlowFacade.IsTrainingMode = true;
			MatchController.ResetMatch();
			MatchController.StartMatch();
			EngineLoop.Run(120);
			Assert.Equal(before, spawned.Count);
			NoExceptions();
		}

		[Fact]
		public void MatchClockRunsAndGoalsAreCountedAndPauseIt()
		{
			MakeMatch(3f);
			Ball ball = Ball.Instance;
			CharacterActor scorer = MakePlayer(CharacterModel.OffensiveKid, FieldSide.Left);
			CharacterActor rival = MakePlayer(CharacterModel.DefensiveKid, FieldSide.Right);
			List<int> countdowns = Record(Signals.Match.OnMatchCountdownStart);
			List<CharacterActor> scorers = Record(Signals.Match.OnGoalScored);
			Near(3.1f, GameDataRepository.GetFloat(GameDataType.MatchTimeRemaining));
			float elapsed = MatchController.ElapsedTime;

			// The clock runs from the kick-off (the end of the countdown animation starts the match).
			MatchController.StartMatch();
			EngineLoop.Run(60);
			Near(2.1f, MatchController.RemainingTime, 0.02f);
			Near(elapsed + 1f, MatchController.ElapsedTime, 0.02f);
			Near(MatchController.RemainingTime, GameDataRepository.GetFloat(GameDataType.MatchTimeRemaining));

			// A goal counts for the scoring side (its last ball holder scored), frees the ball and stops the clock.
			ball.SetOwner(scorer.BallOwner);
			MatchController.GoalScored(FieldSide.Left);
			Assert.Equal(new[] { scorer }, scorers);
			Assert.Equal(1, GameDataRepository.GetInt(GameDataType.LeftSideGoals));
			Assert.Equal(FieldSide.Left, MatchController.WinningSide);
			Assert.Null(ball.Owner);
			Assert.Equal(1, MatchStats.GetStat(FieldSide.Left, MatchStats.MatchStatType.RegularGoal));
			Assert.Equal(1, MatchStats.GetStat(FieldSide.Right, MatchStats.MatchStatType.GoalSuffered));
			float remaining = MatchController.RemainingTime;
			EngineLoop.Run(60);
			Assert.Equal(remaining, MatchController.RemainingTime);

			// After the celebration (3.5 s) and a pause (1.5 s) comes the next countdown, then play.
			EngineLoop.Run(225);
			Assert.Empty(countdowns);
			EngineLoop.Run(20);
			Assert.Single(countdowns);
			MatchController.StartMatch();
			EngineLoop.Run(60);
			Near(remaining - 1f, MatchController.RemainingTime, 0.02f);

			// A star ball goal in the last 1.5 s counts as both, not as a regular goal; then the star ball goes out.
			FieryBallSystem.SetLevel(1);
			MatchController.GoalScored(FieldSide.Right, rival);
			Assert.Equal(FieldSide.Undefined, MatchController.WinningSide);
			Assert.Equal(1, MatchStats.GetStat(FieldSide.Right, MatchStats.MatchStatType.LastSecondGoal));
			Assert.Equal(1, MatchStats.GetStat(FieldSide.Right, MatchStats.MatchStatType.StarBallGoal));
			Assert.Equal(0, MatchStats.GetStat(FieldSide.Right, MatchStats.MatchStatType.RegularGoal));
			EngineLoop.Frame();
			Assert.False(FieryBallSystem.StarBallActive);
			NoExceptions();
		}

		[Fact]
		public void MatchTiedAtFullTimeGoesToGoldenGoal()
		{
			MakeMatch(1f).LongOvertimeTime = new Vector2(1f, 1f);
			CharacterActor scorer = MakePlayer(CharacterModel.OffensiveKid, FieldSide.Left);
			List<int> overtime = Record(Signals.Match.OnMatchOvertimeStart), longOvertime = Record(Signals.Match.OnMatchExtendedOvertime);
			MatchController.StartMatch();

			// No goal counts while the clock is stopped.
			MatchController.PauseMatch();
			MatchController.GoalScored(FieldSide.Left, scorer);
			Assert.Equal(0, MatchController.LeftTeamScore);
			MatchController.ResumeMatch();

			// Tied at 0:00, play goes on with the clock held at zero; a long overtime is announced once, on time.
			EngineLoop.Run(50);
			Assert.False(MatchController.IsOnOvertime);
			EngineLoop.Run(20);
			Assert.True(MatchController.IsOnOvertime);
			Assert.Equal(0f, MatchController.RemainingTime);
			Assert.True(MatchController.MatchTimerRunning);
			EngineLoop.Run(50);
			Assert.Empty(longOvertime);
			EngineLoop.Run(140);
			Assert.Single(overtime);
			Assert.Single(longOvertime);
			Assert.False(MatchController.MatchHasEnded);
			NoExceptions();
		}

		[Fact]
		public void BallResetDuringAPassLetsTheReceiversMatesTakeIt()
		{
			Ball ball = MakeBall();
			CharacterActor passer = MakePlayer(CharacterModel.OffensiveKid, FieldSide.Left);
			CharacterActor receiver = MakePlayer(CharacterModel.PlaymakerKid, FieldSide.Left);
			CharacterActor mate = MakePlayer(CharacterModel.DefensiveKid, FieldSide.Left);
			receiver.transform.position = new Vector3(8f, 0f, 0f);
			mate.transform.position = new Vector3(-8f, 0f, 0f);
			EngineLoop.Frame();
			ball.SetOwner(passer.BallOwner, false);
			ball.Pass(passer.BallOwner, receiver.BallOwner, 10f, 0f, 0f, false, false);
			EngineLoop.Frame();
			Assert.True(ball.IsPassing);

			// A reset (kick-off, position reset) ends the pass in flight, so the receiver's mates may take the ball.
			ball.Reset();
			Assert.False(ball.IsPassing);
			ball.SetOwner(mate.BallOwner, false);
			Assert.Same(mate.BallOwner, ball.Owner);
			NoExceptions();
		}

		[Fact]
		public void PauseThenUnpauseInOneFrameAndLerpFromStopKeepTimeRunning()
		{
			m_undo.Add(() => { TimescaleManager.Unpause(); TimescaleManager.LerpTimeScaleTo(1f); EngineLoop.Frame(); });

			// A pause taken back in the same frame leaves time running.
			TimescaleManager.Pause(false);
			TimescaleManager.Unpause();
			EngineLoop.Run(2);
			Assert.Equal(1f, Time.timeScale);
			Assert.False(TimescaleManager.GameIsPaused);

			// From a stopped game the scale comes back in the given real time.
			TimescaleManager.Pause(false);
			EngineLoop.Frame();
			Assert.Equal(0f, Time.timeScale);
			TimescaleManager.LerpTimeScaleTo(1f, 0.5f);
			EngineLoop.Run(40);
			Assert.Equal(1f, Time.timeScale);
			NoExceptions();
		}

		// The match end hands the score to the championship (OnMatchSubmitResults), as a championship match does.
		static void PlayCupMatch(bool p_playerWins)
		{
			SinglePlayerChampionshipController cup = GameFlowFacade.Championship;
			bool playerLeft = cup.NextPlayerMatch.LeftTeamCaptain == cup.PlayerTeam.Captain;
			int left = playerLeft == p_playerWins ? 3 : 1, right = 4 - left;
			GameFlowFacade.SetupChampionshipMatchListeners();
			Signals.Match.OnMatchSubmitResults.Dispatch(left > right ? FieldSide.Left : FieldSide.Right, left, right);
		}

		[Fact]
		public void ChampionshipPlayerWinningEveryMatchTakesTheCup()
		{
			PlayerPrefs.DeleteAll();
			ProfileFacade.Initialize();
			GameFlowFacade.CreateChampionship(new TeamFormation(CharacterModel.Jake));
			SinglePlayerChampionshipController cup = GameFlowFacade.Championship;

			// Sixteen different captains are drawn into the first round, the player among them.
			List<CharacterModel> seeded = Enumerable.Range(0, 8).Select(p_order => cup.FindMatch(ChampionshipStage.RoundOf16, p_order))
				.SelectMany(p_match => new[] { p_match.LeftTeamCaptain, p_match.RightTeamCaptain }).ToList();
			Assert.Equal(16, seeded.Distinct().Count());
			Assert.Contains(CharacterModel.Jake, seeded);

			for (int stage = 3; stage >= 0; stage--)
			{
				Assert.Equal((ChampionshipStage)stage, cup.CurrentStage);
				Assert.Equal(stage, cup.NextPlayerMatch.ChampionshipStage);
				MatchInfo info = cup.GetNextPlayerMatch();
				FieldSide player = info.GetTeam(FieldSide.Left).Formation.Captain == CharacterModel.Jake ? FieldSide.Left : FieldSide.Right;
				Assert.Equal(TeamControl.LocalPlayer, info.GetTeam(player).Control);
				Assert.Equal(TeamControl.AI, info.GetTeam(MatchEnums.GetOppositeTeam(player)).Control);
				Assert.True(stage > 0 || info.Stadium == StadiumModel.CNStadium);
				PlayCupMatch(true);
			}

			// The other matches, the third-place one too, were played out around the player.
			Assert.Equal(EPlayerStanding.First, cup.PlayerStanding);
			CharacterModel[] standings = cup.GetChampionshipStandings();
			Assert.Equal(CharacterModel.Jake, standings[0]);
			Assert.Equal(16, standings.Distinct().Count());
			Assert.Equal(12, cup.GetNumberOfGoals(CharacterModel.Jake));
			Assert.True(cup.IsFirstWin);
			Assert.Null(cup.NextPlayerMatch);
			SinglePlayerChampionshipModel saved = ProfileFacade.GetChampionship();
			Assert.Equal(CharacterModel.Jake, saved.WinnerFinal.WinnerCaptain);
			Assert.NotEqual(CharacterModel.None, saved.LoserFinal.WinnerCaptain);
		}

		[Fact]
		public void ChampionshipLossesDecideTheStanding()
		{
			PlayerPrefs.DeleteAll();
			ProfileFacade.Initialize();

			// A quarter-final loss puts the player out, and the cup is played out without them.
			GameFlowFacade.CreateChampionship(new TeamFormation(CharacterModel.Finn));
			PlayCupMatch(true);
			PlayCupMatch(false);
			Assert.Null(GameFlowFacade.Championship.NextPlayerMatch);
			Assert.Equal(EPlayerStanding.Disqualified, GameFlowFacade.Championship.PlayerStanding);

			// A semi-final loss leads to the third-place match; a lost final is second place.
			GameFlowFacade.CreateChampionship(new TeamFormation(CharacterModel.Finn));
			PlayCupMatch(true);
			PlayCupMatch(true);
			PlayCupMatch(false);
			Assert.True(GameFlowFacade.Championship.NextPlayerMatch.IsThirdPlaceFinal);
			Assert.Equal(EPlayerStanding.NotFinished, GameFlowFacade.Championship.PlayerStanding);
			PlayCupMatch(true);
			Assert.Equal(EPlayerStanding.Third, GameFlowFacade.Championship.PlayerStanding);
			Assert.Equal(EPlayerStanding.Second, SinglePlayerChampionshipController.GetSimulatedFinishedChampionship(2, CharacterModel.Finn).PlayerStanding);

			// Only a full bracket can be built.
			Assert.Null(SinglePlayerChampionshipModel.Create(12, new TeamFormation(CharacterModel.Finn)));
		}

		// When a ball from p_position with p_velocity, without drag, comes down to height p_y.
		static float FallTime(Vector3 p_position, Vector3 p_velocity, float p_y)
		{
			float g = -Physics.gravity.y;
			return (p_velocity.y + Mathf.Sqrt(p_velocity.y * p_velocity.y + 2f * g * (p_position.y - p_y))) / g;
		}

		[Fact]
		public void BallFlightPredictionFindsWhereTheBallComesDown()
		{
			Vector3 position = new Vector3(1f, 1f, 2f), velocity = new Vector3(6f, 8f, -3f);
			PhysXPrediction.TrajectorySample ground = PhysXPrediction.GetTrajectorySampleAtGround(position, velocity, 0f);
			float t = FallTime(position, velocity, 0f);
			Near(t, ground.PositionTime, 0.05f);
			Near(0f, ground.Position.y, 0.001f);
			Near(position.x + velocity.x * t, ground.Position.x, 0.3f);
			Near(position.z + velocity.z * t, ground.Position.z, 0.2f);
			PhysXPrediction.TrajectorySample dragged = PhysXPrediction.GetTrajectorySampleAtGround(position, velocity, 0.5f);
			Assert.True(dragged.PositionTime < ground.PositionTime && dragged.Position.x < ground.Position.x);
			Near(0.55f, PhysXPrediction.GetTrajectorySampleAtTime(position, velocity, 0f, 0.55f).PositionTime);
		}

		[Fact]
		public void BallFlightPredictionRules()
		{
			Vector3 position = new Vector3(0f, 1f, 0f), velocity = new Vector3(4f, 5f, 0f);

			// A height above the top gives the top; a ball falling below the height already is where it is; one
			// starting below it is caught on its way down.
			PhysXPrediction.TrajectorySample top = PhysXPrediction.GetTrajectorySampleOnFallingY(position, velocity, 0f, 10f);
			Near(1f + 25f / (-2f * Physics.gravity.y), top.Position.y, 0.1f);
			PhysXPrediction.TrajectorySample falling = PhysXPrediction.GetTrajectorySampleOnFallingY(position, -Vector3.up, 0f, 2f);
			Assert.Equal(0f, falling.PositionTime);
			Assert.Equal(position, falling.Position);
			PhysXPrediction.TrajectorySample hand = PhysXPrediction.GetTrajectorySampleOnFallingY(position, velocity, 0f, 1.5f);
			Near(FallTime(position, velocity, 1.5f), hand.PositionTime, 0.05f);
			Near(1.5f, hand.Position.y, 0.001f);

			// The ground track passes closest to a point beside it at the foot of the perpendicular.
			PhysXPrediction.TrajectorySample closest = PhysXPrediction.GetTrajectorySampleOnClosestXZPosition(position, velocity, 0f, new Vector3(3f, 0f, 5f));
			Near(0.75f, closest.PositionTime, 0.02f);
		}

		[Fact]
		public void BalanceProvidersReadTheTablesAndAddBonuses()
		{
			CharacterDataProvider finn = SuperstarSoccerBalance.GetCharacterDataProvider(CharacterModel.Finn);
			Assert.Equal(6f, finn.GetStat(CharacterStat.MoveSpeed));
			Assert.Equal(4f, SuperstarSoccerBalance.GetCharacterDataProvider(CharacterModel.DefensiveKid).GetStat(CharacterStat.MoveSpeed));

			// While its special move runs a captain gets its speed bonus, and a power-up's column adds on top.
			finn.ActivateSpecialMove();
			finn.AddPowerUp(SuperstarSoccerBalance.GetPowerUpDataProvider(PowerUp.PowerUpTypes.RunningPowerUp));
			Assert.Equal(11, finn.GetIntStat(CharacterStat.MoveSpeed));
			Assert.Equal(20f, finn.GetStat(CharacterStat.TurningSpeed));

			// Captains have their own row while their special move runs, and resist what its victim state column says.
			Assert.Equal(9f, SuperstarSoccerBalance.GetSpecialCharacterDataProvider(CharacterModel.Finn).GetStat(CharacterStat.MoveSpeed));
			VulnerabilityDataProvider finnSpecial = SuperstarSoccerBalance.GetVulnerabilityDataProvider(StunVulnerability.GetVictimSpecialState(CharacterModel.Finn));
			Assert.False(finnSpecial.IsVulnerableTo(StunVulnerability.Actions.Tackle));
			Assert.True(finnSpecial.IsVulnerableTo(StunVulnerability.Actions.StrongBallHit));
		}

		// A formation example as the scene holds it: the ball spot, then the spots of the four field players, which
		// stand at offset p_shift from those of the first example.
		static void AddExample(GameObject p_set, Vector3 p_ball, Vector3 p_shift)
		{
			GameObject view = Child(p_set, "Formation");
			view.AddComponent<FormationView>();
			foreach (Vector3 spot in new[] { p_ball, new Vector3(-5, 0, -5) + p_shift, new Vector3(-5, 0, 5) + p_shift, new Vector3(5, 0, -5) + p_shift, new Vector3(5, 0, 5) + p_shift })
				Child(view, "Spot", spot);
		}

		[Fact]
		public void FormationSetBlendsTheExamplesAroundTheBall()
		{
			GameObject set = new GameObject("Formations");
			set.SetActive(false);
			DelaunaySetView delaunay = set.AddComponent<DelaunaySetView>();
			delaunay.PointsAreChildren = false;
			FormationSet formations = set.AddComponent<FormationSet>();
			Vector3 a = new Vector3(-10, 0, -10), b = new Vector3(10, 0, -10), c = new Vector3(0, 0, 10);
			AddExample(set, a, Vector3.zero);
			AddExample(set, b, new Vector3(0, 0, 6));
			AddExample(set, c, new Vector3(6, 0, 0));
			set.SetActive(true);
			delaunay.RecalculateNow = true; // the inspector's button; scenes hold the triangulation baked
			EngineLoop.Frame();

			// On an example's ball spot, that example; inside the triangle, the three blended by closeness.
			Near(new Vector3(-5, 0, 5), formations.GetFormation(a, false).CharacterPositions[1]);
			Formation centre = formations.GetFormation((a + b + c) / 3f, false);
			Near((a + b + c) / 3f, centre.BallPosition);
			Near(new Vector3(-3, 0, 7), centre.CharacterPositions[1]);

			// The right team sees the examples turned half-way round the centre spot.
			Near(new Vector3(5, 0, -5), formations.GetFormation(-a, true).CharacterPositions[1]);

			// Outside the examples, the nearest edge's two blend.
			Near(new Vector3(-5, 0, -2), formations.GetFormation(new Vector3(0, 0, -20), false).CharacterPositions[0]);

			// A team whose set gives no formation (nothing triangulated) plays on.
			MakeBall();
			GameObject unbaked = new GameObject("Unbaked");
			unbaked.AddComponent<DelaunaySetView>();
			TeamFormationAgent team = new GameObject("Team").AddComponent<TeamFormationAgent>();
			team.Team = FieldSide.Left;
			team.DefensiveFormationSet = unbaked.AddComponent<FormationSet>();
			EngineLoop.Run(2);
			NoExceptions();
		}

		[Fact]
		public void DefenderRetreatsTowardItsOwnGoalOnEitherSide()
		{
			MakeMatch(180f);
			GameObject field = new GameObject("Field");
			field.SetActive(false);
			FieldArea area = field.AddComponent<FieldArea>();
			area.BottomLeft = Child(field, "BottomLeft", new Vector3(-20, 0, -10)).transform;
			area.TopRight = Child(field, "TopRight", new Vector3(20, 0, 10)).transform;
			typeof(FieldManager).GetField("m_fieldMovementArea", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(field.AddComponent<FieldManager>(), area);
			field.SetActive(true);
			MatchController.StartMatch();

			// On the centre line a defender's spot moves back by DefensiveRetreatAtMidField, toward its own goal.
			foreach (FieldSide side in new[] { FieldSide.Left, FieldSide.Right })
			{
				FieldCharacterAgent defender = MakePlayer(CharacterModel.DefensiveKid, side).gameObject.AddComponent<FieldCharacterAgent>();
				defender.FormationPosition = Vector3.zero;
				Assert.Equal(side == FieldSide.Left ? -6f : 6f, defender.FormationPosition.x, 3);
			}
		}

		[Fact]
		public void StoppingTrainingClosesTheOpenStepEvenTheFirst()
		{
			ProfileFacade.Initialize();
			GameObject input = new GameObject("InputManager");
			input.AddComponent<GameInputManager>().CharacterIndicatorPrefab = new GameObject("Indicator").AddComponent<ActiveCharacterIndicator>();
			EngineLoop.Frame();
			GameInputManager.AddPlayer(FieldSide.Left, TeamControl.LocalPlayer);
			m_undo.Add(() => Signals.Match.OnMatchReset.Dispatch());
			GameObject root = new GameObject("Training");
			root.SetActive(false);
			TrainingAssistController training = root.AddComponent<TrainingAssistController>();
			BaseTrainingAssist step = new GameObject("Movement").AddComponent<BaseTrainingAssist>();
			training.TrainingAssists = new List<BaseTrainingAssist> { step };
			List<bool> closed = Record(Signals.Gameplay.OnTutorialStepComplete);

			training.ToggleTrainingAssist();
			Assert.True(step.gameObject.activeSelf && training.CurrentAssistIndex == 0);
			training.ToggleTrainingAssist();
			Assert.False(step.gameObject.activeSelf || root.activeSelf);
			Assert.Equal(new[] { false }, closed);
		}
	}
}

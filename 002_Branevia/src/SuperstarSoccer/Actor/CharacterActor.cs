using Branevia.SuperstarSoccer.AI;
using Branevia.SuperstarSoccer.Animation;
using Branevia.SuperstarSoccer.Balance;
using Branevia.SuperstarSoccer.Balance.Character;
using Branevia.SuperstarSoccer.Balance.Mechanics;
using Branevia.SuperstarSoccer.Characters;
using Branevia.SuperstarSoccer.Celebration;
using Branevia.SuperstarSoccer.Gameplay;
using Branevia.SuperstarSoccer.Gameplay.Movement;
using Branevia.SuperstarSoccer.Gameplay.PowerUps;
using Branevia.SuperstarSoccer.Gameplay.Mechanics.Basic;
using Branevia.SuperstarSoccer.Input;
using Branevia.SuperstarSoccer.Match;
using Branevia.SuperstarSoccer.Network;
using Branevia.SuperstarSoccer.Signals;
using static Branevia.SuperstarSoccer.Signals.Gameplay;
using static Branevia.SuperstarSoccer.Signals.Match;
using Branevia.SuperstarSoccer.Utilities;

using System.Collections.Generic;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Actor
{
    /// <summary>
    /// Per-footballer hub that finds its sibling components in Initialize and keeps CurrentAction
    /// consistent with AI control, animation state, pass targeting and NavMesh avoidance.
    /// </summary>
    public class CharacterActor : MonoBehaviour
    {
        #region PROPERTIES

        /// <summary>
        /// All information regarding the action currently taken by the character itself,
        /// even if they are network controlled.
        /// </summary>
        private CharacterAction m_currentAction;
        public CharacterAction CurrentAction
        {
            get { return m_currentAction; }
            set
            {
                // Setting the same action again is a no-op, so a repeated assignment never resets
                // triggers, clears SecondaryAction or toggles AI control.
                if (value != m_currentAction)
                {
                    if (value != CharacterAction.None)
                    {
                        DebugMessenger.LogWarning<CharacterActor>(name + ": START " + value.ToString(), this);
                    }
                    else // CharacterAction.None
                    {
                        DebugMessenger.LogWarning<CharacterActor>(name + ": FINISH " + m_currentAction.ToString(), this);
                        // Returning to None clears pending animator triggers and the direction
                        // lock so a finished action cannot leak a trigger into the next one.
                        PlayerAnimation.ResetAllTriggers();
                        PlayerAnimation.UnlockDirection();
                    }

                    // The AI takes over while a pass is on its way and hands control back only
                    // when leaving a receiving action; switching between two receiving actions
                    // keeps the AI enabled.
                    if (IsPassReceivingAction(value))
                    {
                        if (!ControlledByCharacterAI)
                        {
                            ControlledByCharacterAI = true;
                        }
                    }
                    else if (IsPassReceivingAction(m_currentAction))
                    {
                        if (ControlledByCharacterAI)
                        {
                            ControlledByCharacterAI = false;
                        }
                    }

                    // Any change of action drops the queued follow-up, so SecondaryAction must be
                    // set after CurrentAction, not before.
                    SecondaryAction = CharacterAction.None;
                    m_currentAction = value;
                }
            }
        }

        /// <summary>
        /// Describes the action that needs to be performed after the current one
        /// is finished.
        /// </summary>
        public CharacterAction SecondaryAction { get; set; }

        /// <summary>
        /// Has it started any of the actions that make him able or
        /// not to start a tackle?
        /// </summary>
        public bool CanTackle => !IsSlowed;

        /// <summary>
        /// Has it started any of the actions that make him able or
        /// not to start a dribble?
        /// </summary>
        public bool CanDribble => !IsSlowed;


        /// <summary>
        /// Special moves need a running match clock and the character either idle or charging, so a
        /// charged shot or pass can be swapped for a special move.
        /// </summary>
        public bool CanDoSpecialMoveAction => MatchController.MatchTimerRunning && (CurrentAction == CharacterAction.None || IsCharging);

        /// <summary>
        /// Is the character we are currently controlling the captain? 
        /// </summary>
        public bool IsCaptain => CharacterEnums.IsCaptain(Model);

        /// <summary>
        /// Is the character we are currently controlling a minion?
        /// </summary>
        public bool IsMinion => CharacterEnums.IsMinion(Model);

        /// <summary>
        /// Is the character we are currently controlling the goalker?
        /// </summary>
        public bool IsGoalKeeper => Model == CharacterModel.GoalKeeper;

        public bool ControlledByCharacterAI
        {
            get
            {
                // Without a CharacterAgent, which Initialize destroys on remote field players, the
                // character is never AI controlled.
                return CharacterAgent != null ? CharacterAgent.enabled : false;
            }
            set
            {
                if (CharacterAgent != null)
                {
                    CharacterAgent.enabled = value;
                }

                // Priority is refreshed even when there is no agent to toggle, since
                // ControlledByCharacterAI feeds the priority choice.
                UpdateNavMeshAgentPriority();
            }
        }

        /// <summary>
        /// Does the character we are currently controlling have the ball in possession after a lerp animation?
        /// </summary>
        public bool HasBall { get { return BallOwner.HasBall; } }
        /// <summary>
        /// Is the character we are currently controlling receiving a pass?
        /// </summary>
        public bool IsReceivingPass => IsPassReceivingAction(m_currentAction);

        /// <summary>
        /// Is the character we are currently controlling doing a kick?
        /// </summary>
        public bool IsKicking => CurrentAction == CharacterAction.Shoot || CurrentAction == CharacterAction.Pass || CurrentAction == CharacterAction.HeadStrike || CurrentAction == CharacterAction.HeadPass;

        /// <summary>
        /// Is the character screening himself against an enemy without possession?
        /// </summary>
        public bool IsDefending => CurrentAction == CharacterAction.DefenseLerp || CurrentAction == CharacterAction.DefenseRecovery;

        /// <summary>
        /// Is the character we are controlling doing a tackle?
        /// </summary>
        public bool IsTackling => CurrentAction == CharacterAction.Tackle;

        /// <summary>
        /// Is the character we are controlling doing a dribble?
        /// </summary>
        public bool IsDribbling => CurrentAction == CharacterAction.DribbleIntro || CurrentAction == CharacterAction.DribbleActive || CurrentAction == CharacterAction.DribbleRecovery;

        /// <summary>
        /// Is the character we are controlling stunned?
        /// </summary>
        public bool IsStunned => CurrentAction == CharacterAction.Stun;

        /// <summary>
        /// Is the character we are controlling moving towards the ball after a duel?
        /// </summary>
        public bool IsLerping => CurrentAction == CharacterAction.LowLerp || CurrentAction == CharacterAction.HighLerp;

        /// <summary>
        /// Is the character we are controlling charging a ball action?
        /// </summary>
        public bool IsCharging => IsChargingAction(CurrentAction);

        /// <summary>
        /// Is the character we are controlling doing any action that uses the ball herself?
        /// </summary>
        public bool IsDoingBallAction => IsCharging || CurrentAction == CharacterAction.ChipShotHolding;

        /// <summary>
        /// Is the character we are controlling performing a special action?
        /// </summary>
        public bool IsSpecialMoveActive => Mechanics.SpecialMoveMechanic == null ? false : Mechanics.SpecialMoveMechanic.IsSpecialMoveActive;

        /// <summary>
        /// Is a powerup active on the character we are currently controlling?
        /// </summary>
        public bool IsPowerupActive => DataProvider.IsPowerupActive;

        /// <summary>
        /// Determines if the current character that has possession of the ball has started a star ball
        /// </summary>
        public bool IsStarBallActive =>
            Ball.Instance.Owner == BallOwner &&
            Gameplay.FieryBall.FieryBallSystem.StarBallActive;

        public bool IsSlowed => Mechanics.IsSlowed;

        public bool IsLocal { get; private set; }
        public bool IsLocalFieldPlayerOrEnemyGK
        {
            get
            {
                if (MatchController.GameIsNetworked)
                {
                    // Networked: true for the local side's field players and for the opposing
                    // goalkeeper, because the goalkeeper keeps its agent on both ends. Offline
                    // every character counts.
                    return IsLocal ^ IsGoalKeeper;
                }
                else
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// Is the character able to move?
        /// </summary>
        public bool CanMove
        {
            get
            {
                switch (CurrentAction)
                {
                    // Charging, receiving and chip-holding states keep movement input; every timed
                    // mechanic not listed here locks it.
                    case CharacterAction.PassCharging:
                    case CharacterAction.PassChargingDuringReceivingPass:
                    case CharacterAction.ReceivingPass:
                    case CharacterAction.ShootCharging:
                    case CharacterAction.ShootChargingDuringReceivingPass:
                    case CharacterAction.None:
                    case CharacterAction.Commemoration:
                    case CharacterAction.ChipShotHolding:
                        return true;

                    default:
                        return false;
                }
            }
        } 

        /// <summary>
        /// Does the character we are currently controlling have a non-zero movement input?
        /// </summary>
        public bool IsMoving => CharacterMovement.InputDirection.sqrMagnitude > 0.01f;

        /// <summary>
        /// Is the character we are currently controlling moving towards a target position
        /// </summary>
        public bool IsMovingTowardsPosition => CharacterMovement.IsMovingTowardsTarget;

        /// <summary>
        /// Returns the input direction if the character is moving, or their forward vector otherwise.
        /// </summary>
        public Vector3 MovementDirection => IsMoving ? CharacterMovement.InputDirection : this.transform.forward;

        /// <summary>
        /// Returns the ball picker owned either by this character or by their temporary passer.
        /// </summary>
        public BallPicker BallPicker => BallOwner != null ? BallOwner.BallPicker : null;

        /// <summary>
        /// Returns the current captain for the selected team.
        /// </summary>
        public CharacterModel Captain { get; private set; }


        string m_nameWithTeam;
        public string NameWithTeam
        {
            get
            {
                // Cached on first read; Team and Model are only set in Initialize, so a read
                // before Initialize caches the default values for good.
                if (m_nameWithTeam == null)
                {
                    m_nameWithTeam = Team.ToString() + " " + Model.ToString();
                }

                return m_nameWithTeam;
            }
        }


        bool m_avoidsOtherPlayers;
        public bool AvoidsOtherPlayers
        {
            get
            {
                // The flag is only changed while a NavMeshAgent exists, and avoidance is done by
                // enabling or disabling the agent itself.
                return NavMeshAgent != null && m_avoidsOtherPlayers;
            }
            set
            {
                if (m_avoidsOtherPlayers != value && NavMeshAgent != null)
                {
                    NavMeshAgent.enabled = value;
                    m_avoidsOtherPlayers = value;
                }
            }
        }


        bool m_canEnterGoal;
        public bool CanEnterGoal
        {
            get
            {
                return NavMeshAgent != null ? m_canEnterGoal : false;
            }
            set
            {
                if (NavMeshAgent != null)
                {
                    // Left team attacks RightGoal and vice versa; a missing area name would make
                    // the shift index invalid.
                    var enemyGoalArea = Team == FieldSide.Left ? "RightGoal" : "LeftGoal";
                    var enemyGoalAreaMask = 1 << NavMesh.GetAreaFromName(enemyGoalArea);

                    // Pretend the enemy goal area is unwalkable, making the agent think the goal is a wall.
                    if (value)
                    {
                        // Setting the bit lets the agent path into the enemy goal area; clearing
                        // it makes that area unwalkable, despite the comment above.
                        NavMeshAgent.areaMask |= enemyGoalAreaMask;
                    }
                    else
                    {
                        NavMeshAgent.areaMask &= ~enemyGoalAreaMask;
                    }

                    m_canEnterGoal = value;
                }
            }
        }


        public bool IsInputTarget
        {
            get
            {
                if (InputOwner != null)
                {
                    return InputOwner.CurrentTarget == this;
                }
                else
                {
                    // With no local input owner, only a remote character can be the input target,
                    // as reported by the network.
                    return IsLocal ? false : NetworkManager.CurrentRemoteTarget == this;
                }
            }
        }


        public bool IsPassTarget
        {
            get
            {
                if (MatchController.MatchTimerRunning && InputOwner != null)
                {
                    // Locally, a player is the pass target only during play, with a controlled
                    // target present and their own team last on the ball.
                    return InputOwner.CurrentTarget != null &&
                           Ball.Instance.LastTeamWithBall == Team &&
                           InputOwner.CurrentPassTarget == this;
                }
                else
                {
                    return IsLocal ? false : NetworkManager.CurrentRemotePassTarget == this;
                }
            }
        }

        /// <summary>
        /// Model this player is using.
        /// </summary>
        public CharacterModel Model { get; private set; }
        /// <summary>
        /// Name of the model in use in minion form.
        /// </summary>
        public string MinionNameKey { get; private set; }
        public FieldSide Team { get; private set; }
        public TeamPosition TeamPosition { get; private set; }

        public CharacterDataProvider RegularDataProvider { get; private set; }

        public CharacterDataProvider SpecialDataProvider { get; private set; }
        public CharacterDataProvider DataProvider => IsSpecialMoveActive ? SpecialDataProvider : RegularDataProvider;

        public VulnerabilityDataProvider SpecialVulnerabilityTable { get; private set; }

        public CharacterMovement CharacterMovement { get; private set; }
        public BallOwner BallOwner { get; private set; }
        public BallDetector BallDetector { get; private set; }
        public NetworkCharacter NetworkCharacter { get; private set; }
        public CharacterMechanics Mechanics { get; private set; }
        public PlayerAnimation PlayerAnimation { get; private set; }
        public CharacterAgent CharacterAgent { get; private set; }
        public CharacterPowerUps PowerUps { get; private set; }
        public CharacterModelInfo ModelInfo { get; private set; }
        public RootMotionDispatcher RootMotionDispatcher { get; private set; }
        public CharacterCelebration Celebration { get; private set; }
        public NavMeshAgent NavMeshAgent { get; private set; }
        public float RootMotionFactor { get; set; }

        public BasePlayerInput InputOwner { get; set; }

        public CharacterUniforms Uniforms { get { return ModelInfo.GetComponent<CharacterUniforms>(); } }

        #endregion PROPERTIES

        #region SIGNALS

        public strange.extensions.signal.impl.Signal<Vector3> OnTeleport = new strange.extensions.signal.impl.Signal<Vector3>();

        #endregion SIGNALS

        #region PUBLIC

        public void FaceDirection(Vector3 p_direction, bool p_instant = false)
        {
            PlayerAnimation.FaceDirection(p_direction, p_instant);
        }

        public void FaceBall()
        {
            Vector3 fixedDirection = (Ball.Instance.transform.position - this.transform.position).normalized;
            FaceDirection(fixedDirection);
        }

        public void AddSpeedMultiplier(float p_multiplier)
        {
            CharacterMovement.AddSpeedMultiplier(p_multiplier);
        }

        public void Teleport(Vector3 p_position)
        {
            CharacterMovement.MoveTo(p_position);
            OnTeleport.Dispatch(p_position);
        }

        public void Initialize(
            CharacterModel p_character,
            FieldSide p_teamId,
            TeamControl p_teamControl,
            TeamPosition p_teamPosition,
            GameObject p_rootModel,
            bool p_networked,
            Material p_uniform,
            CharacterModel p_captain,
            string p_minionNameKey = null,
            bool p_secondaryUniform = false,
            List<string> p_itemsToAttach = null)
        {
            // Components are looked up first, because everything below, including the animator
            // loop and the network setup, uses them.
            BallOwner = GetComponentInChildren<BallOwner>();
            BallDetector = GetComponentInChildren<BallDetector>();
            CharacterMovement = GetComponentInChildren<CharacterMovement>();
            CharacterAgent = GetComponentInChildren<CharacterAgent>();
            PlayerAnimation = this.GetComponent<PlayerAnimation>();
            Mechanics = GetComponentInChildren<CharacterMechanics>();
            PowerUps = GetComponentInChildren<CharacterPowerUps>();
            Celebration = GetComponentInChildren<CharacterCelebration>();
            NavMeshAgent = GetComponent<NavMeshAgent>();
            RootMotionDispatcher = GetComponentInChildren<RootMotionDispatcher>();

            Model = p_character;
            MinionNameKey = p_minionNameKey;
            Team = p_teamId;
            TeamPosition = p_teamPosition;

            // During local games we control both teams, so IsLocal should always be true.
            IsLocal = p_teamControl != TeamControl.RemotePlayer;

            Captain = p_captain;

            RegularDataProvider = SuperstarSoccerBalance.GetCharacterDataProvider(Model);
            SpecialDataProvider = SuperstarSoccerBalance.GetSpecialCharacterDataProvider(Model);
            SpecialVulnerabilityTable = SuperstarSoccerBalance.GetVulnerabilityDataProvider(StunVulnerability.GetVictimSpecialState(Model));

            ModelInfo = p_rootModel.GetComponentInChildren<CharacterModelInfo>();

            // Let's also add all of the animators in the model to the animator list.

            var animators = p_rootModel.GetComponentsInChildren<Animator>();
            foreach (var animator in animators)
            {
                // Prop animators need to be excluded as they go under specific rules.
                if (animator.GetComponent<SpecialMovePropAnimation>() != null)
                {
                    continue;
                }
                
                animator.logWarnings = false;
                PlayerAnimation.TargetAnimators.Add(animator);
            }

            // Remote field players are driven by network state, so their AI agent is removed;
            // goalkeepers keep it on both ends.
            if (CharacterAgent != null && !IsLocal && Model != CharacterModel.GoalKeeper)
            {
                Destroy(CharacterAgent);
                CharacterAgent = null;
            }
            
            // Offline the multiplier stays 0; networked games give the local side +0.05 and the
            // remote side -0.05 before it goes to Mechanics.Initialize.
            float playerMultiplier = 0;
            if (p_networked)
            {
                if (IsLocal)
                {
                    playerMultiplier = 0.05f;
                }
                else
                {
                    playerMultiplier = -0.05f;
                }
            }

            CharacterManager.RegisterCharacter(this);

            if (p_networked)
            {
                NetworkCharacter = this.gameObject.AddComponent<NetworkCharacter>();
                NetworkCharacter.Initialize(IsLocal);
            }

            if (RootMotionDispatcher != null)
            {
                RootMotionDispatcher.RootMotionNode = ModelInfo.RootMotionNode;
            }

            // Root motion must be hooked up before RootMotionFactor is set to 1 so that animation
            // movement is applied at full scale.
            HandleRootMotion(true);
            RootMotionFactor = 1;

            // If we are assigned a captain to play as and no uniform is passed, assign them the first found for their team.
            if (p_uniform == null && IsCaptain)
            {
                p_uniform = Uniforms.GetUniform(p_character, p_secondaryUniform);
            }

            // If this player is a minion but we don't have a model name, pick one randomly.
            if (MinionNameKey == null && !IsCaptain)
            {
                // Non-captains with no minion key get a random minion for the role of their model.
                MinionNameKey = MinionDictionary.GetRandomMinionForRole(CharacterEnums.GetRoleFromCharacter(p_character));
            }

            ModelInfo.InitializeModel(p_character, this.Captain, p_uniform, MinionNameKey, p_itemsToAttach);

            if (ModelInfo.HudIndicatorPivot != null)
            {
                ModelInfo.HudIndicatorPivot.parent = ModelInfo.RootMotionNode;
            }

            Mechanics.Initialize(playerMultiplier);
            // Runs after NavMeshAgent is found, because the setter only works when an agent
            // exists.
            CanEnterGoal = true;

            DebugMessenger.Log<CharacterActor>(name + " adding animationEvent Listener.", this);
            // The listener is added here because OnEnable may run before Initialize, while
            // PlayerAnimation is still null. If both add it, OnAnimationEvent is registered twice.
            PlayerAnimation.AnimationEvent.AddListener(OnAnimationEvent);

            CharacterMovement.Initialize();
        }

        #endregion PUBLIC

        private void OnEnable()
        {
            OnBallOwnerSet.AddListener(HandleBallOwnerSet);
            OnPassActionAbort.AddListener(HandlePassAbort);
            OnGoalPoseCelebration.AddListener(HandleGoalPoseCelebration);

            if (PlayerAnimation != null)
            {
                PlayerAnimation.AnimationEvent.AddListener(OnAnimationEvent);
            }
        }

        private void OnDisable()
        {
            OnBallOwnerSet.RemoveListener(HandleBallOwnerSet);
            OnPassActionAbort.RemoveListener(HandlePassAbort);
            OnGoalPoseCelebration.RemoveListener(HandleGoalPoseCelebration);

            if(PlayerAnimation != null)
            {
                PlayerAnimation.AnimationEvent.RemoveListener(OnAnimationEvent);
            }
        }

        #region UTILITARIES

        public bool IsPassReceivingAction(CharacterAction p_action)
        {
            return p_action == CharacterAction.ReceivingPass
                || p_action == CharacterAction.ShootChargingDuringReceivingPass
                || p_action == CharacterAction.PassChargingDuringReceivingPass;
        }

        public bool IsChargingAction(CharacterAction p_action)
        {
            return p_action == CharacterAction.ShootCharging
                || p_action == CharacterAction.ShootChargingDuringReceivingPass
                || p_action == CharacterAction.PassCharging
                || p_action == CharacterAction.PassChargingDuringReceivingPass
                || p_action == CharacterAction.ChipShotHolding;
        }

        /// <summary>
        /// When the ball reaches this character mid-pass, a charge started during the pass goes on
        /// as a normal charge, and plain receiving ends.
        /// </summary>
        protected virtual void HandleBallOwnerSet(BallOwner p_owner, bool p_sendNetworkEvent)
        {
            var receivesOwner = p_owner == BallOwner;

            if (receivesOwner && IsReceivingPass)
            {
                if (CurrentAction == CharacterAction.ShootChargingDuringReceivingPass)
                {
                    CurrentAction = CharacterAction.ShootCharging;
                }
                else if (CurrentAction == CharacterAction.PassChargingDuringReceivingPass)
                {
                    CurrentAction = CharacterAction.PassCharging;
                }
                else
                {
                    CurrentAction = CharacterAction.None;
                }
            }

            UpdateNavMeshAgentPriority();
        }

        private void HandlePassAbort()
        {
            if (IsReceivingPass)
            {
                CurrentAction = CharacterAction.None;
            }
        }

        private void OnAnimationEvent(BaseMechanic.AnimationEventTypes p_event, CharacterAction p_source)
        {
            // Exclude receiving pass from the action reset since it does not originate from an animation.
            if (p_event == BaseMechanic.AnimationEventTypes.FinishMechanic && !IsReceivingPass)
            {
                // The finish event applies to the current action, to an untagged source, or to a
                // DribbleRecovery that arrives during any dribble phase.
                var fixedSource = p_source == CharacterAction.None || p_source == CurrentAction || (p_source == CharacterAction.DribbleRecovery && IsDribbling);

                // Idle, running to position, defensive stance and charging are not ended by
                // animation events, and neither are a goalkeeper's pass charge or pickup.
                var fixedTarget =
                    CurrentAction != CharacterAction.None &&
                        CurrentAction != CharacterAction.RunToPosition &&
                        CurrentAction != CharacterAction.DefenseStance &&
                        ((!IsGoalKeeper) || (IsGoalKeeper && CurrentAction != CharacterAction.PassCharging && CurrentAction != CharacterAction.PickupBall)) &&
                        !IsCharging
                    ;

                if (fixedSource && fixedTarget)
                {
                    CurrentAction = CharacterAction.None;
                }
                else
                {
                    // A finish event that doesn't end the current action still drops the queued
                    // follow-up.
                    SecondaryAction = CharacterAction.None;
                }
            }
        }

        private void HandleGoalPoseCelebration(CharacterActor p_character)
        {
            // This prevents the character from completing the goalpose celebration action
            // if the character is not shot on the field.
            // This behaviour doesn't happen without network since we're controlling both players.
            if (Team != p_character.Team)
            {
                // The opposing side's character is moved far off the field for the celebration
                // instead of being disabled.
                this.transform.position = new Vector3(1000, 1000, 1000);
            }
        }

        public void HandleRootMotion(bool p_active)
        {
            if (RootMotionDispatcher != null)
            {
                if (p_active)
                {
                    RootMotionDispatcher.OnRootMotionApply.AddListener(HandleRootMotionApply);
                }
                else
                {
                    RootMotionDispatcher.OnRootMotionApply.RemoveListener(HandleRootMotionApply);
                }
            }
        }

        /// <summary>
        /// The order of operations here is crucial. We must make sure the direction of the root motion
        /// is taken in account after rotation, and the PlayerAnimation must know the actual movement
        /// after the movement is taken in account separately.
        /// </summary>
        private void HandleRootMotionApply(Vector3 p_movement, Quaternion p_rotation)
        {
            // Apply rotation first.
            ModelInfo.CompensateRootMotionHorizontalMovement();

            // RootMotionFactor scales only translation; rotation passes through unchanged.
            var fixedMovement = p_movement * RootMotionFactor;
            CharacterMovement.AnimationMove(fixedMovement, p_rotation);
            PlayerAnimation.CompensateRootMotion(fixedMovement);
        }

        private void OnDestroy()
        {
            CharacterManager.UnregisterCharacter(this);
        }

        private void Update()
        {
            // If the character we are controlling can always be interrupted to start a pass,
            // and a pass has just started targeting him/her, put them on receiving passs mode.
            if(!IsStunned && CurrentAction != CharacterAction.Tackle)
            {
                // A stunned or tackling character is not switched into receiving a pass; when it
                // recovers, the next frame picks the pass up.
                if(Ball.Instance.PassTarget == this.BallOwner && !IsReceivingPass)
                {
                    CurrentAction = CharacterAction.ReceivingPass;
                }
                else if(Ball.Instance.PassTarget != this.BallOwner && IsReceivingPass)
                {
                    CurrentAction = CharacterAction.None;
                }
            }

            if (!IsGoalKeeper)
            {
                UpdatePlayerCollisionState();
            }

            // Only the running animation flag depends on CanMove; stick input during a locked
            // action shows no run.
            PlayerAnimation.IsRunning = IsMoving && CanMove;

            // Runs after the pass checks, so an action whose mechanic or pass has ended drops back
            // to None in the same frame.
            if (!IsCurrentActionValid())
            {
                CurrentAction = CharacterAction.None;
            }
        }

        private void LateUpdate()
        {
            // No characters should move to Y (heigh axis).
            Vector3 pos = this.transform.position;
            // Flattens height every frame after all movement, including root motion and teleports.
            pos.y = 0;
            this.transform.position = pos;
        }

        private bool IsCurrentActionValid()
        {
            // After a pass has been aborted the receiving character is still in ReceivingPass action.
            // During the pass recovery phase, they can still receive a pass while not being the actual
            // pass target, but CurrentAction should be default.
            if (IsGoalKeeper)
            {
                return true;
            }

            switch (CurrentAction)
            {
                case CharacterAction.Stun:
                    return Mechanics.StunMechanic.IsRunning;

                case CharacterAction.Tackle:
                    return Mechanics.TackleMechanic.IsRunning;

                case CharacterAction.DribbleIntro:
                case CharacterAction.DribbleActive:
                case CharacterAction.DribbleRecovery:
                    return Mechanics.RoleDefensiveMechanic.IsRunning;

                case CharacterAction.Pass:
                case CharacterAction.HeadPass:
                case CharacterAction.PassChargingDuringReceivingPass:
                case CharacterAction.ReceivingPass:
                case CharacterAction.ShootChargingDuringReceivingPass:
                    // Pass-related actions stay valid only while the ball is actually travelling
                    // as a pass.
                    return Ball.Instance.IsPassing;
            }

            return true;
        }
        
        public void UpdateNavMeshAgentPriority()
        {
            int priority;
            if (HasBall || IsPassTarget)
            {
                // Lower value means higher avoidance priority in Unity: the ball carrier and pass
                // target (20) push through others, sad players (10) even more, AI-driven players
                // (50) give way most.
                priority = 20;
            }
            else if (Celebration.IsInSadness)
            {
                priority = 10;
            }
            else if(ControlledByCharacterAI)
            {
                priority = 50;
            }
            else
            {
                priority = 30;
            }
            
            // Assumes a NavMeshAgent exists; unlike the properties above, there is no null check
            // here.
            NavMeshAgent.avoidancePriority = priority;
        }

        private void UpdatePlayerCollisionState()
        {
            // Stun, tackle and dribble turn off the agent so these mechanics can move through
            // other players.
            AvoidsOtherPlayers = !IsStunned && !IsTackling && !IsDribbling;
        }

        #endregion UTILITARIES
    }
}

/*
 * Turns one human player's button and stick events into actions for the footballer that this input
 * currently controls on one team. Each frame, Update drives that character's movement, sprint,
 * charge and buffered input. The protected Handle*Input methods, called by subclasses that also
 * supply GetInputDirection, pass each action through IsValidInput, IsInputExecutableNow and
 * IsBufferable before starting a shot, pass, tackle, dribble, special move or switch. An action
 * that can't run yet is kept in a one-slot buffer and replayed once the character's state allows
 * it. Instances with the same TeamId find each other in Start, and a static per-team slot picks
 * one of them to reassign control when the ball changes hands.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Branevia.SuperstarSoccer.Actor;
using Branevia.SuperstarSoccer.Gameplay;
using Branevia.SuperstarSoccer.Balance.Character;
using Branevia.SuperstarSoccer.Match;
using Branevia.SuperstarSoccer.Data;
using Branevia.Utilities;
using Branevia.SuperstarSoccer.Gameplay.Mechanics.SpecialMoves;
using Branevia.SuperstarSoccer.Gameplay.PowerUps;
using Branevia.SuperstarSoccer.Signals;
using static Branevia.SuperstarSoccer.Signals.Gameplay;
using static Branevia.SuperstarSoccer.Signals.Match;
using static Branevia.SuperstarSoccer.Signals.Input;
using Branevia.SuperstarSoccer.Utilities;

namespace Branevia.SuperstarSoccer.Input
{
    public abstract class BasePlayerInput : MonoBehaviour
    {
        /// <summary>
        /// AngleWeight and DistanceWeight are the Lerp factors in GetClosestCharacterToBall. At 0
        /// the angle or distance term is ignored (multiplier 1); at 1 it counts fully.
        /// </summary>
        [Space(10)]
        public float AngleWeight = 0.5f;
        public float DistanceWeight = 1f;

        public float KickGoalDirectionWeight = 0.5f;
        public float KickInputDirectionWeight = 1f;

        /// <summary>
        /// Distance from the ball, in world units, beyond which CheckSwitchByDistanceOrStun hands
        /// control to the best-ranked teammate.
        /// </summary>
        public float AutoSwitchDistance = 1f;
        /// <summary>
        /// Seconds a controlled goalkeeper may hold the ball before Update starts a pass by itself.
        /// This happens once per possession.
        /// </summary>
        public float GoalkeeperAutoPassTimeout = 2f;
        /// <summary>
        /// When true, special move start and release are accepted only while the controlled
        /// character is its team's captain.
        /// </summary>
        public bool SpecialMoveNeedsCaptainActive = true;
        /// <summary>
        /// Seconds after an automatic switch during which Update steers the new character toward
        /// the predicted ball position instead of reading the stick.
        /// </summary>
        public float AutoSwitchDirectionFreezeTime = 0.5f;
        /// <summary>
        /// Minimum seconds between two automatic switches triggered by distance or stun.
        /// </summary>
        public float AutoSwitchCooldown = 0.5f;
        /// <summary>
        /// Seconds of ball velocity added to the ball position while steering during the freeze.
        /// Zero aims at where the ball is now.
        /// </summary>
        public float SwitchFreezePredictionFactor;



        [Header("Sprint")]
        public float SpecialHoldToSprintTime = 0.15f;

        /// <summary>
        /// The attribute covers only ShootOnMaxCharge, so it keeps its initializer value of true
        /// and is not saved with the component. When true, UpdateCharging fires the shot as soon as
        /// the charger reports a full charge.
        /// </summary>
        [NonSerialized]
        public bool ShootOnMaxCharge = true;
        /// <summary>
        /// Same rule as above for a charging pass, but this field is serialized normally.
        /// </summary>
        public bool PassOnMaxCharge = true;

        [Space(10)]
        public FieldSide TeamId;
        /// <summary>
        /// Handle*Input methods ignore events whose player number differs from this. Only player 0
        /// writes debug messages.
        /// </summary>
        public int PlayerId;
        /// <summary>
        /// StartCharging reads its timing stats from the actor held by this indicator, not from
        /// CurrentTarget.
        /// </summary>
        public ActiveCharacterIndicator ActiveIndicator;
        /// <summary>
        /// Stretches the goal line along z by (1 + ErrorMargin). For example, posts at z = -3.66
        /// and 3.66 with a margin of 0.1 become -4.026 and 4.026.
        /// </summary>
        public float ErrorMargin;
        /// <summary>
        /// Direction from the concrete input source. Vector3.zero means no input, and several
        /// callers then fall back to the character's facing direction.
        /// </summary>
        protected abstract Vector3 GetInputDirection();

        #region Variables

        [Header("This should be auto-set by MatchController")]
        public List<CharacterActor> SwitchableTargets = new List<CharacterActor>();
        /// <summary>
        /// Filled once in Start with every active instance that shares this TeamId, this one
        /// included.
        /// </summary>
        List<BasePlayerInput> m_playersInMyTeam = new List<BasePlayerInput>();
        /// <summary>
        /// Shared by all instances: one slot per team index, padded with nulls by
        /// EnsureTeamManagers.
        /// </summary>
        static List<BasePlayerInput> m_managers = new List<BasePlayerInput>();

        /// <summary>
        /// While set, IsValidInput accepts only movement, and only for the team that scored last.
        /// </summary>
        bool m_matchIsPaused;
        /// <summary>
        /// The setter hands the previous character back to AI with its stick input zeroed. It takes
        /// the new one off AI and clears the buffer when the new one is a goalkeeper.
        /// </summary>
        public CharacterActor CurrentTarget
        {
            get { return m_currentTarget; }
            set
            {
                DebugInput("********************** CurrentTarget changed to "+value);
                if (m_currentTarget != null)
                {
                    m_currentTarget.CharacterMovement.InputDirection = Vector3.zero;
                    m_currentTarget.ControlledByCharacterAI = true;
                }

                if (value != null)
                {
                    value.ControlledByCharacterAI = false;
                }

                if (value != null && value.IsGoalKeeper)
                    ResetInputBuffer();

                m_currentTarget = value;

                // When an automatic switch set _autoPursueBall while the clock runs and the ball
                // is loose or held by a non-goalkeeper, the steering freeze starts. Every other
                // assignment sets the auto-switch cooldown to -1, so the distance check may fire
                // on the next frame.
                if (m_currentTarget != null && _autoPursueBall && MatchController.MatchTimerRunning
                    && (Ball.Instance.Owner == null || (Ball.Instance.Owner != null && !Ball.Instance.Owner.Actor.IsGoalKeeper)))
                {
                    _autoSwitchDirectionFreezeCooldown = AutoSwitchDirectionFreezeTime;
                }
                else
                {
                    _autoSwitchCooldownTimer = -1;

                }

                // The flag applies to one assignment only, so a later manual switch is not treated
                // as automatic.
                _autoPursueBall = false;

                // Focus signals are held back until the countdown. HandleMatchCountdownStart then
                // sends the current focus once.
                if (m_matchHasStarted)
                    OnCharacterGetFocus.Dispatch(TeamId, value);
            }
        }

        /// <summary>
        /// Aiming state written by AlternativeAimedKickStart. _finalForward is the direction
        /// StartShoot uses, and AlternativeAimedKickUpdate turns it while a shot charges.
        /// </summary>
        Vector3 m_startingShootDirection;
        Vector3 _startAimedKickGoalPosition;
        Vector3 _leftPostPosition;
        Vector3 _rightPostPosition;
        Vector3 _leftToRightPostVector;
        float _axisMag;
        Vector3 _leftToRightCenter;
        Vector3 _finalForward;

        /// <summary>
        /// Used only by OnDrawGizmos, so the drawing stays visible after control moves on.
        /// </summary>
        CharacterActor _lastTarget;
        float _lastCharge;



        /// <summary>
        /// Set by HandleMatchCountdownStart and never cleared here.
        /// </summary>
        bool m_matchHasStarted;
        CharacterActor m_currentTarget;
        /// <summary>
        /// Cached in m_lastPassTarget. While a pass is in flight the cached value is returned
        /// unchanged, so the receiver stays highlighted. Otherwise it becomes null when the
        /// controlled character lacks the ball, or the candidate's actor when it has one. A ball
        /// owner with no candidate keeps the old value.
        /// </summary>
        public CharacterActor CurrentPassTarget
        {
            get
            {
                if (CurrentTarget != null)
                {
                    if (!Ball.Instance.IsPassing)
                    {
                        if (!CurrentTarget.HasBall)
                            m_lastPassTarget = null;
                        else if (CurrentTarget.BallOwner.PassCandidate != null)
                            m_lastPassTarget = CurrentTarget.BallOwner.PassCandidate.Actor;
                    }
                    return m_lastPassTarget;
                }
                else
                    return null;

            }
        }

        CharacterActor m_lastPassTarget;
        /// <summary>
        /// Update compares against this so that OnCharacterGetPassFocus fires only when the pass
        /// target changes.
        /// </summary>
        CharacterActor m_lastFrameCurrentPassTarget;

        public bool IsCharging { get { return m_charger.IsCharging; } }
        public float CurrentCharge { get { return m_charger.CurrentChargeNormalized; } }

        /// <summary>
        /// One-slot buffer, where None means empty. The direction and target are stored so
        /// ExecuteBufferedInput can replay the same call.
        /// </summary>
        protected GameplayInput m_inputBuffer;
        protected Vector3 m_inputBufferDirection;
        protected CharacterActor m_inputBufferTarget;

        /// <summary>
        /// Added to this GameObject in Start, so it exists only after Start has run.
        /// </summary>
        InputCharger m_charger;

        bool m_withBall { get { return HasBall; } }
        bool m_ballHasOwner { get { return Ball.Instance.Owner != null; } }
        bool m_highBall { get { return Ball.Instance.IsHighBall; } }
        /// <summary>
        /// Reads CurrentTarget, so it may only be evaluated while a character is controlled. It is
        /// true for a non-goalkeeper when nobody owns the ball and the animation allows a strike at
        /// the current ball height.
        /// </summary>
        bool m_canLerpShoot { get { return !CurrentTarget.IsGoalKeeper && !m_ballHasOwner && CurrentTarget.PlayerAnimation.CanLerpShoot(m_highBall); } }
        /// <summary>
        /// True while a pass is in flight and the player who last owned the ball still has a pass
        /// candidate.
        /// </summary>
        bool m_someoneReceivingPass { get { return Ball.Instance.IsPassing && Ball.Instance.PreviousValidOwner!=null && Ball.Instance.PreviousValidOwner.PassCandidate != null; } }

        protected bool HasBall
        {
            get
            {
                if (CurrentTarget == null) return false;
                else return CurrentTarget.BallOwner.HasBall;
            }
        }
        protected bool IsGoalKeeper { get { return CurrentTarget != null && CurrentTarget.IsGoalKeeper; } }
        bool IsTeamManager { get { return TeamManager == this; } }
        /// <summary>
        /// The list is grown before every read or write, so the index for TeamId exists whenever
        /// the team value is in range.
        /// </summary>
        BasePlayerInput TeamManager { get { EnsureTeamManagers(TeamId); return m_managers[(int)TeamId]; } set { EnsureTeamManagers(TeamId); m_managers[(int)TeamId] = value; } }

        FieldSide m_lastGoalTeam;

        /// <summary>
        /// Seconds of unbroken possession, reset to zero on losing the ball. m_autoPassActivated
        /// keeps the goalkeeper auto-pass to one per possession.
        /// </summary>
        float m_timeWithBall;
        bool m_autoPassActivated;

        /// <summary>
        /// Set just before the automatic switch signal, so the CurrentTarget setter can tell that
        /// switch from a manual one.
        /// </summary>
        bool _autoPursueBall;

        #endregion

        /// <summary>
        /// Pads the list with nulls until the team index fits. For example, a list of 1 entry and
        /// team index 2 gains two nulls, giving a count of 3. Values below 0 or above 10 add
        /// nothing.
        /// </summary>
        static void EnsureTeamManagers(FieldSide p_teamId)
        {
            if ((int)p_teamId < 0 || (int)p_teamId > 10)
                return;

            while (p_teamId >= (FieldSide)m_managers.Count)
                m_managers.Add(null);
        }

        #region UnityCallbacks

        /// <summary>
        /// The first instance of a team becomes its manager, as does one that replaces a manager
        /// whose GameObject is gone. Only instances active now are gathered, so ones created later
        /// are not in m_playersInMyTeam.
        /// </summary>
        void Start()
        {
            if (TeamManager == null || TeamManager.gameObject == null)
            {
                TeamManager = this;
            }
            foreach (var i in FindObjectsOfType<BasePlayerInput>())
            {
                if (i.TeamId == TeamId)
                    m_playersInMyTeam.Add(i);
            }

            // The charger must exist before ResetInputBuffer or any charging call.
            m_charger = gameObject.AddComponent<InputCharger>();
            ResetInputBuffer();
        }

        /// <summary>
        /// OnDisable removes the same handlers, so a disabled instance receives no signals.
        /// </summary>
        protected virtual void OnEnable()
        {
            OnBallOwnerSet.AddListener(HandleBallOwnerSet);
            OnPassActionBegin.AddListener(HandlePassActionBegin);
            OnPassActionAbort.AddListener(HandlePassActionAbort);
            OnPowerUpBegin.AddListener(HandlePowerUpBegin);
            OnGoalScored.AddListener(HandleGoalScored);
            OnGoalPoseCelebration.AddListener(HandleGoalPoseCelebration);
            OnMatchPaused.AddListener(HandleMatchPaused);
            OnMatchResumed.AddListener(HandleMatchResumed);
            OnMatchEnded.AddListener(HandleMatchEnded);
            OnPositionsReset.AddListener(HandlePositionsReset);
            OnMatchCountdownStart.AddListener(HandleMatchCountdownStart);
        }

        protected virtual void OnDisable()
        {
            OnBallOwnerSet.RemoveListener(HandleBallOwnerSet);
            OnPassActionBegin.RemoveListener(HandlePassActionBegin);
            OnPassActionAbort.RemoveListener(HandlePassActionAbort);
            OnPowerUpBegin.RemoveListener(HandlePowerUpBegin);
            OnGoalScored.RemoveListener(HandleGoalScored);
            OnGoalPoseCelebration.RemoveListener(HandleGoalPoseCelebration);
            OnMatchPaused.RemoveListener(HandleMatchPaused);
            OnMatchResumed.RemoveListener(HandleMatchResumed);
            OnMatchEnded.RemoveListener(HandleMatchEnded);
            OnPositionsReset.RemoveListener(HandlePositionsReset);
            OnMatchCountdownStart.RemoveListener(HandleMatchCountdownStart);
        }

        /// <summary>
        /// Order each frame: possession timer, goalkeeper handling, auto-switch and movement,
        /// sprint, charge, pass-target refresh, buffered input, then the pass-focus signal.
        /// </summary>
        protected virtual void Update()
        {
            if (!InputManager.InputEnabled) return; // This won't let any actions happened


            if (CurrentTarget == null) return; // If there's no CurrentTarget, no action can happen!

            if (HasBall)
            {
                m_timeWithBall += Time.deltaTime;
            }
            else
            {
                m_timeWithBall = 0;
                m_autoPassActivated = false;
            }


            if (CurrentTarget.IsGoalKeeper)
            {
                // A goalkeeper without the ball is never steered. Control moves to the closest
                // field player and the rest of the frame is skipped.
                if(!HasBall)
                {
                    // if currentTarget is GK, there's no need to be here because GK cannot be controlled.
                    SwitchCharacter();
                    return;
                }
                else if (!m_autoPassActivated && m_timeWithBall > GoalkeeperAutoPassTimeout)
                {
                    // The goalkeeper auto-pass calls StartPass directly, without IsValidInput or
                    // the executability checks.
                    m_autoPassActivated = true;
                    StartPass();
                }
            }

            // While a pass is being received, the character's input direction is not written this
            // frame and any steering freeze is cancelled.
            if (CurrentTarget.CurrentAction != CharacterAction.ReceivingPass)
            {

                CheckSwitchByDistanceOrStun();

                _autoSwitchDirectionFreezeCooldown -= Time.deltaTime;
                // Steering toward the predicted ball. With the ball at (0,0,0), velocity (10,0,0)
                // and a factor of 0.2, the character heads toward (2,0,0). This never applies
                // while the character owns the ball.
                if (_autoSwitchDirectionFreezeCooldown > 0 && Ball.Instance.Owner != CurrentTarget.BallOwner)
                {
                    var predictedBallPosition = Ball.Instance.Position + Ball.Instance.Velocity * SwitchFreezePredictionFactor;
                    CurrentTarget.CharacterMovement.InputDirection = (predictedBallPosition - m_currentTarget.transform.position).normalized;
                }
                else
                {
                    // When movement is not valid, for example during a pause for the non-scoring
                    // team, the direction is zeroed so the character stops.
                    CurrentTarget.CharacterMovement.InputDirection = IsPlayerInput(PlayerId) && IsValidInput(GameplayInput.Movement) ? GetInputDirection() : Vector3.zero;
                }




            }
            else
            {
                _autoSwitchDirectionFreezeCooldown = -1;
            }


            UpdateSprinting();

            UpdateCharging();

            // Called with null every frame, so the pass candidate is refreshed before the buffered
            // input and CurrentPassTarget below read it.
            CurrentTarget.BallOwner.SetOrFindPassTarget(null);

            CheckBufferExecution();

            var currentPassTarget = CurrentPassTarget;

            if (currentPassTarget != m_lastFrameCurrentPassTarget)
            {
                OnCharacterGetPassFocus.Dispatch(TeamId, currentPassTarget);
                m_lastFrameCurrentPassTarget = currentPassTarget;
            }
        }
        #endregion

        #region InputSystem

        /// <summary>
        /// StopCharging also sends OnStopCharging, and the charger reset clears its progress.
        /// </summary>
        void StopAndResetCharging()
        {
            DebugInput("StopAndResetCharging");
            StopCharging();
            m_charger.Reset();
        }

        /// <summary>
        /// Runs in every instance whenever the ball owner changes. The team manager makes sure some
        /// instance of the ball-owning team controls the new owner. Each instance then reacts for
        /// its own character.
        /// </summary>
        protected virtual void HandleBallOwnerSet(BallOwner p_owner, bool p_sendNetworkEvent)
        {
            if (IsTeamManager && p_owner != null && p_owner.Team == TeamId)
            {
                CharacterActor actor = p_owner.GetComponentInParent<CharacterActor>();

                bool present = false;
                for (int i = 0; i < m_playersInMyTeam.Count; i++)
                {
                    if (m_playersInMyTeam[i].CurrentTarget == actor)
                    {
                        present = true;
                        break;
                    }
                }
                // When no teammate instance controls the new owner, a randomly chosen instance of
                // the team takes it over.
                if (!present)
                {
                    var input = m_playersInMyTeam.GetRandomItem();
                    input.CurrentTarget = actor;
                }
            }
            if (p_owner != null)
            {
                // This input's own non-goalkeeper receiving the ball gets one chance to run its
                // buffered action now. The buffer is cleared right after, so a buffered action
                // never survives a change of owner.
                bool hasOwner = CurrentTarget != null && p_owner == CurrentTarget.BallOwner;
                // Ball went to the other team, so any charge this input had running is abandoned.
                bool hasLoseControl = p_owner != null && p_owner.Team != TeamId;

                if (hasOwner && !CurrentTarget.IsGoalKeeper)
                {
                    //we will get the ball
                    CheckBufferExecution();
                }
                else if (hasLoseControl)
                {
                    //my team loses control
                    StopAndResetCharging();

                }
                ResetInputBuffer();
            }
            else
            {
                //no owner, we have to stop charging
                StopAndResetCharging();

            }
        }

        /// <summary>
        /// Runs in every instance of the receiving team, and each hands the receiver to an instance
        /// other than itself where one exists.
        /// </summary>
        void HandlePassActionBegin(BallOwner p_passer, BallOwner p_receiver)
        {
            if (p_receiver.Team == TeamId)
            {
                ResetInputBuffer();
                //get any OTHER active player
                BasePlayerInput inputScript;
                if (m_playersInMyTeam.Count == 1)
                    inputScript = this;
                else
                {
                    // Random.Range with integers excludes the maximum. With 3 instances it returns
                    // 0 or 1, giving index 1 or 2. Index 0 is used only when the pick lands on
                    // this instance.
                    int randomId = 1 + UnityEngine.Random.Range(0, m_playersInMyTeam.Count - 1);
                    inputScript = m_playersInMyTeam[randomId];
                    if (inputScript == this)
                        inputScript = m_playersInMyTeam[0];
                }
                inputScript.CurrentTarget = p_receiver.GetComponentInParent<CharacterActor>();
            }
        }

        void HandlePassActionAbort()
        {
            StopAndResetCharging();
        }

        /// <summary>
        /// The scoring team is remembered so that its players may still move during the pause that
        /// follows.
        /// </summary>
        void HandleGoalScored(FieldSide p_scorer, CharacterActor p_scorerCharacter)
        {
            m_lastGoalTeam = p_scorer;
            if (p_scorer == TeamId)
                CurrentTarget = p_scorerCharacter;
        }

        void HandleGoalPoseCelebration(CharacterActor p_character)
        {
            CurrentTarget = null;
        }

        void HandleMatchEnded()
        {
            CurrentTarget = null;
            ResetInputBuffer();
        }

        void HandleMatchPaused()
        {
            m_matchIsPaused = true;
            // The team that conceded loses its character for the pause; the scoring team keeps its
            // character.
            if (TeamId != m_lastGoalTeam)
                CurrentTarget = null;
        }

        void HandleMatchResumed()
        {
            m_matchIsPaused = false;
            m_lastGoalTeam = FieldSide.Undefined;
            
            // Control comes back through the closest-to-ball search when the pause left this input
            // without a character.
            if (CurrentTarget == null)
                SwitchCharacter();
        }

        void HandlePositionsReset()
        {
            // The character is dropped first, so the following search may pick any free teammate,
            // including the one just released.
            CurrentTarget = null;
            SwitchCharacter();
            m_lastGoalTeam = FieldSide.Undefined;
        }

        /// <summary>
        /// Sends the focus once, even when it is null, because the setter stays silent until
        /// m_matchHasStarted is true.
        /// </summary>
        void HandleMatchCountdownStart()
        {
            m_matchHasStarted = true;
            OnCharacterGetFocus.Dispatch(TeamId, CurrentTarget);
        }

        /// <summary>
        /// Only instance 0 logs, which keeps the output from two players apart.
        /// </summary>
        void DebugInput(string p_msg)
        {
            if (PlayerId == 0)
            {
                DebugMessenger.Log(p_msg, this);
            }
        }

        #endregion

        #region CharacterActionInputSystem
        /// <summary>
        /// A controlled goalkeeper may only pass, move or do nothing. IsValidInput rejects every
        /// other action for it.
        /// </summary>
        bool IsGoalKeeperAction(GameplayInput p_action)
        {
            switch (p_action)
            {
                case GameplayInput.PassBegin:
                case GameplayInput.PassEnd:
                case GameplayInput.None:
                case GameplayInput.Movement:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Decides from the character's current action whether an input may run this frame. It
        /// expects CurrentTarget to be set, since the message and the checks read it.
        /// SpecialMoveEnd is checked after the switch, in any state.
        /// </summary>
        protected bool IsInputExecutableNow(GameplayInput p_inputAction)
        {
            var message = "IsInputExecutableNow: " + p_inputAction + " during " + CurrentTarget.CurrentAction + "?" +
                "\nm_withBall: " + m_withBall + "\nm_ballHasOwner: " + m_ballHasOwner +
                "\nm_canLerpShoot: " + m_canLerpShoot + "\nm_highBall: " + m_highBall +
                "\nm_someoneReceivingPass: " + m_someoneReceivingPass;

            DebugInput(message);

            switch (CurrentTarget.CurrentAction)
            {
                // In the idle state, the owner may pass, dribble, start a special or shoot, and a
                // player without the ball may tackle.
                case CharacterAction.None:
                    // Attack Player
                    if (m_withBall &&
                        (p_inputAction == GameplayInput.PassBegin || p_inputAction == GameplayInput.Dribble ||
                        p_inputAction == GameplayInput.SpecialMoveStart || p_inputAction == GameplayInput.ShootBegin))
                    {
                        DebugInput("ATTACK ACTION!");
                        return true;
                    }
                    // Defender Player
                    if (!m_withBall &&
                        (p_inputAction == GameplayInput.Tackle))
                    {
                        DebugInput("DEFENSE ACTION!");
                        return true;
                    }
                    // Any Player
                    if (!m_ballHasOwner && !m_someoneReceivingPass && m_canLerpShoot && !m_highBall &&
                        (p_inputAction == GameplayInput.PassBegin || p_inputAction == GameplayInput.ShootBegin))
                    {
                        // A loose ball that no pass is heading toward can be struck directly, at
                        // either height, when the animation allows it.
                        DebugInput("LOOSE LOW BALL ACTION!");
                        return true;
                    }
                    if (!m_ballHasOwner && !m_someoneReceivingPass && m_canLerpShoot && m_highBall &&
                        (p_inputAction == GameplayInput.PassBegin || p_inputAction == GameplayInput.ShootBegin))
                    {
                        DebugInput("LOOSE HIGH BALL ACTION!");
                        return true;
                    }
                    break;
                // While receiving a low pass, the player may pass, tackle or shoot. Dribble is
                // never executable here; IsBufferable holds it until the ball arrives.
                case CharacterAction.ReceivingPass:
                    // Receiving Low Pass and is the final receiver, all actions can happen: Pass, Dribble, Tackle or Shoot
                    if (!m_highBall && (p_inputAction == GameplayInput.PassBegin
                        || p_inputAction == GameplayInput.Tackle
                        || p_inputAction == GameplayInput.ShootBegin))
                    {
                        DebugInput("RECEIVING LOW BALL ACTION!");
                        return true;
                    }
                    // Receiving HighPass, all actions can happen depending on how high is the ball.
                    if (m_highBall)
                    {
                        // For a high ball, pass or shoot is allowed only once a strike is
                        // possible; tackle is always allowed.
                        if ((p_inputAction == GameplayInput.PassBegin || p_inputAction == GameplayInput.ShootBegin) && m_canLerpShoot)
                        {
                            DebugInput("RECEIVING HIGH BALL ACTION!");
                            return true;
                        }
                        else if (p_inputAction == GameplayInput.Tackle)
                        {
                            DebugInput("RECEIVING HIGH BALL ACTION!");
                            return true;
                        }
                    }
                    break;
                case CharacterAction.ShootCharging:
                    // While charging a shot with the ball, the release fires it, and dribble or
                    // pass start can interrupt it.
                    if (m_withBall &&
                        (p_inputAction == GameplayInput.ShootEnd||p_inputAction == GameplayInput.Dribble||p_inputAction == GameplayInput.PassBegin))
                    {
                        DebugInput("SHOOT-CHARGING OWNER ACTION!");
                        return true;
                    }
                    break;
                case CharacterAction.PassCharging:
                    // While charging a pass, ShootBegin is accepted, and HandleShootInputBegin
                    // then turns the charge into a chip shot.
                    if ( m_withBall &&
                        (p_inputAction == GameplayInput.PassEnd || p_inputAction == GameplayInput.Dribble || p_inputAction == GameplayInput.ShootBegin))
                    {
                        DebugInput("PASS-CHARGING OWNER ACTION!");
                        return true;
                    }
                    break;
                case CharacterAction.ChipShotHolding:
                    // A held chip shot accepts the same inputs as a charging shot, plus
                    // SpecialMoveStart.
                    if (m_withBall &&
                        (p_inputAction == GameplayInput.ShootEnd || p_inputAction == GameplayInput.Dribble || p_inputAction == GameplayInput.PassBegin
                        || p_inputAction == GameplayInput.SpecialMoveStart))
                    {
                        DebugInput("CHIP SHOT HOLDER ACTION!");
                        return true;
                    }
                    break;
            
            }

            // A special move is released only when the captain rule holds and the team captain,
            // whoever it is, is idle or charging.
            if (p_inputAction == GameplayInput.SpecialMoveEnd)
            {
                CharacterActor captainActor = MatchController.GetTeamCharacters(CurrentTarget.Team).Captain;
                bool justCapItCanExecute = !SpecialMoveNeedsCaptainActive || CurrentTarget.IsCaptain;
                if (justCapItCanExecute && (captainActor.CurrentAction==CharacterAction.None || captainActor.IsCharging))
                {
                    return true;
                }
            }

            DebugInput("IsNotExecutableNow: " + p_inputAction);
            return false;
        }

        /// <summary>
        /// Inputs that cannot run yet but should run once the state changes: releases of charges
        /// started while receiving, early strikes or dribbles on an incoming ball, and special move
        /// releases.
        /// </summary>
        bool IsBufferable(GameplayInput p_action)
        {

            DebugInput("IsBufferable: " + p_action + " input during " + CurrentTarget.CurrentAction + " action?");

            // A charge release made while the pass is still in the air waits until the ball
            // arrives.
            if (CurrentTarget.CurrentAction == CharacterAction.ShootChargingDuringReceivingPass)
            {
                if (!m_withBall && !m_ballHasOwner && p_action == GameplayInput.ShootEnd)
                    return true;
            }
            if (CurrentTarget.CurrentAction == CharacterAction.PassChargingDuringReceivingPass)
            {
                if (!m_withBall && !m_ballHasOwner && p_action == GameplayInput.PassEnd)
                    return true;
            }
            if (CurrentTarget.CurrentAction == CharacterAction.ReceivingPass)
            {
                if (!m_withBall && !m_ballHasOwner)
                {
                    // A high ball that can't be struck yet has its pass or shot held until it can.
                    // Dribble is held whenever the ball is still unowned.
                    if (!m_canLerpShoot && m_highBall && (p_action == GameplayInput.PassBegin || p_action == GameplayInput.ShootBegin))
                        return true;
                    if (p_action == GameplayInput.Dribble)
                        return true;
                }
            }

            // Under the captain rule, a special move release is always bufferable, whatever the
            // character is doing.
            if (p_action == GameplayInput.SpecialMoveEnd)
            {
                bool justCapItCanExecute = !SpecialMoveNeedsCaptainActive || CurrentTarget.IsCaptain;
                if (justCapItCanExecute)
                    return true;
            }

            DebugInput("IsNotBufferable: " + p_action);
            return false;
        }

        bool IsPlayerInput(int p_player)
        {
            return PlayerId == p_player;
        }

        protected bool IsValidInput(GameplayInput p_inputAction)
        {
            // Every clause must hold. Pause allows only the scoring team's movement, a character
            // must be controlled, a goalkeeper is limited to its actions, and tackle, dribble and
            // special start each need their own permission.
            var isValidInput = (!m_matchIsPaused || (p_inputAction == GameplayInput.Movement && TeamId == m_lastGoalTeam))
                            && CurrentTarget != null
                            && (!IsGoalKeeper || IsGoalKeeperAction(p_inputAction))
                            && (p_inputAction != GameplayInput.Tackle || CurrentTarget.CanTackle)
                            && (p_inputAction != GameplayInput.Dribble || CurrentTarget.CanDribble)
                            && (p_inputAction != GameplayInput.SpecialMoveStart || !SpecialMoveNeedsCaptainActive || CurrentTarget.IsCaptain);



            // The long breakdown is built only when debugging is on, and never for Movement, which
            // Update checks every frame.
            if (DebugMessenger.CheckDebugActivation(this) && p_inputAction != GameplayInput.Movement)
            {
                string s = "IsValidInput : " + isValidInput +
                    "\n(!m_matchIsPaused || (p_inputAction == GameplayInput.Movement && TeamId == m_lastGoalTeam)) : "
                    + (!m_matchIsPaused || (p_inputAction == GameplayInput.Movement && TeamId == m_lastGoalTeam)) +
                "\nCurrentTarget != null : " + (CurrentTarget != null) +
                "\n(!IsGoalKeeper || IsGoalKeeperAction(p_inputAction)) : " + (!IsGoalKeeper || IsGoalKeeperAction(p_inputAction)) +
                "\n(p_inputAction != GameplayInput.Tackle || CurrentTarget.CanTackle) : " + (p_inputAction != GameplayInput.Tackle || CurrentTarget.CanTackle) +
                "\n(p_inputAction != GameplayInput.Dribble || CurrentTarget.CanDribble) : " + (p_inputAction != GameplayInput.Dribble || CurrentTarget.CanDribble) +
                "\n(p_inputAction != GameplayInput.SpecialMoveStart || !SpecialMoveNeedsCaptainActive || CurrentTarget.IsCaptain) : " + (p_inputAction != GameplayInput.SpecialMoveStart || !SpecialMoveNeedsCaptainActive || CurrentTarget.IsCaptain);

                DebugInput(s);
            }

            return isValidInput;
        }

        /// <summary>
        /// Same as the overload below, with no direction; a tackle buffered this way is replayed by
        /// target or with a zero direction.
        /// </summary>
        bool WillExecuteNow(GameplayInput p_action, CharacterActor p_target = null)
        {
            return WillExecuteNow(p_action, Vector3.zero, p_target);
        }

        /// <summary>
        /// Returns true only when the caller may act now. A valid input that can't run yet may be
        /// buffered as a side effect, and the caller still returns.
        /// </summary>
        bool WillExecuteNow(GameplayInput p_action, Vector3 p_direction, CharacterActor p_target = null)
        {
            if (IsValidInput(p_action))
            {
                if (IsInputExecutableNow(p_action))
                {
                    return true;
                }
                else if (IsBufferable(p_action))
                {
                    BufferInput(p_action, p_direction, p_target);
                }
            }else
            {
                DebugInput("Invalid Input: "+p_action);
            }
            return false;
        }

        /// <summary>
        /// Expects a controlled character. A running charge is abandoned and the character is put
        /// back to idle before the buffer is cleared.
        /// </summary>
        public void ResetInput()
        {
            if (CurrentTarget.IsCharging)
            {
                StopAndResetCharging();
                CurrentTarget.CurrentAction = CharacterAction.None;
            }
            ResetInputBuffer();
        }

        /// <summary>
        /// Announces the action and empties the buffer, so a replayed buffered input cannot run
        /// twice.
        /// </summary>
        void ConsumeInput(GameplayInput p_action)
        {
            if (p_action != GameplayInput.None)
            {
                OnExecuteInputAction.Dispatch(CurrentTarget, p_action);
                ResetInputBuffer();
            }
        }

        protected void HandleShootInputBegin(int p_player, Vector3 p_direction)
        {
            if (!IsPlayerInput(p_player)) return;

            DebugInput("+HandleShootInputBegin");


            GameplayInput inputAction = GameplayInput.ShootBegin;

            if (!WillExecuteNow(inputAction, p_direction)) return;

            ConsumeInput(inputAction);

            // With no stick direction, the shot starts along the character's facing.
            m_startingShootDirection = p_direction != Vector3.zero ? p_direction : CurrentTarget.transform.forward;
            // The aim is computed before either branch, so _finalForward is ready for an immediate
            // strike or for a charge that rotates it later.
            AlternativeAimedKickStart();

                          
            // A strikeable loose ball is hit at once, unless it is a low ball with a pass heading
            // to it.
            if (m_canLerpShoot && (m_highBall || !m_someoneReceivingPass))
            {
                StartShoot();
                   
            }
            else
            {
                // Pressing shoot while a pass charges restarts the charge as a chip shot.
                if(CurrentTarget.CurrentAction == CharacterAction.PassCharging)
                {
                    StopAndResetCharging();
                    StartCharging(CharacterAction.ChipShot);
                }
                else
                {
                    StartCharging(CharacterAction.Shoot);
                }
                
            }
        }

        protected void HandleChipShootInputBegin(int p_player, Vector3 p_direction)
        {
            if (!IsPlayerInput(p_player)) return;

            DebugInput("+HandleChipShootInputBegin");

            GameplayInput inputAction = GameplayInput.ShootBegin;

            if (!WillExecuteNow(inputAction, p_direction)) return;

            ConsumeInput(inputAction);


            // Enters the chip-hold state without running the charger, only when a direct strike
            // isn't possible or a low pass is on its way. HandleShootInputEnd then fires it as a
            // chip.
            if (!m_canLerpShoot || (!m_highBall && m_someoneReceivingPass))
            {
                DebugInput("StartChipShot");
                StopAndResetCharging ();
                CurrentTarget.CurrentAction = CharacterAction.ChipShotHolding;
            }
        }

        protected void HandleShootInputEnd(int p_player)
        {
            if (!IsPlayerInput(p_player)) return;

            DebugInput("-HandleShootInputEnd");

            GameplayInput inputAction = GameplayInput.ShootEnd;

            if (!WillExecuteNow(inputAction)) return;

            ConsumeInput(inputAction);

            // The release becomes a chip shot only if the character is still holding one.
            StartShoot(CurrentTarget.CurrentAction == CharacterAction.ChipShotHolding);
        }

        protected void HandlePassInputBegin(int p_player, CharacterActor p_target = null)
        {
            if (!IsPlayerInput(p_player)) return;

            DebugInput("+HandlePassInputBegin");

            GameplayInput inputAction = GameplayInput.PassBegin;

            if (!WillExecuteNow(inputAction, p_target)) return;

            ConsumeInput(inputAction);

            BallOwner target = p_target != null ? p_target.BallOwner : null;

            // A strikeable or high ball is passed at once; otherwise a pass charge starts toward
            // the given target, or toward none.
            if (m_canLerpShoot || m_highBall)
            {
                StartPass(target);
            }
            else
            {
                StartCharging(CharacterAction.Pass, target);
            }
        }

        protected void HandlePassInputEnd(int p_player, CharacterActor p_target = null)
        {
            if (!IsPlayerInput(p_player)) return;

            DebugInput("-HandlePassInputEnd");

            GameplayInput inputAction = GameplayInput.PassEnd;

            if (!WillExecuteNow(inputAction)) return;

            ConsumeInput(inputAction);

            BallOwner target = p_target != null ? p_target.BallOwner : null;
            StartPass(target);
        }

        protected void HandleTackleInput(int p_player, Vector3 p_direction)
        {
            // A character that owns the ball can't tackle, so the input is ignored before any
            // validation.
            if (!IsPlayerInput(p_player) || HasBall) return;

            DebugInput("+HandleTackleInput");

            GameplayInput inputAction = GameplayInput.Tackle;

            if (!WillExecuteNow(inputAction, p_direction)) return;

            ConsumeInput(inputAction);

            StartTackle(p_direction);
        }

        protected void HandleTackleActorInput(int p_player, CharacterActor p_target)
        {
            if (!IsPlayerInput(p_player) || HasBall) return;

            DebugInput("+HandleTackleActorInput");

            GameplayInput inputAction = GameplayInput.Tackle;

            // Targets on the same team are ignored.
            if (p_target.Team == TeamId) return;

            if (!WillExecuteNow(inputAction, p_target)) return;

            // Cancels the steering freeze so that Update stops steering toward the ball once the
            // tackle runs.
            CancelAutoSwitchFreeze();

            ConsumeInput(inputAction);

            StartTackle(p_target);
        }

        protected void HandleDribbleInput(int p_player)
        {
            if (!IsPlayerInput(p_player)) return;

            DebugInput("+HandleDribbleInput");

            GameplayInput inputAction = GameplayInput.Dribble;

            if (!WillExecuteNow(inputAction)) return;

            ConsumeInput(inputAction);

            StartDribble();
        }

        protected void HandleSpecialMoveInputBegin(int p_player)
        {
            if (!IsPlayerInput(p_player)) return;

            DebugInput("+HandleSpecialMoveInputBegin");

            var executeNow = WillExecuteNow(GameplayInput.SpecialMoveStart);

            if (!executeNow)
            {
                DebugInput("+Cannot exec");
                return;
            }
        
            // Pressing only records the hold and starts the sprint countdown. Whether this becomes
            // a sprint or a special move is decided on release.
            m_isHoldingSpecial = true;
            m_sprintTimer = SpecialHoldToSprintTime;
        }

        bool m_isHoldingSpecial;
        bool m_isSprinting;

        protected void HandleSpecialMoveInputEnd(int p_player)
        {
            if (!IsPlayerInput(p_player)) return;

            DebugInput("-HandleSpecialMoveInputEnd");

            // A hold long enough to sprint ends as a sprint and never triggers the special move.
            if (m_isSprinting)
            {
                DebugInput("-StopSprinting");
                StopSprinting();
            }
            else
            {
                DebugInput("-TrySpecial");
                // A refused special move still clears the hold, though the input may have been
                // buffered.
                if( ! WillExecuteNow(GameplayInput.SpecialMoveEnd) )
                {
                    m_isHoldingSpecial = false;
                    return;
                }

                // The bar must be ready for this team's side. The move is then performed by the
                // captain, not necessarily by the character this input controls.
                if ((TeamId == FieldSide.Left && SpecialMoveBar.IsLeftReady)
                    ||
                    (TeamId == FieldSide.Right && SpecialMoveBar.IsRightReady))
                {
                    ConsumeInput(GameplayInput.SpecialMoveEnd);

                    CharacterActor captainActor = MatchController.GetTeamCharacters(CurrentTarget.Team).Captain;
                    captainActor.Mechanics.SpecialMove();
                }
            }

            m_isSprinting = false;
            m_isHoldingSpecial = false;
        }

        protected void HandleSwitchInput(int p_player, CharacterActor p_target)
        {
            // Manual switches are refused while owning the ball, while receiving a pass or with no
            // character. SwitchCharacter further requires a same-team, unstunned target; a null
            // target means closest to the ball.
            if (!IsPlayerInput(p_player) || HasBall || CurrentTarget == null || CurrentTarget.IsReceivingPass) return;

            DebugInput("+HandleSwitchInput");

            GameplayInput inputAction = GameplayInput.Switch;

            if (!IsValidInput(inputAction)) return;

            ConsumeInput(inputAction);

            SwitchCharacter(p_target);
        }

        protected void HandleSwitchByDirectionInput(int p_player, Vector3 p_direction)
        {
            // Unlike HandleSwitchInput, this reads CurrentTarget.IsReceivingPass without first
            // checking it for null.
            if (!IsPlayerInput(p_player) || HasBall || CurrentTarget.IsReceivingPass) return;

            DebugInput("+HandleSwitchByDirectionInput");

            GameplayInput inputAction = GameplayInput.SwitchByDirection;

            if (!IsValidInput(inputAction)) return;

            ConsumeInput(inputAction);

            SwitchCharacter(p_direction);
        }

        #endregion

        #region Buffer

        protected void BufferInput(GameplayInput p_inputAction, Vector3 p_direction, CharacterActor p_target = null)
        {
            DebugInput("BufferingInput: \n " + p_inputAction + " \n " + p_direction + " \n " + p_target);
            // The slot is overwritten, so only the latest buffered input is kept.
            m_inputBuffer = p_inputAction;
            m_inputBufferDirection = p_direction;
            m_inputBufferTarget = p_target;
            // Any running charge is stopped when an input is buffered.
            StopCharging();
            OnBufferInputAction.Dispatch(CurrentTarget, m_inputBuffer);

        }

        protected void ResetInputBuffer()
        {
            if (m_inputBuffer != GameplayInput.None)
            {
                DebugInput("ResetInputBuffer!");
                m_inputBuffer = GameplayInput.None;
                m_inputBufferDirection = Vector3.zero;
                m_inputBufferTarget = null;
            }
        }

        void CheckBufferExecution()
        {
            // Called from Update each frame and when this input's own character receives the ball.
            // Validity is checked again by the handler during the replay.
            if (m_inputBuffer != GameplayInput.None)
            {
                if (IsInputExecutableNow(m_inputBuffer))
                {
                    ExecuteBufferedInput();
                }
                else
                {
                    DebugInput("BufferedAction not valid yet: " + m_inputBuffer);
                }
            }
        }

        protected void ExecuteBufferedInput()
        {
            DebugInput("ExecuteBufferedInput: " + m_inputBuffer);
            // Replays through the same handler with this instance's PlayerId, so the usual checks
            // run again. Values with no case here are simply discarded by the reset below.
            switch (m_inputBuffer)
            {
                case GameplayInput.ShootBegin:
                    HandleShootInputBegin(PlayerId, m_inputBufferDirection);
                    break;
                case GameplayInput.ShootEnd:
                    HandleShootInputEnd(PlayerId);
                    break;
                case GameplayInput.Tackle:
                    // A buffered tackle keeps its target when it had one; otherwise it uses the
                    // stored direction.
                    if (m_inputBufferTarget != null)
                        HandleTackleActorInput(PlayerId, m_inputBufferTarget);
                    else
                        HandleTackleInput(PlayerId, m_inputBufferDirection);
                    break;
                case GameplayInput.PassBegin:
                    HandlePassInputBegin(PlayerId);
                    break;
                case GameplayInput.PassEnd:
                    HandlePassInputEnd(PlayerId);
                    break;
                case GameplayInput.Dribble:
                    HandleDribbleInput(PlayerId);
                    break;
            }

            // Empties the slot even when the handler refused or buffered the input again.
            ResetInputBuffer();
        }
        #endregion

        #region ExecuteActions


        /// <summary>
        /// The charger is always stopped first. With the ball, a normal shot locks the animation
        /// onto _finalForward and a chip shot leaves the direction to BallOwner. Without the ball,
        /// a loose-ball strike is started along _finalForward.
        /// </summary>
        void StartShoot(bool p_isChipShot = false)
        {
            var action = p_isChipShot ? CharacterAction.ChipShot : CharacterAction.Shoot;

            StopCharging();

            if (HasBall)
            {
                DebugInput("Normal shot.");

                if (!p_isChipShot)
                {
                    var shootDirection = _finalForward;
                    CurrentTarget.PlayerAnimation.LockOnDirection(shootDirection);
                }
                CurrentTarget.BallOwner.ExecuteBallAction(action);
            }
            else
            {
                DebugInput("Lerp shot.");

                var shootDirection = _finalForward;
                CurrentTarget.PlayerAnimation.StartLerpShot(shootDirection, action);
            }
        }

        void StartPass(BallOwner p_target = null)
        {
            var action = CharacterAction.Pass;

            StopCharging();

            // An explicit target replaces whatever candidate BallOwner picked this frame.
            if (p_target != null)
                CurrentTarget.BallOwner.SetOrFindPassTarget(p_target);

            // No candidate means nobody to pass to. An error is logged and nothing happens, but
            // the charger was already stopped above.
            if (CurrentTarget.BallOwner.PassCandidate == null)
            {
                Debug.LogError("CurrentTarget.BallOwner.PassCandidate == null");
                return;
            }

            // The stick direction, or the character's facing when the stick is idle, orients a
            // normal pass and steers a loose-ball pass.
            Vector3 inputDir = GetInputDirection(); //use right stick here (if there is NO input, use target transform.forward)

            if (inputDir == Vector3.zero)
                inputDir = CurrentTarget.transform.forward;
            
            if (HasBall)
            {
                DebugInput("Normal pass.");

                CurrentTarget.FaceDirection(inputDir);
                CurrentTarget.BallOwner.ExecuteBallAction(action);
            }
            else
            {
                DebugInput("Lerp pass.");

                CurrentTarget.PlayerAnimation.StartLerpShot(inputDir, action);  //use right stick input here
            }
        }

        void StartDribble()
        {
            CurrentTarget.Mechanics.Dribble();
        }

        void StartTackle(CharacterActor p_target)
        {
            StartTackle(Vector3.zero, p_target);
        }

        void StartTackle(Vector3 p_direction, CharacterActor p_target = null)
        {
            // With an actor, the tackle goes for that character; otherwise it goes along the given
            // direction, which may be zero.
            if (p_target != null)
            {
                CurrentTarget.Mechanics.Tackle(p_target);
            }
            else
            {
                CurrentTarget.Mechanics.Tackle(p_direction, 1);
            }
        }
        #endregion

        #region Power

        /// <summary>
        /// Last power-up type activated by any character of this team. UpdateSprinting checks it
        /// together with IsPowerupActive.
        /// </summary>
        PowerUp.PowerUpTypes m_lastPowerupActivated;
        void HandlePowerUpBegin(CharacterActor p_activator, PowerUp.PowerUpTypes p_type, float p_duration)
        {
            if (p_activator.Team == TeamId)
            {
                m_lastPowerupActivated = p_type;
            }
        }
        #endregion


        /// <summary>
        /// Counts down from SpecialHoldToSprintTime while the special button is held. At 60 frames
        /// per second, 0.15 s takes about 9 frames.
        /// </summary>
        float m_sprintTimer;

        void CheckSprintStart()
        {
            if (m_isHoldingSpecial && !m_isSprinting)
            {
                // The timer must start above zero, so with SpecialHoldToSprintTime at 0 a hold
                // never becomes a sprint.
                if (m_sprintTimer > 0)
                {
                    m_sprintTimer -= Time.deltaTime;

                    if (m_sprintTimer <= 0)
                        StartSprinting();
                }
            }
        }

        void StartSprinting()
        {
            DebugInput("- StartSprinting");
            m_isSprinting = true;
        }

        void UpdateSprinting()
        {
            // While a running power-up is active, no new sprint can start and any current sprint
            // ends.
            var runningPowerUpActive = CurrentTarget != null && CurrentTarget.IsPowerupActive && m_lastPowerupActivated == PowerUp.PowerUpTypes.RunningPowerUp;
            if (!runningPowerUpActive)
            {
                CheckSprintStart();
            }

            if (m_isSprinting && runningPowerUpActive)
            {
                StopSprinting();
            }

            // The speed boost is applied only on frames where SpecialMoveBar.ApplySprint returns
            // true for the team, and never while paused.
            if (m_isSprinting && !m_matchIsPaused
                && SpecialMoveBar.ApplySprint(CurrentTarget.Team))
            {
                CurrentTarget.AddSpeedMultiplier(CurrentTarget.DataProvider.GetStat(CharacterStat.SprintMultiplier));
            }
        }

        void StopSprinting()
        {
            m_isSprinting = false;
        }


        #region Charging

        /// <summary>
        /// Maps the action to a charge type, a character state and timing stats, then starts the
        /// charger and announces the charge bar. ChipShot has no sweet spot. For example, easyStart
        /// 99 with maxTime 2 gives 49.5, which a normalized charge never reaches.
        /// </summary>
        void StartCharging(CharacterAction p_actionToCharge, BallOwner p_target = null)
        {
            float easyStart, easyEnd, maxTime;
            ChargeType cType = ChargeType.None;

            switch (p_actionToCharge)
            {
                case CharacterAction.Pass:
                    cType = ChargeType.Pass;
                    // A charge started while receiving a pass uses the during-receive state, which
                    // IsBufferable recognises for the release.
                    CurrentTarget.CurrentAction = CurrentTarget.CurrentAction == CharacterAction.ReceivingPass ? CharacterAction.PassChargingDuringReceivingPass : CharacterAction.PassCharging;
                    easyStart = ActiveIndicator.Actor.DataProvider.GetStat(CharacterStat.PerfectPassStartTime);
                    easyEnd = ActiveIndicator.Actor.DataProvider.GetStat(CharacterStat.PerfectPassEndTime);
                    maxTime = ActiveIndicator.Actor.DataProvider.GetStat(CharacterStat.MaxPassingTime);
                    break;
                case CharacterAction.ChipShot:
                    cType = ChargeType.ChipShot;
                    CurrentTarget.CurrentAction = CharacterAction.ChipShotHolding;
                    easyStart = 99;
                    easyEnd = 99;
                    maxTime = ActiveIndicator.Actor.DataProvider.GetStat(CharacterStat.MaxChipShotTime);
                    break;
                case CharacterAction.Shoot:
                default:
                    cType = ChargeType.Shoot;
                    CurrentTarget.CurrentAction = CurrentTarget.CurrentAction == CharacterAction.ReceivingPass ? CharacterAction.ShootChargingDuringReceivingPass : CharacterAction.ShootCharging;
                    easyStart = ActiveIndicator.Actor.DataProvider.GetStat(CharacterStat.PerfectShotStartTime);
                    easyEnd = ActiveIndicator.Actor.DataProvider.GetStat(CharacterStat.PerfectShotEndTime);
                    maxTime = ActiveIndicator.Actor.DataProvider.GetStat(CharacterStat.MaxShootingTime);
                    break;
            }
            // A null target lets BallOwner choose the pass candidate itself.
            CurrentTarget.BallOwner.SetOrFindPassTarget(p_target);

            // A goalkeeper's state changes, but no charger runs and no charge bar is shown.
            if (!CurrentTarget.IsGoalKeeper)
            {
                m_charger.StartCharging(maxTime);
                // Sweet spot bounds are normalized by the maximum time. For example, 0.6 s to 0.8
                // s with a 1.2 s maximum gives 0.5 to about 0.667.
                OnStartCharging.Dispatch(CurrentTarget.BallOwner, new ChargeBarData
                {
                    SweetSpotStart = easyStart / maxTime,
                    SweetSpotEnd = easyEnd / maxTime,
                    MaxChargeTime = maxTime,
                    ChargeType = cType
                });
            }
        }

        void UpdateCharging()
        {
            if (m_charger.IsCharging)
            {
                // When the character left its charging state by other means, the charger is
                // stopped and reset. The switch below still runs on the current action.
                if (!CurrentTarget.IsCharging)
                {
                    StopAndResetCharging();
                }

                switch (CurrentTarget.CurrentAction)
                {
                    case CharacterAction.ShootCharging:
                        DebugInput("is charging shoot");

                        AlternativeAimedKickUpdate();

                        CurrentTarget.AddSpeedMultiplier(CurrentTarget.DataProvider.GetStat(CharacterStat.ChargingShootMoveSpeedMultiplier));
                        // With ShootOnMaxCharge, a full charge fires the shot without waiting for
                        // the release.
                        if (ShootOnMaxCharge && m_charger.IsMaxCharged)
                        {
                            StartShoot();
                        }
                        break;
                    // While a shot charges during an incoming pass, only the aim turns: no
                    // slowdown and no automatic release.
                    case CharacterAction.ShootChargingDuringReceivingPass:
                        AlternativeAimedKickUpdate();
                        break;
                        
                    case CharacterAction.ChipShotHolding:
                        DebugInput("is charging chip shot");
                        CurrentTarget.AddSpeedMultiplier(CurrentTarget.DataProvider.GetStat(CharacterStat.ChargingShootMoveSpeedMultiplier));
                        if (ShootOnMaxCharge && m_charger.IsMaxCharged)
                        {
                            StartShoot(true);
                        }
                        break;

                    case CharacterAction.PassCharging:
                        DebugInput("is charging pass");
                        CurrentTarget.AddSpeedMultiplier(CurrentTarget.DataProvider.GetStat(CharacterStat.ChargingShootMoveSpeedMultiplier));
                        if (PassOnMaxCharge && m_charger.IsMaxCharged)
                        {
                            StartPass();
                        }
                        break;
                }
            }
            else if (CurrentTarget.IsKicking || CurrentTarget.CurrentAction == CharacterAction.ChipShotHolding)
            {
                // Kicking, or holding a chip shot without the charger, still applies the charging
                // move-speed multiplier.
                CurrentTarget.AddSpeedMultiplier(CurrentTarget.DataProvider.GetStat(CharacterStat.ChargingShootMoveSpeedMultiplier));
            }

            // The charge time is copied to BallOwner every frame, even when zero. The normalized
            // value is published only while above zero, and any side other than Left writes the
            // second slot.
            CurrentTarget.BallOwner.ShootCharge = m_charger.CurrentChargeTime;
            if (m_charger.CurrentChargeNormalized > 0)
            {
                if (TeamId == FieldSide.Left)
                    GameDataRepository.SetData(GameDataType.ShootChargeAmountPlayer1, m_charger.CurrentChargeNormalized);
                else
                    GameDataRepository.SetData(GameDataType.ShootChargeAmountPlayer2, m_charger.CurrentChargeNormalized);

            }

        }

        void StopCharging()
        {
            DebugInput("StopCharging");
            m_charger.StopCharging();
            if (CurrentTarget != null)
                OnStopCharging.Dispatch(CurrentTarget.BallOwner);
        }
        #endregion

        #region RuntimeAutoTools

        /// <summary>
        /// Plain nearest search on squared distance, which keeps the same order as real distance.
        /// Stunned characters, and with p_skipCurrent the one this input controls, are skipped.
        /// </summary>
        public CharacterActor GetClosestCharacterToPosition(Vector3 p_position, bool p_skipCurrent)
        {
            CharacterActor closestTarget = null;
            float minDistance = float.MaxValue;
            for (int i = 0; i < SwitchableTargets.Count; i++)
            {
                CharacterActor target = SwitchableTargets[i];
                if (target.IsStunned || (p_skipCurrent && WhoIsControllingTarget(target) == this))
                    continue;

                float distance = (p_position - target.transform.position).sqrMagnitude;
                if (distance < minDistance)
                {
                    closestTarget = target;
                    minDistance = distance;
                }
            }
            return closestTarget;
        }

        public CharacterActor GetClosestCharacterToBall(bool p_skipCurrent)
        {
            return GetClosestCharacterToBall(p_skipCurrent, GetPreferredSwitchDirection());
        }

        /// <summary>
        /// Ranks free, unstunned teammates by angle multiplier times distance multiplier, and the
        /// lowest score wins. For example, with AngleWeight 0.5 and DistanceWeight 1: 4 units away
        /// at dot 1 scores 0.5 × 4 = 2, while 3 units at dot -1 scores 1.5 × 3 = 4.5, so the first
        /// is chosen.
        /// </summary>
        public CharacterActor GetClosestCharacterToBall(bool p_skipCurrent, Vector3 p_forward)
        {
            CharacterActor closestTarget = null;
            float minScore = float.MaxValue;

            var initialDirection = p_forward;
            var ballPosition = Ball.Instance.transform.position;

            for (int i = 0; i < SwitchableTargets.Count; i++)
            {
                CharacterActor target = SwitchableTargets[i];

                if (target.IsStunned) continue;

                // Characters controlled by another instance of this team are never chosen. This
                // input's own character is skipped only when p_skipCurrent is true.
                var targetInput = WhoIsControllingTarget(target);

                if (targetInput == this)
                {
                    if (p_skipCurrent) continue;
                }
                else if (targetInput != null)
                {
                    continue;
                }

                Vector3 dir = (target.transform.position - ballPosition).normalized;
                // The dot product compares the preferred direction with the ball-to-target
                // direction, favouring characters lying ahead of it. When the ball is loose the
                // value is 0, the angle multiplier is 1, and distance alone decides.
                float dotDirection = Ball.Instance.Owner == null ? 0 : Vector3.Dot(initialDirection.normalized, dir); // 1 to -1

                float distance = (target.transform.position - ballPosition).magnitude;

                float angleMultiplier = Mathf.Lerp(1, 1 - dotDirection, AngleWeight);
                float distanceMultiplier = Mathf.Lerp(1, distance, DistanceWeight);

                float score = angleMultiplier * distanceMultiplier;

                if (score < minScore)
                {
                    minScore = score;
                    closestTarget = target;
                }
            }
            return closestTarget;
        }

        void CheckSwitchByDistanceOrStun()
        {
            // The cooldown counts down every call, even on frames that return early.
            _autoSwitchCooldownTimer -= Time.deltaTime;

            if (CurrentTarget == null || CurrentTarget.HasBall)
                return;

            // With the clock stopped, outside training matches, the steering freeze and pursue
            // flag are cleared and no switch happens.
            if (!MatchController.MatchTimerRunning)
            {
                if (!MatchController.IsTrainingMatch)
                {
                    _autoSwitchDirectionFreezeCooldown = 0;
                    _autoPursueBall = false;
                }
                return;
            }

            float distance = (Ball.Instance.transform.position - CurrentTarget.transform.position).magnitude;
            // Switches when the ball is farther than AutoSwitchDistance or the character is
            // stunned, once the cooldown has run out.
            if ((distance > AutoSwitchDistance || CurrentTarget.IsStunned) && _autoSwitchCooldownTimer <= 0)
            {
                CharacterActor newTarget = GetClosestCharacterToBall(false);
                if (newTarget != null && newTarget != CurrentTarget)
                {
                    _autoPursueBall = true;
                    _autoSwitchCooldownTimer = AutoSwitchCooldown;
                    // The switch goes through the switch signal rather than a direct assignment.
                    // _autoPursueBall, set just before, tells the setter to start the steering
                    // freeze.
                    OnSwitchInput.Dispatch(PlayerId, newTarget);
                }
            }
        }

        
        protected void SwitchCharacter(CharacterActor p_target = null)
        {
            // A null target means the closest to the ball. A given target is taken only if it is
            // on this team and not stunned; otherwise nothing changes.
            if (p_target == null)
            {
                SwitchToClosest();
            }
            else if (p_target.Team == TeamId && !p_target.IsStunned)
            {
                CurrentTarget = p_target;
            }
        }

        protected void SwitchCharacter(Vector3 p_switchDirection)
        {
            // A squared magnitude below 0.001, a length under about 0.032, counts as no direction.
            if(p_switchDirection.sqrMagnitude < 0.001)
            {
                SwitchToClosest();
            }
            else
            {
                // Picks the best-scoring free teammate relative to the pushed direction, skipping
                // the current one.
                CurrentTarget = GetClosestCharacterToBall(true, p_switchDirection);
            }
        }

        void CancelAutoSwitchFreeze()
        {
            _autoSwitchDirectionFreezeCooldown = -1;
        }
        #endregion

        #region Kick
        /// <summary>
        /// Builds the goal line between the opposing team's posts, widened along z by ErrorMargin.
        /// It keeps the half-length and center, maps the starting shot direction to a point on that
        /// line, and aims _finalForward from the character to it.
        /// </summary>
        void AlternativeAimedKickStart()
        {
            var pl = MatchController.GetTeamPositions(MatchEnums.GetOppositeTeam(this.TeamId));
   
            _leftPostPosition = pl.LeftPole.position;
            _rightPostPosition = pl.RightPole.position;


            _leftPostPosition.z *= (1 + ErrorMargin);
            _rightPostPosition.z *= (1 + ErrorMargin);

            _leftToRightPostVector = _rightPostPosition - _leftPostPosition;
            // Half the post-to-post length, so a delta of ±1 in GetPointOnLeftToRightPostVector
            // reaches the end of the widened line.
            _axisMag = _leftToRightPostVector.magnitude * 0.5f;
            _leftToRightCenter = _leftPostPosition + _leftToRightPostVector * 0.5f;

            _startAimedKickGoalPosition = GetPointOnLeftToRightPostVector(m_startingShootDirection);

            _finalForward = _startAimedKickGoalPosition - CurrentTarget.transform.position;

        }

        Vector3 GetPointOnLeftToRightPostVector(Vector3 pDirection, bool pDebug = false)
        {
            // When the direction's x sign differs from the left post's x sign, only the sign of z
            // is kept, snapping to one end. Otherwise z is used as is, giving a value within -1..1
            // for a unit direction.
            float delta = (Mathf.Sign(_leftPostPosition.x) != Mathf.Sign(pDirection.x)) ? 
                Mathf.Sign(pDirection.z)   // This will snap left or right depending on whether goal is on left or right side, only side is used, z is ignored
                : pDirection.z;  // simply use pDirection.z

            float lerpRatio = delta * _axisMag;

            // The point moves along world z from the center. With posts at z = -4 and 4 and a
            // direction of (0.6, 0, 0.8) toward the goal side, the ratio is 0.8 × 4 = 3.2, giving
            // center + (0, 0, 3.2).
            return _leftToRightCenter + Vector3.forward * lerpRatio;
        }

        void AlternativeAimedKickUpdate()
        {
            // With no stick input the aim stays where it is.
            if (GetInputDirection() != Vector3.zero)
            {
                var p1 = GetPointOnLeftToRightPostVector(GetInputDirection());
                var dir = p1 - CurrentTarget.transform.position;
                dir.y = 0;

                // RotateTowards limits the turn to turn speed × deltaTime radians per frame and
                // keeps the length of _finalForward.
                _finalForward = Vector3.RotateTowards(_finalForward, dir, CurrentTarget.DataProvider.GetStat(CharacterStat.ShootingTurnSpeed) * Time.deltaTime, 0);
            }
        }

        /// <summary>
        /// Editor drawing of the shot aim. It shows the stick ray, the widened goal line with its
        /// ends and center, the aimed point, and rays for the vertical start angle and the
        /// horizontal spread from the charge curve.
        /// </summary>
        void OnDrawGizmos()
        {
            if (CurrentTarget != null)
            {
                _lastTarget = CurrentTarget;
                if (CurrentTarget.IsCharging || CurrentTarget.IsReceivingPass)
                {
                    _lastCharge = m_charger.CurrentChargeTime;
                }
            }
            if (_lastTarget != null)
            {
                float radius = 0.1f;
                // The initial ray tilts _finalForward upward by the character's default vertical
                // shooting angle about world x.
                float initialVerticalAngle = _lastTarget.DataProvider.GetStat(CharacterStat.DefaultVerticalShootingAngle);

                Vector3 initialShootDir = Quaternion.AngleAxis(-initialVerticalAngle, Vector3.right) * _finalForward;

                Gizmos.color = Color.black;
                Gizmos.DrawRay(_lastTarget.transform.position, GetInputDirection() * 100);
                Gizmos.color = Color.green;
                Gizmos.DrawSphere(_leftPostPosition, radius);
                Gizmos.DrawLine(_leftPostPosition, _leftPostPosition + _leftToRightPostVector);
                Gizmos.DrawSphere(_leftPostPosition + _leftToRightPostVector, radius);
                Gizmos.DrawSphere(_leftToRightCenter, radius * 0.5f);

                Gizmos.color = Color.red;
                var p1 = GetPointOnLeftToRightPostVector(GetInputDirection());

                Gizmos.DrawSphere(p1, radius);

                Gizmos.DrawRay(_lastTarget.transform.position, initialShootDir * 100);

                Gizmos.color = Color.yellow;

                // The spread uses the charge remembered while charging or receiving, so it stays
                // drawn after the charge ends.
                float xAxisAngleValueOnEnd = _lastTarget.BallOwner.ShootHorizontalAngleCurve.Evaluate(_lastCharge);
                Vector3 leftHorizontalDir = Quaternion.AngleAxis(-xAxisAngleValueOnEnd, Vector3.up) * initialShootDir;
                Vector3 rightHorizontalDir = Quaternion.AngleAxis(xAxisAngleValueOnEnd, Vector3.up) * initialShootDir;

                Gizmos.DrawRay(_lastTarget.transform.position, leftHorizontalDir * 100);
                Gizmos.DrawRay(_lastTarget.transform.position, rightHorizontalDir * 100);

                Gizmos.color = Color.blue;
                float xAngle = _lastTarget.BallOwner.ShootHorizontalAngleCurve.Evaluate(m_charger.CurrentChargeTime);
                Vector3 finalForward = Quaternion.AngleAxis(xAngle, -Vector3.right) * initialShootDir;

                Gizmos.DrawRay(_lastTarget.transform.position, finalForward * 100);
            }
        }

        /// <summary>
        /// Keeps the direction when its angle on the ground plane lies between the two post angles
        /// seen from the character. Otherwise it returns a random direction inside that range.
        /// </summary>
        Vector3 CalculateAimedKickDirection(Vector3 p_initialDirection)
        {
            Vector3 position = CurrentTarget.transform.position;

            TeamPositions positionList = MatchController.GetTeamPositions(MatchEnums.GetOppositeTeam(TeamId));
            Vector3 leftPost = positionList.LeftPole.position;
            Vector3 rightPost = positionList.RightPole.position;

            Vector3 leftDir = leftPost - position;
            Vector3 rightDir = rightPost - position;

            // Atan2(z, x) measures the ground-plane angle from world x toward z, in degrees.
            float middleDirAngle = Mathf.Atan2(p_initialDirection.z, p_initialDirection.x) * Mathf.Rad2Deg;
            float leftDirAngle = Mathf.Atan2(leftDir.z, leftDir.x) * Mathf.Rad2Deg;
            float rightDirAngle = Mathf.Atan2(rightDir.z, rightDir.x) * Mathf.Rad2Deg;

            if (IsAngleBetween(middleDirAngle, rightDirAngle, leftDirAngle))
                return p_initialDirection;
            else
            {
                // DeltaAngle gives the shortest signed difference. With the right post at 30° and
                // the left at 60°, the result is 30, so the new angle falls between 30 and 60.
                float difference = Mathf.DeltaAngle(rightDirAngle, leftDirAngle);
                float randomDiff = UnityEngine.Random.value * difference;
                float newAngle = rightDirAngle + randomDiff;
                // Rotating Vector3.right by the negated angle about up yields a vector whose
                // Atan2(z, x) equals that angle.
                return Quaternion.AngleAxis(-newAngle, Vector3.up) * Vector3.right;
            }
        }

        bool IsAngleBetween(float p_angle, float p_start, float p_end)
        {
            // Normalizes all three angles to 0..360 first.
            float _p_angle = Mathf.DeltaAngle(0, p_angle);
            float _p_start = Mathf.DeltaAngle(0, p_start);
            float _p_end = Mathf.DeltaAngle(0, p_end);

            if (_p_angle < 0)
                _p_angle += 360;
            if (_p_start < 0)
                _p_start += 360;
            if (_p_end < 0)
                _p_end += 360;


            // When start exceeds end, the range wraps past zero. For example, start 350, end 20
            // and angle 5 gives true through the second test.
            if (_p_start < _p_end)
                return _p_start <= _p_angle && _p_angle <= _p_end;
            else
                return _p_start <= _p_angle || _p_angle <= _p_end;
        }
        #endregion

        #region Misc

        private Vector3 GetPreferredSwitchDirection()
        {
            // The switch search favours the loose ball's forward, or the facing of whoever owns
            // it.
            if (Ball.Instance.Owner == null)
                return Ball.Instance.transform.forward;
            else
                return Ball.Instance.Owner.transform.forward;
        }

        void SwitchToClosest()
        {
            CharacterActor newTarget = GetClosestCharacterToBall(true);
            // When no free, unstunned teammate exists, the current character is kept.
            if (newTarget != null)
            {
                CurrentTarget = newTarget;
            }
        }

        BasePlayerInput WhoIsControllingTarget(CharacterActor p_target)
        {
            // Returns the first instance of this team whose CurrentTarget is the given character,
            // this one included, or null when none is.
            for (int i = 0; i < m_playersInMyTeam.Count; i++)
            {
                if (m_playersInMyTeam[i].CurrentTarget == p_target)
                    return m_playersInMyTeam[i];
            }
            return null;
        }

        /// <summary>
        /// Both timers keep counting down below zero. -1 marks them as already expired, and the
        /// freeze also stops being applied when it reaches 0.
        /// </summary>
        float _autoSwitchDirectionFreezeCooldown;
        float _autoSwitchCooldownTimer;
        #endregion
    }
}

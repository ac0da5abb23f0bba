/*
 * Drives a team's characters automatically by calling the base input handlers for passing,
 * shooting, tackling, dribbling and special moves. Each Update picks a mode. With the ball it runs
 * Offensive. When a teammate's high pass is in the air it rolls for a header shot or pass.
 * Otherwise it runs Defensive, which also switches control to the switchable character nearest the
 * ball. Movement is kept in m_movementDirection and returned through GetInputDirection, while
 * opponents' tackles arrive through gameplay signals and are stored with start and end times so
 * the carrier can dribble as one becomes active.
 */
using UnityEngine;
using Branevia.SuperstarSoccer.Input;
using System.Collections.Generic;
using Branevia.SuperstarSoccer.Gameplay;
using Branevia.SuperstarSoccer.Actor;
using Branevia.SuperstarSoccer.Field;
using Branevia.SuperstarSoccer.Signals;
using Branevia.SuperstarSoccer.Balance.Character;
using Branevia.SuperstarSoccer.Match;
using Branevia.SuperstarSoccer.Gameplay.Mechanics.SpecialMoves;
using Branevia.SuperstarSoccer.Gameplay.PowerUps;
using Branevia.SuperstarSoccer.Gameplay.Movement;

namespace Branevia.SuperstarSoccer.AI.Player
{
    /// <summary>
    /// The Advanced AI bellow controls the player team
    /// </summary>
    public class PlayerInputAgent : BasePlayerInput
    {
        #region Defensive settings
        /// <summary>
        /// Opponents within this radius of a probe point CharacterAvoidanceAdvancementDistance
        /// ahead of the carrier count as blocking its path.
        /// </summary>
        [Header("Player AI parameters")]
        public float CharacterAvoidanceRadius = 2;
        public float CharacterAvoidanceAdvancementDistance = 1.5f;

        public FieldArea GoalTargetOffensive;
        public float GoalkeeperDelayToPass = 1;
        public float PassCooldown = 2;
        /// <summary>
        /// Seconds since the last pass or tackle attempt. It grows only while the match timer runs
        /// and is checked against both PassCooldown and TimeoutToForcePass.
        /// </summary>
        float m_timeSincePass = 0;

        public float TargetGoalDistanceToShoot = 3;
        public float TimeoutToForcePass = 5;
        public FieldArea ShootTargetOffensive;
        /// <summary>
        /// Degrees allowed between the character's facing and the direction of the attacked goal
        /// before an in-range shot starts.
        /// </summary>
        public float MinAngleToStartShooting = 35;

        public float TackleDetectionRadius = 1;
        public float TackleRandomDelayMin = 0.5f;
        public float TackleRandomDelayMax = 2;
        public float TacklePursuitMinDistance = 50;
        /// <summary>
        /// Multiplied by the character's TacklingDistance stat. At 1 the tackle countdown begins
        /// exactly at tackle range.
        /// </summary>
        public float TackleCountdownTriggerRadiusPercentage = 1;
        /// <summary>
        /// Dribble is triggered when a nearby opponent's tackle becomes active within this many
        /// seconds, or is already active.
        /// </summary>
        public float TimeToTriggerDribbleBeforeTackleStarts = 0.01f;

        public float ReactionTime = 0.4f;
        public float TurnSpeed = 10;
        public float FreeBallTurnSpeed = 11;
        public float SwitchCooldown = 2;

        public FieldArea GoalKeeperMoveTarget;


        public float ChangeDirectionCooldown = 0.3f;
        public float ChangeDirectionCooldownMinAngle = 5;
        /// <summary>
        /// Rolled every frame while the team's special bar is ready. At 60 fps, 0.025 gives about a
        /// 78% chance of firing within one second (1 - 0.975^60).
        /// </summary>
        public float SpecialActivationChance = 0.025f;

        Vector3 m_offensiveTargetPosition;
        Vector3 m_targetShootPosition;
        float m_reactionTimer;
        float m_switchTimer;
        Vector3 m_movementDirection;
        Vector3 m_newDirection;
        /// <summary>
        /// Blocks large turns in Offensive until it drops below zero.
        /// </summary>
        float m_changeDirectionCooldownTimeRemaining;

        /// <summary>
        /// Both chances are compared against the same per-frame roll while a teammate's high pass
        /// is in the air: the shot branch is checked first, and the pass branch only for rolls
        /// above HeadStrikeChance.
        /// </summary>
        public float HeadStrikeChance = 0.3f;
        public float HeadPassChance = 0.3f;

        public float HighPassChance = 0.2f;

        public float DistanceWorthToCatchPowerUp = 3f;

        List<CharacterActor> m_nearbyCharacters = new List<CharacterActor>();

        struct TackleData
        {
            public float StartTime;
            public float EndTime;
        }
        /// <summary>
        /// Infinity means idle, a value in (0, TackleRandomDelayMax] means a countdown is running,
        /// and a negative value means the tackle is due.
        /// </summary>
        float m_timeToTackle = float.PositiveInfinity;

        public static bool CanTackle { get { return !MatchController.IsTrainingMatch; } }

        /// <summary>
        /// Setting true draws a fresh random delay, and setting false returns to the idle infinity.
        /// </summary>
        bool m_preparingToTackle { get { return m_timeToTackle > 0 && m_timeToTackle <= TackleRandomDelayMax; } set { if (value) { m_timeToTackle = Random.Range(TackleRandomDelayMin, TackleRandomDelayMax); } else { m_timeToTackle = float.PositiveInfinity; } } }
        bool m_readyToTackle { get { return m_timeToTackle < 0; } }

        Dictionary<CharacterActor, TackleData> m_activeTackles = new Dictionary<CharacterActor, TackleData>();
        /// <summary>
        /// Mirrors the dictionary's keys so GetTimeToNextTackle can walk them by index.
        /// </summary>
        List<CharacterActor> m_activeTackleCharacters = new List<CharacterActor>();
        #endregion

        protected override Vector3 GetInputDirection()
        {
            return m_movementDirection;
        }

        /// <summary>
        /// Nothing is decided without a controlled character or while the match timer is stopped;
        /// movement is zeroed instead.
        /// </summary>
        protected override void Update()
        {
            if (CurrentTarget != null && MatchController.MatchTimerRunning)
            {
                // In training matches only a goalkeeper plays the offensive logic with the ball.
                if (HasBall && (!MatchController.IsTrainingMatch || CurrentTarget.IsGoalKeeper))
                {
                    Offensive();
                }
                else
                {
                    if (Ball.Instance.IsPassingHigh && Ball.Instance.LastValidOwner.Team == TeamId)
                    {
                        float randomChance = Random.Range(0.0f, 1.0f);
                        if (randomChance <= HeadStrikeChance)
                        {
                            HandleShootInputBegin(PlayerId, transform.forward);
                        }
                        else if (randomChance < HeadPassChance)
                        {
                            HandlePassInputBegin(PlayerId, null);
                        }
                        
                    }
                    else
                    {
                        Defensive();
                    }
                }

                // m_timeSincePass is advanced after the mode logic, so a pass made this frame
                // starts the new count from zero.
                if (!MatchController.IsTrainingMatch)
                    SpecialMoveCheck();
                m_timeSincePass += Time.deltaTime;
            }
            else
            {
                m_movementDirection = Vector3.zero;
            }

            // Runs after m_movementDirection is set, so the base class sees this frame's
            // direction.
            base.Update();
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            Signals.Gameplay.OnTackleBegin.AddListener(HandleTackleBegin);
            Signals.Gameplay.OnTackleEnd.AddListener(HandleTackleEnd);

            m_newDirection = Vector3.zero;
            // Starting the timer full makes the first owned-ball Defensive frame pick a direction
            // at once instead of waiting ReactionTime.
            m_reactionTimer = ReactionTime;
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            Signals.Gameplay.OnTackleBegin.RemoveListener(HandleTackleBegin);
            Signals.Gameplay.OnTackleEnd.RemoveListener(HandleTackleEnd);
        }

        /// <summary>
        /// Only opposing tacklers are recorded. The window opens after the tackler's startup time
        /// and lasts for its active time.
        /// </summary>
        void HandleTackleBegin(CharacterActor p_actor, Vector3 p_direction)
        {
            if (p_actor.Team != TeamId)
            {
                TackleData tackleData = new TackleData();
                tackleData.StartTime = Time.timeSinceLevelLoad + p_actor.DataProvider.GetStat(CharacterStat.TacklingStartupTime);
                tackleData.EndTime = tackleData.StartTime + p_actor.DataProvider.GetStat(CharacterStat.TacklingActiveTime);

                // The dictionary is overwritten on a repeat tackle, and the list keeps a single
                // entry per actor until HandleTackleEnd removes it.
                m_activeTackles[p_actor] = tackleData;
                if (!m_activeTackleCharacters.Contains(p_actor))
                    m_activeTackleCharacters.Add(p_actor);
            }
        }

        void HandleTackleEnd(CharacterActor p_actor)
        {
            m_activeTackles.Remove(p_actor);
            m_activeTackleCharacters.Remove(p_actor);
        }

        /// <summary>
        /// Returns seconds until the soonest recorded tackle, within p_radius of the controlled
        /// character, becomes active. The value is negative if one is already active and infinity
        /// if none qualifies. Tackles whose end time has passed are skipped but stay listed until
        /// HandleTackleEnd.
        /// </summary>
        float GetTimeToNextTackle(float p_radius)
        {
            float timeSinceLevelLoad = Time.timeSinceLevelLoad;

            float minTimeToNextTackle = float.PositiveInfinity;

            for (int i = 0; i < m_activeTackleCharacters.Count; i++)
            {
                CharacterActor character = m_activeTackleCharacters[i];

                float sqrDistance = Vector3.SqrMagnitude(CurrentTarget.transform.position - character.transform.position);

                if (sqrDistance < p_radius * p_radius)
                {
                    TackleData tackleData = m_activeTackles[character];

                    if (timeSinceLevelLoad < tackleData.EndTime)
                    {
                        minTimeToNextTackle = Mathf.Min(minTimeToNextTackle, tackleData.StartTime - timeSinceLevelLoad);
                    }
                }
            }

            return minTimeToNextTackle;
        }

        bool IsNotInMyTeam(CharacterActor p_actor)
        {
            return p_actor.Team != TeamId;
        }

        /// <summary>
        /// Goalkeepers ignore PassCooldown. A roll at or below HighPassChance (20% at default)
        /// sends only the pass begin, leaving the input held, while all other passes end in the
        /// same frame.
        /// </summary>
        void DoPass()
        {
            if (m_timeSincePass > PassCooldown || CurrentTarget.IsGoalKeeper)
            {
                m_timeSincePass = 0f;
                HandlePassInputBegin(PlayerId, null);
                float randomChance = Random.Range(0.0f, 1.0f);
                if (CurrentTarget.IsGoalKeeper || randomChance > HighPassChance)
                {
                    HandlePassInputEnd(PlayerId, null);
                }
            }
        }

        /// <summary>
        /// The random shot target is what Offensive steers toward while charging.
        /// </summary>
        void DoShoot()
        {
            HandleShootInputBegin(PlayerId, Vector3.zero);
            m_targetShootPosition = ShootTargetOffensive.RandomInside;
        }

        void PrepareTackle()
        {
            if (!m_preparingToTackle)
            {
                m_preparingToTackle = true;
            }
        }

        /// <summary>
        /// The first call only starts the countdown. Later calls subtract frame time until it goes
        /// negative, then tackle and return to idle. When out of range, Defensive stops calling
        /// this, so the countdown pauses rather than resets.
        /// </summary>
        void DoTackle()
        {
            if (m_preparingToTackle)
            {
                m_timeToTackle -= Time.deltaTime;
                if (m_readyToTackle)
                {
                    m_timeSincePass = 0f;
                    HandleTackleInput(PlayerId, Vector3.zero);
                    m_preparingToTackle = false;
                }
            }
            else
            {
                PrepareTackle();
            }
        }

        /// <summary>
        /// Each change of ball owner picks a new random point in the offensive area as the
        /// carrier's destination.
        /// </summary>
        protected override void HandleBallOwnerSet(global::Branevia.SuperstarSoccer.Gameplay.BallOwner p_owner, bool p_sendNetworkEvent)
        {
            base.HandleBallOwnerSet(p_owner, p_sendNetworkEvent);

            m_offensiveTargetPosition = GoalTargetOffensive.RandomInside;
        }

        /// <summary>
        /// Callback for the goalkeeper's MoveTowardsPosition. It passes only when the position was
        /// reached.
        /// </summary>
        private void OnStoppingMovement(bool pReachedPosition)
        {
            if (pReachedPosition)
            {
                DoPass();
            }
        }

        /// <summary>
        /// Vector3.zero means no power-up is close enough, and Offensive tests for exactly that
        /// value.
        /// </summary>
        Vector3 GetInterestingPowerUpPosition()
        {
            PowerUpTrigger nearestTrigger = PowerUpSpawner.Instance.GetNearestPowerUpTrigger(transform.position);

            if (nearestTrigger != null && Vector3.Distance(this.transform.position, nearestTrigger.transform.position) < DistanceWorthToCatchPowerUp)
                return nearestTrigger.transform.position;

            return Vector3.zero;
        }

        void SpecialMoveCheck()
        {
            if ((TeamId == FieldSide.Left && SpecialMoveBar.IsLeftReady) || (TeamId == FieldSide.Right && SpecialMoveBar.IsRightReady))
            {
                float randomChance = Random.Range(0.0f, 1.0f);
                if (randomChance <= SpecialActivationChance)
                {
                    // Begin and end are sent in the same frame, as a single press.
                    HandleSpecialMoveInputBegin(PlayerId);
                    HandleSpecialMoveInputEnd(PlayerId);
                }
            }
        }

        void Offensive()
        {
            Vector3 characterPosition = CurrentTarget.transform.position;
            Vector3 goalPosition;

            // Direction of the goal being attacked: left-side teams attack toward +x.
            if (TeamId == FieldSide.Left)
                goalPosition = Vector3.right;
            else
                goalPosition = Vector3.left;

            Vector3 movementDirection = new Vector3();
            // A goalkeeper with the ball walks toward the character chosen by
            // GetClosestCharacterToBall(true), unless busy passing, tackling or stunned, and
            // passes once within 0.5 units.
            if (IsGoalKeeper)
            {
                if (CurrentTarget.CurrentAction != CharacterAction.Pass
                 && CurrentTarget.CurrentAction != CharacterAction.Tackle
                 && CurrentTarget.CurrentAction != CharacterAction.Stun)
                {
                    CurrentTarget.CharacterMovement.MoveTowardsPosition(GetClosestCharacterToBall(true).transform.position, 0.5f, OnStoppingMovement);
                }
            }
            else
            {
                Vector3 targetPosition;

                // While a shot charges, the carrier aims at the chosen shot point instead of the
                // offensive point. A nearby power-up overrides either target.
                if (IsCharging)
                {
                    targetPosition = m_targetShootPosition;
                }
                else
                {
                    targetPosition = m_offensiveTargetPosition;
                }

                Vector3 powerUpPosition = GetInterestingPowerUpPosition();
                
                if (powerUpPosition != Vector3.zero)
                    targetPosition = powerUpPosition;

                Vector3 diffToTarget = targetPosition - characterPosition;
                movementDirection.y = 0;
                float distanceToTarget = diffToTarget.magnitude;
                movementDirection = diffToTarget.normalized;

                if (!IsCharging)
                {
                    // Example: 2.5 units from the target with facing 20° off the goal direction
                    // (limits 3 and 35) starts a shot. The rest of this branch still runs this
                    // frame.
                    if (distanceToTarget < TargetGoalDistanceToShoot)
                    {
                        float angleBetweenDirections = Vector3.Angle(CurrentTarget.transform.forward, goalPosition);
                        if (angleBetweenDirections < MinAngleToStartShooting)
                        {
                            DoShoot();
                        }
                    }

                    // Up to three probes steer around opponents. bestComplementDirectionFound
                    // turns true only when a probe point has no opponent near it.
                    int characterAvoidanceAdjustmentCount = 3;
                    bool bestComplementDirectionFound = false;

                    for (int i = 0; i < characterAvoidanceAdjustmentCount; ++i)
                    {
                        Vector3 avoidancePoint = characterPosition + (CharacterAvoidanceAdvancementDistance * movementDirection);

                        m_nearbyCharacters.Clear();
                        CharacterManager.GetCharactersNearby(avoidancePoint, CharacterAvoidanceRadius, m_nearbyCharacters, IsNotInMyTeam);

                        if (m_nearbyCharacters.Count > 0)
                        {
                            Vector3 playerToTarget = avoidancePoint - characterPosition;
                            Vector3 playerToNearbyCharacter = m_nearbyCharacters[0].transform.position - characterPosition;

                            // Equals probe point minus opponent position. Adding it reflects the
                            // opponent through the probe point. Example: carrier at origin heading
                            // +x with advance 1.5 gives probe (1.5,0,0). An opponent at (2,0,1)
                            // yields offset (-0.5,0,-1), point (1,0,-1), and direction about
                            // (0.71,0,-0.71).
                            Vector3 perpendicularDisplacementOffset = playerToTarget - playerToNearbyCharacter;

                            Vector3 newAvoidancePoint = avoidancePoint + perpendicularDisplacementOffset;
                            Vector3 newMovementDirection = (newAvoidancePoint - characterPosition).normalized;
                            
                            movementDirection = newMovementDirection;
                        }
                        else
                        {
                            bestComplementDirectionFound = true;
                            break;
                        }
                    }

                    // Turns smaller than ChangeDirectionCooldownMinAngle always apply. A larger
                    // turn applies only after the cooldown goes negative, then restarts it.
                    // Example: a 40° turn with timer -0.01 is accepted and sets 0.3 s, so a 30°
                    // turn next frame is held back.
                    Vector3 oldDirection = m_movementDirection;

                    // A near-zero previous direction (from standing still) takes the new one
                    // immediately.
                    if (oldDirection.sqrMagnitude < 0.01f)
                    {
                        m_movementDirection = movementDirection;
                    }
                    else
                    {
                        if (m_changeDirectionCooldownTimeRemaining >= 0.0f)
                        {
                            m_changeDirectionCooldownTimeRemaining -= Time.deltaTime;
                        }

                        float angleChange = Vector3.Angle(oldDirection, movementDirection);

                        if (m_changeDirectionCooldownTimeRemaining < 0.0f
                            || angleChange < ChangeDirectionCooldownMinAngle)
                        {
                            m_movementDirection = movementDirection;
                            
                            if (angleChange > ChangeDirectionCooldownMinAngle)
                            {
                                m_changeDirectionCooldownTimeRemaining = ChangeDirectionCooldown;
                            }
                        }
                    }

                    float timeToNextTackle = GetTimeToNextTackle(TackleDetectionRadius);

                    // With the default 0.01, this fires when an opponent's tackle is about to
                    // become active or already is.
                    if (timeToNextTackle < TimeToTriggerDribbleBeforeTackleStarts)
                    {
                        HandleDribbleInput(PlayerId);
                    }

                    // If all three probes were blocked, the ball is passed. Otherwise it is passed
                    // only after TimeoutToForcePass seconds without a pass or tackle.
                    if (!bestComplementDirectionFound)
                    {
                        DoPass();
                    }
                    // if timeout, just pass the ball directly
                    else if (m_timeSincePass > TimeoutToForcePass)
                    {
                        DoPass();
                    }
                }
                else if (CurrentCharge >= 1.0f)
                {
                    HandleShootInputEnd(PlayerId);
                }
            }
        }

        /// <summary>
        /// Chases the ball. It periodically switches control to the teammate nearest the ball, and
        /// counts down to a tackle when the carrier is in range.
        /// </summary>
        void Defensive()
        {
            Vector3 ballPosition = Ball.Instance.transform.position;
            Vector3 directionToBall = ballPosition - CurrentTarget.transform.position;
            // Distance is measured in 3D before y is flattened, while the direction ignores
            // height.
            float distanceToBall = directionToBall.magnitude;
            directionToBall.y = 0;
            directionToBall.Normalize();

            m_switchTimer += Time.deltaTime;

            if (m_switchTimer >= SwitchCooldown)
            {
                // Subtracting rather than zeroing carries the overshoot into the next period.
                m_switchTimer -= SwitchCooldown;
                CharacterActor nearestTarget = GetNearestCharacter(ballPosition);
                if (nearestTarget != CurrentTarget)
                {
                    CurrentTarget = nearestTarget;
                }
            }

            float tackleDistance = CurrentTarget.DataProvider.GetStat(CharacterStat.TacklingDistance);

            if (Ball.Instance.Owner != null)
            {
                m_reactionTimer += Time.deltaTime;

                // With an owned ball the target direction is only re-decided every ReactionTime
                // seconds. Between decisions, movement blends toward the last choice.
                if (m_reactionTimer >= ReactionTime)
                {
                    m_reactionTimer -= ReactionTime;

                    // Example: TacklingDistance 2 and TacklePursuitMinDistance 50 give 1.9. At 2.4
                    // units away the character chases, and at 1.5 it stops.
                    float maxThresholdToStandStillWhilePursuing = Mathf.Min(TacklePursuitMinDistance, 0.95f * tackleDistance);

                    if (distanceToBall > maxThresholdToStandStillWhilePursuing)
                    {
                        m_newDirection = directionToBall;
                    }
                    else
                    {
                        m_newDirection = Vector3.zero;
                    }
                }

                // At 60 fps and TurnSpeed 10, each frame moves about 17% of the way toward the new
                // direction.
                m_movementDirection = Vector3.Lerp(m_movementDirection, m_newDirection, Time.deltaTime * TurnSpeed);
            }
            else
            {
                // A loose ball is chased directly every frame, with no reaction delay.
                m_newDirection = directionToBall;
                m_movementDirection = Vector3.Lerp(m_movementDirection, m_newDirection, Time.deltaTime * FreeBallTurnSpeed);
            }

            // Goalkeeper carriers are never tackled, and tackling is off in training matches.
            if (Ball.Instance.Owner != null && !Ball.Instance.Owner.Actor.IsGoalKeeper && CanTackle)
            {
                float triggerTackleRadius = TackleCountdownTriggerRadiusPercentage * tackleDistance;
                if (distanceToBall < triggerTackleRadius)
                {
                    DoTackle();
                }
            }
        }

        /// <summary>
        /// Height is dropped only from the query point. Ties keep the earlier entry, and an empty
        /// SwitchableTargets list returns null.
        /// </summary>
        CharacterActor GetNearestCharacter(Vector3 p_point)
        {
            p_point.y = 0;
            CharacterActor nearestCharacter = null;
            float sqrMinDistance = float.PositiveInfinity;
            for (int i = 0; i < SwitchableTargets.Count; ++i)
            {
                float sqrDistance = Vector3.SqrMagnitude(p_point - SwitchableTargets[i].transform.position);
                if (sqrDistance < sqrMinDistance)
                {
                    sqrMinDistance = sqrDistance;
                    nearestCharacter = SwitchableTargets[i];
                }
            }
            return nearestCharacter;
        }
    }
}

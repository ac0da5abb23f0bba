/*
 * Holds the fiery level in one static instance that other code reads and changes through static
 * members. SetLevel clamps the level to the range of PowerList, sets the ball's extra power,
 * publishes the level to GameDataRepository and restarts a cooldown. A decrease requested while a
 * high pass or shot is in flight is buffered instead. The buffered change is applied later, when
 * the ball is received, hits the ground, or a goal or keeper save happens. Depending on the Reset
 * flags, shots, goals and saves lower or reset the level, and LateUpdate clears it when the
 * cooldown runs out. Awake must run before any static member is used, since they all go through
 * m_instance.
 */
using System;
using System.Collections.Generic;
using Branevia.SuperstarSoccer.Actor;
using Branevia.SuperstarSoccer.AI;
using Branevia.SuperstarSoccer.Balance;
using Branevia.SuperstarSoccer.Characters;
using Branevia.SuperstarSoccer.Data;
using Branevia.SuperstarSoccer.Match;
using Branevia.SuperstarSoccer.Signals;
using Branevia.SuperstarSoccer.Utilities;
using Branevia.Utilities;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Gameplay.FieryBall
{
    public class FieryBallSystem : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake to the most recently awakened instance, and never cleared.
        /// </summary>
        private static FieryBallSystem m_instance;

        public static bool StarBallActive
        {
            get
            {
                return CurrentLevel > 0;
            }
        }

        public static int CurrentLevel
        {
            get
            {
                return m_instance.CurrentFireLevel;
            }
        }

        /// <summary>
        /// Remaining share of the cooldown: 1 right after a change, falling to 0. For example, a
        /// reset time of 999 s with 499.5 s left gives 0.5. A reset time near zero yields 0 instead
        /// of dividing by it.
        /// </summary>
        public static float NormalizedDuration
        {
            get
            {
                if (m_instance.ResetAfterSeconds > 0.001f)
                {
                    return Mathf.Clamp01(m_instance.m_timeToResetState / m_instance.ResetAfterSeconds);
                }

                return 0f;
            }
        }

        /// <summary>
        /// Highest valid level, one less than the number of power entries. An empty list allows
        /// only level 0.
        /// </summary>
        private int m_maxFireLevel
        {
            get
            {
                return Mathf.Max(0, PowerList.Count - 1);
            }
        }

        [Space]
        public bool ResetOnShoot = true;
        public bool ResetOnGoal = true;
        public bool ResetOnDefense = true;
        /// <summary>
        /// Seconds a level above 0 lasts before LateUpdate may reset it.
        /// </summary>
        public float ResetAfterSeconds = 999;
        [Space]
        public int CurrentFireLevel;
        [Space]
        public List<float> PowerList;
        public List<float> GKDefenseChancePenaltyList;

        private float m_timeToResetState;
        /// <summary>
        /// Target level from the last SetLevel call, applied later if the change was held back.
        /// </summary>
        private int m_bufferedLevel;
        /// <summary>
        /// Record which in-flight ball state delayed the pending decrease; each flag selects which
        /// events apply it.
        /// </summary>
        private bool m_bufferedPass;
        private bool m_bufferedShoot;

        private void Awake()
        {
            m_instance = this;
        }

        private void Start()
        {
            BroadcastLevelChange();
        }

        private void Update()
        {
            if (m_timeToResetState > 0f)
            {
                m_timeToResetState -= Time.deltaTime;
            }
        }

        private void LateUpdate()
        {
            // Expiry alone is not enough: the level is only cleared when the last team with the
            // ball is local.
            if (StarBallActive && m_timeToResetState <= 0 &&
                MatchController.TeamIsLocal(Ball.Instance.LastTeamWithBall))
            {
                ResetLevel();
            }
        }

        private void OnEnable()
        {
            Signals.Gameplay.OnBallOwnerSet.AddListener(HandleBallOwnerSet);
            Signals.Gameplay.OnShootBall.AddListener(HandleShoot);
            Signals.Gameplay.OnDefenseSuccess.AddListener(HandleDefenseSuccess);
            Signals.Match.OnGoalScored.AddListener(HandleGoalScored);
            Signals.Environment.OnBallHitGround.AddListener(HandleBallHitGround);
        }

        private void OnDisable()
        {
            Signals.Gameplay.OnBallOwnerSet.RemoveListener(HandleBallOwnerSet);
            Signals.Gameplay.OnShootBall.RemoveListener(HandleShoot);
            Signals.Gameplay.OnDefenseSuccess.RemoveListener(HandleDefenseSuccess);
            Signals.Match.OnGoalScored.RemoveListener(HandleGoalScored);
            Signals.Environment.OnBallHitGround.RemoveListener(HandleBallHitGround);
        }

        /// <summary>
        /// Relative change, clamped in SetLevel, so shifting down from 0 stays at 0.
        /// </summary>
        public static void ShiftLevel(int p_amount, StarBallEventType p_eventType = StarBallEventType.None, FieldSide p_team = FieldSide.Undefined)
        {
            SetLevel(m_instance.CurrentFireLevel + p_amount, p_eventType, p_team, false);
        }

        public static void ResetCooldownTimer()
        {
            // At level 0 there is nothing to time out, so the cooldown is zeroed.
            if (m_instance.CurrentFireLevel <= 0)
            {
                m_instance.m_timeToResetState = 0f;
            }
            else
            {
                m_instance.m_timeToResetState = m_instance.ResetAfterSeconds;
            }
        }

        public static void ResetLevel()
        {
            SetLevel(0);
        }

        /// <summary>
        /// Applies a held-back level by forcing it, so it cannot be buffered again. Does nothing
        /// when no change is pending.
        /// </summary>
        private static void UpdateLevelFromBuffer()
        {
            if (m_instance.m_bufferedLevel != m_instance.CurrentFireLevel)
            {
                SetLevel(m_instance.m_bufferedLevel, StarBallEventType.None, FieldSide.Undefined, true);
            }
        }

        public static void SetLevel(int p_levelToSet, StarBallEventType p_eventType = StarBallEventType.None, FieldSide p_team = FieldSide.Undefined, bool p_force = false)
        {
            DebugMessenger.LogParams<FieryBallSystem, int>("SetLevel to {0}", m_instance, p_levelToSet);

            int maxFireLevel = m_instance.m_maxFireLevel;
            int clampedFireLevel = Mathf.Clamp(p_levelToSet, 0, maxFireLevel);
            bool bufferLevelChange = false;

            // Stored even when the change applies immediately, so UpdateLevelFromBuffer sees no
            // difference afterwards and stays idle.
            m_instance.m_bufferedLevel = clampedFireLevel;

            // Only non-forced decreases are held back; increases and equal levels apply at once. A
            // high pass takes precedence over a shot.
            if (!p_force && clampedFireLevel < m_instance.CurrentFireLevel)
            {
                if (Ball.Instance.IsPassingHigh)
                {
                    bufferLevelChange = true;
                    m_instance.m_bufferedPass = true;
                }
                else if (Ball.Instance.IsShooting)
                {
                    bufferLevelChange = true;
                    m_instance.m_bufferedShoot = true;
                }
            }

            if (!bufferLevelChange || p_force)
            {
                // Applying a level clears both buffer flags, so a later pending decrease is only
                // triggered by its own event.
                m_instance.m_bufferedPass = false;
                m_instance.m_bufferedShoot = false;

                int prevFireLevel = m_instance.CurrentFireLevel;
                m_instance.CurrentFireLevel = clampedFireLevel;
                // Ball.ExtraPower and the published data follow the new level before the increase
                // or decrease signal goes out.
                Ball.Instance.ExtraPower = m_instance.GetPower();
                m_instance.BroadcastLevelChange();
                ResetCooldownTimer();

                // The comparison uses the unclamped request. Asking for level 9 when already at
                // the maximum still dispatches OnFieryLevelIncrease, and asking for -1 at level 0
                // dispatches a decrease.
                if (p_levelToSet > prevFireLevel)
                {
                    Signals.Gameplay.OnFieryLevelIncrease.Dispatch(p_eventType, p_team);
                }
                else if (p_levelToSet < prevFireLevel)
                {
                    Signals.Gameplay.OnFieryLevelDecrease.Dispatch();
                }
            }
        }

        private void BroadcastLevelChange()
        {
            GameDataRepository.SetData(GameDataType.FieryBallLevel, CurrentFireLevel);
        }

        private float GetPower()
        {
            if (PowerList.Count > 0)
            {
                // Clamped lookup: with four PowerList entries, level 3 reads the last one, and an
                // empty list gives no extra power.
                return PowerList[Mathf.Clamp(CurrentFireLevel, 0, PowerList.Count - 1)];
            }

            return 0f;
        }

        public static float GetDefenseChancePenalty()
        {
            return m_instance.GetFieryBallLevelPenalty();
        }

        private float GetFieryBallLevelPenalty()
        {
            if (GKDefenseChancePenaltyList.Count > 0)
            {
                return GKDefenseChancePenaltyList[Mathf.Clamp(CurrentFireLevel, 0, GKDefenseChancePenaltyList.Count - 1)];
            }

            return 0f;
        }

        private void HandleBallOwnerSet(BallOwner p_owner, bool p_sendNetworkEvent)
        {
            // A decrease held back by a high pass applies once someone receives the ball, unless
            // the receiver is in the HighLerp action.
            if (m_bufferedPass && p_owner != null &&
                p_owner.Actor.CurrentAction != Input.CharacterAction.HighLerp)
            {
                UpdateLevelFromBuffer();
            }
        }

        private void HandleShoot(BallOwner p_owner, Vector3 p_velocity, bool p_isPerfect, bool p_isChipShot)
        {
            if (ResetOnShoot)
            {
                // A shot lowers the level by one step rather than to 0.
                ShiftLevel(-1, StarBallEventType.None, FieldSide.Undefined);
            }
        }

        private void HandleDefenseSuccess(FieldSide p_team, GoalKeeperAgent.DefenseReactionType p_defenseType)
        {
            if (ResetOnDefense)
            {
                // ResetLevel is not forced, so while a high pass or shot is flagged it may itself
                // be buffered. The buffer check below then applies it.
                ResetLevel();
            }

            if (m_bufferedShoot)
            {
                UpdateLevelFromBuffer();
            }
        }

        private void HandleGoalScored(FieldSide p_side, CharacterActor p_scorerCharacter)
        {
            if (ResetOnGoal)
            {
                // The reset is deferred through InvokeLater, so it runs after this handler and
                // after the buffered update below.
                CoroutineTools.InvokeLater(null, () => ResetLevel());
            }

            if (m_bufferedShoot)
            {
                UpdateLevelFromBuffer();
            }
        }

        private void HandleBallHitGround(float p_hitForce)
        {
            // Any ground contact applies whatever change is pending, whichever flag caused it.
            UpdateLevelFromBuffer();
        }
    }
}

/*
 * Provides static access to the field movement area and both teams' areas through the instance
 * registered in Awake. While enabled, it listens for ball-owner changes: a goalkeeper taking the
 * ball enables that team's goalkeeper avoidance area, and any other owner, or no owner, disables
 * both. ConstrainCharacter clamps a position to the field and snaps it to the nav mesh. It then
 * keeps a ball-holding goalkeeper inside the with-ball area and pushes other players out of each
 * enabled avoidance area.
 */
using UnityEngine;
using Branevia.Utilities;
using Branevia.SuperstarSoccer.Gameplay;
using Branevia.SuperstarSoccer.Match;

namespace Branevia.SuperstarSoccer.Field
{
    public class FieldManager : MonoBehaviour
    {
        [System.Serializable]
        public class TeamAreas
        {
            public FieldArea GoalKeeperMovementArea;
            public FieldArea GoalKeeperBallFetchArea;
            public FieldArea GoalKeeperAvoidanceArea;
            public FieldArea GoalKeeperMovementWithBallArea;

            public FieldArea AI_ShootOriginArea;
            public FieldArea AI_ShootTargetArea;
            public FieldArea AI_GoalKeeperMoveToPassArea;

            public FieldArea LeftNoobAssistArea;
            public FieldArea RightNoobAssistArea;
        }

        #region Public interface

        /// <summary>
        /// These accessors dereference the instance directly and throw if none registered;
        /// ConstrainInsideField, IsInsideField and ConstrainCharacter check first.
        /// </summary>
        public static FieldArea FieldMovementArea { get {
            return m_instance.m_fieldMovementArea;
        } }

        public static TeamAreas LeftTeamAreas { get {
            return m_instance.m_leftTeamAreas;
        } }

        public static TeamAreas RightTeamAreas { get {
            return m_instance.m_rightTeamAreas;
        } }

        #endregion

        private static FieldManager m_instance;

        [SerializeField]
        private FieldArea m_fieldMovementArea;

        [SerializeField]
        private TeamAreas m_leftTeamAreas = new TeamAreas();

        [SerializeField]
        private TeamAreas m_rightTeamAreas = new TeamAreas();

        private void Awake()
        {
            m_instance = this;
        }

        private void OnEnable()
        {
            Signals.Gameplay.OnBallOwnerSet.AddListener(HandleBallOwnerSet);
        }

        private void OnDisable()
        {
            Signals.Gameplay.OnBallOwnerSet.RemoveListener(HandleBallOwnerSet);
        }

        private void HandleBallOwnerSet(BallOwner p_owner, bool p_sendNetworkEvent)
        {
            // The avoidance area's enabled flag serves as the switch that ConstrainCharacter
            // reads.
            if (p_owner != null && p_owner.Actor.IsGoalKeeper)
            {
                if (p_owner.Team == FieldSide.Left)
                {
                    // Only the owning team's area is switched on here; the other area keeps its
                    // current state.
                    LeftTeamAreas.GoalKeeperAvoidanceArea.enabled = true;
                }
                else
                {
                    RightTeamAreas.GoalKeeperAvoidanceArea.enabled = true;
                }
            }
            else
            {
                LeftTeamAreas.GoalKeeperAvoidanceArea.enabled = false;
                RightTeamAreas.GoalKeeperAvoidanceArea.enabled = false;
            }
        }

        /// <summary>
        /// Undefined or any other side returns null, so callers must pass Left or Right.
        /// </summary>
        public static TeamAreas GetTeamAreas(FieldSide p_team)
        {
            switch (p_team)
            {
                case FieldSide.Left:
                    return LeftTeamAreas;
                case FieldSide.Right:
                    return RightTeamAreas;
                default:
                    return null;
            }
        }

        public static Vector3 ConstrainInsideField(Vector3 p_position)
        {
            if (m_instance == null || FieldMovementArea == null)
                return p_position;

            return FieldMovementArea.Clamp(p_position);
        }

        public static Vector2 GetFieldRelativePosition(Vector3 p_position)
        {
            return FieldMovementArea.GetRelative(p_position);
        }

        /// <summary>
        /// Only z is constrained, so the ball stays within the z bounds but may leave the area
        /// along x.
        /// </summary>
        public static Vector3 ConstrainBall(Vector3 p_position)
        {
            var result = p_position;
            result.z = ConstrainInsideField(p_position).z;
            return result;
        }

        public static bool IsInsideField(Vector3 p_position)
        {
            // With no field, every point counts as outside, whereas the constrain helpers return
            // their input unchanged.
            if (m_instance == null || FieldMovementArea == null)
                return false;

            return FieldMovementArea.IsInside(p_position);
        }

        public static Vector3 ConstrainCharacter(Branevia.SuperstarSoccer.Actor.CharacterActor p_character, Vector3 p_position, Vector3 p_previousPoint, bool p_forceAvoidance = false)
        {
            if (m_instance == null || FieldMovementArea == null)
                return p_position;

            p_position = FieldMovementArea.Clamp(p_position);

            UnityEngine.NavMeshHit navMeshPosition;
            // Clamping first means the search starts inside the field; it looks within 5 units on
            // the agent's area mask and keeps the clamped point if nothing is found.
            if (UnityEngine.NavMesh.SamplePosition(p_position, out navMeshPosition, 5f, p_character.NavMeshAgent.areaMask))
            {
                p_position = navMeshPosition.position;
            }

            if (p_character.IsGoalKeeper && p_character.HasBall)
            {
                // Runs after the nav-mesh snap, so the with-ball area gets the final word for a
                // keeper holding the ball.
                var goalkeeperArea = GetTeamAreas(p_character.Team).GoalKeeperMovementWithBallArea;
                p_position = goalkeeperArea.Clamp(p_position);
            }

            // Outfield players are pushed out of each enabled avoidance area in turn, and the
            // previous point tells which side they entered from.
            if (!p_character.IsGoalKeeper)
            {
                if (LeftTeamAreas.GoalKeeperAvoidanceArea.enabled)
                {
                    p_position = LeftTeamAreas.GoalKeeperAvoidanceArea.ClampOutside(p_position, p_previousPoint, p_forceAvoidance);
                }

                if (RightTeamAreas.GoalKeeperAvoidanceArea.enabled)
                {
                    p_position = RightTeamAreas.GoalKeeperAvoidanceArea.ClampOutside(p_position, p_previousPoint, p_forceAvoidance);
                }
            }

            return p_position;
        }
    }
}

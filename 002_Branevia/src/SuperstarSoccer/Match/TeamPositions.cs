/*
 * Inspector-assigned scene anchors for one team: a start spot for each player, a separate captain
 * spot used with the ball, and goal, pole, corner and pass reference points for other code to
 * read.
 */
using UnityEngine;

namespace Branevia.SuperstarSoccer.Match
{
    public class TeamPositions : MonoBehaviour
    {
        public Transform CaptainPosition;
        public Transform CaptainWithBallPosition;
        public Transform Child1Position;
        public Transform Child2Position;
        public Transform Child3Position;
        public Transform GoalKeeperPosition;
        public Transform GoalBackPoint;
        public Transform GoalPosition;
        public Transform LeftPole;
        public Transform RightPole;
        public Transform LeftCorner;
        public Transform RightCorner;
        public Transform AdvancedPassReference;
    }
}

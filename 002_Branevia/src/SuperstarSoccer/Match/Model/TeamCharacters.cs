/*
 * Tracks one team's spawned actors together with the position and rotation each one had when it
 * was assigned. Assigning a role property snapshots the actor's current transform, so actors must
 * already stand on their home spots. AddCaptainWithBallPosition then replaces the captain's
 * with-ball spot, and it must follow the Captain setter, which creates that entry. ResetPositions
 * teleports everyone home, while MoveToOffCameraPositions followed by MoveTeamIntoPosition moves
 * the four outfield players out sideways and walks them back. DistanceRemainingToPosition is
 * polled to tell when they have arrived, and the goalkeeper takes part in neither move.
 */
using Branevia.SuperstarSoccer.Actor;
using System.Collections.Generic;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Match.Model
{
    public class TeamCharacters
    {
        private CharacterAndPosition m_captain;
        private CharacterAndPosition m_captainWithBall;
        private CharacterAndPosition m_child1;
        private CharacterAndPosition m_child2;
        private CharacterAndPosition m_child3;
        private CharacterAndPosition m_goalKeeper;

        private CharacterActor[] m_teamCharacters;
        private CharacterActor[] m_fieldCharacters;

        public Transform TeamParent;

        public void ResetPositions(bool p_ballPossession)
        {
            // With possession, the captain goes to the separate with-ball spot. Both entries wrap
            // the same actor, so the FaceBall call below on m_captain turns it in either case.
            if (p_ballPossession)
            {
                m_captainWithBall.ResetPosition();
            }
            else
            {
                m_captain.ResetPosition();
            }
            m_child1.ResetPosition();
            m_child2.ResetPosition();
            m_child3.ResetPosition();
            m_goalKeeper.ResetPosition();

            m_child1.Character.FaceBall();
            m_child2.Character.FaceBall();
            m_child3.Character.FaceBall();
            m_goalKeeper.Character.FaceBall();
            m_captain.Character.FaceBall();
        }

        public void DestroyTeam()
        {
            m_captain.Destroy();
            m_child1.Destroy();
            m_child2.Destroy();
            m_child3.Destroy();
            m_goalKeeper.Destroy();
            if (TeamParent != null)
            {
                Object.Destroy(TeamParent.gameObject);
            }
        }

        public void MoveToOffCameraPositions()
        {
            // The side comes from the captain's home x: a home x of -3.5 gives -8, and a home x of
            // exactly 0 gives +8 because Mathf.Sign(0) returns 1. The goalkeeper stays in place.
            float offCameraPosition = Mathf.Sign(m_captain.Position.x) * 8;
            m_captain.SetX(offCameraPosition);
            m_child1.SetX(offCameraPosition);
            m_child2.SetX(offCameraPosition);
            m_child3.SetX(offCameraPosition);
        }

        public void MoveTeamIntoPosition()
        {
            m_captain.MoveIntoPosition();
            m_child1.MoveIntoPosition();
            m_child2.MoveIntoPosition();
            m_child3.MoveIntoPosition();
        }

        public float DistanceRemainingToPosition
        {
            get
            {
                float distance = 0;
                // Takes the worst case over the four outfield players, floored at 0. Distances of
                // 1.2, 0.4, 3.0 and 0.1 give 3.0, and the goalkeeper does not count.
                distance = Mathf.Max(distance, m_captain.DistanceRemainingToPosition);
                distance = Mathf.Max(distance, m_child1.DistanceRemainingToPosition);
                distance = Mathf.Max(distance, m_child2.DistanceRemainingToPosition);
                distance = Mathf.Max(distance, m_child3.DistanceRemainingToPosition);
                return distance;
            }
        }


        public CharacterActor Captain
        {
            get
            {
                return m_captain.Character;
            }
            set
            {
                // Both snapshots start from the captain's current transform. The with-ball one
                // only differs once AddCaptainWithBallPosition overwrites it.
                m_captain = new CharacterAndPosition(value);
                m_captainWithBall = new CharacterAndPosition(value);
            }
        }

        public CharacterActor Child1
        {
            get { return m_child1.Character; }
            set { m_child1 = new CharacterAndPosition(value); }
        }

        public CharacterActor Child2
        {
            get { return m_child2.Character; }
            set { m_child2 = new CharacterAndPosition(value); }
        }

        public CharacterActor Child3
        {
            get { return m_child3.Character; }
            set { m_child3 = new CharacterAndPosition(value); }
        }

        public CharacterActor Goalkeeper
        {
            get { return m_goalKeeper.Character; }
            set { m_goalKeeper = new CharacterAndPosition(value); }
        }

        public CharacterActor[] GetTeamCharacters()
        {
            if (m_teamCharacters == null)
            {
                // Filled once from TeamParent's hierarchy, goalkeeper included, and never
                // refreshed, so actors added under TeamParent later are missing from it.
                // TeamParent must be set before the first call.
                m_teamCharacters = TeamParent.GetComponentsInChildren<CharacterActor>();
            }
            return m_teamCharacters;
        }

        public CharacterActor[] GetFieldCharacters()
        {
            if (m_fieldCharacters == null)
            {
                var temp = new List<CharacterActor>(GetTeamCharacters());
                // Removes the goalkeeper by reference; if it is not under TeamParent, nothing is
                // removed. The result is cached like the full list.
                temp.Remove(Goalkeeper);
                m_fieldCharacters = temp.ToArray();
            }
            return m_fieldCharacters;
        }

        internal void AddCaptainWithBallPosition(Transform p_transform)
        {
            m_captainWithBall.Position = p_transform.position;
            m_captainWithBall.Rotation = p_transform.rotation;
        }

        /// <summary>
        /// Pairs an actor with the transform it had when wrapped. That snapshot is the spot every
        /// reset and move-back targets.
        /// </summary>
        private class CharacterAndPosition
        {
            public CharacterActor Character;
            public Vector3 Position;
            public Quaternion Rotation;

            public CharacterAndPosition(CharacterActor p_character)
            {
                Character = p_character;
                Position = p_character.transform.position;
                Rotation = p_character.transform.rotation;
            }

            public void ResetPosition()
            {
                Character.Teleport(Position);
                Character.transform.rotation = Rotation;
            }

            public void Destroy()
            {
                if (Character != null)
                {
                    UnityEngine.Object.Destroy(Character.gameObject);
                }
                Character = null;
            }

            public void SetX(float p_x)
            {
                // Writes the transform directly instead of teleporting, keeping y and z and
                // replacing only x.
                var newPosition = Character.transform.position;
                newPosition.x = p_x;
                Character.transform.position = newPosition;
            }

            public void MoveIntoPosition()
            {
                Character.CharacterMovement.MoveTowardsPosition(Position, 0f, null);
            }

            public float DistanceRemainingToPosition
            {
                get
                {
                    return Vector3.Distance(Character.transform.position, Position);
                }
            }
        }
    }
}

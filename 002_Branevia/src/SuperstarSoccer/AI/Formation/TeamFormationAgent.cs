/*
 * Each frame, this agent picks a formation and assigns each enabled field character on its team a
 * formation position. It uses the offensive set when this team last owned the ball and the
 * defensive set otherwise. Ball ownership comes from signal listeners that are added in OnEnable
 * and removed in OnDisable, and a positions reset clears the owner. The formation is looked up
 * from the ball's position, and spots are then handed out greedily in the order characters were
 * added.
 */
using System.Collections.Generic;
using Branevia.SuperstarSoccer.AI.Formation.Model;
using Branevia.SuperstarSoccer.Match;
using Branevia.SuperstarSoccer.Signals;
using UnityEngine;

namespace Branevia.SuperstarSoccer.AI.Formation
{
    internal class TeamFormationAgent : MonoBehaviour
    {
        public FieldSide Team;
        public FormationSet OffensiveFormationSet;
        public FormationSet DefensiveFormationSet;

        /// <summary>
        /// Updated only by the ball-owner and positions-reset signals, and compared against Team
        /// each frame to choose the formation set.
        /// </summary>
        private FieldSide m_lastBallOwner;
        private List<FieldCharacterAgent> m_controlledCharacters = new List<FieldCharacterAgent>();
        /// <summary>
        /// Reservation flags indexed by formation position, not by character; AddCharacter also
        /// grows it, so it can be longer than the current formation's position list.
        /// </summary>
        private List<bool> m_spotWasChosen = new List<bool>();

        /// <summary>
        /// Characters whose agent is not a FieldCharacterAgent are silently skipped.
        /// </summary>
        public void AddCharacter(Actor.CharacterActor p_character)
        {
            FieldCharacterAgent fieldCharacterAgent = p_character.CharacterAgent as FieldCharacterAgent;
            if (fieldCharacterAgent != null)
            {
                m_controlledCharacters.Add(fieldCharacterAgent);
                m_spotWasChosen.Add(false);
            }
        }

        private void Update()
        {
            FormationSet formationSet = (m_lastBallOwner == Team) ? OffensiveFormationSet : DefensiveFormationSet;

            if (formationSet != null)
            {
                // The second argument is true only for the right side; the third is passed as
                // null.
                Model.Formation formation = formationSet.GetFormation(Gameplay.Ball.Instance.transform.position, Team == FieldSide.Right, null);
                if (formation != null)
                {
                    UpdateCharacters(formation);
                }
            }
        }

        private void OnEnable()
        {
            Signals.Match.OnPositionsReset.AddListener(HandlePositionsReset);
            Signals.Gameplay.OnBallOwnerSet.AddListener(HandleBallOwnerSet);
        }

        private void OnDisable()
        {
            Signals.Match.OnPositionsReset.RemoveListener(HandlePositionsReset);
            Signals.Gameplay.OnBallOwnerSet.RemoveListener(HandleBallOwnerSet);
        }

        private void HandlePositionsReset()
        {
            m_lastBallOwner = FieldSide.Undefined;
        }

        private void HandleBallOwnerSet(Gameplay.BallOwner p_owner, bool p_sendNetworkEvent)
        {
            // A null owner leaves the previous value in place, so the formation choice does not
            // change.
            if (p_owner != null)
            {
                m_lastBallOwner = p_owner.Team;
            }
        }

        private void UpdateCharacters(Model.Formation p_formation)
        {
            // Make sure list of spot reservations is the right size
            while (m_spotWasChosen.Count < p_formation.CharacterPositions.Length)
            {
                m_spotWasChosen.Add(false);
            }

            // All flags are cleared every call, or the previous frame's reservations would keep
            // blocking spots.
            for (int i = 0; i < m_spotWasChosen.Count; ++i)
            {
                m_spotWasChosen[i] = false;
            }

            // Characters that are not being controlled by an Agent reserve their current closest spot
            for (int i = 0; i < m_controlledCharacters.Count; ++i)
            {
                // Disabled characters reserve spots first so that enabled characters cannot be
                // assigned their spot; they never get a FormationPosition themselves.
                if (!m_controlledCharacters[i].enabled)
                {
                    int characterClosestIndex = p_formation.GetClosestPositionIndex(m_controlledCharacters[i].transform.position, m_spotWasChosen);
                    if (characterClosestIndex >= 0)
                    {
                        m_spotWasChosen[characterClosestIndex] = true;
                    }
                }
            }

            // Assignment is greedy in list order: if two characters are both closest to spot 0,
            // the first one takes it and the second gets its nearest remaining free spot.
            for (int i = 0; i < m_controlledCharacters.Count; ++i)
            {
                if (m_controlledCharacters[i].enabled)
                {
                    // Locate character closest spot for this frame
                    int characterClosestIndex = p_formation.GetClosestPositionIndex(m_controlledCharacters[i].transform.position, m_spotWasChosen);
                    // A negative index means no free spot was found, and the character keeps its
                    // previous FormationPosition.
                    if (characterClosestIndex < 0)
                    {
                        Debug.LogWarning(string.Format("[AI::{0}] Could not find available formation position for character {1}", typeof(TeamFormationAgent).Name, m_controlledCharacters[i].name));
                        continue;
                    }

                    m_spotWasChosen[characterClosestIndex] = true;

                    m_controlledCharacters[i].FormationPosition = p_formation.CharacterPositions[characterClosestIndex];
                }
            }
        }
    }
}

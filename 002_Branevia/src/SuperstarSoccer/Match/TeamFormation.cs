/*
 * Serializable description of a team: four character models and four minion names held in parallel
 * arrays indexed by (int)TeamPosition, plus the captain's level and item lists. Field initializers
 * give every instance its own default arrays, so the constructors only overwrite entries. The copy
 * constructor fills those fresh arrays element by element rather than sharing the source's arrays.
 */
using Branevia.SuperstarSoccer.Balance.Character;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Match
{
    [Serializable]
    public class TeamFormation : IEquatable<TeamFormation>
    {
        [SerializeField]
        private CharacterModel[] m_teamModels = { CharacterModel.Finn, CharacterModel.OffensiveKid, CharacterModel.DefensiveKid, CharacterModel.PlaymakerKid };
        [SerializeField]
        private string[] m_minionNames = { "dummy_for_captain", "Ben", "Jeff", "Jen" };
        public int CaptainLevel;
        public List<string> CaptainItems = new List<string>();
        public List<string> GoalkeeperItems = new List<string>();


        public TeamFormation(TeamFormation p_original)
        {
            CopyFrom(p_original);
        }

        public TeamFormation(CharacterModel p_captain = CharacterModel.Finn)
        {
            SetCharacter(TeamPosition.Captain, p_captain);
        }

        public CharacterModel Captain
        {
            get { return GetCharacter(TeamPosition.Captain); }
        }

        /// <summary>
        /// Copies the four model and name entries and CaptainLevel; the item lists are not copied.
        /// CaptainLevel is reassigned on every pass, which gives the same result as assigning it
        /// once.
        /// </summary>
        public void CopyFrom(TeamFormation p_other)
        {
            for (int i = 0; i < 4; i++)
            {
                m_teamModels[i] = p_other.m_teamModels[i];
                m_minionNames[i] = p_other.m_minionNames[i];
                CaptainLevel = p_other.CaptainLevel;
            }
        }

        /// <summary>
        /// The arrays hold four entries, so a position whose integer value falls outside 0 to 3
        /// throws IndexOutOfRangeException.
        /// </summary>
        public CharacterModel GetCharacter(TeamPosition p_position)
        {
            return m_teamModels[(int)p_position];
        }

        public CharacterRole GetRole(TeamPosition p_position)
        {
            return GetCharacter(p_position).GetRoleFromCharacter();
        }

        public string GetMinionName(TeamPosition p_position)
        {
            return m_minionNames[(int)p_position];
        }

        public void SetCharacter(TeamPosition p_position, CharacterModel p_model)
        {
            m_teamModels[(int)p_position] = p_model;
        }

        public void SetMinionName(TeamPosition p_position, string p_name)
        {
            m_minionNames[(int)p_position] = p_name;
        }

        public override string ToString()
        {
            return string.Format("{0} {1} {2} {3}", Captain, m_teamModels[1], m_teamModels[2], m_teamModels[3]);
        }

        /// <summary>
        /// Equality covers models and minion names only. Two formations that differ just in
        /// CaptainLevel or items compare equal.
        /// </summary>
        public bool Equals(TeamFormation other)
        {
            for (int i = 0; i < m_teamModels.Length; i++)
                if (m_teamModels[i] != other.m_teamModels[i])
                    return false;

            for (int i = 0; i < m_minionNames.Length; i++)
                if (m_minionNames[i] != other.m_minionNames[i])
                    return false;

            return true;
        }
    }
}

/*
 * Builds, once per run, the starting line-ups handed out for matches. There is one three-minion
 * template per player side, filled from named entries looked up in MinionDictionary, and a list of
 * CPU line-ups keyed by captain model. The static constructor creates the containers and then
 * fills them, so both public getters see finished data. GetPlayerDefaultFormation puts the
 * requested captain on a new formation built from a side template. GetComputerDefaultFormation
 * picks a stored CPU line-up for the captain and then draws a random minion name for each of its
 * three child slots by that slot's role, never reusing a name already drawn for the same team.
 */
using System.Collections.Generic;
using Branevia.SuperstarSoccer.Actor;
using Branevia.SuperstarSoccer.Balance.Character;
using Branevia.SuperstarSoccer.Characters;
using Branevia.SuperstarSoccer.Gameplay;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Match
{
    public static class DefaultFormations
    {
        /// <summary>
        /// Player-side templates. AddPlayerFormation fills them and GetPlayerDefaultFormation reads
        /// them with the same side mapping (Right uses m_leftDefaultFormation, Left uses
        /// m_rightDefaultFormation), so the two methods must be changed together.
        /// </summary>
        private static TeamFormation m_leftDefaultFormation;
        private static TeamFormation m_rightDefaultFormation;

        /// <summary>
        /// CPU line-ups per captain, kept in the order they were added. Index 0 is what the main
        /// team always gets, and the whole list is the pool for random picks.
        /// </summary>
        private static Dictionary<CharacterModel, List<TeamFormation>> m_computerFormationsForCaptain;

        #region Staticy Methods
        /// <summary>
        /// The dictionary must exist before AddComputerFormations runs, and the templates before
        /// AddPlayerFormations, because the Add methods write into them without creating them.
        /// </summary>
        static DefaultFormations()
        {
            // Finn is only the captain the templates are constructed with;
            // GetPlayerDefaultFormation replaces the Captain slot on every formation it hands out.
            m_leftDefaultFormation = new TeamFormation(CharacterModel.Finn);
            m_rightDefaultFormation = new TeamFormation(CharacterModel.Finn);

            m_computerFormationsForCaptain = new Dictionary<CharacterModel, List<TeamFormation>>();

            AddPlayerFormations();
            AddComputerFormations();
        }

        private static void AddPlayerFormations()
        {
            // Each name fills the next child position in order, so "ben" goes to position value 1,
            // "jeff" to 2 and "jen" to 3.
            AddPlayerFormation(FieldSide.Left, new[] { "ben", "jeff", "jen" });
            AddPlayerFormation(FieldSide.Right, new[] { "kim", "lucy", "will" });
        }

        private static void AddComputerFormations()
        {
            // First block: one entry per captain, sixteen captains, so each of these becomes index
            // 0 in its captain's list and is the fixed main-team line-up.
            AddComputerFormation(CharacterModel.Jake, CharacterModel.OffensiveKid, CharacterModel.DefensiveKid, CharacterModel.OffensiveKid);
            AddComputerFormation(CharacterModel.Finn, CharacterModel.PlaymakerKid, CharacterModel.DefensiveKid, CharacterModel.PlaymakerKid);
            AddComputerFormation(CharacterModel.Marceline, CharacterModel.DefensiveKid, CharacterModel.DefensiveKid, CharacterModel.PlaymakerKid);
            AddComputerFormation(CharacterModel.Mordecai, CharacterModel.DefensiveKid, CharacterModel.DefensiveKid, CharacterModel.OffensiveKid);
            AddComputerFormation(CharacterModel.Rigby, CharacterModel.PlaymakerKid, CharacterModel.DefensiveKid, CharacterModel.DefensiveKid);
            AddComputerFormation(CharacterModel.Gumball, CharacterModel.DefensiveKid, CharacterModel.DefensiveKid, CharacterModel.PlaymakerKid);
            AddComputerFormation(CharacterModel.Darwin, CharacterModel.PlaymakerKid, CharacterModel.DefensiveKid, CharacterModel.OffensiveKid);
            AddComputerFormation(CharacterModel.Anais, CharacterModel.PlaymakerKid, CharacterModel.DefensiveKid, CharacterModel.PlaymakerKid);
            AddComputerFormation(CharacterModel.Steven, CharacterModel.PlaymakerKid, CharacterModel.PlaymakerKid, CharacterModel.OffensiveKid);
            AddComputerFormation(CharacterModel.Garnet, CharacterModel.OffensiveKid, CharacterModel.PlaymakerKid, CharacterModel.OffensiveKid);
            AddComputerFormation(CharacterModel.Amethyst, CharacterModel.OffensiveKid, CharacterModel.PlaymakerKid, CharacterModel.PlaymakerKid);
            AddComputerFormation(CharacterModel.Pearl, CharacterModel.OffensiveKid, CharacterModel.DefensiveKid, CharacterModel.DefensiveKid);
            AddComputerFormation(CharacterModel.Clarence, CharacterModel.OffensiveKid, CharacterModel.PlaymakerKid, CharacterModel.OffensiveKid);
            AddComputerFormation(CharacterModel.UncleGrandpa, CharacterModel.OffensiveKid, CharacterModel.DefensiveKid, CharacterModel.OffensiveKid);
            AddComputerFormation(CharacterModel.PandaBear, CharacterModel.DefensiveKid, CharacterModel.DefensiveKid, CharacterModel.OffensiveKid);
            AddComputerFormation(CharacterModel.IceBear, CharacterModel.PlaymakerKid, CharacterModel.PlaymakerKid, CharacterModel.OffensiveKid);

            // Second block: the same sixteen captains in the same order, so each list ends with
            // exactly two entries; a non-main team draws from both, while the main team only ever
            // gets the first block's line-up.
            AddComputerFormation(CharacterModel.Jake, CharacterModel.PlaymakerKid, CharacterModel.PlaymakerKid, CharacterModel.OffensiveKid);
            AddComputerFormation(CharacterModel.Finn, CharacterModel.PlaymakerKid, CharacterModel.DefensiveKid, CharacterModel.DefensiveKid);
            AddComputerFormation(CharacterModel.Marceline, CharacterModel.PlaymakerKid, CharacterModel.DefensiveKid, CharacterModel.PlaymakerKid);
            AddComputerFormation(CharacterModel.Mordecai, CharacterModel.PlaymakerKid, CharacterModel.DefensiveKid, CharacterModel.OffensiveKid);
            AddComputerFormation(CharacterModel.Rigby, CharacterModel.PlaymakerKid, CharacterModel.DefensiveKid, CharacterModel.OffensiveKid);
            AddComputerFormation(CharacterModel.Gumball, CharacterModel.OffensiveKid, CharacterModel.DefensiveKid, CharacterModel.OffensiveKid);
            AddComputerFormation(CharacterModel.Darwin, CharacterModel.OffensiveKid, CharacterModel.PlaymakerKid, CharacterModel.OffensiveKid);
            AddComputerFormation(CharacterModel.Anais, CharacterModel.OffensiveKid, CharacterModel.DefensiveKid, CharacterModel.DefensiveKid);
            AddComputerFormation(CharacterModel.Steven, CharacterModel.OffensiveKid, CharacterModel.PlaymakerKid, CharacterModel.OffensiveKid);
            AddComputerFormation(CharacterModel.Garnet, CharacterModel.PlaymakerKid, CharacterModel.DefensiveKid, CharacterModel.OffensiveKid);
            AddComputerFormation(CharacterModel.Amethyst, CharacterModel.DefensiveKid, CharacterModel.DefensiveKid, CharacterModel.DefensiveKid);
            AddComputerFormation(CharacterModel.Pearl, CharacterModel.OffensiveKid, CharacterModel.DefensiveKid, CharacterModel.OffensiveKid);
            AddComputerFormation(CharacterModel.Clarence, CharacterModel.PlaymakerKid, CharacterModel.DefensiveKid, CharacterModel.OffensiveKid);
            AddComputerFormation(CharacterModel.UncleGrandpa, CharacterModel.OffensiveKid, CharacterModel.PlaymakerKid, CharacterModel.OffensiveKid);
            AddComputerFormation(CharacterModel.PandaBear, CharacterModel.OffensiveKid, CharacterModel.DefensiveKid, CharacterModel.OffensiveKid);
            AddComputerFormation(CharacterModel.IceBear, CharacterModel.OffensiveKid, CharacterModel.DefensiveKid, CharacterModel.OffensiveKid);
        }

        private static void AddPlayerFormation(FieldSide p_team, params string[] p_minions)
        {
            // Same side mapping that GetPlayerDefaultFormation uses when it reads the template
            // back.
            var teamFormation = p_team == FieldSide.Right ? m_leftDefaultFormation : m_rightDefaultFormation;

            for (int i = 0; i < p_minions.Length; ++i)
            {
                // Names are resolved through MinionDictionary, so each one must exist there when
                // this static constructor runs.
                var minionEntry = MinionDictionary.GetMinionInfo(p_minions[i]);

                if (minionEntry == null)
                {
                    Debug.LogErrorFormat("[DefaultFormations] Error adding formation for {0}: Minion named '{1}' not found!", p_team, p_minions[i]);
                    // Stops at the first unknown name, so earlier slots keep their new values and
                    // later ones keep whatever the template already had; with "kim", "bad",
                    // "will", only position 1 is set.
                    return;
                }

                // The stored character comes from the entry's role, not the name, while the name
                // is saved separately for the same slot.
                var characterModel = CharacterEnums.GetMinionModelFromRole(minionEntry.Role);
                teamFormation.SetCharacter((TeamPosition)(1+i), characterModel);
                teamFormation.SetMinionName((TeamPosition)(1+i), p_minions[i]);
            }
        }

        private static void AddComputerFormation(CharacterModel p_captain, params CharacterModel[] p_minions)
        {
            // Child1 to Child3 are read by index below, so any other count is logged and skipped
            // rather than indexed.
            if (p_minions.Length != 3)
            {
                Debug.LogErrorFormat("[DefaultFormations] Error adding CPU formation for {0}: Needs 3 minions!", p_captain);
                return;
            }

            List<TeamFormation> formationsForCaptain;

            // The list is created the first time a captain is seen; later calls for that captain
            // append to it, which is what builds the two-entry lists.
            if (!m_computerFormationsForCaptain.TryGetValue(p_captain, out formationsForCaptain))
            {
                formationsForCaptain = new List<TeamFormation>();
                m_computerFormationsForCaptain.Add(p_captain, formationsForCaptain);
            }

            // The captain goes in through the constructor, and only the three child slots are set
            // here; names are left for GetComputerDefaultFormation to draw.
            var formation = new TeamFormation(p_captain);
            formation.SetCharacter(TeamPosition.Child1, p_minions[0]);
            formation.SetCharacter(TeamPosition.Child2, p_minions[1]);
            formation.SetCharacter(TeamPosition.Child3, p_minions[2]);

            formationsForCaptain.Add(formation);
        }

        public static TeamFormation GetPlayerDefaultFormation(CharacterModel p_captain, FieldSide p_team)
        {
            // A new TeamFormation is built from the side template rather than handing out the
            // template itself, and then only the Captain slot is set on it.
            var formation = new TeamFormation(p_team == FieldSide.Right ? m_leftDefaultFormation : m_rightDefaultFormation);
            formation.SetCharacter(TeamPosition.Captain, p_captain);
            return formation;
        }

        public static TeamFormation GetComputerDefaultFormation(CharacterModel p_captain, bool p_mainTeam)
        {
            // Unknown captains get null after an error log, so callers must handle a null
            // formation.
            if (!m_computerFormationsForCaptain.ContainsKey(p_captain))
            {
                Debug.LogErrorFormat("[DefaultFormations] CPU formation not found for {0}!", p_captain);
                return null;
            }

            var formationsForCaptain = m_computerFormationsForCaptain[p_captain];

            // The lists are never empty after the constructor, but the check keeps an empty or
            // null list from reaching the indexer or the random pick.
            if (formationsForCaptain == null || formationsForCaptain.Count == 0)
            {
                Debug.LogErrorFormat("[DefaultFormations] CPU formation not found for {0}!", p_captain);
                return null;
            }

            TeamFormation returnFormation;

            //Always return the first formation for the main team
            if (p_mainTeam)
                returnFormation = new TeamFormation(formationsForCaptain[0]);
            else
                returnFormation = new TeamFormation(Branevia.Utilities.RandomTools.GetRandomItem(formationsForCaptain, null));

            // Each later draw passes the names already chosen, so one team cannot get the same
            // minion twice; for example, if slot 1 draws "kim", slots 2 and 3 ignore "kim", and
            // slot 3 also ignores slot 2's pick.
            string minionName1 = GetRandomNonRepeatingMinionName(returnFormation, returnFormation.GetRole(TeamPosition.Child1));
            string minionName2 = GetRandomNonRepeatingMinionName(returnFormation, returnFormation.GetRole(TeamPosition.Child2), minionName1);
            string minionName3 = GetRandomNonRepeatingMinionName(returnFormation, returnFormation.GetRole(TeamPosition.Child3), minionName1, minionName2);

            returnFormation.SetMinionName(TeamPosition.Child1, minionName1);
            returnFormation.SetMinionName(TeamPosition.Child2, minionName2);
            returnFormation.SetMinionName(TeamPosition.Child3, minionName3);
            
            return returnFormation;
        }

        private static string GetRandomNonRepeatingMinionName(TeamFormation p_formation, CharacterRole p_minionRole, params string[] p_ignoredNames)
        {
            // The draw and the exclusion of ignored names both happen inside
            // MinionDictionary.GetRandomMinionForRole.
            var minionName = MinionDictionary.GetRandomMinionForRole(p_minionRole, p_ignoredNames);
            return minionName;
        }
        #endregion
    }
}

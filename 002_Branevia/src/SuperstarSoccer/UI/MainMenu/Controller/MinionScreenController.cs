/*
 * Runs the team-building screen where the three child positions of a formation are filled with
 * minions from a shared list. Screen data arrives as BuildTeamData and is kept in a static field,
 * so a later spawn with no data reuses the last team. On spawn, each of the three cards shows its
 * position's minion and is wired to handlers. Arrow clicks step through the minion list with
 * wraparound and write the choice back into the formation, and opening one card closes the others.
 * Listeners added on spawn are removed on despawn.
 */
using UnityEngine;
using UnityEngine.Rendering;

using System;
using System.Collections.Generic;

using Branevia.SuperstarSoccer.GameFlow.Facade;
using Branevia.SuperstarSoccer.GameFlow.Model;
using Branevia.SuperstarSoccer.Match;
using Branevia.SuperstarSoccer.Profile;
using Branevia.SuperstarSoccer.Sound;
using Branevia.SuperstarSoccer.UI.Common.Controller;
using Branevia.SuperstarSoccer.UI.MainMenu;
using Branevia.SuperstarSoccer.UI.MainMenu.Component;
using Branevia.SuperstarSoccer.UI.MainMenu.Model;
using Branevia.SuperstarSoccer.UI.MainMenu.Screen;
using Branevia.SuperstarSoccer.Balance.Character;
using Branevia.SuperstarSoccer.Characters;
using Branevia.SuperstarSoccer.UI.Component;
using Branevia.SuperstarSoccer.UI.CharacterVariation;

namespace Branevia.SuperstarSoccer.UI.MainMenu.Controller
{
    public class MinionScreenController : BaseScreenController
    {
        /// <summary>
        /// Static, so it outlives this instance. It is replaced whenever a spawn passes non-null
        /// data and is the fallback when none is passed.
        /// </summary>
        static BuildTeamData m_teamData;

        [Header("Card Configuration")]
        public UnityEngine.Transform LookAtTarget;

        // items tinted with the current captain's colors
        public List<ColorFromMenuPalette> CaptainColoredItems = new List<ColorFromMenuPalette>();

        /// <summary>
        /// Filled from MinionDictionary.AllMinions on enable; the arrow handlers cycle through it
        /// by index.
        /// </summary>
        List<MinionDictionary.MinionEntry> m_minionList;

        // Expected to contain exactly 3 elements, one per child team position
        [Header("Minion Cards")]
        public List<MinionPickComponent> ChildrenList = new List<MinionPickComponent>();

        // localization
        string m_baseTitleKey;

        protected override void OnEnable()
        {
            base.OnEnable();

            m_view.OnBeforeSpawn.AddListener(OnBeforeScreenSpawned);

            // Read from the view only once, so the suffix added in OnBeforeScreenSpawned is never
            // appended onto an already-suffixed key.
            m_baseTitleKey = m_baseTitleKey ?? m_view.ScreenTitleKey;

            m_minionList = MinionDictionary.AllMinions;
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            m_view.OnBeforeSpawn.RemoveListener(OnBeforeScreenSpawned);
        }

        void OnBeforeScreenSpawned(BaseScreenData p_data)
        {
            // Falls back to the stored team data when the incoming data is not BuildTeamData.
            var buildTeamData = (p_data as BuildTeamData) ?? m_teamData;
            // Example: a base key of "title" with TeamType.LeftTeam gives "title_leftteam".
            m_view.ScreenTitleKey = m_baseTitleKey + "_" + buildTeamData.TeamType.ToString().ToLowerInvariant();
            if (buildTeamData.TeamType == TeamType.LeftTeam || (int)buildTeamData.TeamType == 0)
            {
                m_view.ScreenAnnouncerAudioName = "vo_commentary_select_team";
            }
            else
            {
                m_view.ScreenAnnouncerAudioName = "vo_commentary_select_opponentteam";
            }
        }

        protected override void OnScreenSpawned(BaseScreenData p_data)
        {
            base.OnScreenSpawned(p_data);

            if(p_data != null)
            {
                m_teamData = p_data as BuildTeamData;
            }
            
            // A wrong count is only logged; the lines below still read indices 0 to 2.
            if(ChildrenList.Count != 3)
            {
                Debug.LogError("[MinionScreenController::OnScreenSpawned] WRONG NUMBER OF MINION COMPONENTS. PLEASE FIX.");
            }

            InitializeComponent(ChildrenList[0], TeamPosition.Child1);
            InitializeComponent(ChildrenList[1], TeamPosition.Child2);
            InitializeComponent(ChildrenList[2], TeamPosition.Child3);

            // listen for the "card opened" event
            // we'll want to close the other cards when one opens
            for (int i = 0;i < ChildrenList.Count; i++)
            {
                // Added on every spawn and removed in OnScreenDespawned, so each card keeps one
                // subscription while the screen is shown.
                ChildrenList[i].OnCardOpened.AddListener(OnMinionCardOpened);
                ChildrenList[i].OnLeftArrowClick.AddListener(OnLeftArrowClick);
                ChildrenList[i].OnRightArrowClick.AddListener(OnRightArrowClick);
            }

            foreach (var item in CaptainColoredItems)
            {
                // Tints the configured items with this team's captain.
                item.Captain = m_teamData.TeamFormation.Captain;
            }
        }

        protected override void OnScreenDespawned()
        {
            base.OnScreenDespawned();

            // close all cards
            for (int i = 0; i < ChildrenList.Count; i++)
            {
                // Closing the cards here means the next spawn starts with all cards shut.
                ChildrenList[i].CloseCard();
            }

            // unlisten
            for (int i = 0; i < ChildrenList.Count; i++)
            {
                ChildrenList[i].OnCardOpened.RemoveListener(OnMinionCardOpened);
                ChildrenList[i].OnLeftArrowClick.RemoveListener(OnLeftArrowClick);
                ChildrenList[i].OnRightArrowClick.RemoveListener(OnRightArrowClick);
            }
        }

        /// <summary>
        /// Reads the captain, the character at this position and its minion name from the stored
        /// formation, then shows them on the card bound to that position.
        /// </summary>
        void InitializeComponent(MinionPickComponent p_component, TeamPosition p_position)
        {
            CharacterModel captain = m_teamData.TeamFormation.Captain;
            CharacterModel character = m_teamData.TeamFormation.GetCharacter(p_position);
            string name = m_teamData.TeamFormation.GetMinionName(p_position);

            p_component.Initialize(LookAtTarget, p_position);
            p_component.ShowMinion(new MinionStatsData(character, name), captain, true);
        }

        private void OnMinionCardOpened(MinionPickComponent p_clicked)
        {
            // close the other cards
            for (int i = 0; i < ChildrenList.Count; i++)
            {
                // Compared by reference, so the clicked card stays open and every other card
                // closes.
                if (ChildrenList[i] != p_clicked)
                {
                    ChildrenList[i].CloseCard();
                }
            }
        }

        void OnLeftArrowClick(TeamPosition p_position)
        {
            string currentMinion = m_teamData.TeamFormation.GetMinionName(p_position);
            // FindIndex gives -1 when the name is not in the list. Decrementing then yields -2,
            // which also wraps to the last entry.
            int idx = m_minionList.FindIndex(entry => entry.NameKey == currentMinion);

            // Example: with 5 minions, index 0 goes to -1 and wraps to 4.
            idx--;
            if(idx < 0)
            {
                idx = m_minionList.Count - 1;
            }

            // assign
            MinionDictionary.MinionEntry minion = m_minionList[idx];
            // The minion's role picks the model used as the character at that position.
            OnMinionSelected(p_position, CharacterEnums.GetMinionModelFromRole(minion.Role), minion.NameKey);
        }

        void OnRightArrowClick(TeamPosition p_position)
        {
            string currentMinion = m_teamData.TeamFormation.GetMinionName(p_position);
            // An unknown name gives -1, which steps to 0, the first entry.
            int idx = m_minionList.FindIndex(entry => entry.NameKey == currentMinion);

            idx++;
            // Example: with 5 minions, index 4 steps to 5 and wraps to 0.
            if (idx >= m_minionList.Count)
            {
                idx = 0;
            }

            // assign
            MinionDictionary.MinionEntry minion = m_minionList[idx];
            OnMinionSelected(p_position, CharacterEnums.GetMinionModelFromRole(minion.Role), minion.NameKey);
        }

        /// <summary>
        /// Writes the choice into the shared formation first, so later arrow clicks read the new
        /// name, then refreshes only the card at that position.
        /// </summary>
        void OnMinionSelected(TeamPosition p_position, CharacterModel p_minion, string p_name)
        {
            // update the stored data
            m_teamData.TeamFormation.SetCharacter(p_position, p_minion);
            m_teamData.TeamFormation.SetMinionName(p_position, p_name);

            // update the cards that need to be updated
            for(int i = 0; i < ChildrenList.Count; i++)
            {
                if(ChildrenList[i].TeamPosition == p_position)
                {
                    ChildrenList[i].ShowMinion(new MinionStatsData(p_minion, p_name), m_teamData.TeamFormation.Captain, false);
                }
            }
        }
    }
}

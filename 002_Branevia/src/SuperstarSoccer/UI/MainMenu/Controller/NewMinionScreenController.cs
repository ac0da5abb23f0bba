/*
 * Lets the current UI player fill the three minion slots of a team built around a captain. Team
 * data arrives through the view's before-spawn event and is kept in a static field. On spawn, the
 * three model components and the portrait panel are refreshed from its TeamFormation, and Child1
 * becomes the active slot. Direction input and model clicks change the active slot, while portrait
 * clicks write a minion into it through SelectMinion, which refuses any name already on the team.
 * A joystick selection mode saves the slot's previous minion so that Cancel can restore it.
 */
using Branevia.Sound;
using Branevia.SuperstarSoccer.Balance.Character;
using Branevia.SuperstarSoccer.Characters;
using Branevia.SuperstarSoccer.Input;
using Branevia.SuperstarSoccer.Match;
using static Branevia.SuperstarSoccer.Signals.Input;
using Branevia.SuperstarSoccer.Sound;
using Branevia.SuperstarSoccer.UI.Common.Controller;
using Branevia.SuperstarSoccer.UI.MainMenu.Component;
using Branevia.SuperstarSoccer.UI.MainMenu.Model;
using Branevia.SuperstarSoccer.UI.MainMenu.Screen;
using Branevia.SuperstarSoccer.UI.MainMenu.View;
using Branevia.Utilities;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Branevia.SuperstarSoccer.UI.MainMenu.Controller
{
    public class NewMinionScreenController : BaseScreenController
    {
        /// <summary>
        /// Static, so the value outlives despawns and is reused whenever OnBeforeScreenSpawned
        /// receives null data.
        /// </summary>
        private static BuildTeamData m_teamData;

        [Header("Portraits")]
        public MinionPickRTTComponent RTTComponent;
        public MinionPickInformationComponent InformationComponent;
        [Header("Models")]
        public MinionPickModelComponent LeftModelComponent;
        public MinionPickModelComponent CenterModelComponent;
        public MinionPickModelComponent RightModelComponent;

        /// <summary>
        /// Holds Left, Center and Right in that order, filled in Awake. HandleUIDirection steps
        /// through this list by index, so this order decides which slot lies left or right of
        /// another.
        /// </summary>
        private List<MinionPickModelComponent> m_modelComponentList = new List<MinionPickModelComponent>();

        private PlayingSound m_minionSound;

        //input stuff
        private TeamPosition m_activeTeamPosition = TeamPosition.Undefined;
        /// <summary>
        /// True while the joystick selection mode opened by SecondaryA is running. Direction input
        /// is ignored during it, and only Confirm or Cancel end it.
        /// </summary>
        private bool m_isSelectingMinion;
        /// <summary>
        /// This model and the name below are captured when selection mode starts, so Cancel can
        /// write them back into the active slot.
        /// </summary>
        private CharacterModel m_oldMinionModel;
        private string m_oldMinionName = string.Empty;

        /// <summary>
        /// False when the team data or the opposing team's data is missing. Otherwise
        /// SecondaryUniformData decides from the two captains.
        /// </summary>
        private bool m_useSecondaryUniform
        {
            get
            {
                return ((m_teamData != null) && (m_teamData.OtherTeamData != null) && SecondaryUniformData.ShouldUseSecondaryUniform(m_teamData.TeamFormation.Captain, m_teamData.OtherTeamData.TeamFormation.Captain));
            }
        }

        private void Awake()
        {
            m_modelComponentList.Add(LeftModelComponent);
            m_modelComponentList.Add(CenterModelComponent);
            m_modelComponentList.Add(RightModelComponent);
        }

        #region BaseScreenController

        /// <summary>
        /// Captured from the view only on the first enable. It serves as the fixed prefix for the
        /// title key built in OnBeforeScreenSpawned, so later enables do not stack suffixes onto an
        /// already suffixed key.
        /// </summary>
        string m_baseTitleKey = string.Empty;
        protected override void OnEnable()
        {
            base.OnEnable();

            if (string.IsNullOrEmpty(m_baseTitleKey))
            {
                m_baseTitleKey = m_view.ScreenTitleKey;
            }

            m_view.OnBeforeSpawn.AddListener(OnBeforeScreenSpawned);
            Signals.Input.OnUIDirection.AddListener(HandleUIDirection);
            Signals.Input.OnUIAction.AddListener(HandleUIAction);

            InitializeComponents();
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            m_view.OnBeforeSpawn.RemoveListener(OnBeforeScreenSpawned);
            Signals.Input.OnUIDirection.RemoveListener(HandleUIDirection);
            Signals.Input.OnUIAction.RemoveListener(HandleUIAction);
        }

        /// <summary>
        /// Finds the list index of the active slot, steps it by one, and wraps modulo the count.
        /// For example, index 0 with Left gives -1, then (-1 + 3) % 3 = 2, so the right model
        /// becomes active. Any direction other than Left or Right leaves the index unchanged and
        /// nothing is refreshed.
        /// </summary>
        private void HandleUIDirection(int p_playerID, UIDirection p_direction)
        {
            if (!m_isViewSpawned)
            {
                return;
            }

            if ((p_playerID == UIInputManager.CurrentPlayer) && (!m_isSelectingMinion))
            {
                int o_oldindex = -1;
                for (int i = 0; i < m_modelComponentList.Count; ++i)
                {
                    if (m_modelComponentList[i].TeamPosition == m_activeTeamPosition)
                    {
                        o_oldindex = i;
                        break;
                    }
                }
                int o_index = o_oldindex;

                if (p_direction == UIDirection.Left)
                {
                    --o_index;
                }
                else if (p_direction == UIDirection.Right)
                {
                    ++o_index;
                }

                if (o_index != o_oldindex)
                {
                    // Adding the count before the modulo keeps a step below zero inside the range
                    // 0 to Count-1.
                    o_index = ((o_index + m_modelComponentList.Count) % m_modelComponentList.Count);
                    m_activeTeamPosition = m_modelComponentList[o_index].TeamPosition;

                    UpdateActivePosition();
                    UpdateActivePortraits();
                }
            }
        }

        /// <summary>
        /// Only input from UIInputManager.CurrentPlayer counts. SecondaryA enters selection mode
        /// and snapshots the active slot. Confirm keeps whatever was picked during the mode. Cancel
        /// restores the snapshot and refreshes the models and portraits.
        /// </summary>
        private void HandleUIAction(int p_playerID, UIAction p_action)
        {
            if (!m_isViewSpawned)
            {
                return;
            }

            if (p_playerID == UIInputManager.CurrentPlayer)
            {
                if (!m_isSelectingMinion)
                {
                    if (p_action == UIAction.SecondaryA)
                    {
                        m_isSelectingMinion = true;
                        m_oldMinionName = m_teamData.TeamFormation.GetMinionName(m_activeTeamPosition);
                        m_oldMinionModel = m_teamData.TeamFormation.GetCharacter(m_activeTeamPosition);
                        InformationComponent.ActivateJoystickSelection(m_oldMinionName);
                    }
                }
                else
                {
                    if (p_action == UIAction.Confirm)
                    {
                        m_isSelectingMinion = false;
                        InformationComponent.DeactivateJoystickSelection();
                    }
                    else if (p_action == UIAction.Cancel)
                    {
                        m_isSelectingMinion = false;
                        InformationComponent.DeactivateJoystickSelection();
                        // If nothing else was picked, the saved name is still on the team, so
                        // SelectMinion returns false and the formation stays as it is.
                        SelectMinion(m_activeTeamPosition, m_oldMinionModel, m_oldMinionName);
                        UpdateModelComponents();
                        UpdateActivePortraits();
                    }
                }
            }
        }

        protected override void OnCustomAction(ECustomAction p_action, UnityEngine.Component p_sender)
        {
            switch (p_action)
            {
                case ECustomAction.Randomize:
                    RandomizeTeam();
                    // The cast yields null for senders that are not a MainMenuButton, and
                    // ReactivateButton then does nothing.
                    ReactivateButton(p_sender as MainMenuButton);
                    break;

                case ECustomAction.SwapInformation:
                    InformationComponent.SwapInformation();
                    UpdateActivePortraits();
                    ReactivateButton(p_sender as MainMenuButton);
                    break;
            }
        }

        private void ReactivateButton(MainMenuButton p_button)
        {
            // The Activate call is deferred through CoroutineTools.InvokeLater instead of running
            // inside the current action handler.
            CoroutineTools.InvokeLater(null, delegate
            {
                if (p_button != null)
                {
                    p_button.Activate();
                }
            });
        }

        #endregion

        #region ScreensController

        private void OnBeforeScreenSpawned(BaseScreenData p_data)
        {
            if (p_data != null)
            {
                // Non-null data replaces the static team data, while null keeps the team from the
                // previous spawn.
                m_teamData = p_data as BuildTeamData;
            }

            // The key is rebuilt from the saved base key on every spawn. For a base key "title"
            // and TeamType.LeftTeam, the result is "title_leftteam".
            m_view.ScreenTitleKey = m_baseTitleKey + "_" + m_teamData.TeamType.ToString().ToLowerInvariant();
            // Undefined takes the same announcer line as the left team; every other team type
            // takes the opponent line.
            if (m_teamData.TeamType == TeamType.LeftTeam || m_teamData.TeamType == TeamType.Undefined)
            {
                m_view.ScreenAnnouncerAudioName = "vo_commentary_select_team";
            }
            else
            {
                m_view.ScreenAnnouncerAudioName = "vo_commentary_select_opponentteam";
            }
        }

        /// <summary>
        /// Subscribes first, then draws the models and the captain render texture. Child1 is made
        /// active before the portrait and highlight refreshes, because both read
        /// m_activeTeamPosition.
        /// </summary>
        protected override void OnScreenSpawned(BaseScreenData p_data)
        {
            base.OnScreenSpawned(p_data);

            SubscribeToComponents();

            UpdateModelComponents();

            TeamFormation o_team = m_teamData.TeamFormation;
            RTTComponent.UpdateRTT(o_team.Captain, m_useSecondaryUniform);

            m_activeTeamPosition = TeamPosition.Child1;
            UpdateActivePortraits();
            UpdateActivePosition();
        }

        protected override void OnScreenDespawned()
        {
            base.OnScreenDespawned();

            UnsubscribeFromComponents();
        }

        #endregion

        #region ComponentController

        /// <summary>
        /// Runs on every OnEnable and binds each model component to its fixed slot, matching the
        /// Left, Center, Right order of m_modelComponentList.
        /// </summary>
        private void InitializeComponents()
        {
            LeftModelComponent.Initialize(TeamPosition.Child1);
            CenterModelComponent.Initialize(TeamPosition.Child2);
            RightModelComponent.Initialize(TeamPosition.Child3);
            InformationComponent.Initialize();
        }

        /// <summary>
        /// Redraws all three slots from the formation with false as the last argument. The
        /// single-slot redraw in OnMinionPortraitClicked passes true instead.
        /// </summary>
        private void UpdateModelComponents()
        {
            TeamFormation o_team = m_teamData.TeamFormation;

            LeftModelComponent.ShowMinion(o_team.Captain, o_team.GetCharacter(TeamPosition.Child1), o_team.GetMinionName(TeamPosition.Child1), m_useSecondaryUniform, false);
            CenterModelComponent.ShowMinion(o_team.Captain, o_team.GetCharacter(TeamPosition.Child2), o_team.GetMinionName(TeamPosition.Child2), m_useSecondaryUniform, false);
            RightModelComponent.ShowMinion(o_team.Captain, o_team.GetCharacter(TeamPosition.Child3), o_team.GetMinionName(TeamPosition.Child3), m_useSecondaryUniform, false);
        }

        /// <summary>
        /// Added per spawn and removed in OnScreenDespawned, so clicks are handled only while the
        /// view is spawned.
        /// </summary>
        private void SubscribeToComponents()
        {
            InformationComponent.OnMinionPortraitClicked.AddListener(OnMinionPortraitClicked);
            LeftModelComponent.OnModelClick.AddListener(OnMinionModelClicked);
            CenterModelComponent.OnModelClick.AddListener(OnMinionModelClicked);
            RightModelComponent.OnModelClick.AddListener(OnMinionModelClicked);
        }

        private void UnsubscribeFromComponents()
        {
            InformationComponent.OnMinionPortraitClicked.RemoveListener(OnMinionPortraitClicked);
            LeftModelComponent.OnModelClick.RemoveListener(OnMinionModelClicked);
            CenterModelComponent.OnModelClick.RemoveListener(OnMinionModelClicked);
            RightModelComponent.OnModelClick.RemoveListener(OnMinionModelClicked);
        }

        #endregion

        #region InputController

        /// <summary>
        /// Draws three different entries from MinionDictionary.AllMinions, each later draw
        /// excluding the earlier ones, and writes them into Child1, Child2 and Child3 in that
        /// order. A drawn name that is already on the team in any slot leaves its slot unchanged,
        /// because SelectMinion refuses it.
        /// </summary>
        private void RandomizeTeam()
        {
            List<MinionDictionary.MinionEntry> o_entries = MinionDictionary.AllMinions;

            MinionDictionary.MinionEntry o_captain = o_entries.GetRandomItem();
            MinionDictionary.MinionEntry o_child1 = o_entries.GetRandomItem(item => item != o_captain);
            MinionDictionary.MinionEntry o_child2 = o_entries.GetRandomItem(item => item != o_captain && item != o_child1);

            SelectMinion(TeamPosition.Child1, CharacterEnums.GetMinionModelFromRole(o_captain.Role), o_captain.NameKey);
            SelectMinion(TeamPosition.Child2, CharacterEnums.GetMinionModelFromRole(o_child1.Role), o_child1.NameKey);
            SelectMinion(TeamPosition.Child3, CharacterEnums.GetMinionModelFromRole(o_child2.Role), o_child2.NameKey);

            UpdateActivePortraits();
            UpdateModelComponents();
        }

        /// <summary>
        /// The selected name stays empty when the active position is not a minion slot. All three
        /// current names are always passed on.
        /// </summary>
        private void UpdateActivePortraits()
        {
            string o_selected = string.Empty;
            if(IsMinionPosition(m_activeTeamPosition))
            {
                o_selected = m_teamData.TeamFormation.GetMinionName(m_activeTeamPosition);
            }

            InformationComponent.UpdateSelectedMinions(o_selected, m_teamData.TeamFormation.GetMinionName(TeamPosition.Child1),
                                                        m_teamData.TeamFormation.GetMinionName(TeamPosition.Child2), m_teamData.TeamFormation.GetMinionName(TeamPosition.Child3));
        }

        private void UpdateActivePosition()
        {
            for(int i = 0; i < m_modelComponentList.Count; ++i)
            {
                // Highlights exactly the component whose position matches the active one. If the
                // active position is Undefined, none is highlighted.
                m_modelComponentList[i].Select((m_modelComponentList[i].TeamPosition == m_activeTeamPosition));
            }
        }

        /// <summary>
        /// Returns false and changes nothing when the name is already in any of the three slots,
        /// compared case-insensitively with the invariant culture. That check includes the target
        /// slot, so picking the slot's own minion again is a no-op.
        /// </summary>
        private bool SelectMinion(TeamPosition p_position, CharacterModel p_model, string p_minionName)
        {
            if (HasMinionSelected(p_minionName))
            {
                return false;
            }

            m_teamData.TeamFormation.SetCharacter(p_position, p_model);
            m_teamData.TeamFormation.SetMinionName(p_position, p_minionName);

            return true;
        }

        private bool HasMinionSelected(string p_minionName)
        {
            bool o_hasMinion = (m_teamData.TeamFormation.GetMinionName(TeamPosition.Child1).Equals(p_minionName, StringComparison.InvariantCultureIgnoreCase)
                || m_teamData.TeamFormation.GetMinionName(TeamPosition.Child2).Equals(p_minionName, StringComparison.InvariantCultureIgnoreCase)
                || m_teamData.TeamFormation.GetMinionName(TeamPosition.Child3).Equals(p_minionName, StringComparison.InvariantCultureIgnoreCase));

            return o_hasMinion;
        }

        private void PingPortrait(string p_minionName)
        {
            InformationComponent.PingPortrait(p_minionName);
        }

        /// <summary>
        /// Ignored unless a minion slot is active. The name is mapped to its dictionary entry and
        /// then to a model by role. Only a successful pick redraws the active slot's component,
        /// pings the portrait, refreshes the portraits and plays the voice line.
        /// </summary>
        private void OnMinionPortraitClicked(string p_minionName)
        {
            if(!IsMinionPosition(m_activeTeamPosition))
            {
                return;
            }

            MinionDictionary.MinionEntry o_entry = MinionDictionary.GetMinionInfo(p_minionName);
            CharacterModel o_model = CharacterEnums.GetMinionModelFromRole(o_entry.Role);

            if (SelectMinion(m_activeTeamPosition, o_model, p_minionName))
            {
                // Find returns the component bound to the active position by InitializeComponents.
                MinionPickModelComponent o_component = m_modelComponentList.Find(c => c.TeamPosition == m_activeTeamPosition);
                o_component.ShowMinion(m_teamData.TeamFormation.Captain, o_model, p_minionName, m_useSecondaryUniform, true);
                PingPortrait(p_minionName);

                UpdateActivePortraits();
                PlayMinionSelectionVO(p_minionName);
            }
        }

        /// <summary>
        /// A click on a model makes its slot active directly, without the index stepping used for
        /// direction input.
        /// </summary>
        private void OnMinionModelClicked(TeamPosition p_position)
        {
            m_activeTeamPosition = p_position;

            UpdateActivePosition();
            UpdateActivePortraits();
        }

        private bool IsMinionPosition(TeamPosition p_position)
        {
            return (m_activeTeamPosition == TeamPosition.Child1 || m_activeTeamPosition == TeamPosition.Child2 || m_activeTeamPosition == TeamPosition.Child3);
        }

        #endregion

        /// <summary>
        /// Stops the previous voice line before starting the new one, so quick successive picks do
        /// not overlap.
        /// </summary>
        private void PlayMinionSelectionVO(string p_minionName)
        {
            m_minionSound.Stop();
            m_minionSound = DoctorAudio.Play(SoundNameFacade.VoiceOver.GetMinionMainMenuSelectVO(p_minionName), null, false);
        }
    }
}

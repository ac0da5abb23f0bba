/*
 * Drives the controls screen. Awake gives the view the list of available schemes. Between spawn
 * and despawn, the controller listens for scheme selection and handedness clicks, applies each
 * change to the input manager for the locally controlled team, and refreshes the view's selection
 * from the profile. Update also compares the InControl device count each frame and redraws the
 * view when it changes. Listeners added in OnScreenSpawned are removed in OnScreenDespawned.
 */
using System;
using System.Collections.Generic;
using Branevia.SuperstarSoccer.Input;
using Branevia.SuperstarSoccer.Match;
using Branevia.SuperstarSoccer.Profile;
using Branevia.SuperstarSoccer.UI.Common.Controller;
using Branevia.SuperstarSoccer.UI.Ingame.View;
using Branevia.SuperstarSoccer.UI.MainMenu.Model;
using UnityEngine;

namespace Branevia.SuperstarSoccer.UI.Ingame.Controller
{
    public class ControlsScreenController : BaseScreenController
    {
        public ControlsScreenView                   ControlsView;
        public List<InputSchemeConfig>              AvailableControlSchemes = new List<InputSchemeConfig>();

        /// <summary>
        /// True only between spawn and despawn, so device polling runs only while the screen is
        /// shown.
        /// </summary>
        bool m_checkButtons;
        int m_previousFrameDeviceCount;

        void Awake()
        {
            ControlsView.InitializeScreen( AvailableControlSchemes );
        }

        void Update()
        {
            // Only the number of devices is compared, so swapping one device for another in the
            // same frame is not noticed.
            if ( m_checkButtons && m_previousFrameDeviceCount != InControl.InputManager.Devices.Count )
            {
                m_previousFrameDeviceCount = InControl.InputManager.Devices.Count;
                ControlsView.RefreshScreen();
            }
        }

        protected override void OnScreenSpawned(BaseScreenData p_data)
        {
            base.OnScreenSpawned(p_data);

            ControlsView.OnControlSchemeSelected.AddListener( HandleSchemeChanged );
            ControlsView.OnHandednessClicked.AddListener( HandleHandednessChanged );
            
            // The instant transition is used on spawn, while the handlers below animate user
            // changes.
            UpdateControlsView( true );

            // The count is taken on spawn, so the first Update does not redraw the view without a
            // device change.
            m_previousFrameDeviceCount = InControl.InputManager.Devices.Count;
            m_checkButtons = true;
        }
        protected override void OnScreenDespawned()
        {
            base.OnScreenDespawned();

            ControlsView.OnControlSchemeSelected.RemoveListener( HandleSchemeChanged );
            ControlsView.OnHandednessClicked.RemoveListener( HandleHandednessChanged );
            m_checkButtons = false;
        }

        void HandleSchemeChanged( InputSchemeConfig p_scheme )
        {
            // A new scheme keeps the handedness currently stored in the profile.
            UpdateInputScheme( p_scheme, ProfileFacade.GetInputLeftHandedness() );
            UpdateControlsView( false );
        }

        void HandleHandednessChanged()
        {
            // Flips the handedness stored in the profile and keeps the selected scheme.
            bool l_isLefty = !ProfileFacade.GetInputLeftHandedness();
            UpdateInputScheme( ProfileFacade.GetSelectedInputScheme(), l_isLefty );
            UpdateControlsView( false );
        }

        void UpdateInputScheme( InputSchemeConfig p_config, bool p_isLeftHanded )
        {
            // Index 0 when the left side is controlled by the local player, otherwise 1.
            int l_teamIndex = MatchController.LeftTeamControl == TeamControl.LocalPlayer ? 0 : 1;
            InputManager.ChangeInputScheme( l_teamIndex, p_config, p_isLeftHanded );
        }

        void UpdateControlsView( bool p_useInstantTransition )
        {
            // The view is refreshed from the values ProfileFacade returns, not from the handlers'
            // arguments.
            ControlsView.SelectScheme( ProfileFacade.GetSelectedInputScheme(), ProfileFacade.GetInputLeftHandedness(), p_useInstantTransition );
        }
    }
}

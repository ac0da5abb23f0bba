/*
 * Presents the control-scheme screen. InitializeScreen spawns one button per offered scheme that
 * has a TypeScreenMap entry, and RefreshScreen shows each button only for touch schemes or when a
 * physical device is present. SelectScheme highlights the matching button, shows that entry's
 * left-hand or right-hand description, picks the virtual or physical joystick model, and shows the
 * handedness toggle only for touch schemes. Clicks are only relayed as signals; the view itself
 * changes its selection only when SelectScheme is called.
 */
using System;
using System.Collections.Generic;
using Branevia.SuperstarSoccer.Input;
using Branevia.SuperstarSoccer.UI.Ingame.Component;
using UnityEngine;

namespace Branevia.SuperstarSoccer.UI.Ingame.View {
    public class ControlsScreenView : MonoBehaviour {

        public ControlsScreenSchemeButtonComponent SchemeButtonPrefab;
        public Transform SchemeButtonListParent;
        public OptionsToggleComponent HandednessToggleComponent;

        public GameObject PhysicalJoystickModelGO;
        public GameObject VirtualJoystickModelGO;

        public strange.extensions.signal.impl.Signal<InputSchemeConfig> OnControlSchemeSelected    = new strange.extensions.signal.impl.Signal<InputSchemeConfig>();
        public strange.extensions.signal.impl.Signal                    OnHandednessClicked         = new strange.extensions.signal.impl.Signal();

        /// <summary>
        /// Filled in the inspector, pairing each scheme config with its descriptions and name key.
        /// Only configs listed here can get a button.
        /// </summary>
        public List<TypeScreenMap> AvailableScreens = new List<TypeScreenMap>();

        [Serializable]
        public class TypeScreenMap
        {
            public InputSchemeConfig Config;
            public GameObject LeftHandDescription;
            public GameObject RightHandDescription;

            public string NameKey;

            /// <summary>
            /// Set at runtime by InitializeButtons and kept out of serialization. It stays null for
            /// entries with no matching offered scheme.
            /// </summary>
            [NonSerialized]
            public ControlsScreenSchemeButtonComponent SpawnedButton;
        }


        private void OnEnable()
        {
            ControlsScreenSchemeButtonComponent.OnInputSchemeButtonClick.AddListener(HandleSchemeButtonClick);
            HandednessToggleComponent.OnToggleClicked.AddListener(HandleHandednessButtonClick);
        }

        private void OnDisable()
        {
            ControlsScreenSchemeButtonComponent.OnInputSchemeButtonClick.RemoveListener(HandleSchemeButtonClick);
            HandednessToggleComponent.OnToggleClicked.RemoveListener(HandleHandednessButtonClick);
        }

        public void InitializeScreen(List<InputSchemeConfig> p_availableSchemes)
        {
            // Buttons must exist before RefreshScreen runs, because it only toggles buttons that
            // were already spawned.
            InitializeButtons(p_availableSchemes);

            RefreshScreen();
        }

        public void RefreshScreen()
        {
            for (int i = 0; i < AvailableScreens.Count; i++)
            {
                // A touch scheme is always shown; any other scheme needs a physical device.
                bool show = InputManager.IsTouchScheme(AvailableScreens[i].Config.InputScheme) || InputManager.HasPhysicalDevice;
    
                if (AvailableScreens[i].SpawnedButton != null)
                {
                    AvailableScreens[i].SpawnedButton.gameObject.SetActive(show);
                }
            }
        }

        public void SelectScheme(InputSchemeConfig p_scheme, bool p_isLeftHanded, bool p_useInstantTransition)
        {
            for (int i = 0; i < AvailableScreens.Count; i++)
            {
				// Compared with ==, so only the entry whose Config is p_scheme is selected and all
				// the others are cleared.
				bool shouldSelect = AvailableScreens[i].Config == p_scheme;
	            // An entry that had no matching scheme in InitializeScreen has no spawned button
	            // and is skipped here.
	            if (AvailableScreens[i].SpawnedButton != null)
	            {
	                AvailableScreens[i].SpawnedButton.HighlightButton(shouldSelect);
	            }

                // check if left n right hand is the same description
                if (AvailableScreens[i].LeftHandDescription == AvailableScreens[i].RightHandDescription)
                {
                    if (AvailableScreens[i].LeftHandDescription != null)
                    {
                        AvailableScreens[i].LeftHandDescription.SetActive(shouldSelect);
                    }

                    continue;
                }

                // not the same description
                if (AvailableScreens[i].LeftHandDescription != null)
                {
                    AvailableScreens[i].LeftHandDescription.SetActive(shouldSelect && p_isLeftHanded);
                }

                if(AvailableScreens[i].RightHandDescription != null)
                {
                    AvailableScreens[i].RightHandDescription.SetActive(shouldSelect && !p_isLeftHanded);
                }
            }

            //if it is a touch scheme show virtual joystick else show physical joystick
            VirtualJoystickModelGO.SetActive(InputManager.IsTouchScheme(p_scheme.InputScheme));
            // The virtual model was just set to the touch result, so the physical model shows
            // exactly when the scheme is not a touch scheme. p_scheme must not be null here.
            PhysicalJoystickModelGO.SetActive(!InputManager.IsTouchScheme(p_scheme.InputScheme) && !VirtualJoystickModelGO.activeSelf);

            // This is read before the toggle is shown, so a toggle that was hidden snaps to its
            // value even when an animated transition was requested.
            bool wasActive = HandednessToggleComponent.gameObject.activeSelf;
            HandednessToggleComponent.gameObject.SetActive(VirtualJoystickModelGO.activeSelf);
            if(HandednessToggleComponent.gameObject.activeSelf)
            {
                // The toggle's on state means right-handed.
                HandednessToggleComponent.UpdateToggle(!p_isLeftHanded, p_useInstantTransition || !wasActive);
            }
        }

        private void InitializeButtons(List<InputSchemeConfig> p_availableSchemes)
        {
            for(int i=0; i < p_availableSchemes.Count; i++)
            {
                // Find returns the first entry with this config, so a duplicate entry gets no
                // button. The lambda runs inside Find, so the captured loop index is the current
                // one.
                TypeScreenMap map = AvailableScreens.Find((p) => p.Config == p_availableSchemes[i]);
                if(map != null)
                {
                    ControlsScreenSchemeButtonComponent newObject = Instantiate(SchemeButtonPrefab);
                    // Passing false keeps the prefab's local position, rotation and scale under
                    // the new parent.
                    newObject.transform.SetParent(SchemeButtonListParent, false);
                    newObject.SetupButton(map.Config, map.NameKey);
                    newObject.gameObject.SetActive(true);

                    map.SpawnedButton = newObject;
                }
            }
        }

        private void HandleSchemeButtonClick(InputSchemeConfig p_config)
        {
            OnControlSchemeSelected.Dispatch(p_config);
        }

        private void HandleHandednessButtonClick()
        {
            OnHandednessClicked.Dispatch();
        }
    }
}

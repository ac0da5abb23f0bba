/*
 * Lets the player choose a three-part display name and registers it with the platform. Name parts
 * load from a JSON TextAsset at Start, and on spawn the view picks a random name. Each change of
 * the selected name starts a username lookup, whose result marks the name valid when no user has
 * it, provided the name is still current. Random names are requested from the platform in batches
 * of five candidates, retrying until one is returned. The confirm flow button shows only when no
 * randomizing is running and the current name is set and valid; confirming saves the name and
 * closes the screen.
 */
using System;
using System.Collections.Generic;
using Branevia.SuperstarSoccer.UI.Common.Controller;
using UnityEngine;
using UnityEngine.UI;
using Branevia.SuperstarSoccer.UI.MainMenu.View;
using Branevia.SuperstarSoccer.UI.MainMenu.Screen;
using Branevia.SuperstarSoccer.Input;
using Branevia.SuperstarSoccer.Utilities;
using Branevia.SuperstarSoccer.Profile;
using Branevia.Utilities;
using Branevia.SuperstarSoccer.Profile.View;
using Branevia.SuperstarSoccer.Platform.v10.Call;
using Branevia.SuperstarSoccer.Platform;
using Branevia.SuperstarSoccer.Platform.v10;

namespace Branevia.SuperstarSoccer.UI.MainMenu.Controller
{
    public class PickANameScreenController : BaseScreenController
    {
        public PickANameScreenView PickANameView;

        public ActionEntry ActionOnFinish;

        public TextAsset NamesAsset;

        /// <summary>
        /// Holds the name currently shown. It is null while a random name is pending, which keeps
        /// confirm disabled.
        /// </summary>
        private string m_playerName;

        /// <summary>
        /// Set once a lost connection has been handled, so Update closes the screen and shows the
        /// dialog only once per spawn.
        /// </summary>
        private bool m_lostConnection = false;

        private bool m_isRandomizing;
        private bool m_isConfirming;
        private float m_timeToCheckName = -1f;

        private bool m_isValidName;
        /// <summary>
        /// Holds the pending username lookup, which is cancelled when a newer name arrives.
        /// </summary>
        private PlatformCaller.CallInstance m_currentUsersCall;

        private List<string> m_firstNames;
        private List<string> m_secondNames;
        private List<string> m_thirdNames;

        private void Start()
        {
            if(NamesAsset != null)
            {
                string o_nameData = NamesAsset.text;

                // The JSON supplies the firstNames, secondNames and thirdNames lists, and
                // Randomize draws one entry from each.
                GetNamesListResultContent o_names = JsonUtility.FromJson<GetNamesListResultContent>(o_nameData);

                m_firstNames = o_names.firstNames;
                m_secondNames = o_names.secondNames;
                m_thirdNames = o_names.thirdNames;

                PickANameView.SetNames(m_firstNames, m_secondNames, m_thirdNames);
            }
            else
            {
                Debug.LogError("[PickANameScreenController] No names asset found!");
            }
        }

        protected override void OnScreenSpawned(Model.BaseScreenData p_data)
        {
            base.OnScreenSpawned(p_data);

            PickANameView.OnSelectedNameChanged.AddListener(HandleSelectedNameChanged);
            PickANameView.OnRandomNameButtonPress.AddListener(Randomize);

            m_lostConnection = false;
            PickANameView.Randomize();

            RefreshFlowButtons();
            // All flow buttons start disabled. RefreshFlowButtons runs deferred and can enable
            // confirm afterwards.
            ScreensManager.EnableFlowButtons(false, false, false);
            ScreensManager.PreventFlowButtonsFromShowing();
        }

        private void RefreshFlowButtons(float p_delay = 0f)
        {
            // Because the callback is deferred through InvokeLater, the state is read when it
            // runs, not when it is scheduled. Randomize passes a 0.85 second delay after a name
            // arrives.
            CoroutineTools.InvokeLater(p_delay, () =>
                {
                    // For example, a set and valid name still leaves confirm disabled while
                    // m_isRandomizing is true.
                    bool confirmEnabled = !m_isRandomizing && !string.IsNullOrEmpty(m_playerName) && m_isValidName;

                    if (confirmEnabled)
                    {
                        FlowButtonSetup confirm = new FlowButtonSetup()
                        {
                            Type = EFlowButton.Next,
                            Action = new ActionEntry()
                            {
                                Action = ENavigationAction.CustomAction,
                                CustomAction = ECustomAction.ConfirmName,
                            }
                        };

                        // Only the third position holds a button. It dispatches the ConfirmName
                        // custom action, which OnCustomAction handles.
                        var buttons = new ScreenFlowButtons(
                            FlowButtonSetup.None,
                            FlowButtonSetup.None,
                            confirm);
                        ScreensManager.ShowFlowButtons(buttons);
                    }

                    ScreensManager.EnableFlowButtons(false, false, confirmEnabled);
                });
        }

        protected override void OnScreenDespawned()
        {
            base.OnScreenDespawned();

            PickANameView.OnRandomNameButtonPress.RemoveListener(Randomize);
        }

        /// <summary>
        /// The name is treated as invalid and unchecked until its lookup answers.
        /// </summary>
        private void HandleSelectedNameChanged(string p_name)
        {
            m_playerName = p_name;
            m_isValidName = false;
            PickANameView.SetNameStatus(false, false);

            if(m_currentUsersCall != null)
            {
                m_currentUsersCall.Cancel();
            }

            m_currentUsersCall = PlatformFacade.Users.GetUserByUsername(m_playerName, delegate (GetUserByUsernameResult result)
            {
                // A superseded lookup may still complete, so results for a name that is no longer
                // selected are dropped.
                if (m_playerName == p_name)
                {
                    // The name is valid only when the lookup finds no users with it.
                    if (result.result.Count == 0)
                    {
                        m_isValidName = true;
                    }
                    else
                    {
                        m_isValidName = false;
                    }

                    PickANameView.SetNameStatus(true, m_isValidName);

                    RefreshFlowButtons();
                }
            });
        }

        #region randomize

        private void Randomize()
        {
            Randomize(false);
        }

        private void Randomize(bool p_force)
        {
            // p_force skips the in-progress guard and is used only by the retry inside the
            // platform callback.
            if (m_isRandomizing && !p_force)
            {
                return;
            }

            // Only the first entry clears the name and refreshes the buttons, which disables
            // confirm; forced retries skip this step.
            if (!m_isRandomizing)
            {
                m_isRandomizing = true;
                m_playerName = null;
                RefreshFlowButtons();
            }

            List<string> o_batchNames = new List<string>();

            // Builds five candidates, each a first, second and third part joined by spaces.
            for (int i = 0; i < 5; ++i)
            {
                o_batchNames.Add($"{m_firstNames.GetRandomItem()} {m_secondNames.GetRandomItem()} {m_thirdNames.GetRandomItem()}");
            }

            PlatformFacade.Names.GetAvailableName(o_batchNames, delegate (GetAvailableNameResult response)
            {
                if (response.Success && !string.IsNullOrEmpty(response.result))
                {
                    m_playerName = response.result;
                    PickANameView.SetName(m_playerName);

                    m_isRandomizing = false;

                    RefreshFlowButtons(0.85f);
                }
                else
                {
                    // Retries at once on any failure or empty result; the error only changes what
                    // gets logged.
                    Randomize(true);

                    if (response.error == "no_names_available")
                    {
                        DebugMessenger.Log("No names available. Trying again", this);
                    }
                    else
                    {
                        DebugMessenger.LogParams("Error getting name. Response: {0} / {1}", this, response.status, response.error);
                    }
                }
            });
        }
        #endregion

        private void Close()
        {
            ScreensManager.CloseScreen(EScreenType.PickAName);

            // Only when onboarding is incomplete does the screen continue to ActionOnFinish,
            // suppressing the next announcer.
            if (!ProfileFacade.HasCompletedOnboarding())
            {
                ScreensManager.IgnoreNextAnnouncer();
                ScreensManager.HandleActionEntry(ActionOnFinish);
            }
        }

        private void HandleConfirmButton()
        {
            if (string.IsNullOrEmpty(m_playerName))
            {
                return;
            }

            // Blocks a second submission while a save is pending. The callback resets the flag.
            if (m_isConfirming)
            {
                return;
            }

            m_isConfirming = true;

            GenericPopupController.CallDialog(GenericPopupController.DialogTypes.RegisteringName);

            ProfilePlatformSync.SetPlayerName(m_playerName, delegate (bool success)
            {
                m_isConfirming = false;
                if (success)
                {
                    DebugMessenger.LogParams("Created account with username: {0}", this, m_playerName);

                    GenericPopupController.Hide();
                    Close();
                }
                else
                {
                    DebugMessenger.LogParams("Error adding user. Response: {0}", this, success);
                    GenericPopupController.Hide();
                    // On failure the view randomizes again, which starts a new name lookup.
                    PickANameView.Randomize();
                }
            });
        }

        protected override void OnCustomAction(ECustomAction p_action, UnityEngine.Component p_sender)
        {
            base.OnCustomAction(p_action, p_sender);

            if (p_action == ECustomAction.ConfirmName)
            {
                HandleConfirmButton();
            }
        }

        private void Update()
        {
            // A dropped connection while the view is spawned closes the screen and shows the
            // unreachable-server dialog, guarded by m_lostConnection.
            if (m_isViewSpawned && !m_lostConnection && ProfilePlatformSync.ConnectionStatus != ConnectionStatus.Online)
            {
                m_lostConnection = true;
                Close();
                GenericPopupController.CallDialog(GenericPopupController.DialogTypes.UnableToReachServer);
            }

            if (m_timeToCheckName > 0f)
            {
                m_timeToCheckName -= Time.deltaTime;
            }
        }
    }
}

/*
 * Runs the pause menu during a match. On spawn, the last game flow type picks a button list to
 * hide: online casual and ranked share one list, while local WiFi and championship each have their
 * own. On enable, online and local WiFi flows also swap the listed meshes to one asset and switch
 * off extra objects. Menu actions open options, resume after a short real-time delay, or confirm a
 * restart or leaving through a popup dialog.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Branevia.SuperstarSoccer.GameFlow.Facade;
using Branevia.SuperstarSoccer.Gameplay.Tutorial;
using Branevia.SuperstarSoccer.Match;
using Branevia.SuperstarSoccer.Signals;
using Branevia.SuperstarSoccer.UI.Common.Controller;
using Branevia.SuperstarSoccer.UI.Ingame.VirtualInput;
using Branevia.SuperstarSoccer.UI.MainMenu.Component;
using Branevia.SuperstarSoccer.UI.MainMenu.Model;
using UnityEngine;
using Screen = Branevia.SuperstarSoccer.UI.MainMenu.Screen;

namespace Branevia.SuperstarSoccer.UI.Ingame.Controller
{
    public class PauseScreenController : BaseScreenController
    {
        public Mesh MeshAssetToSetOnMultiplayer;

        public List<GameObject> ButtonsToHideOnMultiplayer = new List<GameObject>();
        public List<GameObject> ButtonsToHideOnWiFi = new List<GameObject>();
        public List<GameObject> ButtonsToHideOnChampionship = new List<GameObject>();
        public List<MeshFilter> MeshesToSwapOnMultiplayer = new List<MeshFilter>();
        public List<GameObject> ScreenStuffToDisableOnMultiplayer = new List<GameObject>();

        protected override void OnScreenSpawned(BaseScreenData p_data)
        {
            base.OnScreenSpawned(p_data);

            // There is no default case, so flows other than the four listed keep every button
            // visible. This class never reactivates buttons it has hidden.
            switch (GameFlowFacade.LastFlowType)
            {
                case Screen.EFlowType.OnlineCasual:
                case Screen.EFlowType.OnlineRanked:
                    this.HideMultiplayerButtons();
                    break;

                case Screen.EFlowType.LocalWifi:
                    this.HideWiFiButtons();
                    break;

                case Screen.EFlowType.Championship:
                    this.HideChampionshipButtons();
                    break;
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            switch (GameFlowFacade.LastFlowType)
            {
                case Screen.EFlowType.OnlineCasual:
                case Screen.EFlowType.OnlineRanked:
                case Screen.EFlowType.LocalWifi:
                    // Every listed filter gets the same mesh asset. Here LocalWifi is grouped with
                    // the online flows, unlike OnScreenSpawned, where it has its own button list.
                    foreach(MeshFilter mf in this.MeshesToSwapOnMultiplayer) {
                        mf.mesh = this.MeshAssetToSetOnMultiplayer;
                    }

                    foreach(GameObject go in this.ScreenStuffToDisableOnMultiplayer) {
                        go.SetActive(false);
                    }

                    break;
            }
        }

        protected override void OnCustomAction(Branevia.SuperstarSoccer.UI.MainMenu.Screen.ECustomAction p_action, UnityEngine.Component p_sender)
        {
            switch (p_action)
            {
                case Screen.ECustomAction.ShowOptionsMenu:
                    Screen.ScreensManager.ShowScreen(EScreenType.Options);
                    break;

                // The pause screen closes at once, but controls, time and the pause signal are
                // restored only after 0.5 seconds, through UnpauseCR.
                case Screen.ECustomAction.UnpauseGame:
                    Screen.ScreensManager.CloseScreen(EScreenType.Pause, true);
                    this.StartCoroutine(this.UnpauseCR(0.5f));
                    break;

                case Screen.ECustomAction.RestartGame:
                    // The dialog callback receives the chosen option index; only option 0 reloads
                    // the game, and any other value does nothing.
                    var restartCallback = new Action<int>((opt) =>
                    {
                        if (opt == 0)
                        {
                            GameFlowFacade.LoadGame();
                        }
                    });
                    GenericPopupController.CallDialog(GenericPopupController.DialogTypes.LeaveMatch, restartCallback);
                    break;

                case Screen.ECustomAction.ToggleTrainingAssist:
                    TrainingAssistController.Instance.ToggleTrainingAssist();
                    break;

                case Screen.ECustomAction.BackToMenu:
                    // Championship matches get their own leave dialog. On option 0 the game
                    // returns to the menu; on any other option the sender, if it is a
                    // MainMenuButton, has Activate called on it.
                    GenericPopupController.DialogTypes dialog = GameFlowFacade.IsChampionshipMatch ? GenericPopupController.DialogTypes.LeaveChampionshipMatch : GenericPopupController.DialogTypes.LeaveMatch;
                    var callback = new Action<int>((opt) =>
                    {
                        if (opt == 0)
                        {
                            GameFlowFacade.BackToMenu();
                        }
                        else
                        {
                            var comp = p_sender as MainMenu.MainMenuButton;
                            if (comp != null)
                            {
                                comp.Activate();
                            }
                        }
                    });
                    GenericPopupController.CallDialog(dialog, callback);
                    break;
            }
        }

        private void HideMultiplayerButtons()
        {
            for (int i = 0; i < this.ButtonsToHideOnMultiplayer.Count; i++)
            {
                this.ButtonsToHideOnMultiplayer[i].SetActive(false);
            }
        }

        private void HideWiFiButtons()
        {
            for (int i = 0; i < this.ButtonsToHideOnWiFi.Count; i++)
            {
                this.ButtonsToHideOnWiFi[i].SetActive(false);
            }
        }

        private void HideChampionshipButtons()
        {
            for (int i = 0; i < this.ButtonsToHideOnChampionship.Count; i++)
            {
                this.ButtonsToHideOnChampionship[i].SetActive(false);
            }
        }

        /// <summary>
        /// Counts down with Time.unscaledDeltaTime, which ignores Time.timeScale, so the delay
        /// passes in real time even if the time scale is lowered. With 0.5 at a steady 60 frames
        /// per second, it waits about 30 frames before calling Unpause.
        /// </summary>
        private IEnumerator UnpauseCR(float p_duration)
        {
            float duration = p_duration;
            while (duration > 0)
            {
                duration -= Time.unscaledDeltaTime;
                yield return null;
            }

            this.Unpause();
        }

        /// <summary>
        /// Reverses the pause steps in GameplayScreenController: it shows the controls, restores
        /// the timescale and sends the pause signal with false.
        /// </summary>
        private void Unpause()
        {
            VirtualIncontrolsView.ShowAllControls();
            TimescaleManager.Unpause();
            Signals.Match.OnPauseScreen.Dispatch(false);
        }
    }
}

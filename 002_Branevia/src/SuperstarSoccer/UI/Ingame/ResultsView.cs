/*
 * Shows the results panel on match end, together with the background camera when one is assigned,
 * and hides the panel on match reset; the camera is not switched off here. BackToMenu is the
 * button hook that returns to the menu through GameFlowFacade.
 */
using Branevia.SuperstarSoccer.GameFlow.Facade;
using Branevia.SuperstarSoccer.Signals;
using UnityEngine;

namespace Branevia.SuperstarSoccer.UI.Ingame
{
    class ResultsView : MonoBehaviour
    {
        public GameObject GraphicsRoot;
        public GameObject BGCamera;

        private void OnEnable()
        {
            Signals.Match.OnMatchEnded.AddListener(HandleMatchEnded);
            Signals.Match.OnMatchReset.AddListener(HandleMatchReset);
        }

        private void OnDisable()
        {
            Signals.Match.OnMatchEnded.RemoveListener(HandleMatchEnded);
            Signals.Match.OnMatchReset.RemoveListener(HandleMatchReset);
        }

        private void HandleMatchEnded()
        {
            GraphicsRoot.SetActive(true);
            // BGCamera is optional, so the null check lets scenes without it still show results.
            if (BGCamera != null)
            {
                BGCamera.SetActive(true);
            }
        }

        private void HandleMatchReset()
        {
            GraphicsRoot.SetActive(false);
        }

        public void BackToMenu()
        {
            GameFlowFacade.BackToMenu(false, false);
        }

    }
}

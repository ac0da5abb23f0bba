/*
 * Shows the scoreboard while a match runs: it becomes visible on the match start signal and hidden
 * on the match end signal. Listeners are held only while the view is enabled, so a disabled
 * scoreboard ignores both signals.
 */
using Branevia.SuperstarSoccer.Signals;
using UnityEngine;

namespace Branevia.SuperstarSoccer.UI.Ingame
{
    class ScoreboardView : MonoBehaviour
    {
        public GameObject GraphicsRoot;
        public GameObject GoalRoot;

        private void OnEnable()
        {
            Signals.Match.OnMatchStart.AddListener(HandleMatchStart);
            Signals.Match.OnMatchEnded.AddListener(HandleMatchEnded);
        }

        private void OnDisable()
        {
            Signals.Match.OnMatchStart.RemoveListener(HandleMatchStart);
            Signals.Match.OnMatchEnded.RemoveListener(HandleMatchEnded);
        }

        private void HandleMatchEnded()
        {
            GraphicsRoot.SetActive(false);
        }

        private void HandleMatchStart()
        {
            GraphicsRoot.SetActive(true);
        }
    }
}

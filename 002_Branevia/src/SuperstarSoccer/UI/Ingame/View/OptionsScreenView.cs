/*
 * Links the three audio option toggles to the rest of the game. Each toggle click is relayed as
 * its own signal without changing any state here. UpdateToggles pushes the music, sound-effect and
 * narrator states back onto the toggles, passing the same p_instantTransition to each so all three
 * animate or snap together. Listeners exist only while the view is enabled.
 */
using Branevia.SuperstarSoccer.UI.Ingame.Component;
using UnityEngine;

namespace Branevia.SuperstarSoccer.UI.Ingame.View
{
    public class OptionsScreenView : MonoBehaviour
    {
        public OptionsToggleComponent MusicToggle;
        public OptionsToggleComponent SfxToggle;
        public OptionsToggleComponent NarratorToggle;

        public strange.extensions.signal.impl.Signal OnMusicToggleClick     = new strange.extensions.signal.impl.Signal();
        public strange.extensions.signal.impl.Signal OnSfxToggleClick       = new strange.extensions.signal.impl.Signal();
        public strange.extensions.signal.impl.Signal OnNarratorToggleClick  = new strange.extensions.signal.impl.Signal();


        private void OnEnable()
        {
            // Each toggle gets its own handler, so listeners can tell the three settings apart by
            // which signal fires.
            MusicToggle.OnToggleClicked.AddListener(HandleMusicToggleClick);
            SfxToggle.OnToggleClicked.AddListener(HandleSfxToggleClick);
            NarratorToggle.OnToggleClicked.AddListener(HandleNarratorToggleClick);
        }

        private void OnDisable()
        {
            MusicToggle.OnToggleClicked.RemoveListener(HandleMusicToggleClick);
            SfxToggle.OnToggleClicked.RemoveListener(HandleSfxToggleClick);
            NarratorToggle.OnToggleClicked.RemoveListener(HandleNarratorToggleClick);
        }

        public void UpdateToggles(bool p_musicOn, bool p_sfxOn, bool p_narratorOn, bool p_instantTransition)
        {
            MusicToggle.UpdateToggle(p_musicOn, p_instantTransition);
            SfxToggle.UpdateToggle(p_sfxOn, p_instantTransition);
            NarratorToggle.UpdateToggle(p_narratorOn, p_instantTransition);
        }

        /// <summary>
        /// This only forwards the click; this view changes the toggle's shown state only through
        /// UpdateToggles.
        /// </summary>
        private void HandleMusicToggleClick()
        {
            OnMusicToggleClick.Dispatch();
        }

        private void HandleSfxToggleClick()
        {
            OnSfxToggleClick.Dispatch();
        }

        private void HandleNarratorToggleClick()
        {
            OnNarratorToggleClick.Dispatch();
        }
    }
}

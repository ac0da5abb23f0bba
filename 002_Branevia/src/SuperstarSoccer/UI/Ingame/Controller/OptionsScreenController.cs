/*
 * Drives the on/off toggles for music, sound effects and narrator. Each click reads that setting
 * from ProfileFacade and stores the inverted flag with the volume unchanged. It then redraws all
 * three toggles from the profile and asks ProfileAudio to apply the new state. Toggles are drawn
 * instantly when the screen spawns and with a transition after a click.
 */
using Branevia.SuperstarSoccer.Profile;
using Branevia.SuperstarSoccer.Profile.View;
using Branevia.SuperstarSoccer.UI.Common.Controller;
using Branevia.SuperstarSoccer.UI.Ingame.View;
using Branevia.SuperstarSoccer.UI.MainMenu.Component;
using Branevia.SuperstarSoccer.UI.MainMenu.Model;
using UnityEngine;

namespace Branevia.SuperstarSoccer.UI.Ingame.Controller
{
    public class OptionsScreenController : BaseScreenController
    {
        public OptionsScreenView OptionsView;

        protected override void OnScreenSpawned(BaseScreenData p_data)
        {
            base.OnScreenSpawned(p_data);

            this.OptionsView.OnMusicToggleClick.AddListener(this.HandleMusicToggleClick);
            this.OptionsView.OnSfxToggleClick.AddListener(this.HandleSfxToggleClick);
            this.OptionsView.OnNarratorToggleClick.AddListener(this.HandleNarratorToggleClick);
            this.UpdateToggles(true);
        }

        protected override void OnScreenDespawned()
        {
            base.OnScreenDespawned();

            this.OptionsView.OnMusicToggleClick.RemoveListener(this.HandleMusicToggleClick);
            this.OptionsView.OnSfxToggleClick.RemoveListener(this.HandleSfxToggleClick);
            this.OptionsView.OnNarratorToggleClick.RemoveListener(this.HandleNarratorToggleClick);
        }

        /// <summary>
        /// Redraws the view from the stored settings. Only the three on/off flags reach the view,
        /// so the volume out value is just a required argument, and each getter overwrites it.
        /// </summary>
        private void UpdateToggles(bool p_instantTransition)
        {
            bool music, sfx, narrator;
            float volume;
            ProfileFacade.GetMusicSettings(out music, out volume);
            ProfileFacade.GetSoundEffectsSettings(out sfx, out volume);
            ProfileFacade.GetNarratorSettings(out narrator, out volume);
            this.OptionsView.UpdateToggles(music, sfx, narrator, p_instantTransition);
        }

        /// <summary>
        /// Flips only the enabled flag: for example, music on at volume 0.8 is stored as off at
        /// 0.8. The profile is written before UpdateToggles, so the redraw reads the new value.
        /// </summary>
        private void HandleMusicToggleClick()
        {
            bool music; float volume;
            ProfileFacade.GetMusicSettings(out music, out volume);
            ProfileFacade.SetMusicSettings(!music, volume);
            this.UpdateToggles(false);
            ProfileAudio.UpdateMusicState();
        }

        /// <summary>
        /// Same flip, redraw and apply sequence as the music toggle, applied to the sound-effects
        /// setting.
        /// </summary>
        private void HandleSfxToggleClick()
        {
            bool music; float volume;
            ProfileFacade.GetSoundEffectsSettings(out music, out volume);
            ProfileFacade.SetSoundEffectsSettings(!music, volume);
            this.UpdateToggles(false);
            ProfileAudio.UpdateSfxState();
        }

        /// <summary>
        /// Same sequence again, for the narrator setting, ending with
        /// ProfileAudio.UpdateNarratorState.
        /// </summary>
        private void HandleNarratorToggleClick()
        {
            bool music; float volume;
            ProfileFacade.GetNarratorSettings(out music, out volume);
            ProfileFacade.SetNarratorSettings(!music, volume);
            this.UpdateToggles(false);
            ProfileAudio.UpdateNarratorState();
        }
    }
}

/*
 * Lets the player pick the UI language. The view is built once from the available language keys
 * and their localized names. Each click stores the key in the profile, and the view then
 * highlights the stored choice.
 */
using Branevia.SuperstarSoccer.Profile;
using Branevia.SuperstarSoccer.UI.Common.Controller;
using Branevia.SuperstarSoccer.UI.Ingame.View;
using Branevia.SuperstarSoccer.UI.MainMenu.Model;
using UnityEngine;

namespace Branevia.SuperstarSoccer.UI.Ingame.Controller
{
    public class LanguageScreenController : BaseScreenController
    {
        public LanguageScreenView LanguageView;

        /// <summary>
        /// Start runs once per component lifetime, so the language buttons are built only once,
        /// while the highlighted selection is refreshed on every spawn.
        /// </summary>
        private void Start()
        {
            var languages = TextLocalization.AvailableLanguages;
            var languageNames = TextLocalization.GetAll("language_name");
            this.LanguageView.SetupScreen(languages, languageNames);
        }

        protected override void OnScreenSpawned(BaseScreenData p_data)
        {
            base.OnScreenSpawned(p_data);

            this.LanguageView.OnLanguageButtonClicked.AddListener(this.HandleLanguageClicked);
            // Syncs the highlight with the profile each time the screen appears, in case the
            // language changed while it was hidden.
            this.UpdateSelectedLanguage();
        }

        protected override void OnScreenDespawned()
        {
            base.OnScreenDespawned();

            this.LanguageView.OnLanguageButtonClicked.RemoveListener(this.HandleLanguageClicked);
        }

        private void UpdateSelectedLanguage()
        {
            Debug.Log(ProfileFacade.GetSelectedLanguage());
            this.LanguageView.SelectLanguage(ProfileFacade.GetSelectedLanguage());
        }

        private void HandleLanguageClicked(string p_languageKey)
        {
            ProfileFacade.SetSelectedLanguage(p_languageKey);
            // Highlights the value read back from the profile rather than p_languageKey, so the
            // view shows what was actually stored.
            this.UpdateSelectedLanguage();
        }
    }
}

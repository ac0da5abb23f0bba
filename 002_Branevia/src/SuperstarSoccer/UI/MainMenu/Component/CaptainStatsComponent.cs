/*
 * Shows a captain's name, portrait and XP progress, built on the shared XP stat base by supplying
 * a captain-specific level lookup, profile XP read and level-up signal. Callers use the static
 * Show, Hide and SetCaptain, which forward to the one instance registered in Awake. Initialize
 * stores the captain that the later profile read and level-up dispatch both depend on.
 */
using System;
using Branevia.SuperstarSoccer.Actor;
using Branevia.SuperstarSoccer.Balance.Character;
using Branevia.SuperstarSoccer.Match;
using Branevia.SuperstarSoccer.Profile;
using Branevia.SuperstarSoccer.Profile.Model;
using Branevia.SuperstarSoccer.Signals;
using static Branevia.SuperstarSoccer.Signals.Profile;
using Branevia.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace Branevia.SuperstarSoccer.UI.MainMenu.Component
{
    public class CaptainStatsComponent : BaseXPStatComponent
    {
        [Header("Captain Data")]
        public Text CaptainNameLabel;
        public Transform CaptainPortraitsRoot;
        public RawImage CaptainPortraitUnique;
        /// <summary>
        /// Set by Initialize and read by GetProfileStatValue and DispatchLevelUpSignal; until
        /// Initialize runs it holds the enum's default value.
        /// </summary>
        private CharacterModel _captain;

        [Header("Captain Test Data")]
        public bool FillNow = false;
        public CharacterModel CaptainToFill = CharacterModel.UncleGrandpa;

        /// <summary>
        /// Last instance to run Awake; every static method acts on it and throws if no Awake has
        /// run yet.
        /// </summary>
        private static CaptainStatsComponent _instance;

        protected override void Awake()
        {
            base.Awake();
            _instance = this;
        }

        public static void Show(bool pHold = false)
        {
            _instance.StartShow(pHold);
        }

        public static void Hide()
        {
            _instance.StartHide();
        }

        /// <summary>
        /// Uses the captain level table, also returning the XP inside the current level and that
        /// level's maximum through the out parameters.
        /// </summary>
        protected override int GetLevelForXP(int p_xp, out int p_currentLevelXP, out int p_currentLevelMaxXP)
        {
            return ProgressionData.Instance.GetCaptainLevelForXP(p_xp, out p_currentLevelXP, out p_currentLevelMaxXP);
        }

        public static void SetCaptain(CharacterModel pCaptain)
        {
            _instance.Initialize(pCaptain);
        }

        public void Initialize(CharacterModel pCaptain)
        {
            _captain = pCaptain;
            // Both the tracked and the shown value start at the stored total, so no figure from
            // the previous captain carries over.
            _currentXP = _currentValue = ProfileFacade.GetCaptainXP(pCaptain);
            CaptainNameLabel.text = LocalizationFacade.GetCharacterName(pCaptain);

            if (CaptainPortraitUnique != null)
            {
                CharacterActor character;
                // A captain equal to the left side's captain takes the left team's actor portrait;
                // any other captain takes the right team's.
                if (MatchController.LeftSideCaptain == pCaptain)
                {
                    character = MatchController.GetTeamCharacters(FieldSide.Left).Captain;
                }
                else
                {
                    character = MatchController.GetTeamCharacters(FieldSide.Right).Captain;
                }
                CaptainPortraitUnique.texture = character.ModelInfo.CharacterPortraitTexture;
            }
            else
            {
                // Without a unique portrait, every child of CaptainPortraitsRoot is toggled: only
                // children named like the enum value, in any letter case, stay active, so with no
                // match no portrait shows.
                string characterNameInLowerCase = pCaptain.ToString().ToLowerInvariant();
                for (int i = 0; i < CaptainPortraitsRoot.childCount; i++)
                {
                    Transform child = CaptainPortraitsRoot.GetChild(i);


                    if (child.name.ToLowerInvariant() == characterNameInLowerCase)
                    {
                        child.gameObject.SetActive(true);
                    }
                    else
                    {
                        child.gameObject.SetActive(false);
                    }
                }
            }
            UpdateXPValues();
        }

        protected override void Update()
        {
            base.Update();

            if (FillNow)
            {
                // Cleared before the call so the preview fires once per tick; SetCaptain goes
                // through the static instance, which need not be this one.
                FillNow = false;
                SetCaptain(CaptainToFill);
            }
        }

        protected override int GetProfileStatValue()
        {
            return ProfileFacade.GetCaptainXP(_captain);
        }

        protected override void DispatchLevelUpSignal(int pXp)
        {
            OnCaptainLevelUp.Dispatch(_captain, pXp);
        }
    }
}

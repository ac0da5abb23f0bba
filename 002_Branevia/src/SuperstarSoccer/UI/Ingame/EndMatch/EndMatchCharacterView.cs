/*
 * Shows the winning captain with a matching flag at the end of a match. The team-based Show works
 * out from both teams' control and captains whether the winner wears the secondary uniform. It
 * then hands off to the uniform-based Show, which spawns the character, starts its win animation,
 * colours the flag from the per-captain table and reveals the view through the animator.
 */
using System.Collections.Generic;
using System.Linq;
using Branevia.SuperstarSoccer.Balance.Character;
using Branevia.SuperstarSoccer.GameFlow.Facade;
using Branevia.SuperstarSoccer.Match;
using Branevia.SuperstarSoccer.UI.MainMenu.Component;
using Branevia.SuperstarSoccer.Utilities;
using UnityEngine;

namespace Branevia.SuperstarSoccer.UI.Ingame.EndMatch
{
    public class EndMatchCharacterView : MonoBehaviourWithAnimator
    {
        /// <summary>
        /// One row of the per-captain flag table: the primary pair of colours goes with the main
        /// uniform and the secondary pair with the secondary uniform.
        /// </summary>
        [System.Serializable]
        public class FlagColorEntry
        {
            public CharacterModel Captain;
            public Color PrimaryColor01;
            public Color PrimaryColor02;
            public Color SecondaryColor01;
            public Color SecondaryColor02;
        }

        public MeshRenderer FlagRenderer;
        public CharacterContainerComponent CharacterContainer;

        [Header("Testing")]
        public bool TestNow;
        public bool TestSecondaryUniform;
        public CharacterModel TestCharacter = CharacterModel.Rigby;

        public List<FlagColorEntry> CaptainFlagColors = new List<FlagColorEntry>();

        public void Show(CharacterModel p_winnerCaptain, FieldSide p_winnerTeam)
        {
            var matchInfo = GameFlowFacade.GetMatchInfo();
            var leftFormation = matchInfo.LeftTeam.Formation;
            var rightFormation = matchInfo.RightTeam.Formation;
            bool useSecondaryForLeft, useSecondaryForRight;
            SecondaryUniformData.ShouldUseSecondaryUniform(matchInfo.LeftTeam.Control, leftFormation.Captain, matchInfo.RightTeam.Control, rightFormation.Captain, out useSecondaryForLeft, out useSecondaryForRight);

            // Of the uniform choice computed for both teams, only the winning side's is kept.
            bool secondaryUniform = p_winnerTeam == FieldSide.Left ? useSecondaryForLeft : useSecondaryForRight;

            this.Show(p_winnerCaptain, secondaryUniform);
        }

        public void Show(CharacterModel p_winnerCaptain, bool p_secondaryUniform)
        {
            this.CharacterContainer.InstantiateCharacter(p_winnerCaptain, p_winnerCaptain, p_secondaryUniform);
            this.CharacterContainer.SetAnimatorTrigger("EndMatchWin");
            // Points the head look-at at (0, 0, -9999), far along the negative Z axis.
            this.CharacterContainer.SetGumballHeadLookAtOverride(9999 * Vector3.back);

            // The first entry for this captain is used; with no entry, the flag keeps its current
            // colours. Renderer.material gives this renderer its own material instance, so the
            // shared material asset is not modified.
            var flagColors = CaptainFlagColors.Where(x => x.Captain == p_winnerCaptain).FirstOrDefault();
            if (flagColors != null)
            {
                var mat = this.FlagRenderer.material;
                if (!p_secondaryUniform)
                {
                    mat.SetColor("_Color01", flagColors.PrimaryColor01);
                    mat.SetColor("_Color02", flagColors.PrimaryColor02);
                }
                else
                {
                    mat.SetColor("_Color01", flagColors.SecondaryColor01);
                    mat.SetColor("_Color02", flagColors.SecondaryColor02);
                }
            }

            this.gameObject.SetActive(true);
            this._animator.SetBool("ShowCharacter", true);
        }

        public void Hide()
        {
            this._animator.SetBool("ShowCharacter", false);
        }

        /// <summary>
        /// Test hook: ticking TestNow runs Show once with the test settings and then clears itself,
        /// so it does not repeat every frame.
        /// </summary>
        private void Update()
        {
            if (TestNow)
            {
                TestNow = false;

                Show(TestCharacter,TestSecondaryUniform);
            }
        }
    }
}

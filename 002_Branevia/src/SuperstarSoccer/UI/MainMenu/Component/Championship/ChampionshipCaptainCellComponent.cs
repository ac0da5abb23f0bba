using Branevia.SuperstarSoccer.Balance.Character;
using Branevia.SuperstarSoccer.UI.CharacterVariation;
using Branevia.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace Branevia.SuperstarSoccer.UI.MainMenu.Component.Championship
{
    /// <summary>
    /// One captain slot in the bracket or standings, driven by animator triggers.
    /// </summary>
    public class ChampionshipCaptainCellComponent : MonoBehaviour 
    {
        public AnimatorOverrideController AnimatorOverride;
        public Transform PortraitTransform;
        public Image BackgroundImage;
        public GameObject ScoreContainer;
        public Text ScoreLabel;

        private Animator m_animatorCache;
        private Animator m_animator
        {
            get {return m_animatorCache ?? ( m_animatorCache = GetComponent<Animator> () );}
        }

        /// <summary>
        /// Holds a SetupCell call made while the cell was inactive, so it can be replayed on the
        /// next enable.
        /// </summary>
        private SetupCellParameters CellParameters = new SetupCellParameters { RequiresInitialization = false };

        private struct SetupCellParameters
        {
            public ECaptainCellState CellState {get; set;}
            public int PlayerID {get;set;}
            public bool Instant {get;set;}
            public bool RequiresInitialization {get; set;}
        }

        private void OnEnable() 
        {
            // The flag is cleared after the replay; SetupCell sees the cell active here, so it
            // does not store the call again.
            if (CellParameters.RequiresInitialization)
            {
                SetupCell(CellParameters.CellState, CellParameters.PlayerID, CellParameters.Instant);
                CellParameters.RequiresInitialization = false;
            }
        }

        public void Initialize()
        {
            //We can assign animator overrides in the editor, but when this component is spawned, a new animator is created.
            //We need to spawn a local one and then try to get it.
            if (AnimatorOverride != null)
            {
                // The override must be assigned at runtime because a spawned cell gets a fresh
                // animator that doesn't keep the editor assignment.
                m_animator.runtimeAnimatorController = AnimatorOverride;
            }
        }

        public void ShowCaptain(CharacterModel p_captain)
        {
            //Won't show None
            if (p_captain == CharacterModel.None)
            {
                return;
            }

            for (int i = 0; i < PortraitTransform.childCount; i++)
            {
                // Portrait children are matched by name to the enum value, ignoring case; every
                // non-matching child is hidden.
                bool activePortrait = PortraitTransform.GetChild(i).name.Equals(p_captain.ToString(), System.StringComparison.InvariantCultureIgnoreCase);
                PortraitTransform.GetChild(i).gameObject.SetActive(activePortrait);
            }

            BackgroundImage.color = MenuTeamPalettes.GetColor(MenuTeamPalettes.PaletteLocation.CaptainSelectCaptainName, p_captain, false);
        }

        public void ShowScore(int p_score)
        {
            if (ScoreContainer == null)
            {
                return;
            }

            //Note: Negative scores mean it shouldn't be shown right now (i.e empty cells)
            ScoreContainer.SetActive(p_score >= 0);
            // The label is still written for negative scores, but the container stays hidden.
            ScoreLabel.text = p_score.ToString();
        }

        public void SetupCell(ECaptainCellState p_cellState, int p_playerID, bool p_instant)
        {
            //In some cases, we call this function from OnEnable(), to play animations from a delegate
            //Some cell aren't enabled, so this won't work. We need to defer it to the next time they're enabled
            if (!m_animator.gameObject.activeInHierarchy)
            {
                // Only the latest call is kept; an earlier deferred setup is overwritten.
                CellParameters.CellState = p_cellState;
                CellParameters.PlayerID = p_playerID;
                CellParameters.Instant = p_instant;
                CellParameters.RequiresInitialization = true;

                return;
            }

            if (p_instant)
            {
                // "Instant" is set before the state trigger so the animator can skip the
                // transition into that state.
                m_animator.SetTrigger("Instant");
            }

            switch (p_cellState)
            {
                case ECaptainCellState.Empty:
                    m_animator.SetTrigger("Empty");
                    break;
                case ECaptainCellState.Victory:
                    m_animator.SetTrigger("Match Won");
                    break;
                case ECaptainCellState.Defeat:
                    m_animator.SetTrigger("Match Lost");
                    break;
                case ECaptainCellState.Highlighted:
                    // Player# follows the match component's convention: 1 for the player's cell, 2
                    // for the opponent, 3 for a match without the player.
                    m_animator.SetInteger("Player#", p_playerID);
                    m_animator.SetTrigger("Highlighted");
                    break;
                default:
                    break;
            }
        }
    }
}

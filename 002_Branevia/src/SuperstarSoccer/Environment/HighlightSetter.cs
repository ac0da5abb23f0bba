/*
 * Swaps a highlight texture on a character's materials through one shader property.
 * ApplyBaseHighlight picks a base texture from the Highlights list by menu scene or selected
 * stadium. UpdateState, called per material, switches to the powerup, special-move or star-ball
 * texture while that actor state is active, then puts back the texture the material had before.
 * Start must run first, since it caches the situational entries UpdateState relies on.
 */
using System.Collections.Generic;
using Branevia.SuperstarSoccer.Match;
using UnityEngine;
using Branevia.SuperstarSoccer.Actor;
using Branevia.SuperstarSoccer.GameFlow.Facade;
using UnityEngine.SceneManagement;

namespace Branevia.SuperstarSoccer.Environment
{
    public class HighlightSetter : ActorComponent<CharacterActor>
    {
        #region Count Highlight Entry
        [System.Serializable]
        public class HighlightEntry
        {
            public StadiumModel Stadium;
            public bool OrIsThisOneForTheMenu;
            public bool OrIsThisOneForSpecialMove;
            public bool OrIsThisOneForPowerup;
            public bool OrIsThisOneForStarBall;
            public Texture2D Highlight;

            /// <summary>
            /// True for entries tied to the menu or to an actor state; these never match by stadium
            /// in ApplyBaseHighlight.
            /// </summary>
            public bool IsSituational
            {
                get { return OrIsThisOneForTheMenu || OrIsThisOneForSpecialMove || OrIsThisOneForPowerup || OrIsThisOneForStarBall; } 
            }
        }
        #endregion

        private enum HighlightStates
        {
            None,
            StarBall,
            SpecialMove,
            Powerup
        }

        public bool AutoApplyOnStart = false;
        public string ParameterName = "_Highlight";
        public List<HighlightEntry> Highlights = new List<HighlightEntry>();

        /// <summary>
        /// For each material, the texture it had when it last left the None state, restored when it
        /// returns to None.
        /// </summary>
        private Dictionary<Material, Texture2D> m_oldHighlights = new Dictionary<Material, Texture2D>();
        private Dictionary<Material, HighlightStates> m_currentState = new Dictionary<Material, HighlightStates>();

        private HighlightEntry m_specialMoveEntry;
        private HighlightEntry m_powerupEntry;
        private HighlightEntry m_starBallEntry;

        void Start()
        {
            // Cache these
            for(int i=0;i<Highlights.Count;i++)
            {
                // Because of the else-if chain, an entry flagged for several states is cached only
                // for the first of special move, star ball and powerup; a later entry with the
                // same flag replaces an earlier one.
                if (Highlights[i].OrIsThisOneForSpecialMove)
                    m_specialMoveEntry = Highlights[i];
                else if (Highlights[i].OrIsThisOneForStarBall)
                    m_starBallEntry = Highlights[i];
                else if (Highlights[i].OrIsThisOneForPowerup)
                    m_powerupEntry = Highlights[i];
            }

            if (AutoApplyOnStart)
                ApplyBaseHighlight(this.GetComponent<Renderer>().material);
        }

        void SetHighlight(Material p_material, Texture2D p_highlight)
        {
            p_material.SetTexture(this.ParameterName, p_highlight);
        }

        public void UpdateState(Material p_material)
        {
            if (p_material.HasProperty(this.ParameterName ))
            {
                HighlightStates wishedState = HighlightStates.None;

                // Priority is powerup, then special move, then star ball; a state with no cached
                // entry is ignored, so an active powerup without a powerup entry falls through to
                // the next active state.
                if (this.Actor.IsPowerupActive && m_powerupEntry != null)
                {
                    wishedState = HighlightStates.Powerup;
                }
                else if (this.Actor.IsSpecialMoveActive && m_specialMoveEntry != null)
                {
                    wishedState = HighlightStates.SpecialMove;
                }
                else if (this.Actor.IsStarBallActive && m_starBallEntry != null)
                {
                    wishedState = HighlightStates.StarBall;
                }

                HighlightStates currentState = HighlightStates.None;
                // A material seen for the first time counts as None.
                this.m_currentState.TryGetValue(p_material, out currentState);

                if( wishedState != currentState )
                {
                    // Save what was there in the material before 
                    if(currentState == HighlightStates.None)
                    {
                        // Captured only when leaving None, so moving between two situational
                        // states keeps the original texture; a base highlight applied before that
                        // first change is what gets restored.
                        m_oldHighlights[p_material] = p_material.GetTexture(this.ParameterName) as Texture2D;
                    }

                    Texture2D targetHighlight = null;

                    switch (wishedState)
                    {
                        case HighlightStates.None:
                            // Present here because reaching None from another state means the
                            // material left None earlier, and its texture was saved at that point.
                            targetHighlight = m_oldHighlights[p_material];
                            break;
                        case HighlightStates.Powerup:
                            targetHighlight = m_powerupEntry.Highlight;
                            break;
                        case HighlightStates.SpecialMove:
                            targetHighlight = m_specialMoveEntry.Highlight;
                            break;
                        case HighlightStates.StarBall:
                            targetHighlight = m_starBallEntry.Highlight;
                            break;                    
                    }

                    this.SetHighlight(p_material, targetHighlight); // They were cached
                    m_currentState[p_material] = wishedState;
                }
            }
        }

        public void ApplyBaseHighlight( Material p_material )
        {
            if (!p_material.HasProperty(this.ParameterName))
                return;

            StadiumModel currentStadium = GameFlowFacade.SelectedStadium;
            // Lower-casing makes the test case-insensitive: any active scene whose name contains
            // "menu" selects the menu entry.
            bool menuSelected = SceneManager.GetActiveScene().name.ToLower().Contains("menu");

            // The first matching entry wins; if none matches, the material keeps its current
            // texture.
            for (int i = 0; i < Highlights.Count; i++)
            {
                bool match = false;

                if (Highlights[i].OrIsThisOneForTheMenu)
                {
                    match = menuSelected;
                }
                else if(!Highlights[i].IsSituational)
                {
                    match = Highlights[i].Stadium == currentStadium;
                }

                if (match)
                {
                    this.SetHighlight(p_material, Highlights[i].Highlight);
                    break;
                }
            }
        }
    }
}

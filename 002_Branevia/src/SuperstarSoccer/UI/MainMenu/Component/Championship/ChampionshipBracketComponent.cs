/*
 * Fills one bracket stage's match widgets from the championship controller. The widget at list
 * index i gets the championship's match i for this Stage, plus the player team's captain so its
 * cells can mark the player's side.
 */
using System.Collections.Generic;
using Branevia.SuperstarSoccer.Gameplay.Championship;
using Branevia.SuperstarSoccer.Gameplay.Championship.Model;
using Branevia.SuperstarSoccer.UI.MainMenu.Component;
using UnityEngine;

namespace Branevia.SuperstarSoccer.UI.MainMenu.Component.Championship
{
    public class ChampionshipBracketComponent : MonoBehaviour 
    {
        public ChampionshipStage Stage = ChampionshipStage.RoundOf16;
        /// <summary>
        /// List order must follow the match indices of Stage, since the index is passed straight to
        /// FindMatch.
        /// </summary>
        public List<ChampionshipMatchComponent> BracketMatches = new List<ChampionshipMatchComponent>();

        public void SetupChampionship(SinglePlayerChampionshipController p_championship, bool p_instantTransition)
        {
            for (int i = 0; i < BracketMatches.Count; i++)
            {
                BracketMatches[i].SetupMatch(
                    p_championship.FindMatch(Stage, i),
                    p_championship.PlayerTeam.Captain,
                    p_instantTransition);
            }
        }
    }
}

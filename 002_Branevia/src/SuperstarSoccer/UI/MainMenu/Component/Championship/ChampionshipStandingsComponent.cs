/*
 * Fills one standings row: the captain cell is set instantly to Highlighted with player number 1
 * for the player's captain and 3 otherwise, its score badge is hidden by passing -1, and the name
 * and goal-count labels come from localization. Initialize must run first so the cell's animator
 * override is applied.
 */
using Branevia.SuperstarSoccer.Balance.Character;
using Branevia.SuperstarSoccer.UI.CharacterVariation;
using UnityEngine;
using UnityEngine.UI;

namespace Branevia.SuperstarSoccer.UI.MainMenu.Component.Championship
{
    public class ChampionshipStandingsComponent : MonoBehaviour 
    {
        public ChampionshipCaptainCellComponent CaptainPortrait;
        public Text CaptainNameLabel;
        public Text NumberOfGoalsLabel;

        public void Initialize()
        {
            CaptainPortrait.Initialize();
        }

        public void ShowCaptainStandings(CharacterModel p_captain, int p_numberOfGoals, bool p_isPlayerCaptain)
        {
            CaptainPortrait.SetupCell(ECaptainCellState.Highlighted, p_isPlayerCaptain ? 1 : 3, true);
            CaptainPortrait.ShowCaptain(p_captain);
            CaptainPortrait.ShowScore(-1);

            CaptainNameLabel.text = LocalizationFacade.GetCharacterName(p_captain);
            NumberOfGoalsLabel.text = LocalizationFacade.GetChampionshipNumberOfGoalsText(p_numberOfGoals);
        }
    }
}

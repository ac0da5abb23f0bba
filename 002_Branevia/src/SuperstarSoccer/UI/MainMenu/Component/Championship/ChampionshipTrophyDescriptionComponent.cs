/*
 * Sets the localized trophy text for a captain and trophy level, and assigns that captain to the
 * ColorFromMenuPalette component on the label.
 */
using Branevia.SuperstarSoccer.Balance.Character;
using Branevia.SuperstarSoccer.UI.CharacterVariation;
using UnityEngine;
using UnityEngine.UI;

namespace Branevia.SuperstarSoccer.UI.MainMenu.Component.Championship
{
    public class ChampionshipTrophyDescriptionComponent : MonoBehaviour 
    {
        public Text TrophyDescriptionLabel;
        public ColorFromMenuPalette Colorer;

        public void ShowTrophyDescription(CharacterModel p_captain, int p_trophyLevel)
        {
            TrophyDescriptionLabel.text = LocalizationFacade.GetChampionshipTrophyText(p_captain, p_trophyLevel);
            Colorer.Captain = p_captain;
        }
    }
}

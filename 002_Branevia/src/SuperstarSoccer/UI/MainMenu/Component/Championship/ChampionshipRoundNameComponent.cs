/*
 * Shows the localized name of a championship stage in one text label, replacing its text on each
 * SetRoundName call.
 */
using Branevia.SuperstarSoccer.Gameplay.Championship.Model;
using UnityEngine;
using UnityEngine.UI;

namespace Branevia.SuperstarSoccer.UI.MainMenu.Component.Championship
{
    public class ChampionshipRoundNameComponent : MonoBehaviour 
    {
        public Text RoundName;

        public void SetRoundName(ChampionshipStage p_currentStage)
        {
            RoundName.text = LocalizationFacade.GetChampionshipRoundName(p_currentStage);
        }
    }
}

/*
 * Writes the integer coin count into CoinsLabel using its default string form.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Branevia.SuperstarSoccer.UI.MainMenu.Component
{
    public class GameCoinsComponent : MonoBehaviour
    {
        public Text CoinsLabel;

        public void SetCoinValue(int p_numberOfCoins)
        {
            CoinsLabel.text = p_numberOfCoins.ToString();
        }
    }
}

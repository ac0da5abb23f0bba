/*
 * Fires the trigger's actions each time the assigned UI button is clicked, through a listener that
 * Start adds.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Branevia.TeenTitansGo.Level.View.Trigger
{
    public class ButtonClickedTrigger : Trigger
    {
        [SerializeField]
        private Button TargetButton;

        private void Start()
        {
            TargetButton.onClick.AddListener(Activate);
        }
    }
}

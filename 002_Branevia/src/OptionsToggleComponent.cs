/*
 * Relays presses from a SignalButtonComponent as this component's own OnToggleClicked signal, and
 * shows the toggle state through the Animator's Enabled and Instant booleans. The press listener
 * is added in OnEnable and removed in OnDisable, so presses are forwarded only while the object is
 * active.
 */
using Branevia.SuperstarSoccer.UI.MainMenu.Component;
using UnityEngine;

namespace Branevia
{
    public class OptionsToggleComponent : MonoBehaviour
    {
        public Animator ToggleAnimator;
        public SignalButtonComponent ButtonComponent;

        public strange.extensions.signal.impl.Signal OnToggleClicked = new strange.extensions.signal.impl.Signal();

        public void UpdateToggle(bool p_isEnabled, bool p_useInstantTransition)
        {
            // Instant is set in the same call as Enabled, so the Animator gets both the new state
            // and whether to skip the transition.
            this.ToggleAnimator.SetBool("Enabled", p_isEnabled);
            this.ToggleAnimator.SetBool("Instant", p_useInstantTransition);
        }

        void OnEnable()
        {
            this.ButtonComponent.OnButtonPress.AddListener(OnButtonPress);
        }

        void OnDisable()
        {
            this.ButtonComponent.OnButtonPress.RemoveListener(OnButtonPress);
        }

        void OnButtonPress()
        {
            this.OnToggleClicked.Dispatch();
        }
    }
}

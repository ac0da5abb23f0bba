/*
 * Mirrors a Toggle's on state into the Animator bool "isOn" on the same object. It listens to
 * onValueChanged and also polls in Update.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Branevia.UI.Extension
{
    /// <summary>
    /// Turns a animator boolean parameter based on the state of an attached toggle.
    /// </summary>
    internal class ToggleTrigger : MonoBehaviour
    {
        private Toggle _toggle;
        private Animator _animator;

        private bool _isOn;

        private void Awake()
        {
            _toggle = GetComponent<Toggle>();
            if (_toggle == null)
            {
                Debug.LogError("Unable to find a Toggle");
                return;
            }

            _animator = GetComponent<Animator>();
            if (_animator == null)
            {
                Debug.LogError("Unable to find a Animator");
                return;
            }

            // A missing parameter is only logged. Setup continues and the listener is still added.
            var foundParam = false;
            for (var i = 0; i < _animator.parameterCount; i++)
            {
                if (_animator.GetParameter(i).name.Equals("isOn"))
                {
                    foundParam = true;
                    break;
                }
            }

            if (!foundParam)
            {
                Debug.LogError("Could not find IsOn parameter on animator");
            }

            // Ensures the event exists before the listener is added.
            _toggle.onValueChanged = _toggle.onValueChanged ?? new Toggle.ToggleEvent();
            _toggle.onValueChanged.AddListener(OnValueChanged);
            _isOn = _toggle.isOn;
        }

        private void Update()
        {
            // Polling catches isOn changes that did not raise onValueChanged.
            if (_toggle.isOn != _isOn)
            {
                OnValueChanged(_toggle.isOn);
            }
        }

        private void OnDisable()
        {
            // Marking the state off here makes Update see a mismatch after re-enabling. The
            // animator is then sent true again.
            if (_toggle.isOn)
            {
                _isOn = false;
            }
        }

        private void OnValueChanged(bool isOn)
        {
            if (_isOn != isOn)
            {
                _isOn = isOn;
                // While the object is inactive, the state is recorded but the animator is not
                // updated.
                if (gameObject.activeInHierarchy)
                {
                    DispatchEvent();
                }
            }
        }

        private void DispatchEvent()
        {
            // The parameter name must match the one checked in Awake.
            _animator.SetBool("isOn", _isOn);
        }
    }
}

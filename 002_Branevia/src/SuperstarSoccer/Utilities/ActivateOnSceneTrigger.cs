/*
 * Activates TargetObject when a scene-trigger signal matching Trigger arrives while this component
 * is enabled and the object is inactive; it never deactivates the object.
 */
using Branevia.SuperstarSoccer.Environment;

using UnityEngine;

namespace Branevia.SuperstarSoccer.Utilities
{
    public class ActivateOnSceneTrigger : MonoBehaviour
    {
        public SceneTrigger Trigger;
        public GameObject TargetObject;

        private void OnEnable()
        {
            // Listens only while enabled, and OnDisable removes the same handler.
            Signals.Environment.OnSceneTrigger.AddListener(OnSceneTrigger);
        }
        private void OnDisable()
        {
            Signals.Environment.OnSceneTrigger.RemoveListener(OnSceneTrigger);
        }
        private void OnSceneTrigger(SceneTrigger p_trigger, SceneTriggerData p_data)
        {
            if (p_trigger == Trigger && !TargetObject.activeSelf)
                TargetObject.SetActive(true);
        }
    }
}

/*
 * Shows a localized banner whenever a power-up spawns. The label is filled from the spawned type,
 * the animator's "Shown" bool is set to true, and a coroutine clears it after Duration seconds.
 * Subscribing in Start and unsubscribing in OnDestroy keeps the listener for the object's whole
 * life, including while it is disabled.
 */
using System.Collections;
using Branevia.SuperstarSoccer.Gameplay.PowerUps;
using Branevia.SuperstarSoccer.Signals;
using Branevia.SuperstarSoccer.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace Branevia.SuperstarSoccer.UI.Ingame
{
    public class PowerUpEventView : MonoBehaviourWithAnimator 
    {
        public Text Label;
        public float Duration = 2f;

        private void Start()
        {
            Signals.Gameplay.OnPowerUpSpawn.AddListener(HandlePowerUpSpawn);
        }

        private void OnDestroy()
        {
            Signals.Gameplay.OnPowerUpSpawn.RemoveListener(HandlePowerUpSpawn);
        }

        private void HandlePowerUpSpawn(PowerUpTrigger pSpawned)
        {
            Label.text = LocalizationFacade.GetPowerUpEventText(pSpawned.PowerUpType);
            _animator.SetBool("Shown", true);
            StartCoroutine(HideCR());
        }

        private IEnumerator HideCR()
        {
            yield return new WaitForSeconds(Duration);
            _animator.SetBool("Shown", false);
        }
    }
}

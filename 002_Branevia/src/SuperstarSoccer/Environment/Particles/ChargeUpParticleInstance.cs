/*
 * A particle instance whose Animator plays a charge-up. SetupChargeUp sets the animation speed
 * from the charge duration and marks the instance as looping, and Fire triggers the release.
 */
using UnityEngine;

namespace Branevia.SuperstarSoccer.Environment.Particles
{
    [RequireComponent(typeof(Animator))]
    public class ChargeUpParticleInstance : ParticleInstance 
    {
        private static int m_chargeMultiplierFloatHash = Animator.StringToHash("ChargeMultiplier");
        private static int m_startsChargedBoolHash = Animator.StringToHash("StartsCharged");
        private static int m_fireTriggerHash = Animator.StringToHash("Fire");

        public void SetupChargeUp(float p_chargeDuration, bool p_startsCharged)
        {
            // A 2 second charge gives a multiplier of 0.5; a duration of 0 yields float infinity.
            float chargeMultiplier = 1f / p_chargeDuration;

            _animator.SetFloat(m_chargeMultiplierFloatHash, chargeMultiplier);
            _animator.SetBool(m_startsChargedBoolHash, p_startsCharged);
            HasLoop = true;
        }

        public void Fire()
        {
            _animator.SetTrigger(m_fireTriggerHash);
        }
    }
}

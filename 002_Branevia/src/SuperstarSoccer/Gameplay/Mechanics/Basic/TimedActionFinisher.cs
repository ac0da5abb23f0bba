using Branevia.SuperstarSoccer.Actor;
using Branevia.SuperstarSoccer.Input;
using Branevia.SuperstarSoccer.Match;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Gameplay.Mechanics.Basic
{
    /// <summary>
    /// Hard-interrupts all of the actor's mechanics if an action lasts 3 seconds of running match
    /// time.
    /// </summary>
    public class TimedActionFinisher : ActorComponent<CharacterActor>
    {
        /// <summary>
        /// Stores a timer that is set when the player action requires a mechanic finish.
        /// </summary>
        private float m_timer;
        
        /// <summary>
        /// This method sets the current action for the timer interaction.
        /// </summary>
        /// <param name="p_action">The action the player is currently doing.</param>
        public void SetCurrentAction(CharacterAction p_action)
        {
            // No action and the charging actions are never timed out, so charging can be held
            // indefinitely.
            if (p_action == CharacterAction.None ||
                p_action == CharacterAction.PassCharging ||
                p_action == CharacterAction.ShootCharging)
            {
                Disable();
            }
            else
            {
                SetDuration(3);
            }
        }

        private void SetDuration(float p_duration)
        {
            m_timer = p_duration;
            enabled = true;
        }

        private void Disable()
        {
            // A negative timer together with disabling keeps Update from ever firing the
            // interrupt.
            m_timer = -1;
            enabled = false;
        }
        
        // Update is called once per frame
        private void Update()
        {
            // The countdown pauses while the match timer is stopped.
            if (MatchController.MatchTimerRunning && m_timer > 0)
            {
                m_timer -= Time.deltaTime;
                if (m_timer <= 0)
                {
                    Actor.Mechanics.InterruptAllMechanics(CharacterMechanics.MechanicInterruptMode.Hard);
                    enabled = false;
                }
            }
        }
    }
}

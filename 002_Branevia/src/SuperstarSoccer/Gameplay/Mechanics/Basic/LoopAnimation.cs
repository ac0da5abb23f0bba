/*
 * Mechanic that keeps running for Duration seconds of match time, then finishes and tells the
 * actor's animation that the loop ended.
 */
using Branevia.SuperstarSoccer.Utilities;
using System.Collections;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Gameplay.Mechanics.Basic
{
    public class LoopAnimation : BaseMechanic
    {
        public float Duration;

        private float m_remainingDuration;

        protected override void CustomExecute()
        {
            // Only logged; a zero duration still runs and finishes on the coroutine's first step.
            if (this.Duration < 0.000001f)
                DebugMessenger.Log<LoopAnimation>("duration = 0 for " + this.name, this);

            this.m_remainingDuration = this.Duration;

            this.m_executeRoutine = StartCoroutine(this.ExecuteRoutine());
        }

        private IEnumerator ExecuteRoutine()
        {
            while (this.m_remainingDuration > 0f)
            {
                // The countdown pauses while the match timer is stopped.
                if (Match.MatchController.MatchTimerRunning)
                {
                    this.m_remainingDuration -= Time.deltaTime;
                }
                yield return null;
            }

            this.Finish();
            yield break;
        }

        protected override void CustomFinish()
        {
            this.Actor.PlayerAnimation.HandleLoopFinished();
        }
    }
}

/*
 * Broadcasts animation signals through OnAnimationSignal with the base layer's current state info,
 * passing MatchStart only once per component, and forwards scene triggers with an undefined field
 * side.
 */
using Branevia.SuperstarSoccer.Environment;
using Branevia.SuperstarSoccer.Gameplay;
using Branevia.SuperstarSoccer.Match;
using static Branevia.SuperstarSoccer.Signals.Environment;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Animation
{
    public class AnimationSignalDispatcher : MonoBehaviour
    {
        bool m_hasSentMatchStart;

        #region PUBLIC

        public void DispatchSignal(AnimationSignal p_signal)
        {
            if (p_signal == AnimationSignal.MatchStart)
            {
                // The flag is set on the first MatchStart and never cleared, so later MatchStart
                // calls return early.
                if (m_hasSentMatchStart)
                {
                    return;
                }
                else
                {
                    m_hasSentMatchStart = true;
                }
            }

            // Layer 0 is the Animator's base layer; this needs an Animator on the same GameObject.
            OnAnimationSignal.Dispatch(p_signal, this.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0));
        }

        public void DispatchSceneTrigger(SceneTrigger p_trigger)
        {
            SceneTriggerDispatcher.Dispatch(p_trigger, FieldSide.Undefined, null, null);
        }

        #endregion
    }
}

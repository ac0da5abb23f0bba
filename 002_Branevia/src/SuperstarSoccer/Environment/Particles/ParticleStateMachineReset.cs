/*
 * Despawns the owning ParticleInstance each time the animator state this behaviour sits on exits,
 * and caches the component found on the animator's object the first time.
 */
using UnityEngine;

namespace Branevia.SuperstarSoccer.Environment.Particles
{
    public class ParticleStateMachineReset : StateMachineBehaviour
    {
        private ParticleInstance m_particleInstance;

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateExit(animator, stateInfo, layerIndex);

            if (m_particleInstance == null)
            {
                m_particleInstance = animator.GetComponent<ParticleInstance>();
            }
            m_particleInstance.Despawn();
        }

        private void OnDestroy()
        {
            m_particleInstance = null;
        }
    }
}

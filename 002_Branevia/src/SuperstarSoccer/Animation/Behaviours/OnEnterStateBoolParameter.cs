/*
 * Animator state behaviour that holds a named bool true while its state is active, setting it on
 * entry and clearing it on exit.
 */
using UnityEngine;

namespace Branevia.SuperstarSoccer.Animation.Behaviours
{
	public class OnEnterStateBoolParameter : StateMachineBehaviour
	{
		public string StateMachineBoolParameterName;
		private int m_parameterHash;
		private void OnEnable()
		{
			// The name is hashed when the behaviour is enabled, so it should be set in the asset
			// rather than changed at runtime.
			m_parameterHash = Animator.StringToHash(StateMachineBoolParameterName);
		}
		override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			animator.SetBool(m_parameterHash, true);
		}
		override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			animator.SetBool(m_parameterHash, false);
		}
	}
}

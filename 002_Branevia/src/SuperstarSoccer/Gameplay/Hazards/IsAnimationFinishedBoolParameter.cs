/*
 * Animator state behaviour that sets a named bool true while its state's normalized time is below
 * 1 and false once the state reaches its end. It writes the parameter only when that status
 * changes.
 */
using UnityEngine;

namespace Branevia.SuperstarSoccer.Gameplay.Hazards
{
	public class IsAnimationFinishedBoolParameter : StateMachineBehaviour
	{
		public string StateMachineBoolParameterName;
		private int m_parameterHash;
		private bool m_isPlaying;

		private void OnEnable()
		{
			m_parameterHash = Animator.StringToHash(StateMachineBoolParameterName);
		}

		override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			// normalizedTime keeps counting across loops, so a looping state passes 1 after its
			// first cycle and is then reported as finished.
			bool isPlaying = (stateInfo.normalizedTime < 1.0f);

			// m_isPlaying starts false, so the first update with time below 1 sets the parameter
			// true.
			if (!m_isPlaying)
			{
				if (isPlaying == true)
				{
					animator.SetBool(m_parameterHash, true);
				}
			}
			else
			{
				if (isPlaying == false)
				{
					animator.SetBool(m_parameterHash, false);
				}
			}

			m_isPlaying = isPlaying;
		}
	}
}

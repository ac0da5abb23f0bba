/*
 * Animator state behaviour that, on each entry into its state, sets a named int parameter to a
 * random index.
 */
using UnityEngine;
using Branevia.SuperstarSoccer.Gameplay;

namespace Branevia.SuperstarSoccer.Animation.Behaviours
{
	public class RandomIntParameter : StateMachineBehaviour
	{
		public string ParameterName = "RandomIndex";
		public int NumberOfValues = 3;

		public override void OnStateEnter(Animator p_animator, AnimatorStateInfo p_stateInfo, int p_layerIndex)
		{
			base.OnStateEnter(p_animator, p_stateInfo, p_layerIndex);

			// The integer overload of Random.Range excludes the upper bound, so the default of 3
			// yields 0, 1 or 2.
			p_animator.SetInteger(ParameterName, UnityEngine.Random.Range(0, NumberOfValues));
		}
	}
}

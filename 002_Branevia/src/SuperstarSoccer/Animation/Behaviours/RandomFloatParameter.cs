/*
 * Animator state behaviour that, on each entry into its state, sets a named float parameter to a
 * random value between MinValue and MaxValue.
 */
using UnityEngine;

namespace Branevia.SuperstarSoccer.Animation.Behaviours
{
	public class RandomFloatParameter : StateMachineBehaviour
	{
		public string ParameterName = "RandomValue";
		public float MinValue;
		public float MaxValue = 1.0f;

		public override void OnStateEnter(Animator p_animator, AnimatorStateInfo p_stateInfo, int p_layerIndex)
		{
			base.OnStateEnter(p_animator, p_stateInfo, p_layerIndex);

			// The float overload of Random.Range includes both ends.
			p_animator.SetFloat(ParameterName, Random.Range(MinValue, MaxValue));
		}
	}
}

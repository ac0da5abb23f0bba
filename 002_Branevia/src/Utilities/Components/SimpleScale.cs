/*
 * Pulses uniform local scale between 1 and 1 + TargetScale on game time, faster with a larger
 * Speed.
 */
using UnityEngine;

namespace Branevia.Utilities.Components
{
	public class SimpleScale : MonoBehaviour
	{
		public float TargetScale;
		public float Speed;

		void Update ()
		{
			transform.localScale = Vector3.one + Vector3.one * Mathf.PingPong((Time.time * Speed), TargetScale);
		}
	}
}

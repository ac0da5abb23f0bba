/*
 * Each frame, rotates the object in local space by Speed degrees per second, using scaled or
 * unscaled time.
 */
using UnityEngine;

namespace Branevia.Utilities.Components
{
	public class SimpleRotation : MonoBehaviour
	{
		public Vector3 Speed;
		public bool UnscaledTime;

		void Update ()
		{
			if (UnscaledTime)
			{
				transform.Rotate(Speed * Time.unscaledDeltaTime);
			}
			else
			{
				transform.Rotate(Speed * Time.deltaTime);
			}
		}
	}
}

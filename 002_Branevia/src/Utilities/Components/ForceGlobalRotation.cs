/*
 * Each LateUpdate sets the world rotation to Rotation's Euler angles, converted once in Awake, so
 * later edits to Rotation are ignored.
 */
using UnityEngine;

namespace Branevia.Utilities.Components
{
	public class ForceGlobalRotation : MonoBehaviour
	{
		public Vector3 Rotation;

		Quaternion m_rotation;

		void Awake()
		{
			m_rotation = Quaternion.Euler(Rotation);
		}

		void LateUpdate()
		{
			transform.rotation = m_rotation;
		}
	}
}

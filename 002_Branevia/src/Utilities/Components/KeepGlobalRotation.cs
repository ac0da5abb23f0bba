/*
 * Stores the world rotation in Awake and restores it every LateUpdate, undoing any rotation
 * inherited from parents.
 */
using UnityEngine;

namespace Branevia.Utilities.Components
{
	public class KeepGlobalRotation : MonoBehaviour {

		Quaternion m_rotation;

		void Awake()
		{
			m_rotation = transform.rotation;	
		}
		
		void LateUpdate()
		{
			transform.rotation = m_rotation;
		}
	}
}

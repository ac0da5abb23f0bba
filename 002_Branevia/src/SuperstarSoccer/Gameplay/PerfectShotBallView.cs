/*
 * Plays this object's particle system each time a perfect-shot status is signalled. The listener
 * is subscribed only while the component is enabled, and the owner argument is ignored.
 */
using UnityEngine;
using Branevia.SuperstarSoccer.Signals;

namespace Branevia.SuperstarSoccer.Gameplay
{
	public class PerfectShotBallView : MonoBehaviour
	{
		private ParticleSystem m_system;

		private void Awake()
		{
			m_system = GetComponent<ParticleSystem>();
		}

		private void OnEnable()
		{
			Signals.Gameplay.OnPerfectShotStatus.AddListener(OnPerfectShot);
		}

		private void OnDisable()
		{
			Signals.Gameplay.OnPerfectShotStatus.RemoveListener(OnPerfectShot);
		}

		private void OnPerfectShot(BallOwner p_owner)
		{
			m_system.Play();
		}
	}
}

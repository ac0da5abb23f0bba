using UnityEngine;
using UnityEngine.Audio;
using Branevia.Utilities;

namespace Branevia.SuperstarSoccer.Sound
{
	/// <summary>
	/// Pushes its snapshot while the object is enabled and pops it on disable.
	/// </summary>
	public class AudioMixerSnapshotActivator : MonoBehaviour
	{
		public ETargetAudioSnapshot TargetSnapshot;

		private Coroutine m_snapshotCoroutine;

		private void OnEnable()
		{
			if (m_snapshotCoroutine != null)
			{
				StopCoroutine(m_snapshotCoroutine);
			}

			// Start is deferred through InvokeLater rather than run in OnEnable, and the pending
			// call is stored so that a disable before it fires can cancel it.
			m_snapshotCoroutine = CoroutineTools.InvokeLater(null, delegate() {
				AudioMixerSnapshotManager.StartSnapshot(TargetSnapshot);
			});
		}

		private void OnDisable()
		{
			if (m_snapshotCoroutine != null)
			{
				StopCoroutine(m_snapshotCoroutine);
			}

			// Stopping a snapshot that was never pushed does nothing, because the manager checks
			// whether the stack contains it.
			AudioMixerSnapshotManager.StopSnapshot(TargetSnapshot);
		}
	}
}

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

		private int m_enableVersion;

		private void OnEnable()
		{
			if (m_snapshotCoroutine != null)
			{
				StopCoroutine(m_snapshotCoroutine);
			}

			// Start is deferred through InvokeLater rather than run in OnEnable, and the pending
			// call checks the enable version so that a disable before it fires cancels it.
			int version = ++m_enableVersion;
			m_snapshotCoroutine = CoroutineTools.InvokeLater(null, delegate() {
				if (version == m_enableVersion)
				{
					AudioMixerSnapshotManager.StartSnapshot(TargetSnapshot);
				}
			});
		}

		private void OnDisable()
		{
			m_enableVersion++;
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

/*
 * Keeps a stack of requested audio snapshots and moves the mixer to the most recent one. Static
 * Start and Stop calls route to the single live instance and return false when there is none.
 * Starting pushes and activates a snapshot; stopping pops back through that snapshot and
 * reactivates whatever is then on top.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Audio;
using System.Collections.Generic;
using System;

namespace Branevia.SuperstarSoccer.Sound
{
	public class AudioMixerSnapshotManager : MonoBehaviour
	{

		[Serializable]
		public struct TargetSnapshotPair 
		{
			public ETargetAudioSnapshot Choice;
			public AudioMixerSnapshot Snapshot;
		}

		private static AudioMixerSnapshotManager m_instance = null;

		private Stack<ETargetAudioSnapshot> m_snapshotStack = new Stack<ETargetAudioSnapshot>();

		public List<TargetSnapshotPair> SnapshotList = new List<TargetSnapshotPair>();

		private void Awake()
		{
			if (m_instance != null)
			{
				// A second manager destroys only this component, so the first stays as the
				// instance.
				Destroy(this);
				return;
			}

			m_instance = this;
		}

		private void OnDestroy()
		{
			if (m_instance != this) 
			{
				return;
			}

			m_instance = null;
		}

		public static bool StartSnapshot(ETargetAudioSnapshot p_snapshot)
		{
			if (m_instance != null)
			{
				m_instance.instance_StartSnapshot(p_snapshot);
			}

			return m_instance != null;
		}

		public static bool StopSnapshot(ETargetAudioSnapshot p_snapshot)
		{
			if (m_instance != null)
			{
				m_instance.instance_StopSnapshot(p_snapshot);
			}

			return m_instance != null;
		}

		private void instance_StartSnapshot(ETargetAudioSnapshot p_snapshot)
		{
			m_snapshotStack.Push(p_snapshot);
			ActivateSnapshot(p_snapshot);
		}

		private void instance_StopSnapshot(ETargetAudioSnapshot p_snapshot)
		{
			if (m_snapshotStack.Contains(p_snapshot))
			{
				// Stop removes the most recent entry for the snapshot plus everything pushed after
				// it: with stack A, B, C, stopping B leaves A, which is reactivated. The -1 seed
				// makes the loop pop at least once.
				ETargetAudioSnapshot popped =(ETargetAudioSnapshot)(-1);
				while (popped != p_snapshot)
				{
					popped = m_snapshotStack.Pop();
				}

				// When the stack empties, no transition happens and the mixer stays where it is.
				if (m_snapshotStack.Count > 0)
				{
					ActivateSnapshot(m_snapshotStack.Peek());
				}
			}
		}

		private void ActivateSnapshot(ETargetAudioSnapshot p_snapshot)
		{
			for (int i = 0; i < SnapshotList.Count; i++)
			{
				if (SnapshotList[i].Choice == p_snapshot)
				{
					// Transitions over one second to the first matching pair; a choice missing
					// from the list changes nothing.
					SnapshotList[i].Snapshot.TransitionTo(1f);
					break;
				}
			}
		}
	}
}

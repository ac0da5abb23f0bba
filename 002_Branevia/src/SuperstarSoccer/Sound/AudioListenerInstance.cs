/*
 * Keeps only one AudioListener active. Each enabled instance sits in a shared static list sorted
 * by descending Priority, and after every enable, disable or destroy the head's listener is
 * switched on and all the others off.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Branevia.SuperstarSoccer.Sound
{
	[RequireComponent(typeof(AudioListener))]
	internal class AudioListenerInstance : MonoBehaviour
	{
		private static List<AudioListenerInstance> m_currentListeners = new List<AudioListenerInstance> ();

		public int Priority;

		[HideInInspector]
		public AudioListener Listener;

		private void Awake()
		{
			Listener = GetComponent<AudioListener>();
		}

		private void RemoveFromList()
		{
			while (m_currentListeners.Contains(this))
			{
				m_currentListeners.Remove(this);
			}

			m_currentListeners.Sort(CompareFunction);

			CheckState();
		}

		private int CompareFunction(AudioListenerInstance a, AudioListenerInstance b)
		{
			// Gives descending order: priorities 5 and 2 yield 2 - 5 = -3, so the 5 sorts first.
			return b.Priority - a.Priority;
		}

		private void OnEnable()
		{
			// Removing first prevents a duplicate entry for the same instance.
			RemoveFromList();

			m_currentListeners.Add(this);

			m_currentListeners.Sort(CompareFunction);

			CheckState();
		}

		private void OnDisable()
		{
			RemoveFromList();
		}

		private void OnDestroy()
		{
			RemoveFromList();
		}

		private void CheckState()
		{
			if (m_currentListeners.Count > 0)
			{
				m_currentListeners[0].Listener.enabled = true;
			}

			for (int i = 1; i < m_currentListeners.Count; i++)
			{
				m_currentListeners[i].Listener.enabled = false;
			}
		}
	}
}

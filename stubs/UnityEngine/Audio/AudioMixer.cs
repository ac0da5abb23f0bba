// Stand-in for the Unity engine (UnityEngine.Audio): AudioMixer with its exposed parameters held in a dictionary, and snapshots.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
	public class AudioMixer : Object
	{
		private Dictionary<string, float> m_floats = new Dictionary<string, float>();

		public bool SetFloat(string name, float value)
		{
			m_floats[name] = value;
			return true;
		}

		public bool ClearFloat(string name)
		{
			return m_floats.Remove(name);
		}
	}

	public class AudioMixerSnapshot : Object
	{
		// No mixer runs, so there is nothing to blend towards.
		public void TransitionTo(float timeToReach)
		{
		}
	}
}

/*
 * Shifts an AudioMixer's exposed pitch parameter while special moves play. Start and end scene
 * triggers move a counter, so the shift ends only after the last overlapping special has ended.
 */
using Branevia.SuperstarSoccer.Environment;
using static Branevia.SuperstarSoccer.Signals.Environment;
using UnityEngine;
using UnityEngine.Audio;

namespace Branevia.SuperstarSoccer.Sound
{
	public class SpecialMovePitchShifter : MonoBehaviour
	{
		public string PitchShifterParameterName = "SpecialPitchShifter";
		public AudioMixer Mixer = null;
		public float SpecialPitchShift = 1.15f;

		private int m_specialCount = 0;


		private void OnEnable()
		{
			OnSceneTrigger.AddListener(HandleSceneTrigger);
		}


		private void OnDisable()
		{
			OnSceneTrigger.RemoveListener(HandleSceneTrigger);
		}


		private void HandleSceneTrigger(SceneTrigger p_trigger, SceneTriggerData p_data)
		{
			switch (p_trigger)
			{
				case SceneTrigger.SpecialStart:
					++m_specialCount;
					Mixer.SetFloat(PitchShifterParameterName, SpecialPitchShift);
					break;

				case SceneTrigger.SpecialEnd:

					--m_specialCount;
					// Reset goes to a fixed 1.0 rather than a configurable value, and the counter
					// is clamped so extra end triggers do nothing harmful.
					if (m_specialCount <= 0)
					{
						m_specialCount = 0;
						Mixer.SetFloat(PitchShifterParameterName, 1.0f);
					}
					break;
			}
		}
	}
}

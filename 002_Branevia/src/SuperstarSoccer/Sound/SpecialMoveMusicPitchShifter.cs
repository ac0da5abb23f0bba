/*
 * Raises an AudioSource's pitch while special moves play and restores it when they end. Start and
 * end scene triggers move a counter, so overlapping specials keep the raised pitch until the last
 * one ends.
 */
using Branevia.SuperstarSoccer.Environment;
using static Branevia.SuperstarSoccer.Signals.Environment;
using UnityEngine;


namespace Branevia.SuperstarSoccer.Sound
{
	public class SpecialMoveMusicPitchShifter : MonoBehaviour
	{
		public AudioSource Source;
		public float NormalPitch = 1.00f;
		public float SpecialPitch = 1.15f;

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
			// With no Source the trigger is ignored, including its counter change.
			if (Source == null)
			{
				Debug.LogWarning("Source not found.");
				return;
			}


			switch (p_trigger)
			{

				case SceneTrigger.SpecialStart:

					++m_specialCount;
					Source.pitch = SpecialPitch;
					break;



				case SceneTrigger.SpecialEnd:

					--m_specialCount;
					// The counter is clamped to zero, so extra end triggers cannot leave it
					// negative and delay a later reset.
					if (m_specialCount <= 0)
					{
						m_specialCount = 0;
						Source.pitch = NormalPitch;
					}
					break;
			}
		}
	}
}

/*
 * Shows the On or Off child each frame, depending on whether the tutorial assist controller's
 * object is active. The view removes itself in Start outside training matches and in onboarding
 * matches.
 */
using UnityEngine;
using Branevia.SuperstarSoccer.Match;

namespace Branevia.SuperstarSoccer.Gameplay.Tutorial
{
	public class TrainingAssistActivatorView : MonoBehaviour 
	{
		public GameObject On;
		public GameObject Off;

		bool _isActive;

		void Start()
		{
			if (!MatchController.IsTrainingMatch || MatchController.IsOnboardingMatch) 
			{
				gameObject.SetActive(false);
			}
		}

		void Update()
		{
			// Reset every frame, so a missing controller counts as inactive.
			_isActive = false;

			if (TrainingAssistController.Instance != null)
			{
				_isActive = TrainingAssistController.Instance.gameObject.activeInHierarchy;
			}

			On.SetActive(_isActive);
			Off.SetActive(!_isActive);
		}
	}
}

/*
 * Drives the on-screen step card from tutorial signals. A step start fills both the normal and the
 * success text sets with the same countdown, title and description, then plays the card. On
 * completion, success plays the success trigger and fires touch after IntervalDuration, while
 * failure fires touch at once. Listeners are added in Start and removed in OnDestroy, so they stay
 * attached while the object is inactive, which lets a step start reactivate it.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections;

using Branevia.SuperstarSoccer.Signals;
using Branevia.SuperstarSoccer.UI;
using Branevia.SuperstarSoccer.Utilities;

namespace Branevia.SuperstarSoccer.Gameplay.Tutorial
{
	public class TrainingAssistView : MonoBehaviourWithAnimator
	{
		public Text CountdownText;
		public Text TitleText;
		public Text DescriptionText;

		public Text SuccessCountdownText;
		public Text SuccessTitleText;
		public Text SuccessDescriptionText;

		public GameObject CountdownContainer;

		public float IntervalDuration = 2.0f;

		void Start()
		{
			Signals.Gameplay.OnTutorialStepStart.AddListener(HandleTutorialStepStart);
			Signals.Gameplay.OnTutorialStepComplete.AddListener(HandleTutorialStepComplete);
		}

		void OnDestroy()
		{
			Signals.Gameplay.OnTutorialStepStart.RemoveListener(HandleTutorialStepStart);
			Signals.Gameplay.OnTutorialStepComplete.RemoveListener(HandleTutorialStepComplete);
		}

		void HandleTutorialStepStart(string pStepId, int pIndex, int pTotal)
		{
			gameObject.SetActive(true);
			_animator.SetTrigger("play");

			// pIndex is zero-based, so the first of five steps displays as 1 of 5.
			CountdownText.text = LocalizationFacade.GetTutorialCountdown((pIndex + 1), pTotal);
			// Step ids are lowercased before each localization lookup.
			TitleText.text = LocalizationFacade.GetTrainingTitle(pStepId.ToLower());
			DescriptionText.text = LocalizationFacade.GetTrainingDescription(pStepId.ToLower());

			SuccessCountdownText.text = LocalizationFacade.GetTutorialCountdown((pIndex + 1), pTotal);
			SuccessTitleText.text = LocalizationFacade.GetTrainingTitle(pStepId.ToLower());
			SuccessDescriptionText.text = LocalizationFacade.GetTrainingDescription(pStepId.ToLower());
		}

		void HandleTutorialStepComplete(string pStepId, bool pSuccess)
		{
			if(pSuccess)
			{
				_animator.SetTrigger("success");

				// WaitForSeconds uses scaled time, so a slowed or paused time scale stretches this
				// delay.
				StartCoroutine(WaitTimeCR());
			}
			else
			{
				_animator.SetTrigger("touch");
			}
		}

		IEnumerator WaitTimeCR()
		{
			yield return new WaitForSeconds(IntervalDuration);
			_animator.SetTrigger("touch");
		}
	}
}

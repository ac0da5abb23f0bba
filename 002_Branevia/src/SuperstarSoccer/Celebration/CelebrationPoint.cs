using System.Collections;
using System.Collections.Generic;
using Branevia.SuperstarSoccer.Balance.Character;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Celebration
{
	/// <summary>
	/// A spot where a scorer poses after a goal, facing the point's forward. Its staging (camera
	/// rig, props) stays hidden until Animate, which shows it for Duration seconds; Hide puts it
	/// away. Registers itself with the CelebrationRunner when enabled.
	/// </summary>
	public class CelebrationPoint : MonoBehaviour
	{
		public List<CharacterModel> CompatibleCharacters;

		/// <summary>
		/// Shown from Animate until Hide; its animations start when it is shown.
		/// </summary>
		public GameObject Staging;

		/// <summary>
		/// How long the pose lasts.
		/// </summary>
		public float Duration = 3f;

		public bool IsAnimating { get; private set; }

		private void OnEnable()
		{
			CelebrationRunner.RegisterPoint(this);
		}

		private void Start()
		{
			Hide();
		}

		public void Animate()
		{
			StopAllCoroutines();
			StartCoroutine(AnimateRoutine());
		}

		private IEnumerator AnimateRoutine()
		{
			IsAnimating = true;
			if (Staging != null)
			{
				Staging.SetActive(true);
			}
			yield return new WaitForSeconds(Duration);
			IsAnimating = false;
		}

		public void Hide()
		{
			StopAllCoroutines();
			IsAnimating = false;
			if (Staging != null)
			{
				Staging.SetActive(false);
			}
		}
	}
}

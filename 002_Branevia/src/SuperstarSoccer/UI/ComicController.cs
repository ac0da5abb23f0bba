/*
 * Plays the intro comic and then moves on to the menu scene. Start hides the background flag and
 * starts the animation. LoadMenu unloads the comic in stages before loading the menu, and
 * CheckSkip jumps there through the loading screen for players who have started before. A shared
 * loading flag ensures only one of the two paths runs.
 */
using System.Collections.Generic;
using System.Collections;
using Branevia.SuperstarSoccer.GameFlow;
using Branevia.SuperstarSoccer.Profile;
using Branevia.SuperstarSoccer.UI.Controller;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Branevia.SuperstarSoccer.UI
{
	public class ComicController : MonoBehaviour
	{
		public Transform Pivot;

		public List<GameObject> StuffToDestroyBeforeLoad = new List<GameObject>();

		private Animator m_animator;

		private bool m_isLoading = false;

		void Awake()
		{
			m_animator = GetComponent<Animator>();
		}

		void Start()
		{
			BGFlagController.Hide();
			m_animator.SetTrigger("Start");
		}

		public void LoadMenu()
		{
			// Extra calls are ignored once a load has started.
			if (m_isLoading)
				return;

			m_isLoading = true;
			StartCoroutine(LoadMenuRoutine());
		}

		public void DestroyComic()
		{
			DestroyImmediate(gameObject);
		}

		private IEnumerator LoadMenuRoutine()
		{
			// Destroy takes effect at the end of the frame, so the routine waits frames before
			// unloading assets.
			for (int i = 0; i < StuffToDestroyBeforeLoad.Count; ++i)
			{
				Destroy(StuffToDestroyBeforeLoad[i].gameObject);
			}

			yield return null;
			yield return null;

			// Runs after the listed objects are gone so their assets count as unused and can be
			// freed before the menu loads.
			Resources.UnloadUnusedAssets();

			yield return null;
			yield return null;

			yield return SceneManager.LoadSceneAsync("UI_menu");
		}

		public void CheckSkip()
		{
			// First-time players cannot skip the comic.
			if (!ProfileFacade.IsFirstStart())
			{
				StartCoroutine(SkipRoutine());
			}
		}

		private IEnumerator SkipRoutine()
		{
			if (m_isLoading)
				yield break;

			m_isLoading = true;
			LoadingManager.Load(LoadingManager.LoadingMode.SplashScreen, "UI_menu", new string[] { });
		}

		void LateUpdate()
		{
			// Runs after animation each frame, so while loading the pivot stays at full scale
			// whatever the animator sets.
			if (Pivot != null && m_isLoading)
				Pivot.localScale = Vector3.one;
		}
	}
}

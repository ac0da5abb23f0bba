/*
 * Plays a list of movie files full-screen in turn from a coroutine, started by Play or
 * automatically in Start. It hides one object after the first movie and shows another once the
 * list is finished.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Branevia.SuperstarSoccer.GameFlow {
	public class MoviePlayer : MonoBehaviour {
		private const FullScreenMovieControlMode ControlMode = FullScreenMovieControlMode.CancelOnInput;
		private const FullScreenMovieScalingMode ScalingMode = FullScreenMovieScalingMode.AspectFill;

		public GameObject DisableObjectAfterStart;
		public GameObject EnableObjectAfterDone;
		public Color BGColor = Color.black;

		public bool PlayOnStart = true;

		public List<string> MovieFilenames = new List<string>();

		IEnumerator PlayMoviesRoutine() {
			// With an empty list nothing is hidden and EnableObjectAfterDone is activated at once.
			foreach (string movie in MovieFilenames) {
				Handheld.PlayFullScreenMovie(movie, BGColor, ControlMode, ScalingMode);
				// Each movie is followed by a quarter-second wait before the hide step runs.
				yield return new WaitForSeconds(0.25f);

				if (DisableObjectAfterStart != null) {
					DisableObjectAfterStart.SetActive(false);
				}
			}

			if (EnableObjectAfterDone != null) {
				EnableObjectAfterDone.SetActive(true);
			}
		}

		/// <summary>
		/// Each call starts a separate coroutine, so calling it again while one is running runs two
		/// sequences side by side.
		/// </summary>
		public void Play() {
			StartCoroutine(PlayMoviesRoutine());
		}

		void Start() {
			if (PlayOnStart) {
				Play();
			}
		}

	}
}

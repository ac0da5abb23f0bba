/*
 * Mirrors the match pause-screen signal into a bool parameter on this GameObject's Animator. It
 * listens only while enabled, adding its listener in OnEnable and removing it in OnDisable.
 */
namespace Branevia.SuperstarSoccer.Animation
{
	using Signals;

	using UnityEngine;

	public class OnPauseScreenParameterSetter : MonoBehaviour
	{
		#region [<VARIABLES>]
        public string PauseParameterName = "isPaused";	
		#endregion [</VARIABLES>]


		#region [<MONOBEHAVIOUR METHODS>]
		private void OnEnable()
		{
            Signals.Match.OnPauseScreen.AddListener(OnPause);
		}

		private void OnDisable()
		{
            Signals.Match.OnPauseScreen.RemoveListener(OnPause);
		}
		#endregion [</MONOBEHAVIOUR METHODS>]


		#region [<PRIVATE METHODS>]
		private void OnPause(bool p_paused)
		{
			// The Animator is fetched on every signal rather than cached.
			GetComponent<Animator>().SetBool(PauseParameterName, p_paused);
		}
		#endregion [</PRIVATE METHODS>]
	}
}

/*
 * Runs the Behave debugger's periodic update from a single hidden Unity object that survives scene
 * loads. Start finds or creates that object and sets its rate, and Stop destroys it. Its coroutine
 * calls Debugging.Update while the application plays, waiting one frame between calls when the
 * frequency is below 1.
 */
using System.Collections;
using UnityEngine;

namespace Behave.Debugger {
	//============================================================================================================
	/**
	 * \Note that the Behave graph will NOT display until the Debugging.Update function is called. 
	 */
	public class DebugUpdater : MonoBehaviour {
		int m_Frequency;

		//------------------------------------------------------------------------------------------------------------
		public static void Start(int frequency = 20)  {
			DebugUpdater found = (DebugUpdater)FindObjectOfType(typeof(DebugUpdater));
			if (found == null) {
				found = (new GameObject("Behave debug updater")).AddComponent<DebugUpdater>();
			}

			// Read on every loop pass, so calling Start again changes the rate of an updater that
			// is already running.
			found.m_Frequency = frequency;
		}

		//------------------------------------------------------------------------------------------------------------
		public static void Stop()  {
			DebugUpdater found = (DebugUpdater)FindObjectOfType(typeof(DebugUpdater));
			if (found != null) {
				Destroy(found.gameObject);
			}
		}

		//------------------------------------------------------------------------------------------------------------
		void Awake() {
			gameObject.hideFlags = HideFlags.HideAndDontSave;
			DontDestroyOnLoad(gameObject);
		}

		//------------------------------------------------------------------------------------------------------------
		IEnumerator Start() {
			while(Application.isPlaying)  {
				Debugging.Update();

				if (m_Frequency < 1) {
					yield return null;
				} else {
					// For example, the default 20 waits 0.05 seconds between updates.
					yield return new WaitForSeconds(1.0f / (float)m_Frequency);
				}
			}
		}
	}
}

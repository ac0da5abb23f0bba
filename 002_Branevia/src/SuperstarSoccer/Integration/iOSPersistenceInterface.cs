/*
 * Takes loaded profile text through ProfileLoaded, logs it with the persistence debugger, and
 * passes the same string to every listener on OnProfileLoaded.
 */
namespace Branevia.SuperstarSoccer.Integration {
	using Branevia.SuperstarSoccer.Profile.Debugging;

	using strange.extensions.signal.impl;

	using UnityEngine;

	public class iOSPersistenceInterface : MonoBehaviour {
		public Signal<string> OnProfileLoaded = new Signal<string>();

		private ProfilePersistenceDebugger m_debug = new ProfilePersistenceDebugger("iOSPersistenceInterface");

		public void ProfileLoaded(string p_loadedProfile) {
			m_debug.Log("ProfileLoaded. Contents:\n{0}", p_loadedProfile);
			OnProfileLoaded.Dispatch(p_loadedProfile);
		}
	}
}

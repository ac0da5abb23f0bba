/*
 * Keeps a single instance alive across scene loads and exposes the Upsight and iOS persistence
 * components found under it. While enabled, it copies every Unity log message to iOSDebug.
 */
namespace Branevia.SuperstarSoccer.Integration {
	using Branevia.SuperstarSoccer.Profile.Debugging;


	using UnityEngine;

	public class PluginIntegrationRoot : MonoBehaviour {
		public static PluginIntegrationRoot Instance { get { return m_instance; } }
		public UpsightIntegration Upsight { get ; private set ; }
		public iOSPersistenceInterface iOSPersistence { get ; private set ; }

		private static PluginIntegrationRoot m_instance;
		private ProfilePersistenceDebugger m_debug = new ProfilePersistenceDebugger("PluginIntegrationRoot");

		private void Awake() {
			// Any later copy destroys its own GameObject, so Instance keeps pointing at the first
			// one.
			if ( m_instance != null ) {
				GameObject.Destroy(gameObject);
				return;
			}

			m_instance = this;
			DontDestroyOnLoad(gameObject);

			Upsight = GetComponentInChildren<UpsightIntegration>();
			iOSPersistence = GetComponentInChildren<iOSPersistenceInterface>();
			m_debug.Log("Awake done, Upsight:{0} iOSPersistence:{1}", Upsight, iOSPersistence);
		}

		private void OnDestroy() {
			// Only the live instance clears the static, so destroying a duplicate leaves Instance
			// intact.
			if ( m_instance == this ) {
				m_instance = null;
			}
		}

		private void OnEnable() {
			Application.logMessageReceived += HandleLog;
		}

		private void OnDisable() {
			Application.logMessageReceived -= HandleLog;
		}

		private void HandleLog(string logString, string stackTrace, LogType type) {
			// Stack traces are kept in debug builds and for exceptions. In other builds only the
			// type and the message are sent.
			if ( Debug.isDebugBuild || type == LogType.Exception ) {
				iOSDebug.Log(string.Format("{0}: {1}\n{2}", type, logString, stackTrace));
			} else {
				iOSDebug.Log(string.Format("{0}: {1}", type, logString));
			}
		}
	}
}

using UnityEngine;
/*
 * Responsible for initializing the current profile if there is none.
 * */
namespace Branevia.SuperstarSoccer.Profile.View
{
	public class ProfileInitializer : MonoBehaviour
	{
		public bool InitializeOnAwake = true;

		/// <summary>
		/// Static, so ProfileFacade.Initialize runs once per run even with several initializers or
		/// scene reloads.
		/// </summary>
		static bool m_hasInitialized = false;

		void Awake ()
		{
			if (InitializeOnAwake) {
				Initialize ();
			}
		}

		public void Initialize ()
		{
			if (!m_hasInitialized) {
				ProfileFacade.Initialize ();
				m_hasInitialized = true;
			}
		}
	}
}

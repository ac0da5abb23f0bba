/*
 * Saves the profile on a timer and on quit: one surviving instance, kept across scene loads, calls
 * SaveProfileIfDirty every SaveCheckInterval seconds.
 */
using UnityEngine;

namespace Branevia.SuperstarSoccer.Profile.View
{
	public class ProfileSaver : MonoBehaviour
	{
		//Singleton of ProfileSaver
		private static ProfileSaver m_instance = null;	//Ensure true singleton
		
		// Initialization
		void Awake ()
		{
			// Ensure singleton
			if(m_instance != null)
			{
				Destroy(this);
				return;
			}
			
			m_instance = this;
			DontDestroyOnLoad(this);

			// Clamped to at least one second; the countdown uses scaled time, so it stops while
			// timeScale is 0.
			if(SaveCheckInterval < 1f)
				SaveCheckInterval = 1f;
		}
		
		void OnEnable ()
		{
			m_timeToSave = SaveCheckInterval;
		}
		
		void Update ()
		{
			m_timeToSave -= Time.deltaTime;
			if(m_timeToSave < 0f)
			{
				ProfileFacade.SaveProfileIfDirty();
				m_timeToSave = SaveCheckInterval;
			}
		}
		
		void OnApplicationQuit ()
		{
			ProfileFacade.SaveProfileIfDirty();
		}
		
		public float SaveCheckInterval = 10.0f;
		
		//----------
		
		private float m_timeToSave;
	}
}

/*
 * Base provider subclass that hands the JSON profile to native iOS calls and receives loaded data
 * asynchronously. Load registers the caller's callback and subscribes OnProfileLoaded to the
 * profile-loaded signal of the integration root's iOSPersistence. It then requests the data, and
 * OnProfileLoaded later delivers the profile string to every pending callback.
 */
namespace Branevia.SuperstarSoccer.Profile.Persistence
{

	using System;
	using UnityEngine;

	using Branevia.SuperstarSoccer.Integration;
	using Branevia.SuperstarSoccer.Profile.Debugging;
	using Branevia.SuperstarSoccer.Profile.Serialization;


	public class iCloudPersistenceProvider<TProfile, TSettings> :
		BasePersistenceProvider<TProfile, TSettings, JSONSerializationStrategy, string>
		where TProfile : class
		where TSettings : class
	{

		private const string m_playerPrefsProfileKey = "__@SS2016!profile";

		private ProfilePersistenceDebugger m_debug = new ProfilePersistenceDebugger("iCloudPersistenceProvider");

		private static void IOS_LoadData(string p_dataKey)
		{
		}

		private static void IOS_SaveData(string p_dataKey, string p_profileJson)
		{
		}

		private event Action<string, string> m_onSerializedDataLoad;


		/// <summary>
		/// Only the profile string is handed on; this provider does not store the serialized
		/// settings.
		/// </summary>
		protected override void SaveSerializedData(string p_serializedData, string p_serializedSettings)
		{
			IOS_SaveData(m_playerPrefsProfileKey, p_serializedData);
		}

		protected override void LoadSerializedData(Action<string, string> p_onSerializedDataLoad)
		{
			m_debug.Log("LoadSerializedData");

			var persistence = PluginIntegrationRoot.Instance.iOSPersistence;
			m_debug.Log("persistence:{0}", persistence);

			if (persistence != null)
			{
				m_debug.Log("persistence != null");
				m_debug.Log("persistence.OnProfileLoaded:{0}", persistence.OnProfileLoaded);

				// Callbacks collect on this event until the next native load answer, which invokes
				// every caller registered so far and then clears them.
				m_onSerializedDataLoad += p_onSerializedDataLoad;

				persistence.OnProfileLoaded.AddOnce(OnProfileLoaded);
				IOS_LoadData(m_playerPrefsProfileKey);
			}
			else
			{
				Debug.LogWarning("[iCloudPersistenceProvider] No iOSPersistenceInterfaceFound, profile loading won't work properly.");
				// Without the iOS persistence object, the caller is answered at once with nulls,
				// so the base Load still completes.
				p_onSerializedDataLoad(null, null);
			}
		}

		private void OnProfileLoaded(string p_profile)
		{
			m_debug.Log("OnProfileLoaded. Contents:\n@{0}@", p_profile);

			// The event is copied and cleared before it is invoked, so a callback that starts
			// another load registers for the next answer instead of being wiped.
			var onSerializedDataLoad = m_onSerializedDataLoad;
			m_onSerializedDataLoad = null;
			if (onSerializedDataLoad != null)
			{
				// An empty or null string counts as no saved profile.
				if (string.IsNullOrEmpty(p_profile))
				{
					onSerializedDataLoad(null, null);
				}
				else
				{
					// Settings always come back null from this provider.
					onSerializedDataLoad(p_profile, null);
				}
			}
		}

	}

}

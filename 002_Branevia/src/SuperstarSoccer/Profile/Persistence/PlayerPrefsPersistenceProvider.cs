/*
 * Base provider subclass that stores the JSON profile string and the JSON settings string in Unity
 * PlayerPrefs, under two fixed keys.
 */
namespace Branevia.SuperstarSoccer.Profile.Persistence
{

	using System;
	using UnityEngine;

	using Branevia.SuperstarSoccer.Profile.Serialization;


	public class PlayerPrefsPersistenceProvider<TProfile, TSettings> :
		BasePersistenceProvider<TProfile, TSettings, JSONSerializationStrategy, string>
		where TProfile : class
		where TSettings : class
	{

		/// <summary>
		/// This profile key string is identical to the one iCloudPersistenceProvider uses.
		/// </summary>
		private const string m_playerPrefsProfileKey = "__@SS2016!profile";
		private const string m_playerPrefsSettingsKey = "__@SS2016!settings";


		protected override void SaveSerializedData(string p_serializedData, string p_serializedSettings)
		{
			PlayerPrefs.SetString(m_playerPrefsProfileKey, p_serializedData);
			PlayerPrefs.SetString(m_playerPrefsSettingsKey, p_serializedSettings);
		}

		protected override void LoadSerializedData(Action<string, string> p_onSerializedDataLoad)
		{
			// With a null default, a missing key yields null. The base Load passes that null to
			// the deserializer unchanged.
			var serializedProfile = PlayerPrefs.GetString(m_playerPrefsProfileKey, null);
			var serializedSettings = PlayerPrefs.GetString(m_playerPrefsSettingsKey, null);

			p_onSerializedDataLoad(serializedProfile, serializedSettings);
		}

	}

}

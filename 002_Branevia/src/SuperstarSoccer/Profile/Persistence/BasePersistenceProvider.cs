/*
 * Generic base for providers that store a profile and its settings as serialized data. Save
 * serializes both with a TStrategy instance, hands the results to the subclass's
 * SaveSerializedData and then runs the callback. Load asks the subclass for the stored data and
 * deserializes both before calling back. Subclasses supply only the two abstract storage methods.
 */
namespace Branevia.SuperstarSoccer.Profile.Persistence
{

	using Branevia.SuperstarSoccer.Profile.Merging;
	using Branevia.SuperstarSoccer.Profile.Serialization;
	using System;


	public abstract class BasePersistenceProvider<TProfile, TSettings, TStrategy, TSerialized> :
		IPersistenceProvider<TProfile, TSettings>
		where TProfile : class
		where TSettings : class
		where TStrategy : ISerializationStrategy<TSerialized>, new()
		where TSerialized : class
	{

		private ISerializationStrategy<TSerialized> m_cachedSerializer;
		protected IMergeStrategy<TProfile> m_profileMerger;


		/// <summary>
		/// The serializer is created on first use through TStrategy's parameterless constructor and
		/// then reused for every later call.
		/// </summary>
		protected ISerializationStrategy<TSerialized> m_serializer
		{
			get
			{
				if (m_cachedSerializer == null)
				{
					m_cachedSerializer = new TStrategy();
				}
				return m_cachedSerializer;
			}
		}

		public void SetProfileMerger(IMergeStrategy<TProfile> p_merger)
		{
			m_profileMerger = p_merger;
		}

		public void Save(TProfile p_profile, TSettings p_settings)
		{
			Save(p_profile, p_settings, null);
		}

		/// <summary>
		/// The callback gets the original objects, not deserialized copies, and runs only after
		/// SaveSerializedData returns.
		/// </summary>
		public void Save(TProfile p_profile, TSettings p_settings, Action<TProfile, TSettings> p_onProfileSaved)
		{
			var serializedProfile = m_serializer.Serialize(p_profile);
			var serializedSettings = m_serializer.Serialize(p_settings);
			SaveSerializedData(serializedProfile, serializedSettings);

			if (p_onProfileSaved != null)
			{
				p_onProfileSaved(p_profile, p_settings);
			}
		}

		public void Load(Action<TProfile, TSettings> p_onProfileLoaded)
		{
			// Deserialization runs inside the subclass callback. It happens whenever the subclass
			// delivers the data, which may be after Load has returned.
			LoadSerializedData((serializedProfile, serializedSettings) =>
			{
				var loadedProfile = m_serializer.Deserialize<TProfile>(serializedProfile);
				var loadedSettings = m_serializer.Deserialize<TSettings>(serializedSettings);

				if (p_onProfileLoaded != null)
				{
					p_onProfileLoaded(loadedProfile, loadedSettings);
				}
			});
		}

		protected abstract void SaveSerializedData(TSerialized p_serializedData, TSerialized p_serializedSettings);

		protected abstract void LoadSerializedData(Action<TSerialized, TSerialized> p_onSerializedDataLoad);

	}

}

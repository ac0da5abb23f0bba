/*
 * Builds the provider stack used for profiles: a RemotelySyncedPersistenceProvider that pairs a
 * PlayerPrefs-backed local provider with a GooglePlayPersistenceProvider as the remote one. The
 * synced provider and both inner providers get the same merge strategy. When none is passed, a
 * DummyMergeStrategy is used, and a warning is logged while the application is playing.
 */
using Branevia.SuperstarSoccer.Profile.Merging;

using UnityEngine;

namespace Branevia.SuperstarSoccer.Profile.Persistence
{
	public static class PersistenceProviderFactory<TProfile, TSettings>
		where TProfile : class
		where TSettings : class
	{


		public static IPersistenceProvider<TProfile, TSettings> GetPersistenceProvider(IMergeStrategy<TProfile> p_profileMerger = null)
		{
			// The merger is filled in here before the inner providers are built, so all three
			// share one merger instead of each creating its own through GetMergeStrategy.
			if (p_profileMerger == null)
			{
				p_profileMerger = new DummyMergeStrategy<TProfile>();

				if (Application.isPlaying)
				{
					Debug.LogWarning("Automagic choosing of merging strategy not yet implemented.");
				}
			}

			var syncedProvider = new RemotelySyncedPersistenceProvider<TProfile, TSettings>();
			var localProvider = GetLocalPersistenceProvider(p_profileMerger);
			var remoteProvider = GetRemotePersistenceProvider(p_profileMerger);

			syncedProvider.SetProviders(localProvider, remoteProvider);
			syncedProvider.SetProfileMerger(p_profileMerger);

			return syncedProvider;
		}

		private static IMergeStrategy<TProfile> GetMergeStrategy()
		{
			var mergeStrategy = new DummyMergeStrategy<TProfile>();

			if (Application.isPlaying)
			{
				Debug.LogWarning("Automagic choosing of merging strategy not yet implemented.");
			}

			return mergeStrategy;
		}

		/// <summary>
		/// The provider is constructed unconditionally, so the synced provider built by
		/// GetPersistenceProvider never receives a null remote.
		/// </summary>
		public static IPersistenceProvider<TProfile, TSettings> GetRemotePersistenceProvider(IMergeStrategy<TProfile> p_profileMerger = null)
		{
			if (p_profileMerger == null)
			{
				p_profileMerger = GetMergeStrategy();
			}

			IPersistenceProvider<TProfile, TSettings> persistenceProvider = null;

			persistenceProvider = new GooglePlayPersistenceProvider<TProfile, TSettings>();

			if (persistenceProvider != null)
			{
				persistenceProvider.SetProfileMerger(p_profileMerger);
			}
			return persistenceProvider;
		}

		/// <summary>
		/// Local storage is PlayerPrefs. A null merger is replaced through GetMergeStrategy before
		/// it is assigned.
		/// </summary>
		public static IPersistenceProvider<TProfile, TSettings> GetLocalPersistenceProvider(IMergeStrategy<TProfile> p_profileMerger = null)
		{
			if (p_profileMerger == null)
			{
				p_profileMerger = GetMergeStrategy();
			}

			IPersistenceProvider<TProfile, TSettings> persistenceProvider = new PlayerPrefsPersistenceProvider<TProfile, TSettings>();
			persistenceProvider.SetProfileMerger(p_profileMerger);
			return persistenceProvider;
		}

	}

}

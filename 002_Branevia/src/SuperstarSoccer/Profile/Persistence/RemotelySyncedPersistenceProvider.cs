/*
 * Coordinates a local and a remote provider so that saves and loads keep both copies of the
 * profile in step. Save loads the remote profile first, merges it with the given one when one
 * exists, and writes the result to remote and then to local. Load reads local, then remote, and
 * then picks or merges the profile before reporting it. Each operation has its own busy flag and
 * pending callback event, which are set at the start and released only in FinishSaveOperation or
 * FinishLoadOperation. SetProviders has to be called before Save or Load, because the local
 * provider is used without a null check.
 */
namespace Branevia.SuperstarSoccer.Profile.Persistence
{

	using System;
	using UnityEngine;

	using Branevia.SuperstarSoccer.Profile.Debugging;
	using Branevia.SuperstarSoccer.Profile.Merging;
	using Branevia.SuperstarSoccer.Profile.Serialization;


	public class RemotelySyncedPersistenceProvider<TProfile, TSettings> :
		IPersistenceProvider<TProfile, TSettings>
		where TProfile : class
		where TSettings : class
	{

		/// <summary>
		/// Unused; Clear resets all three references to null.
		/// </summary>
		private struct ProfileCache
		{
			public TProfile LocalProfile;
			public TProfile RemoteProfile;
			public TProfile WorkingProfile;

			public void Clear()
			{
				LocalProfile = null;
				RemoteProfile = null;
				WorkingProfile = null;
			}
		}


		private ProfilePersistenceDebugger m_debug = new ProfilePersistenceDebugger("RemotelySyncedPersistenceProvider");

		private IMergeStrategy<TProfile> m_merger;
		private IPersistenceProvider<TProfile, TSettings> m_localProvider;
		private IPersistenceProvider<TProfile, TSettings> m_remoteProvider;

		/// <summary>
		/// The flags reject overlapping calls of the same kind. A save and a load can still run at
		/// the same time.
		/// </summary>
		private bool m_isSaving;
		private bool m_isLoading;

		private event Action<TProfile, TSettings> m_onLoadComplete;
		private event Action<TProfile, TSettings> m_onSaveComplete;


		public void SetProviders(IPersistenceProvider<TProfile, TSettings> p_localProvider, IPersistenceProvider<TProfile, TSettings> p_remoteProvider)
		{
			m_localProvider = p_localProvider;
			m_remoteProvider = p_remoteProvider;
		}

		public void SetProfileMerger(IMergeStrategy<TProfile> p_merger)
		{
			m_merger = p_merger;
		}

		public void Save(TProfile p_profile, TSettings p_settings)
		{
			Save(p_profile, p_settings, null);
		}

		public void Save(TProfile p_profile, TSettings p_settings, Action<TProfile, TSettings> p_onSaveComplete)
		{
			// A second Save made before the first finishes is dropped, and its callback is neither
			// run nor stored.
			if (m_isSaving)
			{
				m_debug.LogError("Error saving profile, already in save operation.");
				return;
			}

			m_debug.Log("Initiating save operation.");

			m_isSaving = true;
			// The callback is kept on the event rather than in the closures, so
			// FinishSaveOperation can invoke it and then clear it.
			m_onSaveComplete += p_onSaveComplete;

			if (m_remoteProvider == null)
			{
				m_debug.Log("No remote provider, saving locally only.");
				m_localProvider.Save(p_profile, p_settings, (p_localProfile, p_localSettings) =>
				{
					FinishSaveOperation(p_localProfile, p_localSettings);
				});
			}
			else
			{
				m_remoteProvider.Load((p_remoteProfile, p_remoteSettings) =>
				{

					// With no remote profile, the given profile is written to remote along with
					// the remote settings from this load. The profile returned by that save then
					// goes to local with the caller's settings.
					if (p_remoteProfile == null)
					{
						m_debug.Log("No remote profile currently present, saving new one.");
						m_remoteProvider.Save(p_profile, p_remoteSettings, (p_savedRemoteProfile, p_savedRemoteSettings) =>
						{
							m_localProvider.Save(p_savedRemoteProfile, p_settings, (p_savedLocalProfile, p_savedLocalSettings) =>
							{
								FinishSaveOperation(p_profile, p_settings);
							});
						});
					}
					else
					{
						m_debug.Log("Remote profile loaded. Saving merged profile to local and remote.");

						// Merge receives the caller's profile first and the remote one second. The
						// merged result is written to remote, then to local.
						var mergedProfile = m_merger.Merge(p_profile, p_remoteProfile);
						m_remoteProvider.Save(mergedProfile, p_remoteSettings, (p_savedRemoteProfile, p_savedRemoteSettings) =>
						{
							m_localProvider.Save(p_savedRemoteProfile, p_settings, (p_savedLocalProfile, p_savedLocalSettings) =>
							{
								FinishSaveOperation(mergedProfile, p_settings);
							});
						});
					}

				});
			}
		}

		public void Load(Action<TProfile, TSettings> p_loadedProfile)
		{
			if (m_isLoading)
			{
				m_debug.LogError("Error loading profile, already in load operation.");
				return;
			}

			m_debug.Log("Initiating load operation.");

			m_isLoading = true;
			m_onLoadComplete += p_loadedProfile;

			// Local is read first, so the caller gets the local settings in every branch except
			// the merge branch, where the settings are those reported by the local save.
			m_localProvider.Load((p_localProfile, p_localSettings) =>
			{
				if (m_remoteProvider == null)
				{
					m_debug.Log("No remote provider. Loading local profile.");
					FinishLoadOperation(p_localProfile, p_localSettings);
				}
				else
				{
					m_remoteProvider.Load((p_remoteProfile, p_remoteSettings) =>
					{
						if (p_remoteProfile == null)
						{
							m_debug.Log("No remote profile. Loading local profile.");
							FinishLoadOperation(p_localProfile, p_localSettings);
						}
						else
						{
							if (p_localProfile == null)
							{
								m_debug.Log("No local profile. Loading remote profile.");
								// A missing local profile is not written back here; the remote
								// profile is only returned.
								FinishLoadOperation(p_remoteProfile, p_localSettings);
							}
							else
							{
								// Example: if both profiles serialize to the same JSON, nothing is
								// merged or saved, and the remote profile is returned with the
								// local settings.
								if (ShouldMerge(p_localProfile, p_remoteProfile))
								{
									m_debug.Log("Remote profile loaded. Merging...");

									var mergedProfile = m_merger.Merge(p_localProfile, p_remoteProfile);
									m_remoteProvider.Save(mergedProfile, p_remoteSettings, (p_savedRemoteProfile, p_savedRemoteSettings) =>
									{
										m_localProvider.Save(p_savedRemoteProfile, p_localSettings, (p_savedLocalProfile, p_savedLocalSettings) =>
										{
											FinishLoadOperation(p_savedLocalProfile, p_savedLocalSettings);
										});
									});
								}
								else
								{
									m_debug.Log("Remote profile loaded. No need to merge.");
									FinishLoadOperation(p_remoteProfile, p_localSettings);
								}
							}
						}
					});
				}
			});
		}

		/// <summary>
		/// Success is logged as a non-null profile. The event is cleared after it is invoked so the
		/// next Save starts with no leftover callback, and the busy flag is released last.
		/// </summary>
		private void FinishSaveOperation(TProfile p_profile, TSettings p_settings)
		{
			m_debug.Log("Save operation completed. Success: {0}", p_profile != null);

			if (m_onSaveComplete != null)
			{
				m_onSaveComplete(p_profile, p_settings);
				m_onSaveComplete = null;
			}

			m_isSaving = false;
		}

		private void FinishLoadOperation(TProfile p_profile, TSettings p_settings)
		{
			m_debug.Log("Load operation completed. Success: {0}", p_profile != null);

			if (m_onLoadComplete != null)
			{
				m_onLoadComplete(p_profile, p_settings);
				m_onLoadComplete = null;
			}

			m_isLoading = false;
		}

		/// <summary>
		/// Profiles are compared by their JSON text from a fresh JSONSerializationStrategy, not by
		/// reference. Separately loaded copies with the same content therefore count as equal.
		/// </summary>
		private bool ShouldMerge(TProfile p_profileA, TProfile p_profileB)
		{
			m_debug.Log("Comparing profiles:");

			var serializer = new JSONSerializationStrategy();
			string profileA = serializer.Serialize(p_profileA);
			string profileB = serializer.Serialize(p_profileB);

			bool shouldMerge = !profileA.Equals(profileB);

			m_debug.Log("Profile A: \n\n{0}\n\nProfile B:\n\n{1}\n", profileA, profileB);
			m_debug.Log("Should merge profiles? {0}", shouldMerge);

			return shouldMerge;
		}

	}

}

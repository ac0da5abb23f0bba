/*
 * Persistence provider that keeps no data. Save passes the given profile and settings straight to
 * its callback, and Load reports null for both, which RemotelySyncedPersistenceProvider treats as
 * no remote profile.
 */
using Branevia.SuperstarSoccer.Profile.Merging;
using Branevia.SuperstarSoccer.Profile.Persistence;
using System;


public class GooglePlayPersistenceProvider<TProfile, TSettings> : IPersistenceProvider<TProfile, TSettings>
	where TProfile : class
	where TSettings : class
{

	public void SetProfileMerger(IMergeStrategy<TProfile> p_merger)
	{
	}

	public void Save(TProfile p_profile, TSettings p_settings, Action<TProfile, TSettings> p_onSaveComplete)
	{
		if (p_onSaveComplete != null)
		{
			p_onSaveComplete(p_profile, p_settings);
		}
	}

	public void Save(TProfile p_profile, TSettings p_settings)
	{
	}

	public void Load(Action<TProfile, TSettings> p_onLoadComplete)
	{
		if (p_onLoadComplete != null)
		{
			p_onLoadComplete(null, null);
		}
	}

}

using System;

namespace Branevia.SuperstarSoccer.Profile.Persistence {
    /// <summary>
    /// Both type parameters are limited to classes, so null is a possible value for the profile or
    /// settings passed to Save and to either callback.
    /// </summary>
    public interface IPersistenceProvider<TProfile, TSettings> where TProfile : class
                                                               where TSettings : class {
        #region Methods
        /// <summary>
        /// The merger works on TProfile only, so settings get no merge strategy.
        /// </summary>
        void SetProfileMerger(Merging.IMergeStrategy<TProfile> p_merger);

        /// <summary>
        /// Initiates an asynchronous saving process.
        /// </summary>
        /// <param name="p_profile">The profile to save</param>
        /// <param name="p_settings">The settings to save</param>
        /// <param name="p_onSaveComplete">Called when the profile is done being saved, passing along the data that was saved.</param>
        void Save(TProfile p_profile, TSettings p_settings, Action<TProfile, TSettings> p_onSaveComplete);

        /// <summary>
        /// <see cref="Save(TProfile, TSettings, Action{TProfile, TSettings})"/>
        /// </summary>
        void Save(TProfile p_profile, TSettings p_settings);


        /// <summary>
        /// Initiates an asynchronous loading process.
        /// </summary>
        /// <param name="p_onLoadComplete">Called when the profile and settings were done loading.</param>
        void Load(Action<TProfile, TSettings> p_onLoadComplete);
        #endregion // Methods
    }
}

/*
 * Exercises cloud saving of the player profile from three menu buttons. Awake initializes and
 * authenticates the social manager, then loads the profile through a persistence provider; when no
 * profile comes back, it creates and saves the default profile and settings. Once a profile is
 * held, m_initialized unlocks SaveProfile, ChangeProfile and LoadProfile, and before that each of
 * them only logs and returns. ChangeProfile edits only the in-memory copy, so a change survives
 * only if SaveProfile runs before LoadProfile replaces it. Every result is printed to the Unity
 * console as JSON.
 */
using Branevia.SuperstarSoccer.Profile.Model;
using Branevia.SuperstarSoccer.Profile.Persistence;
using Branevia.SuperstarSoccer.Profile.Serialization;
using Branevia.SuperstarSoccer.SocialFeatures;

namespace Branevia.SuperstarSoccer.Prototype 
{
    /// <summary>
    /// Utility class to test out cloud saving. Since our profile doesn't have any "Save" method, this class is for testing only.
    /// Use 3 buttons (Save, Change, Load) in the pre-game/main menu to test.
    /// </summary>
    public class CloudSaveTester : UnityEngine.MonoBehaviour
    {
        /// <summary>
        /// Backing field for the provider. It is static, so every instance of this component shares
        /// one provider.
        /// </summary>
        private static IPersistenceProvider<SuperstarSoccerProfile, SuperstarSoccerProfile.LocalSettingsData> m_cachedPersistenceProvider;
        /// <summary>
        /// Creates the provider through the factory on first access, passing null, and returns that
        /// same object on every later access.
        /// </summary>
        private static IPersistenceProvider<SuperstarSoccerProfile, SuperstarSoccerProfile.LocalSettingsData> m_persistenceProvider
        {
            get
            {
                if (m_cachedPersistenceProvider == null)
                {
                    m_cachedPersistenceProvider = PersistenceProviderFactory<SuperstarSoccerProfile, SuperstarSoccerProfile.LocalSettingsData>.GetPersistenceProvider(null);
                }
                return m_cachedPersistenceProvider;
            }
        }

        /// <summary>
        /// Serializer used to print the profile.
        /// </summary>
        private JSONSerializationStrategy m_serializer = new JSONSerializationStrategy();

        /// <summary>
        /// Set only inside the load or save callbacks started from Awake; until then the public
        /// methods do nothing but log.
        /// </summary>
        private bool m_initialized = false;
        /// <summary>
        /// Working copy of the profile and its local settings, replaced by each load or save
        /// callback.
        /// </summary>
        private SuperstarSoccerProfile m_profile;
        private SuperstarSoccerProfile.LocalSettingsData m_settings;

	void Awake() 
	{
	    UnityEngine.Debug.Log("[CloudSaveTester] Initializing social manager");
	    // The manager is initialized before Authenticate is called, and the profile load starts
	    // only inside the authentication callback.
	    SocialManager.Instance.Initialize();
	    SocialManager.Instance.Authenticate(
	        (bool succes) =>
	        {
                UnityEngine.Debug.Log("[CloudSaveTester] Authenticated. Initializing provider.");
                m_persistenceProvider.Load(
                    (SuperstarSoccerProfile profile, SuperstarSoccerProfile.LocalSettingsData settings) =>
                    {
                        // A null profile means nothing has been stored yet, so the defaults are
                        // used and saved right away.
                        if (profile == null)
                        {
                            UnityEngine.Debug.Log("[CloudSaveTester] No profile found, creating default.");
                            profile = SuperstarSoccerProfile.DefaultProfile;
                            settings = SuperstarSoccerProfile.DefaultSettings;

                            m_persistenceProvider.Save(profile, settings, (SuperstarSoccerProfile prof, SuperstarSoccerProfile.LocalSettingsData sett) => 
                            {
                                UnityEngine.Debug.Log("[CloudSaveTester] Default profile created and saved.");
                                m_profile = prof;
                                m_settings = sett;
                                PrintProfile(profile);
                                m_initialized = true;    
                            });

                            // Set before the save completes, so the buttons work right away, and
                            // m_profile already holds the default profile at that point.
                            m_profile = profile;
                            m_settings = settings;
                            m_initialized = true;
                        }
                        else
                        {
                            UnityEngine.Debug.Log("[CloudSaveTester] Profile loaded.");
                            m_profile = profile;
                            m_settings = settings;
                            PrintProfile(profile);
                            m_initialized = true;    
                        }
                    });
            }
        );
    }
        

    public void SaveProfile()
    {
        if(m_initialized == false)
        {
            UnityEngine.Debug.Log("[CloudSaveTester] Not initialized!");
            return;
        }

        UnityEngine.Debug.Log("[CloudSaveTester] Save profile");

        // Saves the profile with null passed for the settings. The callback then swaps in the
        // profile and settings the provider returns.
        m_persistenceProvider.Save(
            m_profile,
            null,
            (SuperstarSoccerProfile profile, SuperstarSoccerProfile.LocalSettingsData settings) =>
            {
                UnityEngine.Debug.Log("[CloudSaveTester] Profile saved.");
                m_profile = profile;
                m_settings = settings;
                PrintProfile(profile);
            });

    }

    public void ChangeProfile()
    {
        if(m_initialized == false)
        {
            UnityEngine.Debug.Log("[CloudSaveTester] Not initialized!");
            return;
        }

        UnityEngine.Debug.Log("[CloudSaveTester] Change profile");

        // Adds 6 XP to the held profile only, so 100 becomes 106; nothing is persisted here.
        m_profile.PlayerXP += 6;

        UnityEngine.Debug.Log("[CloudSaveTester] Profile changed but not saved");
        PrintProfile(m_profile);
    }


    public void LoadProfile()
    {
        if(m_initialized == false)
        {
            UnityEngine.Debug.Log("[CloudSaveTester] Not initialized!");
            return;
        }

        UnityEngine.Debug.Log("[CloudSaveTester] Load profile");
        // Overwrites the held profile and settings with the stored ones, so any unsaved
        // ChangeProfile edits are lost.
        m_persistenceProvider.Load(
            (SuperstarSoccerProfile profile, SuperstarSoccerProfile.LocalSettingsData settings) =>
            {
                UnityEngine.Debug.Log("[CloudSaveTester] Profile loaded.");
                m_profile = profile;
                m_settings = settings;
                PrintProfile(profile);
            }
        );
    }

    private void PrintProfile(SuperstarSoccerProfile profile)
    {
        // The JSON text is used only for the log line and is not kept.
        string stringified = m_serializer.Serialize(profile);
        UnityEngine.Debug.Log("[CloudSaveTester] Resulting profile: \n" + stringified);
    }
	
    }
}

// The engine's part of the game's start: loads the boot scene's objects, runs frames until the scene it picks is loaded, prints a summary.
using System;
using System.Collections.Generic;
using Branevia.SuperstarSoccer.Config;
using Branevia.SuperstarSoccer.GameFlow;
using Branevia.SuperstarSoccer.Integration;
using Branevia.SuperstarSoccer.Network.Peer.Photon;
using Branevia.SuperstarSoccer.Profile;
using Branevia.SuperstarSoccer.Profile.View;
using Branevia.SuperstarSoccer.SocialFeatures;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;

namespace Branevia.Host
{
	public static class Program
	{
		/// <summary>
		/// Upper bound on frames to wait for the boot scene to hand over. Reaching it makes the
		/// summary report that no scene loaded and gives exit code 1.
		/// </summary>
		const int MaxFrames = 600;
		// PlayerPrefsPersistenceProvider's key for the saved profile.
		const string ProfileKey = "__@SS2016!profile";

		public static int Main()
		{
			// Checked before any boot object runs, so the summary can compare the profile's
			// presence before and after.
			bool savedBefore = PlayerPrefs.HasKey(ProfileKey);
			SceneManager.sceneLoaded += (scene, mode) => Console.WriteLine("[Host] frame " + Time.frameCount + ": scene " + scene.name + " loaded");
			SceneManager.LoadScene("Boot");
			// LoadScene completes on the next frame, so one frame must run before Boot is the
			// active scene.
			EngineLoop.Frame();
			Scene boot = SceneManager.GetActiveScene();
			LoadSceneOnStart launcher = LoadBootObjects();
			// Stops as soon as another scene is active, or after MaxFrames frames.
			for (int i = 0; i < MaxFrames && SceneManager.GetActiveScene() == boot; i++)
				EngineLoop.Frame();
			bool loaded = SceneManager.GetActiveScene() != boot;

			// Read only if the loader reports a loaded config; otherwise the summary prints
			// "none".
			ClientConfig config = ConfigLoader.IsConfigLoaded ? ConfigLoader.LoadedConfig : null;
			Console.WriteLine("[Host] summary");
			Console.WriteLine("  scene:       " + SceneManager.GetActiveScene().name + (loaded ? "" : " (none loaded in " + MaxFrames + " frames)") + "; SceneToLoad " + launcher.SceneToLoad + ", SceneToLoadFirstTime " + launcher.SceneToLoadFirstTime);
			Console.WriteLine("  profile:     in PlayerPrefs at boot " + YesNo(savedBefore) + ", after " + YesNo(PlayerPrefs.HasKey(ProfileKey)) + "; first start " + ProfileFacade.IsFirstStart());
			Console.WriteLine("               coins " + ProfileFacade.GetTotalCoins() + ", XP " + ProfileFacade.GetPlayerXP() + ", level " + ProfileFacade.GetPlayerLevel());
			Console.WriteLine("  language:    " + ProfileFacade.GetSelectedLanguage() + " (profile), " + TextLocalization.SelectedLanguage + " selected of " + string.Join(", ", TextLocalization.AvailableLanguages) + "; player name " + ProfileFacade.GetPlayerName());
			Console.WriteLine("  sign-in:     " + SocialManager.AuthenticationStatus);
			Console.WriteLine("  config:      " + (config == null ? "none" : "backend " + config.backend.rootEndpoint + ", Photon app id " + config.multiplayer.photonAppId));
			EngineLoop.Quit();
			return loaded ? 0 : 1;
		}

		// The boot scene's objects with its inspector values; as in a scene load, they wake once all are set.
		static LoadSceneOnStart LoadBootObjects()
		{
			List<GameObject> roots = new List<GameObject>();
			Add<ProfileInitializer>(roots);
			Add<GlobalInitializer>(roots);
			Add<ConfigLoader>(roots);
			Add<ProfileSaver>(roots);
			Add<ProfileAudio>(roots).SS2Mixer = new AudioMixer();
			// Resources.Load returns null when no Localization asset of that type exists.
			Add<LocalizationManager>(roots).LocalizationAsset = Resources.Load<TextLocalizationFiles>("Localization");
			Transform plugins = Add<PluginIntegrationRoot>(roots).transform;
			Child<UpsightIntegration>(plugins);
			Child<iOSPersistenceInterface>(plugins);
			Add<UpsightInitializationDispatcher>(roots).EventToFire = UpsightIntegration.EventType.Launch;
			Add<PhotonRegionDiscovery>(roots);
			LoadSceneOnStart launcher = Add<LoadSceneOnStart>(roots);
			launcher.SceneToLoad = "UI_menu";
			launcher.SceneToLoadFirstTime = "Comic";
			launcher.UseLoadingManager = false;
			// Activating the roots only after every value is set means each component wakes with
			// its values already in place.
			foreach (GameObject go in roots)
				go.SetActive(true);
			return launcher;
		}

		static string YesNo(bool value) { return value ? "yes" : "no"; }

		/// <summary>
		/// Objects are created inactive and named after their component type, so nothing runs until
		/// LoadBootObjects activates them.
		/// </summary>
		static T Add<T>(List<GameObject> roots) where T : Component
		{
			GameObject go = new GameObject(typeof(T).Name);
			go.SetActive(false);
			roots.Add(go);
			return go.AddComponent<T>();
		}

		/// <summary>
		/// The child stays active itself but sits under an inactive root, so it wakes together with
		/// that root.
		/// </summary>
		static T Child<T>(Transform parent) where T : Component
		{
			GameObject go = new GameObject(typeof(T).Name);
			go.transform.SetParent(parent);
			return go.AddComponent<T>();
		}
	}
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Branevia.Common.Math.Delaunay.View;
using Branevia.DataStructures;
using Branevia.Engine.Events;
using Branevia.Module;
using Branevia.SuperstarSoccer.AI.Player;
using Branevia.SuperstarSoccer.Balance.Character;
using Branevia.SuperstarSoccer.Environment;
using Branevia.SuperstarSoccer.GameFlow.Facade;
using Branevia.SuperstarSoccer.Gameplay.Championship.Model;
using Branevia.SuperstarSoccer.Input;
using Branevia.SuperstarSoccer.Input.Module;
using Branevia.SuperstarSoccer.Match;
using Branevia.SuperstarSoccer.Network;
using Branevia.SuperstarSoccer.Profile;
using Branevia.SuperstarSoccer.Sound;
using Branevia.SuperstarSoccer.Sound.CrowdChant;
using Branevia.SuperstarSoccer.UI;
using Branevia.SuperstarSoccer.UI.Ingame;
using Branevia.SuperstarSoccer.UI.Ingame.Component;
using Branevia.SuperstarSoccer.UI.MainMenu.Component;
using Branevia.SuperstarSoccer.UI.MainMenu.Component.Championship;
using Branevia.SuperstarSoccer.UI.MainMenu.Controller;
using Branevia.SuperstarSoccer.UI.MainMenu.Flow;
using Branevia.SuperstarSoccer.UI.MainMenu.Model;
using Branevia.SuperstarSoccer.UI.MainMenu.Screen;
using Branevia.SuperstarSoccer.UI.MainMenu.View.Championship;
using Branevia.SuperstarSoccer.Utilities;
using Branevia.Utilities;
using InControl;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using GameInputManager = Branevia.SuperstarSoccer.Input.InputManager;
using InputSignals = Branevia.SuperstarSoccer.Signals.Input;

namespace Branevia.Tests
{
	// Shared code and menu UI: input, localisation, sound, Delaunay, heaps, pool, deep copy, dispatcher, screens, flows.
	public class CommonTests
	{
		/// <summary>
		/// Objects left by the previous test go down with the old scene. With p_profile,
		/// PlayerPrefs are wiped before ProfileFacade.Initialize, so the profile starts as on a
		/// first start; tests that read or save profile data pass true.
		/// </summary>
		static void CleanWorld(bool p_profile = false)
		{
			SceneManager.LoadScene("Test");
			// As in Unity, the scene load completes on the next frame, so this frame is what
			// actually clears the old objects.
			EngineLoop.Frame();
			if (p_profile)
			{
				PlayerPrefs.DeleteAll();
				ProfileFacade.Initialize();
			}
		}

		// The input signals as "Name player [value]", per frame, as the game's input managers pump a module.
		sealed class InputLog : IDisposable
		{
			/// <summary>
			/// Cleared at the start of each Frame call, so it holds only the signals of that one
			/// input pass, in dispatch order.
			/// </summary>
			readonly List<string> m_events = new List<string>();
			/// <summary>
			/// One removal per listener added; Dispose runs them so the static signals stop writing
			/// into a log whose test has ended.
			/// </summary>
			readonly List<Action> m_remove = new List<Action>();

			public InputLog()
			{
				On(InputSignals.OnPassInputBegin, "Pass");
				On(InputSignals.OnPassInputEnd, "PassEnd");
				On(InputSignals.OnSwitchInput, "Switch");
				// Only x and z are printed, so a stick held fully right logs "Shoot 0 1,0" and the
				// test sees the shot lying on the ground plane.
				On(InputSignals.OnShootInputBegin, "Shoot", v => " " + v.x + "," + v.z);
				On(InputSignals.OnShootInputEnd, "ShootEnd");
				On(InputSignals.OnTackleInput, "Tackle");
				On(InputSignals.OnDribbleInput, "Dribble");
				On(InputSignals.OnSpecialMoveInputBegin, "Special");
				// Direction and action signals share the "UI" name and are told apart by the
				// value, for example "UI 0 Right" and "UI 1 Confirm".
				On(InputSignals.OnUIDirection, "UI", d => " " + d);
				On(InputSignals.OnUIAction, "UI", a => " " + a);
			}

			void On<T>(Signal<int, T> p_signal, string p_name, Func<T, string> p_value = null)
			{
				// The listener is kept in a local so the removal closure unregisters this same
				// delegate instance; a new lambda in RemoveListener would not match it.
				Action<int, T> listener = (p, v) => m_events.Add(p_name + " " + p + (p_value == null ? "" : p_value(v)));
				p_signal.AddListener(listener);
				m_remove.Add(() => p_signal.RemoveListener(listener));
			}

			void On(Signal<int> p_signal, string p_name)
			{
				Action<int> listener = p => m_events.Add(p_name + " " + p);
				p_signal.AddListener(listener);
				m_remove.Add(() => p_signal.RemoveListener(listener));
			}

			/// <summary>
			/// The engine frame runs first, then the module's own input pass, so the returned array
			/// holds only what ManageInput dispatched on this frame.
			/// </summary>
			public string[] Frame(InputModule p_module)
			{
				m_events.Clear();
				EngineLoop.Frame();
				p_module.ManageInput();
				return m_events.ToArray();
			}

			public void Dispose() { m_remove.ForEach(r => r()); }
		}

		/// <summary>
		/// A value of 0 releases the control; the module reads the value on its next ManageInput.
		/// </summary>
		static void Press(InputDevice p_pad, InputControlType p_control, float p_value = 1f)
		{
			p_pad.GetControl(p_control).Value = p_value;
		}

		[Fact]
		public void PadButtonsBecomeTheirPlayersSoccerActions()
		{
			CleanWorld();
			InputDevice pad = new InputDevice("Pad");
			using (InputLog log = new InputLog())
			{
				JoystickInputModule module = new JoystickInputModule(1, pad);
				Press(pad, InputControlType.Action1);
				// One press of Action1 by player 1 gives three signals in this order; releasing it
				// gives only PassEnd.
				Assert.Equal(new[] { "Pass 1", "Switch 1", "UI 1 Confirm" }, log.Frame(module));
				Press(pad, InputControlType.Action1, 0f);
				Assert.Equal(new[] { "PassEnd 1" }, log.Frame(module));
			}
		}

		[Fact]
		public void PadMappingHasDeadZonesAimsShotsFiresOncePerPress()
		{
			CleanWorld();
			InputDevice pad = new InputDevice("Pad");
			using (InputLog log = new InputLog())
			{
				JoystickInputModule module = new JoystickInputModule(0, pad);
				// Below 0.2 the stick reads nothing, between the dead zones it is rescaled, from 0.9 it is full.
				Press(pad, InputControlType.LeftStickRight, 0.15f);
				// 0.15 lies below the inner dead zone, so the direction stays zero and no UI
				// direction fires.
				log.Frame(module);
				Assert.Equal(Vector2.zero, module.GetDirection());
				Press(pad, InputControlType.LeftStickRight, 0.55f);
				// Moving from no reading into the live range fires one UI direction.
				Assert.Equal(new[] { "UI 0 Right" }, log.Frame(module));
				// Rescaling between the dead zones 0.2 and 0.9: (0.55 - 0.2) / (0.9 - 0.2) = 0.5.
				Assert.Equal(0.5f, module.GetDirection().x, 3);
				Press(pad, InputControlType.LeftStickRight, 0.95f);
				Press(pad, InputControlType.Action3);
				// The shot aims along the stick on the ground; a held stick or button sends nothing more.
				Assert.Equal(new[] { "Shoot 0 1,0", "UI 0 SecondaryB" }, log.Frame(module));
				Assert.Empty(log.Frame(module));
				Press(pad, InputControlType.Action3, 0f);
				Press(pad, InputControlType.LeftStickRight, 0f);
				Press(pad, InputControlType.DPadUp);
				Press(pad, InputControlType.Action2);
				Press(pad, InputControlType.Action4);
				// Releasing Action3 gives ShootEnd, and the three new presses arrive in the same
				// frame; the soccer signals come before the UI ones in the expected order.
				Assert.Equal(new[] { "ShootEnd 0", "Tackle 0", "Dribble 0", "Special 0", "UI 0 Up", "UI 0 Cancel", "UI 0 SecondaryA" }, log.Frame(module));
				// With the stick released, the direction comes from DPadUp alone at full length.
				Assert.Equal(1f, module.GetDirection().y, 3);
			}
		}

		[Fact]
		public void InputManagerGivesModulesToLocalPlayersOnly()
		{
			// ChangeInputScheme below writes the scheme to the profile, so the profile must start
			// clean.
			CleanWorld(true);
			GameObject indicator = new GameObject("Indicator");
			// The indicator object stays inactive; its component is handed to the manager as the
			// prefab for player indicators.
			indicator.SetActive(false);
			GameObject root = new GameObject("InputManager");
			root.AddComponent<GameInputManager>().CharacterIndicatorPrefab = indicator.AddComponent<ActiveCharacterIndicator>();
			// Lets the manager run its start-up before players are added.
			EngineLoop.Frame();
			try
			{
				BasePlayerInput ai = GameInputManager.AddPlayer(FieldSide.Left, TeamControl.AI);
				BasePlayerInput local = GameInputManager.AddPlayer(FieldSide.Right, TeamControl.LocalPlayer);
				EngineLoop.Frame();
				// Ids follow the order of AddPlayer: the AI player gets 0 and a PlayerInputAgent,
				// the local player gets 1 and a PlayerInput.
				Assert.True(ai is PlayerInputAgent && ai.PlayerId == 0 && local is PlayerInput && local.PlayerId == 1);
				Assert.Same(local, GameInputManager.GetLocalPlayerInput());
				Assert.Equal(FieldSide.Right, local.ActiveIndicator.Team);
				// Only a player with a module reads movement, only while input is enabled.
				Func<int, bool> reads = id => { bool module; GameInputManager.GetPlayerMovement(id, out module); return module; };
				// InputEnabled is still false, so even the local player reads no movement.
				Assert.False(reads(1));
				GameInputManager.InputEnabled = true;
				Assert.True(reads(1) && !reads(0));

				// Without a pad a physical scheme falls back to the virtual one, which the profile keeps.
				GameInputManager.ChangeInputScheme(1, new InputSchemeConfig { InputScheme = EInputScheme.PhysicalJoystick }, true);
				Assert.True(ProfileFacade.GetSelectedInputScheme() == InputSchemeConfig.DefaultVirtual && !ProfileFacade.GetInputLeftHandedness());
				Assert.True(reads(1));

				// A match reset removes every player; after the frame both inputs compare equal to
				// null, as destroyed Unity objects do.
				Branevia.SuperstarSoccer.Signals.Match.OnMatchReset.Dispatch();
				EngineLoop.Frame();
				Assert.Null(GameInputManager.GetLocalPlayerInput());
				Assert.True(local == null && ai == null);
			}
			finally
			{
				// InputEnabled is static; putting it back keeps later tests from starting with
				// input on.
				GameInputManager.InputEnabled = false;
			}
		}

		// A new session: the manager initialises the texts once per process.
		static void AddLocalizationManager(TextLocalizationFiles p_asset, string p_language, bool p_newSession)
		{
			if (p_newSession)
				typeof(LocalizationManager).GetField("m_wasInitialized", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
			GameObject go = new GameObject("Localization");
			// The object is inactive while the asset and language are assigned, so the manager's
			// start-up sees both already set.
			go.SetActive(false);
			LocalizationManager manager = go.AddComponent<LocalizationManager>();
			manager.LocalizationAsset = p_asset;
			manager.DefaultLanguage = p_language;
			go.SetActive(true);
		}

		static TextLocalize AddLabel(string p_key)
		{
			GameObject go = new GameObject("Label");
			go.SetActive(false);
			// The Text goes on before TextLocalize, and the key is set before activation, so the
			// label finds its Text and writes it when it becomes active.
			go.AddComponent<Text>();
			TextLocalize localize = go.AddComponent<TextLocalize>();
			localize.Key = p_key;
			go.SetActive(true);
			return localize;
		}

		[Fact]
		public void LabelsFollowTheSelectedLanguage()
		{
			CleanWorld();
			AddLocalizationManager(Resources.Load<TextLocalizationFiles>("Localization"), "French", true);
			TextLocalize label = AddLabel("player_name_generic");
			Text text = label.GetComponent<Text>();
			// French is the default language, so the label shows the French text as soon as it is
			// active.
			Assert.Equal("Joueur", text.text);
			Assert.Equal("Trophée d'or de Finn", LocalizationFacade.GetChampionshipTrophyText(CharacterModel.Finn, 1));
			// Selecting another language rewrites a label that is already shown.
			Assert.True(TextLocalization.SelectLanguage("ENGLISH"));
			Assert.Equal("Player", text.text);
			// Setting ForceUpperCase applies at once, without another language change.
			label.ForceUpperCase = true;
			Assert.Equal("PLAYER", text.text);
		}

		[Fact]
		public void LocalizationFallsBackAndInitialisesOncePerSession()
		{
			CleanWorld();
			TextLocalizationFiles files = ScriptableObject.CreateInstance<TextLocalizationFiles>();
			// Single quotes are turned into double quotes to make valid JSON: English holds keys a
			// and b, French only a.
			JsonUtility.FromJsonOverwrite("{'Languages':[{'Name':'English','Entries':[{'Key':'a','Value':'A'},{'Key':'b','Value':'B'}]},{'Name':'French','Entries':[{'Key':'a','Value':'Fa'}]}]}".Replace('\'', '"'), files);
			try
			{
				AddLocalizationManager(files, "French", true);
				// Without a new session the second manager does not initialise again, so the
				// French default and the small asset from the first stay selected.
				AddLocalizationManager(Resources.Load<TextLocalizationFiles>("Localization"), "English", false);
				Assert.Equal("French", TextLocalization.SelectedLanguage);
				// In French, a gives its own text, b falls back to English, an unknown key comes
				// back as the key itself, and null stays null.
				Assert.Equal(new[] { "Fa", "B", "missing", null }, new[] { "a", "b", "missing", null }.Select(TextLocalization.Get));
				// GetAll lists one value per language in asset order, with the key standing in
				// where a language has no entry: French has no b, so the fourth value is "b".
				Assert.Equal(new[] { "A", "Fa", "B", "b" }, TextLocalization.GetAll("a").Concat(TextLocalization.GetAll("b")));
				TextLocalize label = AddLabel("a");
				// A language not in the asset is refused and French stays selected.
				Assert.False(TextLocalization.SelectLanguage("Klingon"));
				label.enabled = false;
				// Language names match regardless of case, so "english" selects English.
				Assert.True(TextLocalization.SelectLanguage("english"));
				// The disabled label is not refreshed, so it keeps the French text it had.
				Assert.Equal("Fa", label.GetComponent<Text>().text);
			}
			finally
			{
				// TextLocalization is static; reloading the full asset keeps later tests from
				// seeing the two-language test data.
				TextLocalization.Initialize(Resources.Load<TextLocalizationFiles>("Localization"));
			}
		}

		// An audio group as a character or scene loads it: one object per variation, named like the group.
		static List<AudioSource> AudioGroup(string p_name, int p_variations, float p_volume)
		{
			List<AudioSource> variations = new List<AudioSource>();
			for (int i = 0; i < p_variations; i++)
			{
				AudioSource source = new GameObject(p_name).AddComponent<AudioSource>();
				// Each variation gets its own clip, so a played copy can be traced back to the
				// group by its clip.
				source.clip = new AudioClip();
				source.volume = p_volume;
				// The group is fully 3D, so a copy with spatialBlend 0 can only come from the 2D
				// call.
				source.spatialBlend = 1f;
				variations.Add(source);
			}
			return variations;
		}

		static List<AudioSource> Playing(List<AudioSource> p_group)
		{
			// Sources with the group's name that are not the group's own objects: the copies the
			// dispatcher played from it.
			return UnityEngine.Object.FindObjectsOfType<AudioSource>().Where(s => s.name == p_group[0].name && !p_group.Contains(s)).ToList();
		}

		[Fact]
		public void AnimationSoundEventsPlayTheGroupsVariations()
		{
			CleanWorld();
			List<AudioSource> kick = AudioGroup("sfx_kick", 2, 0.5f);
			GameObject character = new GameObject("Character");
			character.transform.position = new Vector3(3f, 0f, 4f);
			SoundEventDispatcher dispatcher = character.AddComponent<SoundEventDispatcher>();
			dispatcher.PlaySound3DAttached("sfx_kick");
			AudioSource attached = Assert.Single(Playing(kick));
			// The attached copy keeps the variation's volume and 3D blend, does not loop, and is
			// parented to the character.
			Assert.True(attached.isPlaying && !attached.loop && attached.volume == 0.5f && attached.spatialBlend == 1f && attached.transform.parent == character.transform);
			Assert.Contains(attached.clip, kick.Select(v => v.clip));

			dispatcher.PlaySound3D("sfx_kick");
			dispatcher.PlaySound2D("sfx_kick");
			dispatcher.PlaySound2D("sfx_unknown");
			// Moving the character after playing shows which copy follows it and which stays where
			// it was played.
			character.transform.position = Vector3.zero;
			List<AudioSource> played = Playing(kick);
			// Three copies: attached, 3D and 2D. The unknown group plays nothing, checked two
			// lines below.
			Assert.Equal(3, played.Count);
			Assert.Contains(played, s => s.transform.position == new Vector3(3f, 0f, 4f) && s.transform.parent != character.transform);
			Assert.Contains(played, s => s.spatialBlend == 0f);
			Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<AudioSource>(), s => s.name == "sfx_unknown");

			// A conditional event plays once a listener answers its condition with true.
			AnimationEvent hasBall = new AnimationEvent { intParameter = 1, stringParameter = "sfx_kick" };
			// With no condition listener yet, the conditional event plays nothing, so the count
			// stays at 3.
			dispatcher.PlaySound3DCondition(hasBall);
			Assert.Equal(3, Playing(kick).Count);
			// The listener answers only condition 1, the event's intParameter, and sets the value
			// true.
			dispatcher.AddConditionListener((int c, out bool v) => { v = true; return c == 1; });
			dispatcher.PlaySound3DCondition(hasBall);
			Assert.Equal(4, Playing(kick).Count);
		}

		[Fact]
		public void CrowdChantFadesInLoopsThenFadesOut()
		{
			CleanWorld();
			List<AudioSource> group = AudioGroup("sfx_environment_crowd_cheer_finn", 1, 0.8f);
			CrowdChantSystem chants = new GameObject("Crowd").AddComponent<CrowdChantSystem>();
			// MatchEnd is registered as a force-stop trigger for the second half of the test.
			chants.MinimumChantDuration = 2f;
			chants.ForceStopTriggers.Add(SceneTrigger.MatchEnd);
			EngineLoop.Frame();
			CrowdChantSystem.PlayChant(CharacterModel.Finn, SceneTrigger.None, 0f, 1f, 0.5f);
			EngineLoop.Run(3);
			AudioSource chant = Assert.Single(Playing(group));
			// A few frames in, the chant loops and is still early in its fade-in, well under the
			// group's 0.8.
			Assert.True(chant.isPlaying && chant.loop && chant.volume > 0f && chant.volume < 0.2f);
			EngineLoop.Run(60);
			// The fade-in has reached the group's volume of 0.8.
			Assert.Equal(0.8f, chant.volume, 3);
			EngineLoop.Run(70);
			// Looping is switched off and the volume is falling: the fade-out has begun.
			Assert.True(!chant.loop && chant.volume > 0f && chant.volume < 0.79f);
			EngineLoop.Run(40);
			// Once faded out, the copy is removed.
			Assert.Empty(Playing(group));

			// A force-stop trigger fades out the chant in 0.5 s, even when its loop time runs out during the fade.
			CrowdChantSystem.PlayChant(CharacterModel.Finn, SceneTrigger.None, 0f, 0f, 0.5f);
			EngineLoop.Run(100);
			// After 100 frames this chant is still looping.
			Assert.True(Assert.Single(Playing(group)).loop);
			Branevia.SuperstarSoccer.Signals.Environment.OnSceneTrigger.Dispatch(SceneTrigger.MatchEnd, new SceneTriggerData());
			EngineLoop.Run(34);
			Assert.Empty(Playing(group));
		}

		[Fact]
		public void XpBarsLoopSoundStopsWhenAddedTwiceOrDestroyedMidway()
		{
			CleanWorld(true);
			List<AudioSource> group = AudioGroup("sfx_ui_ingame_endmatch_pointcount_loop", 1, 1f);
			GameObject bar = new GameObject("XP");
			bar.AddComponent<Animator>();
			PlayerStatsComponent stats = bar.AddComponent<PlayerStatsComponent>();
			stats.LevelNumberLabel = bar.AddComponent<Text>();
			stats.TotalXPLabel = new GameObject("Total").AddComponent<Text>();
			stats.XPSlider = bar.AddComponent<Slider>();
			stats.RollingLabel = new GameObject("Rolling").AddComponent<RollingValueComponent>();
			// The rolling label is given a high speed.
			stats.RollingLabel.Speed = 1000f;
			EngineLoop.Frame();

			stats.AddXP(30);
			stats.AddXP(30);
			EngineLoop.Run(30);
			// Two AddXP calls in a row must not leave the point-count loop playing.
			Assert.DoesNotContain(Playing(group), s => s.isPlaying);
			stats.AddXP(30);
			EngineLoop.Frame();
			// A third add after the first two have settled starts exactly one playing copy of the
			// loop.
			Assert.Single(Playing(group), s => s.isPlaying);
			// Destroying the bar mid-count stops the loop after the frame.
			UnityEngine.Object.Destroy(bar);
			EngineLoop.Frame();
			Assert.DoesNotContain(Playing(group), s => s.isPlaying);
		}

		[Fact]
		public void RandomPickWithAConditionTakesOnlyMatchingItems()
		{
			int[] items = { 1, 2, 3, 4 };
			for (int i = 0; i < 50; i++)
				Assert.Equal(1, items.GetRandomItem(v => v == 1));
			HashSet<int> picked = new HashSet<int>();
			for (int i = 0; i < 200; i++)
				picked.Add(items.GetRandomItem(v => v % 2 == 0));
			// Over 200 draws from {2, 4} the chance of never drawing one of them is about 2 ×
			// 0.5^200, so both show up.
			Assert.Equal(new[] { 2, 4 }, picked.OrderBy(v => v));
		}

		static DelaunaySetView DelaunaySet(params Vector3[] p_points)
		{
			// Each child's position is one point of the set; Recalculate triangulates them.
			DelaunaySetView set = new GameObject("Formation").AddComponent<DelaunaySetView>();
			for (int i = 0; i < p_points.Length; i++)
			{
				GameObject child = new GameObject("P" + i);
				child.transform.SetParent(set.transform);
				child.transform.position = p_points[i];
			}
			set.Recalculate();
			return set;
		}

		// The weighted position of the points returned, checking the weights sum to one.
		static Vector3 Interpolate(DelaunaySetView p_set, Vector3 p_position, List<Transform> p_points)
		{
			List<float> weights = new List<float>();
			// Cleared so only the points of this call are left for the caller to read.
			p_points.Clear();
			Assert.True(p_set.GetInterpolationValues(p_position, p_points, weights));
			Assert.Equal(1f, weights.Sum(), 3);
			Vector3 result = Vector3.zero;
			for (int i = 0; i < p_points.Count; i++)
				result += p_points[i].position * weights[i];
			return result;
		}

		[Fact]
		public void DelaunaySetInterpolatesInItsTrianglesOrAlongItsHull()
		{
			CleanWorld();
			// A flat rhombus: the Delaunay triangulation splits it along the short diagonal.
			DelaunaySetView set = DelaunaySet(Vector3.zero, new Vector3(2f, 0f, -1f), new Vector3(4f, 0f, 0f), new Vector3(2f, 0f, 1f));
			List<Transform> points = new List<Transform>();
			Vector3 result = Interpolate(set, new Vector3(1f, 0f, 0.2f), points);
			Assert.Equal(new[] { "P0", "P1", "P3" }, points.Select(p => p.name).OrderBy(n => n));
			// Barycentric weights there are P0 0.5, P1 0.15, P3 0.35, and they give back the query
			// point.
			Assert.True(Vector3.Distance(result, new Vector3(1f, 0f, 0.2f)) < 0.001f);
			// Outside the hull: the nearest edge's two ends, or the nearest corner alone.
			set.transform.position = new Vector3(10f, 0f, 0f);
			// (13.5, 0, 1.5) lies beyond edge P3 to P2 and projects halfway along it, onto (13, 0,
			// 0.5).
			Assert.True(Vector3.Distance(new Vector3(13f, 0f, 0.5f), Interpolate(set, new Vector3(13.5f, 0f, 1.5f), points)) < 0.001f);
			Assert.Equal(2, points.Count);
			// (20, 0, 0.1) projects past P2 on both edges meeting at P2, so P2 alone takes the
			// full weight.
			Interpolate(set, new Vector3(20f, 0f, 0.1f), points);
			Assert.Equal("P2", Assert.Single(points).name);
		}

		[Fact]
		public void HeapsHandOutTheirDominatingItemFirst()
		{
			// The duplicate 3 checks that equal items come out twice.
			int[] values = { 5, 3, 9, 1, 7, 3, 8, 0, 6 };
			MinHeap<int> min = new MinHeap<int>(values);
			MaxHeap<int> max = new MaxHeap<int>();
			Array.ForEach(values, max.Add);
			Assert.True(min.GetMin() == 0 && min.Count == values.Length);
			List<int> fromMin = new List<int>(), fromMax = new List<int>();
			while (min.Count > 0)
				fromMin.Add(min.ExtractDominating());
			while (max.Count > 0)
				fromMax.Add(max.ExtractDominating());
			Assert.Equal(values.OrderBy(v => v), fromMin);
			Assert.Equal(values.OrderByDescending(v => v), fromMax);
			// Taking from an empty heap throws.
			Assert.Throws<InvalidOperationException>(() => min.ExtractDominating());
		}

		[Fact]
		public void ObjectPoolReusesRecycledInstancesAcrossScenes()
		{
			CleanWorld();
			GameObject prefab = new GameObject("PooledCard");
			prefab.SetActive(false);
			// Kept alive across scene loads so the pool's prefab survives the CleanWorld below.
			UnityEngine.Object.DontDestroyOnLoad(prefab);
			ObjectPool.CreatePool(prefab, 1);
			CleanWorld();
			Transform parent = new GameObject("Cards").transform;
			GameObject a = ObjectPool.Spawn(prefab, parent, new Vector3(1f, 2f, 3f), Quaternion.identity);
			// The pool was created with one instance; this second spawn needs a new one.
			GameObject b = ObjectPool.Spawn(prefab);
			// Spawned copies keep the inactive state of the prefab.
			Assert.True(a != null && b != null && a != b && a != prefab && !a.activeSelf);
			Assert.True(a.transform.parent == parent && a.transform.localPosition == new Vector3(1f, 2f, 3f));
			Assert.Equal(2, ObjectPool.GetSpawned(prefab.transform, null, false).Count);
			a.SetActive(true);
			// Recycling deactivates the instance and removes it from the spawned list, and the
			// next spawn hands back this same instance.
			ObjectPool.Recycle(a);
			Assert.False(a.activeSelf);
			Assert.Single(ObjectPool.GetSpawned(prefab.transform, null, false));
			Assert.Same(a, ObjectPool.Spawn(prefab, parent));

			// Spawned instances that go down with their scene are dropped.
			CleanWorld();
			// The scene load destroyed both spawned instances, and the pool no longer lists them,
			// yet it can still spawn.
			Assert.Empty(ObjectPool.GetSpawned(prefab.transform, null, false));
			Assert.NotNull(ObjectPool.Spawn(prefab));
		}

		[Fact]
		public void SavedChampionshipIsADeepCopy()
		{
			CleanWorld(true);
			SinglePlayerChampionshipModel championship = SinglePlayerChampionshipModel.Create(8, new TeamFormation(CharacterModel.Jake));
			ProfileFacade.SaveChampionship(championship);
			// Read before the original is changed, to compare with what was saved.
			CharacterModel seeded = championship.AllMatches[3].LeftTeamCaptain;
			championship.AllMatches[3].LeftTeamCaptain = CharacterModel.None;
			championship.AllMatches.RemoveAt(2);
			SinglePlayerChampionshipModel saved = ProfileFacade.GetChampionship();
			// Removing a match from the original does not shrink the saved copy.
			Assert.Equal(8, saved.AllMatches.Count);
			Assert.True(saved.AllMatches[3].LeftTeamCaptain == seeded && saved.PlayerTeam.Captain == CharacterModel.Jake && saved.MaxStage == 2);
			saved.AllMatches[3].LeftScore = 4;
			// Changing a championship that GetChampionship returned leaves the stored one as it
			// was.
			Assert.Equal(-1, ProfileFacade.GetChampionship().AllMatches[3].LeftScore);
		}

		sealed class Listener : BaseModule<object>, IUpdatable
		{
			public int Updates, Destroys;
			public void Update() { Updates++; }
			/// <summary>
			/// base.Destroy is called so BaseModule's own teardown still runs after the count.
			/// </summary>
			public override void Destroy() { Destroys++; base.Destroy(); }
		}

		[Fact]
		public void EventDispatcherUpdatesAndTearsDownEachListenerOnce()
		{
			CleanWorld();
			UnityEventDispatcher dispatcher = new GameObject("Dispatcher").AddComponent<UnityEventDispatcher>();
			UnityEventDispatcher second = new GameObject("Second").AddComponent<UnityEventDispatcher>();
			Listener listener = new Listener(), other = new Listener();
			// A listener registered twice is called once; an unregistered one not at all.
			dispatcher.Register(listener);
			dispatcher.Register(listener);
			dispatcher.Register(other);
			dispatcher.Unregister(other);
			EngineLoop.Run(3);
			// Only the first dispatcher becomes Instance; the second is destroyed and compares
			// equal to null.
			Assert.True(UnityEventDispatcher.Instance == dispatcher && second == null);
			Assert.True(listener.Updates == 3 && other.Updates == 0);
			// Torn down, the listeners get no more updates nor a second teardown.
			dispatcher.OnDestruction();
			Assert.Equal(1, listener.Destroys);
			EngineLoop.Run(2);
			Assert.Equal(3, listener.Updates);
			// Destroying the object after OnDestruction neither destroys the listeners again nor
			// touches the unregistered one, and clears Instance.
			UnityEngine.Object.Destroy(dispatcher.gameObject);
			EngineLoop.Frame();
			Assert.True(listener.Destroys == 1 && other.Destroys == 0 && UnityEventDispatcher.Instance == null);
		}

		[Fact]
		public void ModuleHolderUpdatesAndTearsDownEachModuleOnce()
		{
			// A plain object holder with no scene objects, so no CleanWorld is needed.
			ModuleHolder<IModule> holder = new ModuleHolder<IModule>();
			Listener[] modules = { new Listener(), new Listener(), new Listener() };
			Array.ForEach(modules, holder.AddModule);
			// A module destroyed on its own gets no more updates; the holder's teardown destroys the others once.
			modules[1].Destroy();
			holder.Update();
			Assert.Equal(new[] { 1, 0, 1 }, modules.Select(m => m.Updates));
			holder.Destroy();
			Assert.Equal(new[] { 1, 1, 1 }, modules.Select(m => m.Destroys));
		}

		// The menu scene's screen manager with one screen definition per type, and the coin and XP views each screen sets.
		static ScreensManager Menu(params EScreenType[] p_screens)
		{
			GameObject views = new GameObject("Views");
			views.AddComponent<Animator>();
			// The views are disabled components that the screens find and set.
			views.AddComponent<PlayerCoinsView>().enabled = false;
			views.AddComponent<PlayerStatsComponent>().enabled = false;
			GameObject root = new GameObject("ScreensManager");
			// The root stays inactive while the screen children are added, so the manager's
			// start-up sees every definition.
			root.SetActive(false);
			root.AddComponent<Animator>();
			ScreensManager manager = root.AddComponent<ScreensManager>();
			foreach (EScreenType type in p_screens)
			{
				GameObject screen = new GameObject(type.ToString());
				screen.transform.SetParent(root.transform);
				ScreenDefinition definition = screen.AddComponent<ScreenDefinition>();
				definition.ScreenType = type;
				definition.ScreenTitleKey = string.Empty;
			}
			root.SetActive(true);
			EngineLoop.Frame();
			return manager;
		}

		// A click on a flow or screen button, then the end of the screen animations.
		static bool Click(ScreensManager p_manager, ENavigationAction p_action, EScreenType p_target = EScreenType.None)
		{
			// The handled flag is taken before the frame and before ClearPreviousScreen end the
			// transition.
			bool handled = ScreensManager.HandleActionEntry(new ActionEntry { Action = p_action, TargetScreen = p_target });
			EngineLoop.Frame();
			p_manager.ClearPreviousScreen();
			return handled;
		}

		[Fact]
		public void ScreensKeepHistoryAndWaitForTheOutgoingScreen()
		{
			CleanWorld(true);
			ScreensManager manager = Menu(EScreenType.ChooseGameMode, EScreenType.SelectCaptain, EScreenType.SelectTeam, EScreenType.Settings);
			Animator animator = manager.GetComponent<Animator>();
			manager.CardPrefab = new GameObject("Card");
			manager.GetComponentInChildren<ScreenDefinition>().Cards.Add(new ScreenDefinition.CardEntry { Type = CardType.Online, HideForMobile = true });
			manager.GetComponentInChildren<ScreenDefinition>().Cards.Add(new ScreenDefinition.CardEntry { Type = CardType.QuickMatch });
			BuildTeamData data = new BuildTeamData(TeamControl.LocalPlayer, new TeamFormation(CharacterModel.Finn), TeamType.YourTeam);
			List<BaseScreenData> spawned = new List<BaseScreenData>();
			int despawned = 0;
			ScreensManager.ShowScreen(EScreenType.ChooseGameMode);
			// Listens on the first screen so its despawn is counted when the next screen is shown.
			ScreensManager.SpawnedScreen.OnDespawn.AddListener(() => despawned++);
			Assert.Equal(EScreenType.ChooseGameMode, ScreensManager.SpawnedScreen.ScreenType);
			// With no outgoing screen, the first screen comes in without a transition.
			Assert.True(animator.GetBool("In-ChooseGameMode") && !ScreensManager.IsDoingTransition);
			// A card hidden on mobile is still instantiated on other platforms.
			Assert.Equal(2, ScreensManager.SpawnedScreen.InstantiatedCards.Count);

			ScreensManager.ShowScreen(EScreenType.SelectCaptain, data);
			ScreensManager.SpawnedScreen.OnSpawn.AddListener(spawned.Add);
			// Showing the second screen despawns the first.
			Assert.Equal(1, despawned);
			// Until the animation clears the outgoing screen, clicks are refused.
			Assert.True(ScreensManager.IsDoingTransition);
			Assert.False(Click(manager, ENavigationAction.CloseScreen, EScreenType.SelectCaptain));
			// The refused click still ends the transition through Click's ClearPreviousScreen.
			Assert.False(ScreensManager.IsDoingTransition);

			// Closing the top screens shows the one below with its own data.
			ScreensManager.ShowScreen(EScreenType.SelectTeam);
			manager.ClearPreviousScreen();
			Assert.True(Click(manager, ENavigationAction.GoToScreen, EScreenType.Settings));
			Assert.Equal(EScreenType.Settings, ScreensManager.CurrentScreen);
			// Closing SelectTeam also closes Settings above it, so SelectCaptain returns and is
			// spawned again with the data it was first shown with.
			ScreensManager.CloseScreen(EScreenType.SelectTeam);
			Assert.Equal(EScreenType.SelectCaptain, ScreensManager.CurrentScreen);
			Assert.Same(data, Assert.Single(spawned));
			manager.ClearPreviousScreen();
			ScreensManager.CloseScreen(EScreenType.ChooseGameMode);
			// Closing the bottom screen empties the history.
			Assert.True(ScreensManager.CurrentScreen == EScreenType.None && ScreensManager.SpawnedScreen == null);
		}

		[Fact]
		public void ChampionshipBracketsWithoutAChampionshipPlayASimulatedRound()
		{
			CleanWorld(true);
			// No championship is stored, so the brackets fall back to a simulated round.
			GameFlowFacade.ResetChampionship();
			ScreensManager manager = Menu(EScreenType.ChampionshipBrackets);
			GameObject screen = manager.GetComponentInChildren<ScreenDefinition>().gameObject;
			// The screen is inactive while the view and controller are wired, so the controller's
			// start-up sees them all.
			screen.SetActive(false);
			ChampionshipScreenView view = screen.AddComponent<ChampionshipScreenView>();
			view.CaptainContainer = new GameObject("Cell");
			view.CaptainContainer.AddComponent<ChampionshipCaptainCellComponent>();
			view.FailedCellContainer = new GameObject("Failed").transform;
			view.RoundNameComponent = new GameObject("Round").AddComponent<ChampionshipRoundNameComponent>();
			view.RoundNameComponent.RoundName = view.RoundNameComponent.gameObject.AddComponent<Text>();
			view.LoserFinalGO = new GameObject("LoserFinal");
			view.LeaveButtonGO = new GameObject("Leave");
			screen.AddComponent<ChampionshipScreenController>().ScreenView = view;
			screen.SetActive(true);
			List<string> errors = new List<string>();
			// Exceptions thrown inside the screen's updates are logged, not thrown into the test,
			// so they are collected here.
			Application.LogCallback collect = (m, st, t) => { if (t == LogType.Exception) errors.Add(m); };
			Application.logMessageReceived += collect;
			try
			{
				ScreensManager.ShowScreen(EScreenType.ChampionshipBrackets);
				// The simulated round moves on after 1.5 s.
				EngineLoop.Run(120);
			}
			finally
			{
				// logMessageReceived is static; unsubscribing keeps this test's list out of later
				// tests.
				Application.logMessageReceived -= collect;
			}
			Assert.Empty(errors);
			// The round has finished, so the Leave button is shown.
			Assert.True(view.LeaveButtonGO.activeSelf);
		}

		[Fact]
		public void IngameMenuKeepsTheLatestMenusScreens()
		{
			CleanWorld();
			Func<IngameMenuScreen> menu = () =>
			{
				// Each call builds a full menu: a root with one Pause screen child and the
				// initializer.
				GameObject root = new GameObject("IngameMenu");
				IngameMenuScreen screen = new GameObject("Pause").AddComponent<IngameMenuScreen>();
				screen.ScreenType = EScreenType.Pause;
				screen.transform.SetParent(root.transform);
				root.AddComponent<IngameMenuInitializer>();
				return screen;
			};
			IngameMenuScreen old = menu(), current = menu();
			// The old menu going away after the new one came up leaves the new screen registered.
			old.transform.parent.gameObject.SetActive(false);
			Assert.Same(current, OldScreenManager.GetScreen(EScreenType.Pause));
		}

		[Fact]
		public void QuickMatchFlowStartsTheChosenCaptain()
		{
			CleanWorld(true);
			ScreensManager manager = Menu(EScreenType.SelectCaptain, EScreenType.SelectTeam);
			BuildTeamData team = null;
			manager.GetComponentInChildren<ScreenDefinition>().OnSpawn.AddListener(d => team = (BuildTeamData)d);
			// Picks whichever of Jake and Steven is not the saved captain, so the change can be
			// seen in the profile.
			CharacterModel picked = ProfileFacade.GetDefaultTeamFormation(TeamControl.LocalPlayer, FieldSide.Left).Captain == CharacterModel.Jake ? CharacterModel.Steven : CharacterModel.Jake;
			// Ends any flow left from an earlier test.
			MainMenuFlowManager.CancelFlow(false);
			MainMenuFlowManager.StartFlow(EFlowType.QuickMatch);
			Assert.Equal(EScreenType.SelectCaptain, ScreensManager.CurrentScreen);
			// team was set by the OnSpawn listener on the first definition, SelectCaptain, when
			// the flow showed it.
			team.TeamFormation.SetCharacter(TeamPosition.Captain, picked);
			Assert.True(Click(manager, ENavigationAction.Next));
			Assert.Equal(EScreenType.SelectTeam, ScreensManager.CurrentScreen);
			// Next from SelectCaptain writes the chosen captain to the profile.
			Assert.Equal(picked, ProfileFacade.GetDefaultTeamFormation(TeamControl.LocalPlayer, FieldSide.Left).Captain);
			Click(manager, ENavigationAction.Next);
			// The second Next ends the flow and clears the screens.
			Assert.True(!MainMenuFlowManager.HasFlow && ScreensManager.SpawnedScreen == null);
			Branevia.SuperstarSoccer.GameFlow.Model.MatchInfo match = GameFlowFacade.GetMatchInfo();
			Assert.True(match.GetTeam(FieldSide.Left).Captain == picked && match.GetTeam(FieldSide.Left).Control == TeamControl.LocalPlayer);
			Assert.Equal(TeamControl.AI, match.GetTeam(FieldSide.Right).Control);
		}

		[Fact]
		public void WaitingScreenSendsNextEachTimeItIsShown()
		{
			CleanWorld(true);
			ScreensManager manager = Menu(EScreenType.SelectCaptain, EScreenType.SelectTeam, EScreenType.WaitingForOpponent);
			// Index 2 is WaitingForOpponent, in the order given to Menu.
			manager.GetComponentsInChildren<ScreenDefinition>()[2].gameObject.AddComponent<WaitingForOpponentScreenController>();
			// These static flags make the match look ready to the waiting screen controller.
			Matchmaker.MatchIsReady = NetworkManager.StadiumWasSelected = NetworkManager.RemoteTeamWasSelected = true;
			try
			{
				MainMenuFlowManager.CancelFlow(false);
				MainMenuFlowManager.StartFlow(EFlowType.QuickMatch);
				Action wait = () => { ScreensManager.ShowScreen(EScreenType.WaitingForOpponent); manager.ClearPreviousScreen(); EngineLoop.Frame(); };
				// Once ready, the waiting screen sends Next each time it is shown: from the captain to the team, then out of the flow.
				wait();
				Assert.Equal(EScreenType.SelectTeam, ScreensManager.CurrentScreen);
				wait();
				Assert.False(MainMenuFlowManager.HasFlow);
			}
			finally
			{
				// LocalTeamWasSelected is reset as well, with the flags set above, so later tests
				// start with every flag off.
				Matchmaker.MatchIsReady = NetworkManager.StadiumWasSelected = NetworkManager.RemoteTeamWasSelected = NetworkManager.LocalTeamWasSelected = false;
			}
		}

		[Fact]
		public void LocalMatchFlowHandsRightTeamToPlayerTwoAndCancels()
		{
			CleanWorld(true);
			ScreensManager manager = Menu(EScreenType.SelectCaptain, EScreenType.SelectTeam, EScreenType.SelectStadium);
			MainMenuFlowManager.CancelFlow(false);
			// The flow hands control between players starting from player 0.
			UIInputManager.CurrentPlayer = 0;
			MainMenuFlowManager.StartFlow(EFlowType.LocalMultiplayer);
			MainMenuFlowManager.StartFlow(EFlowType.QuickMatch);
			List<int> players = new List<int>();
			foreach (char c in "NNBNNNBBBB")
			{
				// N is Next and B is Back; after each click the current UI player is recorded.
				Click(manager, c == 'N' ? ENavigationAction.Next : ENavigationAction.Back);
				players.Add(UIInputManager.CurrentPlayer);
			}
			// The recorded players for N, N, B, N, N, N, B, B, B, B.
			Assert.Equal(new[] { 0, 1, 0, 1, 1, 0, 1, 1, 0, 0 }, players);
			Assert.True(MainMenuFlowManager.HasFlow && ScreensManager.CurrentScreen == EScreenType.SelectCaptain);
			Click(manager, ENavigationAction.Back);
			// Back from the flow's first screen cancels the flow and clears the screens.
			Assert.True(!MainMenuFlowManager.HasFlow && ScreensManager.CurrentScreen == EScreenType.None);
			// The cancelled flow is still recorded as the last flow type.
			Assert.Equal(EFlowType.LocalMultiplayer, GameFlowFacade.LastFlowType);
		}
	}
}

/*
 * Holds one registered screen for each EScreenType, plus a stack of earlier screen types for back
 * navigation. Screens register themselves by type. ShowScreen pushes the current type and moves to
 * a new one, and NavigateBackward pops back. Both hand the actual swap to Transition. StackScreens
 * sets up a back history in one step without showing anything. All state is static and lasts until
 * Clear, which resets only the stack and current type and keeps the registrations.
 */
using Branevia.SuperstarSoccer.UI.Controller;
using System.Collections.Generic;
using UnityEngine;

namespace Branevia.SuperstarSoccer.UI
{
	public static class OldScreenManager
	{
		private static Dictionary<EScreenType, OldBaseScreen> m_screenMap = new Dictionary<EScreenType, OldBaseScreen>();
		private static Stack<EScreenType> m_screenStack = new Stack<EScreenType>();
		/// <summary>
		/// None until a screen is shown or stacked, and after Clear.
		/// </summary>
		private static EScreenType m_currentScreenType = EScreenType.None;

		public static OldBaseScreen CurrentView
		{
			get
			{
				OldBaseScreen outScreen;
				if (m_screenMap.TryGetValue(m_currentScreenType, out outScreen))
				{
					return outScreen;
				}
				return null;
			}
		}

		/// <summary>
		/// A later registration for the same type replaces the earlier one and logs a warning.
		/// </summary>
		public static void RegisterComponent(EScreenType p_type, OldBaseScreen p_screen)
		{
			if (m_screenMap.ContainsKey(p_type))
			{
				Debug.LogWarning("[SceneManager::RegisterComponent] Overriding component for EScreenType " + p_type, p_screen);
			}

			m_screenMap[p_type] = p_screen;
		}

		/// <summary>
		/// The key stays in the map with a null value, so lookups return null but ContainsKey still
		/// sees the type, and StackScreens can still push it.
		/// </summary>
		public static void UnregisterComponent(EScreenType p_type, OldBaseScreen p_screen)
		{
			if (m_screenMap.ContainsKey(p_type) && m_screenMap[p_type] == p_screen)
			{
				// Sets the entry to null only when the passed screen is the registered one.
				m_screenMap[p_type] = null;
			}
		}

		public static void Clear()
		{
			m_screenStack.Clear();
			m_currentScreenType = EScreenType.None;
		}

		public static OldBaseScreen GetScreen(EScreenType p_screenType)
		{
			OldBaseScreen outScreen;
			if (m_screenMap.TryGetValue(p_screenType, out outScreen))
			{
				return outScreen;
			}
			return null;
		}

		public static T GetScreen<T>(EScreenType p_screenType) where T : OldBaseScreen
		{
			OldBaseScreen screen = GetScreen(p_screenType);
			return screen as T;
		}

		public static OldBaseScreen GetPreviousScreen()
		{
			if (m_screenStack.Count == 0)
			{
				return null;
			}
			return GetScreen(m_screenStack.Peek());
		}

		public static T GetPreviousScreen<T>() where T : OldBaseScreen
		{
			OldBaseScreen screen = GetPreviousScreen();
			return screen as T;
		}

		public static OldBaseScreen GetCurrentScreen()
		{
			return GetScreen(m_currentScreenType);
		}

		public static T GetCurrentScreen<T>() where T : OldBaseScreen
		{
			OldBaseScreen screen = GetCurrentScreen();
			return screen as T;
		}

		/// <summary>
		/// Hides the current screen, makes the last type current, and pushes the others in order.
		/// E.g. (A, B, C) makes C current with B on top of A, so going back leads to B and then A.
		/// Types with no registration are skipped. The new current screen is not shown here, and
		/// p_screenTypes must not be empty.
		/// </summary>
		public static void StackScreens(params EScreenType[] p_screenTypes)
		{
			OldBaseScreen currentScreen = GetCurrentScreen();
			if (currentScreen != null)
			{
				currentScreen.Hide();
			}

			m_currentScreenType = p_screenTypes[p_screenTypes.Length - 1];
			for (int i = 0; i < p_screenTypes.Length - 1; i++)
			{
				if (m_screenMap.ContainsKey(p_screenTypes[i]))
				{
					m_screenStack.Push(p_screenTypes[i]);
				}
			}
		}

		/// <summary>
		/// Pushes the old current type even when it is None, so going back from the first screen
		/// returns to None. An unknown target logs an error and changes nothing.
		/// </summary>
		public static void ShowScreen(EScreenType p_screenType)
		{
			OldBaseScreen toBeShown = GetScreen(p_screenType);
			OldBaseScreen currentScreen = GetScreen(m_currentScreenType);
			if (toBeShown == null)
			{
				Debug.LogError("[ScreenManager::Show] Trying to show an invalid screen. (p_screenType: " + p_screenType + ")");
				return;
			}

			m_screenStack.Push(m_currentScreenType);
			m_currentScreenType = p_screenType;
			Transition(currentScreen, toBeShown);
		}

		public static void HideCurrentScreen()
		{
			OldBaseScreen current = GetScreen(m_currentScreenType);
			current.Hide();
		}

		/// <summary>
		/// Pops the type below the current one and switches to it. An empty stack logs an error and
		/// stays put.
		/// </summary>
		public static void NavigateBackward()
		{
			if (m_screenStack.Count <= 0)
			{
				Debug.LogError("[ScreenManager::Return] Trying to hide the last available screen.");
				return;
			}

			OldBaseScreen currentScreen = GetScreen(m_currentScreenType);
			OldBaseScreen previousScreen = GetScreen(m_screenStack.Peek());
			m_currentScreenType = m_screenStack.Pop();

			Transition(currentScreen, previousScreen);
		}

		/// <summary>
		/// Handles the four null cases first. A popup target is shown over the old screen without
		/// hiding it. Otherwise a visible old screen is hidden first and shows the new one from its
		/// hide listener, so the two never overlap. An inactive old screen is skipped.
		/// </summary>
		private static void Transition(OldBaseScreen p_from, OldBaseScreen p_to)
		{
			if (p_from == null && p_to == null)
			{
				return;
			}

			if (p_from == null && p_to != null)
			{
				p_to.Show();
				return;
			}

			if (p_from != null && p_to == null)
			{
				p_from.Hide();
				return;
			}

			if (p_to.ShowAsPopup)
			{
				p_to.Show();
			}
			else if (p_from.gameObject.activeInHierarchy)
			{
				p_from.AddHideListener(p_to.Show);
				p_from.Hide();
			}
			else
			{
				p_to.Show();
			}
		}

		private static void PushAdditionalScreens(EScreenType[] p_pushList)
		{
			if (p_pushList == null)
			{
				return;
			}

			for (int i = 0; i < p_pushList.Length; i++)
			{
				if (m_screenMap.ContainsKey(p_pushList[i]))
				{
					m_screenStack.Push(p_pushList[i]);
				}
			}
		}
	}
}

// Stand-in for the Unity engine (UnityEngine): Selectable, the base of interactive UI controls, and its Navigation settings.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Selectable : UIBehaviour, IPointerDownHandler
	{
		[SerializeField]
		private Navigation m_Navigation = Navigation.defaultNavigation;

		[SerializeField]
		private bool m_Interactable = true;

		public Navigation navigation
		{
			get { return m_Navigation; }
			set { m_Navigation = value; }
		}

		/// <summary>
		/// Turning it off drops the selection from this object.
		/// </summary>
		public bool interactable
		{
			get { return m_Interactable; }
			set
			{
				m_Interactable = value;
				if (!value && EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject)
				{
					EventSystem.current.SetSelectedGameObject(null);
				}
			}
		}

		/// <summary>
		/// Interactable, and no enabled CanvasGroup above it (up to one that ignores its parents)
		/// turns interaction off.
		/// </summary>
		public virtual bool IsInteractable()
		{
			if (!m_Interactable)
			{
				return false;
			}

			for (var t = transform; t != null; t = t.parent)
			{
				var group = t.GetComponent<CanvasGroup>();
				if (group != null && group.enabled)
				{
					if (!group.interactable)
					{
						return false;
					}
					if (group.ignoreParentGroups)
					{
						break;
					}
				}
			}
			return true;
		}

		public virtual void OnPointerDown(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left)
			{
				return;
			}

			if (IsInteractable() && navigation.mode != Navigation.Mode.None && EventSystem.current != null)
			{
				EventSystem.current.SetSelectedGameObject(gameObject, eventData);
			}
		}
	}

	[Serializable]
	public struct Navigation
	{
		[Flags]
		public enum Mode { None = 0, Automatic = 3 }

		[SerializeField]
		private Mode m_Mode;

		public Mode mode { get { return m_Mode; } set { m_Mode = value; } }

		public static Navigation defaultNavigation
		{
			get
			{
				var result = new Navigation();
				result.m_Mode = Mode.Automatic;
				return result;
			}
		}
	}
}

// Stand-in for the Unity engine (UnityEngine): Toggle, an on/off control that raises onValueChanged on a change and keeps its ToggleGroup to one on.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Toggle : Selectable, IPointerClickHandler
	{
		[Serializable]
		public class ToggleEvent : UnityEvent<bool>
		{
		}

		[SerializeField]
		private ToggleGroup m_Group;

		[SerializeField]
		private bool m_IsOn;

		public ToggleEvent onValueChanged = new ToggleEvent();

		public bool isOn
		{
			get { return m_IsOn; }
			set { Set(value); }
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			SetToggleGroup(m_Group, false);
		}

		protected override void OnDisable()
		{
			SetToggleGroup(null, false);
			base.OnDisable();
		}

		/// <summary>
		/// Leaves the old group, joins the new one while active, and switches the group's other
		/// toggles off when this one is on.
		/// </summary>
		private void SetToggleGroup(ToggleGroup newGroup, bool setMemberValue)
		{
			var oldGroup = m_Group;
			if (m_Group != null)
			{
				m_Group.UnregisterToggle(this);
			}
			if (setMemberValue)
			{
				m_Group = newGroup;
			}
			if (newGroup != null && IsActive())
			{
				newGroup.RegisterToggle(this);
				if (newGroup != oldGroup && m_IsOn)
				{
					newGroup.NotifyToggleOn(this);
				}
			}
		}

		/// <summary>
		/// In a group that does not allow all off, the last toggle on stays on.
		/// </summary>
		private void Set(bool value)
		{
			if (m_IsOn == value)
			{
				return;
			}

			m_IsOn = value;
			if (m_Group != null && IsActive() && (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff)))
			{
				m_IsOn = true;
				m_Group.NotifyToggleOn(this);
			}

			if (m_IsOn == value && onValueChanged != null)
			{
				onValueChanged.Invoke(m_IsOn);
			}
		}

		private void InternalToggle()
		{
			if (IsActive() && IsInteractable())
			{
				isOn = !isOn;
			}
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button == PointerEventData.InputButton.Left)
			{
				InternalToggle();
			}
		}
	}
}

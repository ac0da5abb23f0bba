// Stand-in for the Unity engine (UnityEngine): ToggleGroup, which keeps at most one of its toggles on.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class ToggleGroup : UIBehaviour
	{
		[SerializeField]
		private bool m_AllowSwitchOff;

		[NonSerialized]
		private List<Toggle> m_Toggles = new List<Toggle>();

		public bool allowSwitchOff
		{
			get { return m_AllowSwitchOff; }
			set { m_AllowSwitchOff = value; }
		}

		/// <summary>
		/// Unity throws for a toggle outside this group; this stub accepts any.
		/// </summary>
		public void NotifyToggleOn(Toggle toggle)
		{
			foreach (var other in m_Toggles.ToArray())
			{
				if (other != toggle)
				{
					other.isOn = false;
				}
			}
		}

		public void RegisterToggle(Toggle toggle)
		{
			if (!m_Toggles.Contains(toggle))
			{
				m_Toggles.Add(toggle);
			}
		}

		public void UnregisterToggle(Toggle toggle)
		{
			m_Toggles.Remove(toggle);
		}

		public bool AnyTogglesOn()
		{
			return m_Toggles.Exists(toggle => toggle.isOn);
		}
	}
}

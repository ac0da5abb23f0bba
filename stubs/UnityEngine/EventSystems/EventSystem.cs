// Stand-in for the Unity engine (UnityEngine): EventSystem, holding the current selection and ticking its input module.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public class EventSystem : UIBehaviour
	{
		private static readonly List<EventSystem> s_EventSystems = new List<EventSystem>();

		public static EventSystem current
		{
			get { return s_EventSystems.Count > 0 ? s_EventSystems[0] : null; }
			set
			{
				int index = s_EventSystems.IndexOf(value);
				if (index > 0)
				{
					s_EventSystems.RemoveAt(index);
					s_EventSystems.Insert(0, value);
				}
			}
		}

		[System.NonSerialized]
		private GameObject m_CurrentSelected;

		[System.NonSerialized]
		private BaseInputModule m_CurrentInputModule;

		public GameObject currentSelectedGameObject { get { return m_CurrentSelected; } }

		public bool alreadySelecting { get; private set; }

		/// <summary>
		/// Sends OnDeselect to the old selection and OnSelect to the new one.
		/// </summary>
		public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
		{
			if (alreadySelecting)
			{
				Debug.LogError("Attempting to select " + selected + " while already selecting an object.");
				return;
			}

			alreadySelecting = true;
			if (selected != m_CurrentSelected)
			{
				ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.deselectHandler);
				m_CurrentSelected = selected;
				ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.selectHandler);
			}
			alreadySelecting = false;
		}

		public void SetSelectedGameObject(GameObject selected)
		{
			SetSelectedGameObject(selected, new BaseEventData(this));
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			s_EventSystems.Add(this);
		}

		protected override void OnDisable()
		{
			if (m_CurrentInputModule != null)
			{
				m_CurrentInputModule.DeactivateModule();
				m_CurrentInputModule = null;
			}
			s_EventSystems.Remove(this);
			base.OnDisable();
		}

		/// <summary>
		/// Ticks every input module on this object, activates the first one that is supported and
		/// wants to be active, and lets the active one process input.
		/// </summary>
		protected virtual void Update()
		{
			if (current != this)
			{
				return;
			}

			var modules = GetComponents<BaseInputModule>();
			foreach (var module in modules)
			{
				module.UpdateModule();
			}

			foreach (var module in modules)
			{
				if (module.isActiveAndEnabled && module.IsModuleSupported() && module.ShouldActivateModule())
				{
					if (m_CurrentInputModule != module)
					{
						ChangeInputModule(module);
					}
					break;
				}
			}

			if (m_CurrentInputModule != null)
			{
				m_CurrentInputModule.Process();
			}
		}

		private void ChangeInputModule(BaseInputModule module)
		{
			if (m_CurrentInputModule != null)
			{
				m_CurrentInputModule.DeactivateModule();
			}
			m_CurrentInputModule = module;
			if (module != null)
			{
				module.ActivateModule();
			}
		}
	}
}

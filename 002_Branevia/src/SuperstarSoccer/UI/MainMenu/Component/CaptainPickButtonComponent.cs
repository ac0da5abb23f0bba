/*
 * A selectable portrait button for one captain in the captain picker list. Initialize binds it to
 * a CaptainPickScrollComponent and a captain, keeps only that captain's portrait under each base
 * and sets the locked look. Pointer and drag events are forwarded to the scroller, so dragging
 * over a button scrolls the whole list. Selection and hover are shown through the Animator's
 * "Selected" and "Hover" bools.
 */
using Branevia.Sound;
using Branevia.SuperstarSoccer.Balance.Character;

using Branevia.SuperstarSoccer.UI.CharacterVariation;
using Branevia.SuperstarSoccer.UI.MainMenu.Component;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

namespace Branevia.SuperstarSoccer.UI.MainMenu.Component
{
	public class CaptainPickButtonComponent : MonoBehaviour, IPointerDownHandler, IPointerClickHandler, IEventSystemHandler,IPointerEnterHandler,IPointerExitHandler,IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		public GameObject RegularBase;
		public GameObject LockedBase;
		public GameObject PadlockGameObject;
		public ColorFromMenuPalette ColorChanger;
		public ColorFromMenuPalette LockedColorChanger;
		public GameObject CaptainLevelGO;
		public Text CaptainLevelLabel;

		/// <summary>
		/// The captain this button stands for; the scroller reads it back when the button is
		/// clicked or picked by direction input.
		/// </summary>
		public CharacterModel Captain { get; private set; }

		public string ClickSoundName = "sfx_ui_menu_click";

		public strange.extensions.signal.impl.Signal<CharacterModel> OnCaptainSelected = new strange.extensions.signal.impl.Signal<CharacterModel>();

		private Animator m_animatorCache;
		private Animator m_animator
		{
			get
			{
				return m_animatorCache ?? (m_animatorCache = GetComponent<Animator>());
			}
		}

		/// <summary>
		/// Set in Initialize; every event handler forwards to it, so events arriving before
		/// Initialize would hit a null reference.
		/// </summary>
		private CaptainPickScrollComponent m_scroller;

		/// <summary>
		/// Set when a drag begins so that the click the event system sends after the drag is
		/// swallowed rather than taken as a selection.
		/// </summary>
		private bool m_dragged;

		/// <summary>
		/// Wanted selection state, pushed into the Animator by Update rather than by Select
		/// directly.
		/// </summary>
		private bool m_selected;

		/// <summary>
		/// Init the button with the desired captain's icon/name.
		/// </summary>
		public void Initialize(CaptainPickScrollComponent p_scroller, CharacterModel p_model,bool p_unlocked = true)
		{
			m_scroller = p_scroller;
			m_dragged = false;

			Captain = p_model;
			ColorChanger.Captain = p_model;
			LockedColorChanger.Captain = p_model;

			var captainKey = CharacterEnums.GetCaptainKey(p_model);
			// The base objects hold one portrait child per captain, matched by the object name;
			// both bases are pruned so the locked and unlocked looks show the same face.
			CleanupCaptainPortraits(RegularBase.transform, captainKey);
			CleanupCaptainPortraits(LockedBase.transform, captainKey);

			SetLocked(!p_unlocked);
		}

		public void SetLevel(int p_level)
		{
			CaptainLevelLabel.text = p_level.ToString();
		}

		public void SetLocked(bool p_isLocked)
		{
			CaptainLevelGO.SetActive(!p_isLocked);
			RegularBase.gameObject.SetActive(!p_isLocked);
			LockedBase.gameObject.SetActive(p_isLocked);
			PadlockGameObject.SetActive(p_isLocked);
		}

		private void CleanupCaptainPortraits(Transform p_parent, string p_keepCaptainKey)
		{
			Transform child = null;
			for (int i = 0; i < p_parent.childCount; ++i)
			{
				child = p_parent.GetChild(i);
				// Child names are compared to the captain key case-insensitively, so "Striker" and
				// "striker" both match.
				if (child.name.Equals(p_keepCaptainKey, StringComparison.InvariantCultureIgnoreCase))
				{
					child.gameObject.SetActive(true);
				}
				else
				{
					// Unity's Destroy is deferred to the end of the frame, so childCount and the
					// indices stay stable while this loop runs.
					Destroy(child.gameObject);
				}
			}
		}

		// -----------------------------------------------

		#region animation code & links

		private void Update()
		{
			// The bool is written only when it differs, which avoids setting the Animator
			// parameter every frame.
			if (m_animator.GetBool("Selected") != m_selected)
			{
				m_animator.SetBool("Selected", m_selected);
			}
		}

		public void Select(bool p_select, bool p_playClickSound = true)
		{
			m_selected = p_select;

			// The click sound plays only when the button is active in the hierarchy, is being
			// selected, and p_playClickSound is true; deselection is always silent.
			if (gameObject.activeInHierarchy)
				if (p_select)
					if (p_playClickSound)
						DoctorAudio.Play(ClickSoundName);
		}

		#endregion

		#region Event System Methods

		public void OnPointerDown(PointerEventData eventData)
		{
			m_scroller.OnPointerDown(eventData);
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			// A click ending a drag is ignored once and the flag is reset, so the next real click
			// selects normally.
			if (m_dragged)
			{
				m_dragged = false;
				return;
			}
			m_scroller.CaptainClickButtonNotification(this);
		}

		public void OnBeginDrag(PointerEventData eventData)
		{
			m_dragged = true;
			m_scroller.OnBeginDrag(eventData);
			// Hover is cleared when a drag starts so the highlight doesn't stay on a button the
			// list is scrolling away from.
			OnPointerExit(eventData);
		}

		public void OnDrag(PointerEventData eventData)
		{
			m_scroller.OnDrag(eventData);
		}

		public void OnEndDrag(PointerEventData eventData)
		{
			m_scroller.OnEndDrag(eventData);
		}


		public void OnPointerEnter(PointerEventData eventData)
		{
			// Hover is only turned on while the list isn't being dragged.
			if(m_scroller.IsDragging == false)
				m_animator.SetBool("Hover",true);
		}

		public void OnPointerExit(PointerEventData eventData)
		{
			m_animator.SetBool("Hover",false);
		}


		#endregion
	}
}

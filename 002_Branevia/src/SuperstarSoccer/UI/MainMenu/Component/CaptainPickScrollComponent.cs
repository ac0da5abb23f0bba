/*
 * A vertically scrolling, wrapping list of captain buttons. Each captain gets two buttons up
 * front, and the list holds the chosen order twice so the ring looks endless. m_currentValue is a
 * fractional index into that doubled list; dragging, inertia after release and a smoothed lerp to
 * the selected index all change it, and MovePortraits lays the buttons out from it every frame.
 * Clicks and up/down input only record the new index and dispatch OnCaptainSelected, while
 * ShowCaptain highlights the captain and starts the scroll to it. InitializeAssets must run before
 * Initialize, because Initialize builds the list from the buttons it made.
 */
using Branevia.SuperstarSoccer.Balance.Character;
using Branevia.SuperstarSoccer.UI.CharacterVariation;
using Branevia.SuperstarSoccer.UI.MainMenu.Component;

using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using strange.extensions.signal.impl;
using Branevia.SuperstarSoccer.Input;

namespace Branevia.SuperstarSoccer.UI.MainMenu.Component
{
	public class CaptainPickScrollComponent : MonoBehaviour,  IPointerDownHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		[Serializable]
		private class CaptainImagePair
		{
			public Sprite Image;
			public CharacterModel Captain = CharacterModel.None;
		}

		public GameObject ButtonPrefab;

		public Transform ButtonPivot;

		#region Animation controlling

		public float MinLerpDuration = 0.25f;
		public float MaxLerpDuration = 0.25f;
		public float SelectionLerpSpeed = 6f;

		public float TouchScrollFactor = 1.0f;
		public float DragPercent = 0.5f;

		public float ButtonHorizontalDistance = 150f;
		public float ButtonVerticalDistance = 120f;

		[Header("Color Visuals")]
		public List<ColorFromMenuPalette> CaptainColoredItems = new List<ColorFromMenuPalette>();

		/// <summary>
		/// Fractional scroll position in button units, such as 2.25 for a quarter of the way past
		/// button 2; it may go beyond the list length because MovePortraits wraps it.
		/// </summary>
		private float m_currentValue;
		/// <summary>
		/// Index into m_buttonList of the chosen button; StartSelectionLerp scrolls toward it.
		/// </summary>
		private int m_clickedIndex;

		private float m_lerpStart;
		private float m_lerpEnd;
		private float m_lerpDuration;
		private float m_lerpTimer;
		private bool m_isLerping;

		public bool IsDragging { get; private set; }

		#endregion

		#region Captain Management
		public Signal<CharacterModel> OnCaptainSelected = new Signal<CharacterModel>();

		/// <summary>
		/// Two buttons per captain from CharacterEnums.AllCaptains; any captain later passed in the
		/// order must be one of these, or the lookup in RefreshButtonList throws.
		/// </summary>
		private Dictionary<CharacterModel, CaptainPickButtonComponent[]> m_buttonMap = new Dictionary<CharacterModel, CaptainPickButtonComponent[]>();

		private List<CharacterModel> m_captainOrder; 
		private List<CaptainPickButtonComponent> m_buttonList = new List<CaptainPickButtonComponent>();

		private List<bool> m_unlockedCaptains;
		private List<int> m_captainLevelList;
		private int m_captainCount;

		#endregion

		public void InitializeAssets()
		{
			var captains = CharacterEnums.AllCaptains;
			for (int i = 0; i < captains.Count; ++i)
			{
				var buttonArr = new CaptainPickButtonComponent[2]
				{
					CreateButton(captains[i], ButtonPivot),
					CreateButton(captains[i], ButtonPivot),
				};

				m_buttonMap[captains[i]] = buttonArr;
			}

			var softMask = ButtonPivot.GetComponentInParent<Branevia.SuperstarSoccer.UI.Component.SoftMask>();

			if (softMask != null)
			{
				softMask.ApplyMaterial();
			}
		}

		#region Animation

		private void Update()
		{
			// Inertia runs first, and a running lerp then overwrites m_currentValue, so the lerp
			// wins if both are active.
			if (m_hasInertia)
			{
				UpdateInertia();
				m_currentValue += m_inertiaCurrentSpeed * Time.unscaledDeltaTime;
			}

			if (m_isLerping)
			{
				// SmoothStep eases in and out between the wrapped start and end from
				// StartSelectionLerp.
				m_currentValue = Mathf.SmoothStep(m_lerpStart, m_lerpEnd, m_lerpTimer);
				m_lerpTimer += Time.deltaTime / m_lerpDuration;

				if (m_lerpTimer >= 1f)
				{
					m_currentValue = m_lerpEnd;
					EndSelectionLerp();
				}
			}

			MovePortraits(m_currentValue);
		}

		#endregion

		private void OnEnable()
		{
			Signals.Input.OnUIDirection.AddListener(HandleUIDirection);
		}

		private void OnDisable()
		{
			Signals.Input.OnUIDirection.RemoveListener(HandleUIDirection);
		}

		void HandleUIDirection(int p_playerID, Signals.Input.UIDirection p_direction)
		{
			if (p_playerID == UIInputManager.CurrentPlayer)
			{
				int newIndex = m_clickedIndex;

				if (p_direction == Signals.Input.UIDirection.Down)
				{
					newIndex--;
				}
				else if (p_direction == Signals.Input.UIDirection.Up)
				{
					newIndex++;
				}

				if (newIndex != m_clickedIndex)
				{
					// Adding the count before the modulo wraps -1 to the last button, and stepping
					// past the end returns to 0.
					m_clickedIndex = (newIndex + m_buttonList.Count) % m_buttonList.Count;
					var button = m_buttonList[m_clickedIndex];
					OnCaptainSelected.Dispatch(button.Captain);
				}
			}
		}

		public void Initialize(CharacterModel p_initialCaptain, List<CharacterModel> p_order, List<bool> p_unlockedList,List<int> p_levelList)
		{
			m_captainOrder = p_order;
			m_captainCount = p_order.Count;
			// IndexOf returns -1 if the captain isn't in p_order.
			m_clickedIndex = m_captainOrder.IndexOf(p_initialCaptain);
			m_currentValue = m_clickedIndex;

			// The lock and level lists are read by the same index as p_order, so they must be at
			// least as long.
			m_unlockedCaptains = p_unlockedList;
			m_captainLevelList = p_levelList;

			// The doubled button list must exist before the position, selection, level and lock
			// updates below, since they all index into it.
			RefreshButtonList();

			MovePortraits(m_currentValue);

			SelectCaptainButtons(p_initialCaptain, false);
			UpdateCaptainLevels();
			UpdateButtonLocks();
			ActivateButtonList();
		}

		public void ShowCaptain(CharacterModel p_captain)
		{
			SelectCaptainButtons(p_captain, true);
			StartSelectionLerp();
		}

		public void CaptainClickButtonNotification(CaptainPickButtonComponent p_button)
		{
			m_clickedIndex = m_buttonList.IndexOf(p_button);
			OnCaptainSelected.Dispatch(p_button.Captain);
		}

		public void SetupLocks(List<bool> p_unlockedList)
		{
			m_unlockedCaptains = p_unlockedList;
			UpdateButtonLocks();
		}

		private void SelectCaptainButtons(CharacterModel p_captain, bool p_playClickSound)
		{
			// Both copies of the captain's button, i and i + count, are selected together so the
			// highlight matches in either half of the ring.
			for (int i = 0; i < m_captainOrder.Count; ++i)
			{
				var select = (m_buttonList[i].Captain == p_captain);
				m_buttonList[i].Select(select, p_playClickSound);
				m_buttonList[i + m_captainOrder.Count].Select(select, p_playClickSound);
			}

			foreach (var colorChanger in CaptainColoredItems)
			{
				colorChanger.Captain = p_captain;
			}
		}

		private void StartSelectionLerp()
		{
			EndInertia();
			var fromValue = RollingIndex(m_currentValue, m_captainCount * 2);
			var toValue = (float)m_clickedIndex;
			var distance = RollingDistance(fromValue, toValue, m_captainCount * 2);

			// A jump of more than half the ring is redone the other way round by shifting one end
			// down by the ring length. For example, with 3 captains (ring 6), going from 5.5 to 0
			// becomes -0.5 to 0, and distance is 0.5.
			if (Mathf.Abs(fromValue - toValue) > m_captainCount)
			{
				if (toValue > fromValue)
				{
					toValue -= m_captainCount * 2;
				}
				else
				{
					fromValue -= m_captainCount * 2;
				}
			}

			m_lerpStart = fromValue;
			m_lerpEnd = toValue;
			// The duration grows with distance, but the lower limit stops a near-zero speed from
			// dividing by zero, and the result is held between MinLerpDuration and
			// MaxLerpDuration; with both at 0.25, every lerp takes 0.25 seconds.
			m_lerpDuration = Mathf.Clamp(distance / Mathf.Max(SelectionLerpSpeed, 0.1f), MinLerpDuration, MaxLerpDuration);
			m_lerpTimer = 0;
			m_isLerping = true;
		}

		private void EndSelectionLerp()
		{
			m_isLerping = false;
		}

		// Double sequence of imgs

		private void RefreshButtonList()
		{
			DeactivateButtonList();
			m_buttonList.Clear();
			// The list is filled with nulls first so both halves can be set by index.
			for (int i = 0; i < m_captainCount * 2; i++)
			{
				m_buttonList.Add(null);
			}
			for (int i = 0; i < m_captainCount; i++)
			{
				// The first half uses each captain's first button and the second half its second
				// button, in the same order.
				m_buttonList[i] = m_buttonMap[m_captainOrder[i]][0];
				m_buttonList[i + m_captainCount] = m_buttonMap[m_captainOrder[i]][1];
			}
		}

		private void UpdateButtonLocks()
		{
			for (int i = 0; i < m_captainCount; i ++)
			{
				m_buttonList[i].SetLocked(!m_unlockedCaptains[i]);
				m_buttonList[i + m_captainCount].SetLocked(!m_unlockedCaptains[i]);
			}
		}

		private void UpdateCaptainLevels()
		{
			for (int i = 0; i < m_captainCount; ++i)
			{
				m_buttonList[i].SetLevel(m_captainLevelList[i]);
				m_buttonList[i + m_captainCount].SetLevel(m_captainLevelList[i]);
			}
		}

		private void ActivateButtonList(bool p_enable = true)
		{
			for (int i = 0; i < m_buttonList.Count; ++i)
			{
				m_buttonList[i].gameObject.SetActive(p_enable);
			}
		}

		private void DeactivateButtonList()
		{
			ActivateButtonList(false);
		}

		private void MovePortraits(float p_value)
		{
			if (m_buttonList.Count == 0)
			{
				return;
			}

			// The buttons are laid out around a wrapped position. With 6 buttons and a value of
			// 2.25, the index is 2 and the factor is 0.25.
			p_value = RollingIndex(p_value, m_buttonList.Count);
			var count = m_buttonList.Count;
			var index = (int)p_value;
			var factor = p_value - index;

			// Buttons at and below the current index go downward. In the example, buttons 2, 1, 0
			// and 5 go to y -30, -150, -270 and -390, and odd-indexed buttons shift right by
			// ButtonHorizontalDistance.
			for (int i = 0; i <= count / 2; i++)
			{
				var imageIndex = index - i;
				imageIndex = (imageIndex + count) % count;

				var pick = m_buttonList[imageIndex];
				pick.transform.localPosition = new Vector3(ButtonHorizontalDistance * (imageIndex%2), -ButtonVerticalDistance  * (i+factor));
			}


			// The rest go upward. In the example, buttons 3 and 4 go to y 90 and 210, so each
			// button is placed exactly once.
			for (int i = 1; i < count/2 + count % 2; i++)
			{
				var imageIndex = (i + index);
				imageIndex %= count;

				var pick = m_buttonList[imageIndex];
				pick.transform.localPosition = new Vector3(ButtonHorizontalDistance * (imageIndex % 2), ButtonVerticalDistance * (i - factor));
			}
		}

		private CaptainPickButtonComponent CreateButton(CharacterModel p_captain, Transform p_parent)
		{
			var go = GameObject.Instantiate(ButtonPrefab);
			go.name = CharacterEnums.GetCaptainKey(p_captain);
			go.transform.SetParent(p_parent);
			go.transform.localRotation = Quaternion.identity;
			go.transform.localScale = Vector3.one;

			var captainButton = go.GetComponent<CaptainPickButtonComponent>();
			// The button is created unlocked; the real lock state is applied later by
			// UpdateButtonLocks.
			captainButton.Initialize(this, p_captain,true);

			return captainButton;
		}

		private float RollingIndex(float p_value, int p_count)
		{
			// The second modulo brings negative values into range; for example, -1.5 with a count
			// of 6 gives 4.5.
			return ((p_value % p_count) + p_count) % p_count;
		}

		private float RollingDistance(float p_value1, float p_value2, int p_count)
		{
			p_value1 = RollingIndex(p_value1, p_count);
			p_value2 = RollingIndex(p_value2, p_count);
			var direct = Mathf.Abs(p_value1 - p_value2);
			var indirect1 = Mathf.Abs((p_value1 + p_count) - p_value2);
			var indirect2 = Mathf.Abs((p_value2 + p_count) - p_value1);
			// Shortest gap on the ring, whichever way round. For example, 5.5 and 0 with a count
			// of 6 give min(5.5, 11.5, 0.5) = 0.5.
			return Mathf.Min(direct, indirect1, indirect2);
		}

		#region Inertia

		private bool m_hasInertia;
		private float m_inertiaStartSpeed;
		private float m_inertiaCurrentSpeed;
		private float m_inertiaDeceleration;
		private float m_inertiaTimer;

		private void StartInertia(float p_lastDisplacement)
		{
			// The speed is the negative of the last drag step per second, because OnDrag subtracts
			// steps while Update adds this speed, so the list keeps moving the same way.
			m_inertiaStartSpeed = -p_lastDisplacement / Time.unscaledDeltaTime;
			m_inertiaCurrentSpeed = m_inertiaStartSpeed;
			// The slowdown is a fixed share of the start speed, so the speed reaches zero after 1
			// / DragPercent seconds; that is 2 seconds at 0.5.
			m_inertiaDeceleration = DragPercent * m_inertiaStartSpeed;

			m_inertiaTimer = 0;
			m_hasInertia = true;
		}

		private void UpdateInertia()
		{
			m_inertiaCurrentSpeed = m_inertiaStartSpeed - m_inertiaDeceleration * m_inertiaTimer;
			m_inertiaTimer += Time.unscaledDeltaTime;

			// Inertia ends once the speed changes sign rather than at exactly zero.
			if (Mathf.Sign(m_inertiaStartSpeed) != Mathf.Sign(m_inertiaCurrentSpeed))
			{
				EndInertia();
			}
		}

		private void EndInertia()
		{
			m_hasInertia = false;
			m_inertiaStartSpeed = 0;
		}

		#endregion

		#region Event System Methods

		public void OnPointerDown(PointerEventData eventData)
		{
			// Touching the list stops both inertia and an automatic scroll, so the finger takes
			// over.
			EndInertia();
			EndSelectionLerp();
		}

		public void OnBeginDrag(PointerEventData eventData)
		{
			IsDragging = true;
		}

		public void OnDrag(PointerEventData eventData)
		{
			// Dragging up lowers the position by the drag height as a share of the screen height,
			// times TouchScrollFactor.
			m_currentValue -= (TouchScrollFactor * eventData.delta.y / UnityEngine.Screen.height);
		}

		public void OnEndDrag(PointerEventData eventData)
		{
			// Only the last frame's drag step starts the inertia, so a drag that ends with a
			// stationary finger leaves no coasting.
			var displacement = TouchScrollFactor * eventData.delta.y / UnityEngine.Screen.height;

			StartInertia(displacement);

			IsDragging = false;
		}

		#endregion
	}
}

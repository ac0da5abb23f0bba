/*
 * Shows the chosen captain's 3D model in the picker and lets the player spin it by dragging.
 * ShowCaptain spawns the model, sets its idle trigger and chooses how the camera draws it. A
 * locked captain is drawn into a render texture with a lock panel priced against the player's
 * coins. An unlocked captain is drawn straight by the camera and can be rotated. Update carries on
 * the spin after a drag, slowing it each frame, and plays a stun animation and voice line if the
 * drag was fast enough.
 */
using Branevia.SuperstarSoccer.Balance.Character;
using Branevia.SuperstarSoccer.UI.MainMenu.Component;

using UnityEngine;
using strange.extensions.signal.impl;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;
using Branevia.SuperstarSoccer.Sound;
using Branevia.Sound;

namespace Branevia.SuperstarSoccer.UI.MainMenu.Component
{
	public class CaptainPickModelComponent : MonoBehaviour,  IPointerDownHandler,  IDragHandler,IEndDragHandler
	{
		[Header("RTT")]
		public RenderTexture RTTTexture;
		public GameObject RTTLocation;
		public bool TurnOffCameraAfterFirstFrame = false;

		[Header("Character Container")]
		public Camera CharacterCamera;
		public CharacterContainerComponent CaptainContainer;

		[Header("Lock Objects")]
		public CaptainLockState LockHasMoney;
		public CaptainLockState LockNoMoney;

		/// <summary>
		/// One lock panel and its price label; the component has two, one for when the player can
		/// afford the captain and one for when they can't.
		/// </summary>
		[System.Serializable]
		public class CaptainLockState
		{
			public GameObject LockGO;
			public Text PriceLabel;

			public void SetupLock(bool p_show, int p_price)
			{
				LockGO.SetActive(p_show);
				if(p_show)
					PriceLabel.text = p_price.ToString();
			}
		}

		/// <summary>
		/// The captain last shown, used with m_isLocked to skip rebuilding the model when nothing
		/// changed; OnDisable resets it to None so the next show always rebuilds.
		/// </summary>
		private CharacterModel m_previousCaptain = CharacterModel.None;

		public Signal OnUnlockButtonClicked = new Signal();

		public string CharacterLockedTriggerName = "CharacterSelectIdle";
		public string CharacterUnlockedTriggerName = "CharacterSelectIdle";

		private bool m_isLocked;

		public void ShowCaptain(CharacterModel p_captain, bool p_useSecondaryUniform, bool p_isLocked, int p_price, int p_totalCoins)
		{
			if (m_previousCaptain == p_captain && m_isLocked == p_isLocked)
				return;

			m_isRotating = false;
			m_previousCaptain = p_captain;
			m_isLocked = p_isLocked;

			// At most one lock panel shows, and none for an unlocked captain; for example, with a
			// price of 500 and 500 coins, LockHasMoney shows because the test is >=.
			LockHasMoney.SetupLock(p_isLocked && (p_totalCoins >= p_price), p_price);
			LockNoMoney.SetupLock(p_isLocked && (p_totalCoins < p_price), p_price);

			CaptainContainer.InstantiateCharacter(p_captain, p_captain, p_useSecondaryUniform, null);
			CaptainContainer.SetAnimatorTrigger(p_isLocked ? CharacterLockedTriggerName : CharacterUnlockedTriggerName);

			// A locked captain is drawn into RTTTexture over a few frames by the coroutine; an
			// unlocked one is drawn straight to screen and any pending coroutine is stopped so it
			// can't redirect the camera afterwards.
			if (p_isLocked)
				m_rttCoroutine = StartCoroutine(RTTCR());
			else
			{
				RTTLocation.SetActive(false);
				CharacterCamera.clearFlags = CameraClearFlags.Depth;
				CharacterCamera.targetTexture = null;
				CharacterCamera.enabled = true;

				if (m_rttCoroutine != null)
					StopCoroutine(m_rttCoroutine);
			}
		}



		private Coroutine m_rttCoroutine;

		private IEnumerator RTTCR()
		{
			CharacterCamera.enabled = true;
			// Two frames pass with the camera rendering normally before its output is redirected
			// into the texture.
			yield return null;
			yield return null;
			CharacterCamera.clearFlags = CameraClearFlags.SolidColor;
			// The fully transparent clear colour leaves only the character in the texture.
			CharacterCamera.backgroundColor = new Color(0,0,0,0);
			CharacterCamera.targetTexture = RTTTexture;
			
			yield return null;
			// After one frame of rendering into the texture, the camera can be switched off so the
			// texture keeps its last image.
			CharacterCamera.enabled = !TurnOffCameraAfterFirstFrame;
			RTTLocation.SetActive(true);
		}



		public void UnlockButtonClicked()
		{
			OnUnlockButtonClicked.Dispatch();
		}

		[ContextMenu("camera render")]
		private void CameraRender()
		{
			CharacterCamera.Render();
		}

		#region Rotation

		[Header("Rotation Configuration")]
		public float RotationSpeed = 75;
		public float RotationDrag = 0.025f;
		public float RotationSpeedToStun = 500.0f;
		public float MaxRotationToStun = 20.0f;

		bool m_isRotating;
		float m_deltaRotation;
		float m_deceleration;
		bool m_shouldStun = false;

		private void Update()
		{
			if (m_isRotating)
			{
				// The spin slows by the same amount each frame when frame times are steady,
				// because m_deceleration is the start step times RotationDrag divided by the frame
				// time; with RotationDrag 0.025 it stops after about 40 frames.
				float newDelta = (m_deltaRotation - m_deceleration * Time.unscaledDeltaTime);

				// The spin ends when the step would change sign or drop below 0.01 degrees.
				if ((Mathf.Sign(newDelta) != Mathf.Sign(m_deltaRotation)) || Mathf.Abs(newDelta) < 0.01f)
				{
					m_isRotating = false;
				}
				else
				{
					m_deltaRotation = newDelta;
					Quaternion rotation = Quaternion.Euler(0, m_deltaRotation, 0.0f);
					CaptainContainer.Rotate(rotation);
				}

				float speed = Mathf.Abs(newDelta) / Time.deltaTime;

				// The stun set during a fast drag fires once the spin has slowed below
				// MaxRotationToStun or stopped; it then clears the spin and the flag so it plays
				// once.
				if (m_shouldStun && ((speed < MaxRotationToStun) || !m_isRotating ))
				{
					m_deltaRotation = 0;
					m_isRotating = false;
					m_shouldStun = false;

					CaptainContainer.SetAnimatorTrigger("Stun");
					DoctorAudio.Play(SoundNameFacade.VoiceOver.GetCaptainStunnedVO(m_previousCaptain));
				}
			}
		}

		private void OnDisable()
		{
			m_previousCaptain = CharacterModel.None;
			m_isRotating = false;
		}

		#endregion

		#region Event System Methods

		public void OnDrag(PointerEventData eventData)
		{
			if (m_isLocked)
				return;

			// A horizontal drag becomes yaw in degrees scaled by screen width; for example, 75 ×
			// -96 / 1920 = -3.75 degrees, which at a 0.016 s frame is about 234 degrees per
			// second, below the default stun threshold of 500.
			float rotY = RotationSpeed * -eventData.delta.x / UnityEngine.Screen.width;
			float speed = Mathf.Abs(rotY) / Time.deltaTime;

			if (speed > RotationSpeedToStun)
			{
				m_shouldStun = true;
			}

			Quaternion rotation = Quaternion.Euler(0, rotY, 0.0f);
			CaptainContainer.Rotate(rotation);
		}

		public void OnEndDrag(PointerEventData eventData)
		{
			if (m_isLocked)
				return;

			m_isRotating = true;
			// The last drag step becomes the starting spin step for Update.
			m_deltaRotation = RotationSpeed * -eventData.delta.x / UnityEngine.Screen.width;

			m_deceleration = RotationDrag * m_deltaRotation / Time.unscaledDeltaTime;
		}

		public void OnPointerDown(PointerEventData eventData)
		{
			// Touching the model stops any spin left over from a previous drag.
			m_isRotating = false;
		}

		#endregion

	 
	}
}

/*
 * A tilting menu card that takes its title, description, colours and foreground object from the
 * AllCards entry whose Type matches. Show swaps the foreground and marks the card active, and Hide
 * clears that mark. While the card is active, Update rotates the parent transform from the
 * accelerometer, from gyro gravity if there is no usable acceleration, or from the pointer as a
 * last resort. Every instance shares a static open-card count, so the gyroscope is switched on by
 * the first card enabled and off when the last one is disabled. Awake creates the filter that
 * OnEnable clears, which relies on Unity running Awake before OnEnable.
 */
using System;
using System.Collections.Generic;
using Branevia.SuperstarSoccer.UI.MainMenu.Component;
using Branevia.SuperstarSoccer.UI.Component;
using Branevia.SuperstarSoccer.Utilities.Filter;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;

namespace Branevia
{
    namespace SuperstarSoccer.UI.MainMenu
    {
        internal class MainMenuCard : MonoBehaviour
        {
            [Header("Object references")]
            public Animator Animator;
            public CompoundLabel TitleLabel = new CompoundLabel();
            public CompoundLabel DescriptionLabel = new CompoundLabel();
            public Image CardBackground;
            public Image TitleBG;
            public Image TitleBGOutline;

            private CardInfoData m_activeData;
            private bool m_active;

            [Header("Card definitions")]
            public List<CardInfoData> AllCards = new List<CardInfoData>();

            public Signal<CardType> OnClick = new Signal<CardType>();
            
            [Serializable]
            public class CardInfoData
            {
                public string CardTitleKey;
                public string CardDescriptionKey;
                public CardType Type;
                public GameObject Foreground;
                public Color TitleBGColor = Color.white;
                public Color TitleOutlineColor = Color.white;
            }

            public Vector3 MaxRotation = new Vector3(20f, 20f, 0f);
            public float MaxRotationSpeed = 7f;
            public float FilterDuration = .3f;

            private Vector3 m_initialGravity;
            private Vector3Filter m_gravityFilter;

            /// <summary>
            /// Shared by every card, so the gyro stays on while any card is enabled.
            /// </summary>
            private static int m_openCardCount = 0;

            public bool Show(CardType p_type)
            {
                CardInfoData data = null;

                // The first entry with a matching Type is used.
                for (int i = 0; i < AllCards.Count; i++)
                {
                    if (AllCards[i].Type == p_type)
                    {
                        data = AllCards[i];
                        break;
                    }
                }

                if (data != null)
                {
                    // Only the previous card's foreground is switched off, so switching between
                    // types never leaves two foregrounds visible.
                    if (m_activeData != null)
                    {
                        m_activeData.Foreground.SetActive(false);
                    }

                    TitleLabel.LocalizationKey = data.CardTitleKey;
                    DescriptionLabel.LocalizationKey = data.CardDescriptionKey;
                    TitleLabel.Outline.color = data.TitleOutlineColor;

                    TitleBG.color = data.TitleBGColor;
                    TitleBGOutline.color = data.TitleOutlineColor;

                    data.Foreground.SetActive(true);
                    m_activeData = data;

                    Animator.SetTrigger("ShowCard");
                    m_active = true;

                    return true;
                }

                return false;
            }

            public void Hide()
            {
                // Clearing m_active stops both tilting in Update and click dispatch while the out
                // animation plays.
                m_active = false;
                Animator.SetTrigger("Out");
            }

            public void HandleClick()
            {
                // Clicks before a successful Show or after Hide are ignored.
                if (m_active)
                {
                    OnClick.Dispatch(m_activeData.Type);
                }
            }

            private void Awake()
            {
                m_gravityFilter = new Vector3Filter(FilterDuration);
            }

            void OnEnable()
            {
                m_gravityFilter.Clear();
                // The device's orientation at enable time becomes the neutral pose, and tilt is
                // measured relative to it.
                m_initialGravity = UnityEngine.Input.acceleration.normalized;

                if (m_openCardCount == 0 && SystemInfo.supportsGyroscope)
                    UnityEngine.Input.gyro.enabled = true;

                m_openCardCount++;
            }

            void OnDisable()
            {
                m_openCardCount--;

                if (m_openCardCount == 0 && SystemInfo.supportsGyroscope)
                    UnityEngine.Input.gyro.enabled = false;
            }

            void Update()
            {
                if (m_active)
                {
                    Vector3 acceleration = UnityEngine.Input.acceleration;
                    // Gravity is read here only as a fallback for when acceleration is near zero.
                    Vector3 gravity = UnityEngine.Input.gyro == null ? Vector3.zero : UnityEngine.Input.gyro.gravity;

                    // A squared magnitude of 0.0001 means a length of 0.01, so readings shorter
                    // than that count as no data.
                    if (SystemInfo.supportsAccelerometer && acceleration.sqrMagnitude > 0.0001f)
                    {
                        TiltFromGravity(UnityEngine.Input.acceleration.normalized);
                    }
                    else if (SystemInfo.supportsGyroscope && gravity.sqrMagnitude > 0.0001f)
                    {
                        TiltFromGravity(gravity.normalized);
                    }
                    else
                    {
                        TiltFromPointer();
                    }
                }
            }
            
            private void TiltFromGravity(Vector3 p_gravityVector)
            {
                Vector3 currentGravity = p_gravityVector;
                
                // The limit is copied from FilterDuration on every call, so changes made at
                // runtime take effect at once.
                m_gravityFilter.MaxDeltaTime = FilterDuration;
                m_gravityFilter.AddValue(currentGravity, Time.unscaledDeltaTime);
                
                currentGravity = m_gravityFilter.GetFilteredValue();

                // The cross product of the neutral and current directions is a rotation axis
                // scaled by the sine of the angle between them. For example, neutral (0,0,-1) and
                // current (0.1,0,-0.995) give (0,-0.1,0), doubled to (0,-0.2,0). With the default
                // MaxRotation (20,20,0) that becomes a target of -4 degrees about y.
                Vector3 filteredTilt = Vector3.Cross(m_initialGravity, currentGravity) * 2f;

                filteredTilt.x = Mathf.Clamp(filteredTilt.x, -1f, 1f);
                filteredTilt.y = Mathf.Clamp(filteredTilt.y, -1f, 1f);
                filteredTilt.z = Mathf.Clamp(filteredTilt.z, -1f, 1f);
                
                Vector3 finalTilt = MaxRotation;
                finalTilt.Scale(filteredTilt);

                // RotateTowards moves at most MaxRotationSpeed degrees per call, which is once per
                // frame and not scaled by time, so large tilts ease in over several frames.
                transform.parent.localRotation = Quaternion.RotateTowards(
                    transform.parent.localRotation,
                    Quaternion.Euler(finalTilt),
                    MaxRotationSpeed
                    );
            }

            private void TiltFromPointer()
            {
                Vector3 currentRotation = Vector3.zero;

                // In the editor the card follows the pointer even without a button held.
                if (UnityEngine.Input.GetMouseButton(0) || Application.isEditor)
                {
                    Vector3 mousePosition = UnityEngine.Input.mousePosition;

                    Vector3 screenCenter = Camera.main.WorldToScreenPoint(transform.position);

                    // This is the unit direction from the card's screen position to the pointer.
                    // It stays zero when the pointer is exactly on the card, which gives no tilt.
                    Vector3 finalPosition = (mousePosition - screenCenter).normalized;

                    float dotUp = Vector3.Dot(finalPosition, Vector3.up);
                    // A pointer straight up gives (20,0,0) and one straight right gives (0,-20,0)
                    // with the default MaxRotation. Up and down tilt about x, and left and right
                    // tilt about y.
                    float dotRight = Vector3.Dot(finalPosition, Vector3.left);

                    currentRotation = MaxRotation;
                    currentRotation.Scale(new Vector3(dotUp, dotRight, 0f));
                }

                // Outside the editor with no button held, the target is zero, so the card eases
                // back to flat.
                transform.parent.localRotation = Quaternion.RotateTowards(
                    transform.parent.localRotation,
                    Quaternion.Euler(currentRotation),
                    MaxRotationSpeed
                    );
            }
        }
    }
}

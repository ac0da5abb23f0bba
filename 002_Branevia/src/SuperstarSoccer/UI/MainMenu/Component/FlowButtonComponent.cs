/*
 * A flow button (such as next, back, play or rematch) that can be clicked by pointer or through
 * joystick UI actions. Show and Hide only record a pending FlowButtonSetup. LateUpdate then
 * applies any change of type or action, so several calls in one frame collapse to the last one.
 * Both click paths dispatch the current ActionEntry and this component through OnButtonClicked.
 */
using System;
using System.Collections.Generic;
using Branevia.SuperstarSoccer.Input;
using Branevia.SuperstarSoccer.UI.Common.Controller;
using Branevia.SuperstarSoccer.UI.MainMenu.Screen;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.EventSystems;
using InputSignals = Branevia.SuperstarSoccer.Signals.Input;

namespace Branevia.SuperstarSoccer.UI.MainMenu.Component
{
    public class FlowButtonComponent : MonoBehaviour, IPointerClickHandler
    {
        /// <summary>
        /// Static, so turning it off disables joystick handling for every flow button at once.
        /// Pointer clicks are not affected.
        /// </summary>
        public static bool EnableJoystickControl = true;
        
        public Signal<ActionEntry, UnityEngine.Component> OnButtonClicked = new Signal<ActionEntry, UnityEngine.Component>();

        public List<GameObject> PlayButtonObjects = new List<GameObject>();
        public List<GameObject> NormalButtonObjects = new List<GameObject>();

        [SerializeField] private TextLocalize m_buttonText;
        [SerializeField] private TextLocalize m_buttonTextDisabled;
        
        private Animator m_animatorCache;
        private ActionEntry m_action;
        
        private bool m_isShowing;
        private EFlowButton m_activeButtonType;
        
        private Animator m_animator
        {
            get { return m_animatorCache ?? (m_animatorCache = GetComponent<Animator>()); }
        }
        
        private FlowButtonSetup m_currentButtonSetup = FlowButtonSetup.None;

        /// <summary>
        /// Filled once for all instances. Each EFlowButton value maps to "button_" plus its
        /// lowercase name, for example Next becomes "button_next".
        /// </summary>
        private static readonly Dictionary<int, string> m_buttonLocaleKeyList;

        static FlowButtonComponent()
        {
            m_buttonLocaleKeyList = new Dictionary<int, string>();

            foreach (EFlowButton buttonType in Enum.GetValues(typeof(EFlowButton)))
            {
                m_buttonLocaleKeyList[(int) buttonType] = "button_" + buttonType.ToString().ToLowerInvariant();
            }
        }

        private void OnEnable()
        {
            // Subscribed only while enabled, so disabled buttons ignore joystick actions.
            InputSignals.OnUIAction.AddListener(HandleUIAction);
        }

        private void OnDisable()
        {
            InputSignals.OnUIAction.RemoveListener(HandleUIAction);
        }

        private void HandleUIAction(int p_playerID, InputSignals.UIAction p_action)
        {
            if (!EnableJoystickControl) return;

            // Joystick input counts only while the button is showing and no generic popup is
            // visible. Confirm works for Next, Play, Home and Menu, Cancel for Back, and
            // SecondaryA for Rematch.
            bool nextPlayCondition = m_isShowing && !GenericPopupController.IsVisible &&
                                     (m_activeButtonType == EFlowButton.Next || m_activeButtonType == EFlowButton.Play ||
                                     m_activeButtonType == EFlowButton.Home || m_activeButtonType == EFlowButton.Menu);
            bool backCondition = m_isShowing && !GenericPopupController.IsVisible &&
                                 m_activeButtonType == EFlowButton.Back;
            bool rematchCondition = m_isShowing && !GenericPopupController.IsVisible &&
                                    m_activeButtonType == EFlowButton.Rematch;

            // Actions from any player other than UIInputManager.CurrentPlayer are ignored.
            if (p_playerID == UIInputManager.CurrentPlayer)
            {
                // && binds tighter than ||, so each condition is paired only with its own action.
                if (nextPlayCondition && p_action == InputSignals.UIAction.Confirm ||
                    backCondition && p_action == InputSignals.UIAction.Cancel ||
                    rematchCondition && p_action == InputSignals.UIAction.SecondaryA)
                {
                    OnButtonClicked.Dispatch(m_action, this);
                }
            }
        }

        private void LateUpdate()
        {
            // The animation runs only when the type changes. Showing a different non-None type
            // while already visible replays the transition through InternalShow.
            if (m_activeButtonType != m_currentButtonSetup.Type)
            {
                m_activeButtonType = m_currentButtonSetup.Type;
                
                if (m_activeButtonType == EFlowButton.None)
                {
                    InternalHide();
                }
                else
                {
                    InternalShow();
                }
            }

            // The action is synced after the type, so a dispatch before this frame's LateUpdate
            // still sends the previous action.
            if (m_action != m_currentButtonSetup.Action)
            {
                m_action = m_currentButtonSetup.Action;
            }
        }

        public void Show(FlowButtonSetup p_button)
        {
            m_currentButtonSetup = p_button;
        }

        public void Hide()
        {
            m_currentButtonSetup = FlowButtonSetup.None;
        }

        public void Enable(bool p_enable = true)
        {
            // The animator parameter is inverted: Enable(true) sets "Disable" to false.
            m_animator.SetBool("Disable", !p_enable);
        }

        public void Disable()
        {
            Enable(false);
        }
        
        private void InternalShow()
        {
            // When already showing, the Hide and Show triggers are fired together to replay the
            // transition for the new type.
            if (m_isShowing)
            {
                m_animator.SetTrigger("Hide");
                m_animator.SetTrigger("Show");
            }
            else
            {
                m_isShowing = true;
                m_animator.SetTrigger("Show");
            }
        }

        /// <summary>
        /// Hiding an already hidden button fires nothing, so "Hide" triggers never pile up.
        /// </summary>
        private void InternalHide()
        {
            if (m_isShowing)
            {
                m_isShowing = false;
                m_animator.SetTrigger("Hide");
            }
        }

        /// <summary>
        /// Play shows the PlayButtonObjects set. Any other type except None shows the normal set
        /// and points both text labels at the type's locale key.
        /// </summary>
        private void ChangeButtonName()
        {
            switch (m_activeButtonType)
            {
                case EFlowButton.Play:
                    SetActiveList(PlayButtonObjects, true);
                    SetActiveList(NormalButtonObjects, false);
                    break;
                case EFlowButton.None:
                    break;
                default:
                    
                    SetActiveList(PlayButtonObjects, false);
                    SetActiveList(NormalButtonObjects, true);

                    // Every EFlowButton value has a key from the static constructor, so this
                    // lookup succeeds for any defined value.
                    m_buttonText.Key = m_buttonTextDisabled.Key = m_buttonLocaleKeyList[(int) m_activeButtonType];
                    
                    m_buttonText.Localize();
                    m_buttonTextDisabled.Localize();
                    break;
            }
        }

        /// <summary>
        /// Null entries in the list are skipped.
        /// </summary>
        private void SetActiveList(List<GameObject> p_list, bool p_isActive)
        {
            for (int i = 0; i < p_list.Count; i++)
            {
                if (p_list[i] != null)
                {
                    p_list[i].SetActive(p_isActive);
                }
            }
        }

        /// <summary>
        /// Pointer clicks dispatch without checking m_isShowing, popup visibility or
        /// EnableJoystickControl.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            OnButtonClicked.Dispatch(m_action, this);
        }
    }
}

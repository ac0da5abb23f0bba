/*
 * Drives one minion portrait's animator states and reports clicks on it. Every instance dispatches
 * through the same static signal with its MinionName, so one listener hears clicks from all
 * portraits. The Animator is fetched on first use and cached.
 */
using Branevia.SuperstarSoccer.Input;
using Branevia.SuperstarSoccer.UI.Component;

using UnityEngine;
using UnityEngine.EventSystems;

using strange.extensions.signal.impl;

namespace Branevia.SuperstarSoccer.UI.MainMenu.Component
{
    public class MinionPickPortraitComponent : MonoBehaviour, IPointerClickHandler
    {

        #region Static Signals

        /// <summary>
        /// Static, so it is shared by every portrait. The string is the clicked portrait's
        /// MinionName, which must be set before a click to carry a useful value.
        /// </summary>
        public static Signal<string> OnPortraitClicked = new Signal<string>();

        #endregion

        #region Properties
        public string MinionName { get; set; }
        #endregion
        #region Private

        private Animator m_animatorCache;
        private Animator m_animator
        {
            get
            {
                // GetComponent runs only on first access, and its result is reused afterwards.
                return m_animatorCache ?? (m_animatorCache = GetComponent<Animator>());
            }
        }

        #endregion


        #region Public Methods
        public void Ping()
        {
            m_animator.SetTrigger("Ping");
        }

        public void SetSelected(bool p_value)
        {
            m_animator.SetBool("Selected", p_value);

            // "SelectedJoy" is written only when joystick input is not in use, so in joystick mode
            // this call leaves that parameter unchanged.
            if (!UIInputManager.UseJoystickInput)
            {
                m_animator.SetBool("SelectedJoy", p_value);
            }
        }

        public void SetNotAvailable(bool p_value)
        {
            m_animator.SetBool("Not Available", p_value);

            // Only in joystick mode, an unavailable portrait also turns off its
            // NavigationElementComponent, if it has one, and turns it back on when it becomes
            // available again.
            if (UIInputManager.UseJoystickInput)
            {
                var t_portraitNavigation = this.GetComponent<NavigationElementComponent>();

                if (t_portraitNavigation != null)
                {
                    t_portraitNavigation.enabled = !p_value;
                }

            }
        }
        #endregion
        #region IPointerClickHandler
        public void OnPointerClick(PointerEventData eventData)
        {
            MinionPickPortraitComponent.OnPortraitClicked.Dispatch(MinionName);
        }

        #endregion
    }
}

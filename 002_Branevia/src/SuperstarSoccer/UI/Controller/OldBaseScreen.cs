/*
 * Runs a screen's show and hide through an optional Animator. Initialize and Terminate register
 * and unregister the screen with OldScreenManager under its ScreenType. Show activates the
 * GameObject, runs pending show listeners and OnActivateScreen, then sets the ShowScreen bool.
 * Hide clears that bool and, while the object is active in the hierarchy, waits in a coroutine for
 * the animator's IsHidden flag before deactivating and running hide listeners. Listeners are
 * one-shot and are dropped after they run.
 */
using UnityEngine;
using System.Collections;
using System;

namespace Branevia.SuperstarSoccer.UI.Controller
{
    public abstract class OldBaseScreen : MonoBehaviour
    {
        public EScreenType ScreenType;
        public bool ShowAsPopup;

        private Animator m_animatorCache;
        private Animator m_animator
        {
            // The Animator is looked up lazily and cached. While the cache is null, for example
            // with no Animator attached, GetComponent runs again on every access.
            get { return m_animatorCache ?? (m_animatorCache = GetComponent<Animator>()); }
        }

        private System.Action m_onShow;
        private System.Action m_onHide;

        /// <summary>
        /// The parameter hashes are computed once per class, so SetBool and GetBool skip string
        /// lookups on each call.
        /// </summary>
        private static int m_showScreenBoolHash = Animator.StringToHash("ShowScreen");
        private static int m_isShownBoolHash = Animator.StringToHash("IsShown");
        private static int m_isHiddenBoolHash = Animator.StringToHash("IsHidden");

        /// <summary>
        /// Reads the animator's IsShown bool, so this reflects what the animation reports rather
        /// than the ShowScreen request.
        /// </summary>
        protected bool _isVisible
        {
            get { return m_animator.GetBool(m_isShownBoolHash); }
        }

        #region show / hide
        public virtual void Initialize()
        {
            OldScreenManager.RegisterComponent(ScreenType, this);
        }

        public virtual void Terminate()
        {
            OldScreenManager.UnregisterComponent(ScreenType, this);
        }

        public virtual void Show()
        {
            if (!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
            }

            // Show listeners run before OnActivateScreen and before the animator request. The
            // delegate is then cleared, so each listener fires only once.
            if (m_onShow != null)
            {
                m_onShow();
                m_onShow = null;
            }

            OnActivateScreen();

            if (m_animator != null)
            {
                m_animator.SetBool(m_showScreenBoolHash, true);
            }
        }

        public virtual void Hide()
        {
            if (m_animator != null)
            {
                m_animator.SetBool(m_showScreenBoolHash, false);
            }

            // A coroutine cannot start on an object that is inactive in the hierarchy, so in that
            // case hide listeners fire at once.
            if (!gameObject.activeInHierarchy)
            {
                if (m_onHide != null)
                {
                    m_onHide();
                    m_onHide = null;
                }
            }
            else
            {
                StartCoroutine(HidingCR());
            }
        }

        public void AddShowListener(System.Action p_onShow)
        {
            m_onShow += p_onShow;
        }

        public void AddHideListener(System.Action p_onHide)
        {
            m_onHide += p_onHide;
        }

        IEnumerator HidingCR()
        {
            if (m_animator != null)
            {
                // Polls every frame until the animator sets IsHidden. With no Animator, the object
                // deactivates immediately.
                while (!m_animator.GetBool(m_isHiddenBoolHash))
                {
                    yield return null;
                }
            }

            gameObject.SetActive(false);

            if (m_onHide != null)
            {
                m_onHide();
                m_onHide = null;
            }
        }
        #endregion

        #region UI handling

        /// <summary>
        /// Performs setup on activation
        /// base - called on start of Show
        /// </summary>
        protected virtual void OnActivateScreen()
        {
        }

        #endregion
    }
}

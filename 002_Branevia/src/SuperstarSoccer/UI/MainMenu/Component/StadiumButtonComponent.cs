/*
 * A stadium button that shows a locked or unlocked icon, drives Selected and Hover animator flags,
 * and reports clicks through a static signal carrying its Stadium value.
 */
using UnityEngine;
using UnityEngine.EventSystems;

using strange.extensions.signal.impl;

using Branevia.SuperstarSoccer.Match;

namespace Branevia.SuperstarSoccer.UI.MainMenu.Component
{
    public class StadiumButtonComponent : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
    {
        #region Inspector
        /// <summary>
        /// Set in the Inspector. This value identifies the button in StadiumSelectComponent's
        /// lookups and is the payload of the click signal.
        /// </summary>
        public StadiumModel Stadium;
        [SerializeField]
        private GameObject m_lockedIcon;

        [SerializeField]
        private GameObject m_unlockedIcon;
        #endregion

        #region Signals
        /// <summary>
        /// Static, so one listener hears clicks from every stadium button.
        /// </summary>
        public static Signal<StadiumModel> OnStadiumClicked = new Signal<StadiumModel>();
        #endregion

        #region Private
        private Animator m_animatorCache;
        private Animator m_animator
        {
            get
            {
                return m_animatorCache ?? (m_animatorCache = GetComponent<Animator>());
            }
        }
        #endregion

        #region Public
        /// <summary>
        /// Exactly one of the two icons is active after this call.
        /// </summary>
        public void Initialize(bool p_isLocked)
        {
            m_lockedIcon.SetActive(p_isLocked);
            m_unlockedIcon.SetActive(!p_isLocked);
        }

        public void Select(bool p_isSelected)
        {
            // Only the highlight changes here. Selection state itself is tracked by
            // StadiumSelectComponent.
            m_animator.SetBool("Selected", p_isSelected);
        }
        #endregion

        #region IPointerClickHandler
        public void OnPointerClick(PointerEventData eventData)
        {
            OnStadiumClicked.Dispatch(Stadium);
        }
        #endregion

        #region IPointerEnterHandler
        public void OnPointerEnter(PointerEventData eventData)
        {
            // Hover is set on enter and cleared on exit, independent of the Selected flag.
            m_animator.SetBool("Hover", true);
        }
        #endregion

        #region IPointerExitHandler
        public void OnPointerExit(PointerEventData eventData)
        {
            m_animator.SetBool("Hover", false);
        }
        #endregion
    }
}

/*
 * Represents one category tab. SetupTab sets its icon and category, SelectTab drives the
 * animator's IsOn flag, and a click sends the category on a static signal shared by all tabs.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using strange.extensions.signal.impl;
using Branevia.SuperstarSoccer.AttachableItems;
using Branevia.Utilities;

namespace Branevia.SuperstarSoccer.UI.MainMenu.Component.Customization
{
    public class CustomizeCaptainItemTabComponent : MonoBehaviour, IPointerClickHandler
    {
        /// <summary>
        /// Static, so the tab bar can listen once for clicks on any tab.
        /// </summary>
        public static Signal<AttachableItemCategory> OnTabClick = new Signal<AttachableItemCategory>();

        public AttachableItemCategory TabCategory { get; private set; }
        public Image TabIcon;

        private Animator m_animatorCache;
        /// <summary>
        /// Fetches the Animator on first use and caches it.
        /// </summary>
        private Animator m_animator
        {
            get { return m_animatorCache ?? (m_animatorCache = this.GetComponent<Animator>()); }
        }

        public void SetupTab (AttachableItemCategory p_category)
        {
            TabIcon.sprite = UI.CharacterVariation.MainMenuSprites.GetAttachableItemCategorySprite(p_category);
            TabCategory = p_category;
        }

        public void SelectTab (bool p_select)
        {
            m_animator.SetBool ("IsOn", p_select);
        }

        public void OnPointerClick (PointerEventData eventData)
        {
            OnTabClick.Dispatch(TabCategory);
        }
    }
}

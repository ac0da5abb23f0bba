/*
 * Builds the row of category tabs and tracks which one is selected. InitializeTabs clones the tab
 * prefab once per category under this transform. SelectTab sets the header text and switches on
 * every tab whose category matches. Clicks from any tab are passed on through OnTabClick.
 */
using System.Collections.Generic;
using strange.extensions.signal.impl;
using Branevia.SuperstarSoccer.AttachableItems;
using UnityEngine;
using UnityEngine.UI;

namespace Branevia.SuperstarSoccer.UI.MainMenu.Component.Customization
{
    public class CustomizeCaptainTabsComponent : MonoBehaviour
    {
        public Signal<AttachableItemCategory> OnTabClick = new Signal<AttachableItemCategory> ();

        public Text HeaderLabel;
        public CustomizeCaptainItemTabComponent TabPrefab;
        private List<CustomizeCaptainItemTabComponent> m_tabList = new List<CustomizeCaptainItemTabComponent>();

        private void OnEnable ()
        {
            CustomizeCaptainItemTabComponent.OnTabClick.AddListener (HandleTabClick);
        }

        private void OnDisable ()
        {
            CustomizeCaptainItemTabComponent.OnTabClick.RemoveListener (HandleTabClick);
        }

        public void InitializeTabs (List<AttachableItemCategory> p_availableTabs)
        {
            // Each call appends to m_tabList, so tabs already created stay in place.
            for (int i = 0; i < p_availableTabs.Count; i++)
            {
                var tabGO = GameObject.Instantiate<GameObject>( TabPrefab.gameObject );
                // Parenting with false keeps the prefab's local layout; scale is then forced to
                // one.
                tabGO.transform.SetParent (this.transform, false);
                tabGO.transform.localScale = Vector3.one;
                tabGO.SetActive (true);
                var component = tabGO.GetComponent<CustomizeCaptainItemTabComponent> ();
                component.SetupTab (p_availableTabs [i]);
                m_tabList.Add (component);
            }
        }

        public void SelectTab (AttachableItemCategory p_category)
        {
            HeaderLabel.text = LocalizationFacade.GetAttachableItemCategoryHeaderText (p_category);
            for (int i = 0; i < m_tabList.Count; i++)
            {
                // Every other tab is switched off; if a category appears twice, both of its tabs
                // switch on.
                m_tabList [i].SelectTab (m_tabList [i].TabCategory == p_category);
            }
        }

        private void HandleTabClick (AttachableItemCategory p_category)
        {
            OnTabClick.Dispatch (p_category);
        }
    }
}

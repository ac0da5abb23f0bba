/*
 * Shows the item list of the customization screen using pooled cells. SpawnItems stops any spawn
 * still in progress, returns the current cells to the pool and starts SpawnItemsCR. That coroutine
 * places and sets up every cell before its first yield, then plays each cell's reveal one frame
 * apart. RefreshSpawnedItems, UpdateItem and SelectItem work on the cells in m_spawnedItems.
 * Clicks from any cell are passed on through OnItemClick.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Collections;
using strange.extensions.signal.impl;
using Branevia.SuperstarSoccer.UI.Component;
using Branevia.SuperstarSoccer.AttachableItems;
using Branevia.SuperstarSoccer.Utilities;

namespace Branevia.SuperstarSoccer.UI.MainMenu.Component.Customization
{
    public class CustomizeCaptainItemsComponent : MonoBehaviour
    {
        public Signal<string> OnItemClick = new Signal<string>();

        public SoftMask FrameSoftMask;
        public CustomizeCaptainItemCellComponent ItemPrefab;
        public RectTransform ContentTransform;

        private List<CustomizeCaptainItemCellComponent> m_spawnedItems = new List<CustomizeCaptainItemCellComponent> ();
        private Coroutine m_spawnItems;

        private void OnEnable ()
        {
            CustomizeCaptainItemCellComponent.OnItemCellClick.AddListener (HandleItemCellClick);
        }

        private void OnDisable ()
        {
            CustomizeCaptainItemCellComponent.OnItemCellClick.RemoveListener (HandleItemCellClick);
        }

        public void InitializeItems ()
        {
            // Creates the pool with 20 cells; this has to run before SpawnItems draws from the
            // pool.
            ObjectPool.CreatePool<CustomizeCaptainItemCellComponent> (ItemPrefab, 20);
        }

        public void SpawnItems (List<PlayerAttachableItemInfo> p_itemList)
        {
            if (m_spawnItems != null)
            {
                StopCoroutine (m_spawnItems);
            }
            RecycleSpawnedItems ();
            // The coroutine runs up to its first yield right away, so m_spawnedItems already holds
            // every new cell when SpawnItems returns.
            m_spawnItems = StartCoroutine (SpawnItemsCR (p_itemList));
        }

        public void RefreshSpawnedItems (List<PlayerAttachableItemInfo> p_itemList)
        {
            // Matches cells to entries by index, so p_itemList must be in spawn order and at least
            // as long as m_spawnedItems.
            for (int i = 0; i < m_spawnedItems.Count; i++)
            {
                m_spawnedItems [i].SetupButton (p_itemList [i], false);
            }
        }

        public void UpdateItem (PlayerAttachableItemInfo p_newInfo)
        {
            // The unequip entry has no ID to match, so it is ignored.
            if (p_newInfo.Descriptor == null)
            {
                return;
            }
            for (int i = 0; i < m_spawnedItems.Count; i++)
            {
                // IDs match case-insensitively, and every matching cell is refreshed.
                if (String.Equals (m_spawnedItems [i].ItemID, p_newInfo.Descriptor.ItemID, StringComparison.OrdinalIgnoreCase))
                {
                    m_spawnedItems [i].SetupButton (p_newInfo, false);
                }
            }
        }

        public void SelectItem (string p_itemName)
        {
            bool select;
            for (int i = 0; i < m_spawnedItems.Count; i++)
            {
                // A null p_itemName equals the unequip cell's null ItemID, so passing null selects
                // that cell.
                select = String.Equals (m_spawnedItems [i].ItemID, p_itemName, StringComparison.OrdinalIgnoreCase);
                m_spawnedItems [i].SelectItem (select);
            }
        }

        private IEnumerator SpawnItemsCR (List<PlayerAttachableItemInfo> p_itemList)
        {
            for (int i = 0; i < p_itemList.Count; i++)
            {
                CustomizeCaptainItemCellComponent item = ObjectPool.Spawn<CustomizeCaptainItemCellComponent> (ItemPrefab);
                // SetParent with false keeps these local values, so the pooled cell lands at the
                // content origin at unit scale, whatever it held before.
                item.transform.localPosition = Vector3.zero;
                item.transform.localRotation = Quaternion.identity;
                item.transform.localScale = Vector3.one;
                item.transform.SetParent (ContentTransform, false);
                item.gameObject.SetActive (true);
                item.SetupButton (p_itemList [i]);
                m_spawnedItems.Add (item);
            }

            // The mask is refreshed once all cells exist and before any reveal plays.
            FrameSoftMask.RefreshMask ();

            for (int i = 0; i < m_spawnedItems.Count; i++)
            {
                m_spawnedItems [i].ShowItem ();
                yield return null;
            }
        }

        private void RecycleSpawnedItems ()
        {
            for (int i = 0; i < m_spawnedItems.Count; i++)
            {
                // Cells are hidden before going back to the pool, and the list is cleared so later
                // calls touch only new cells.
                m_spawnedItems [i].gameObject.SetActive (false);
                ObjectPool.Recycle<CustomizeCaptainItemCellComponent> (m_spawnedItems [i]);
            }
            m_spawnedItems.Clear ();
        }

        private void HandleItemCellClick (string p_itemId)
        {
            OnItemClick.Dispatch (p_itemId);
        }
    }
}

/*
 * Holds the list of attachable item descriptors as a ScriptableObject and serves them through
 * static lookups. The first static call loads the asset named AttachableItemData from Resources
 * and builds an ID-to-descriptor map. Later calls reuse the cached instance until UnloadInstance
 * clears it, after which the next call loads it again. Lookup by ID goes through the map. Category
 * queries and the permanent-item count scan the list in its serialized order.
 */
using Branevia.SuperstarSoccer.Balance.Character;
using System.Collections.Generic;
using UnityEngine;

namespace Branevia.SuperstarSoccer.AttachableItems
{
    [CreateAssetMenu]
    public class AttachableItemData : ScriptableObject
    {
        public List<AttachableItemDescriptor> AttachableItems = new List<AttachableItemDescriptor>();

        /// <summary>
        /// Shared by all static accessors. It is null until first use and again after
        /// UnloadInstance.
        /// </summary>
        private static AttachableItemData m_cachedInstance;
        /// <summary>
        /// Filled only by Initialize, so lookups by ID depend on MakeInstance having run.
        /// </summary>
        private Dictionary<string, AttachableItemDescriptor> m_itemMap = new Dictionary<string, AttachableItemDescriptor>();

        private static void MakeInstance()
        {
            if (m_cachedInstance == null)
            {
                // Load and Initialize run only when no cached instance exists, so the map is built
                // once per load.
                m_cachedInstance = Resources.Load<AttachableItemData>("AttachableItemData");
                m_cachedInstance.Initialize();
            }
        }

        public static void UnloadInstance()
        {
            Resources.UnloadAsset(m_cachedInstance);
            m_cachedInstance = null;
        }

        public static AttachableItemDescriptor GetItem(string p_itemId)
        {
            MakeInstance();
            return m_cachedInstance.instance_GetItem(p_itemId);
        }

        public static void GetItems(AttachableItemCategory p_category, List<AttachableItemDescriptor> p_outList)
        {
            // Passing CharacterModel.None turns off the captain filter.
            GetItems(p_category, CharacterModel.None, p_outList);
        }

        public static void GetItems(AttachableItemCategory p_category, CharacterModel p_captain, List<AttachableItemDescriptor> p_outList)
        {
            MakeInstance();
            m_cachedInstance.instance_GetItems(p_category, p_captain, p_outList);
        }

        public static AttachableItemCategory GetItemCategory(string p_itemId)
        {
            MakeInstance();
            return m_cachedInstance.instance_GetItemCategory(p_itemId);
        }

        public static int GetPermanentItemCount()
        {
            MakeInstance();
            return m_cachedInstance.instance_GetPermanentItemCount();
        }

        void Initialize()
        {
            for (int i = 0; i < AttachableItems.Count; i++)
            {
                // Dictionary.Add throws on a duplicate ItemID, so each ID in the list must be
                // unique.
                m_itemMap.Add(AttachableItems[i].ItemID, AttachableItems[i]);
            }
        }

        #region instance methods
        int instance_GetPermanentItemCount()
        {
            int sum = 0;
            // Counts the items flagged permanent. An empty list gives 0.
            AttachableItems.ForEach((item) =>
            {
                sum += item.IsPermanent ? 1 : 0;
            });
            return sum;
        }

        AttachableItemDescriptor instance_GetItem(string p_itemId)
        {
            // The indexer throws KeyNotFoundException for an unknown ID. instance_GetItemCategory
            // has the same rule.
            return m_itemMap[p_itemId];
        }

        AttachableItemCategory instance_GetItemCategory(string p_itemId)
        {
            return m_itemMap[p_itemId].EquipCategory;
        }

        void instance_GetItems(AttachableItemCategory p_category, CharacterModel p_captain, List<AttachableItemDescriptor> p_outList)
        {
            // Matching items are appended to p_outList, which is not cleared first, so the
            // caller's existing entries stay.
            for (int i = 0; i < AttachableItems.Count; i++)
            {
                if (AttachableItems[i].EquipCategory == p_category)
                {
                    p_outList.Add(AttachableItems[i]);
                }
            }

            //filter if it's captain

            int len = p_outList.Count;
            // Walks backward, so RemoveAt only shifts entries that have already been checked. The
            // pass also covers entries that were in the list before this call.
            for (int i = len - 1; i >= 0; --i)
            {
                // An item is removed only when it has equip limitations, a real captain was given,
                // and that captain is in its excluded list.
                var filterByCaptain = p_outList[i].HasEquipLimitations && (p_captain != CharacterModel.None && p_outList[i].ExcludedCaptains.Contains(p_captain));
                if (filterByCaptain)
                {
                    p_outList.RemoveAt(i);
                }
            }
        }
        #endregion
    }
}

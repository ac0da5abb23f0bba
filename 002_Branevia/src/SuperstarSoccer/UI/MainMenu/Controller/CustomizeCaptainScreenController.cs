using System.Collections.Generic;
using System;
using Branevia.SuperstarSoccer.AttachableItems;
using Branevia.SuperstarSoccer.Balance.Character;
using Branevia.SuperstarSoccer.GameFlow.Facade;
using Branevia.SuperstarSoccer.Profile;
using Branevia.SuperstarSoccer.Profile.Model;
using Branevia.SuperstarSoccer.UI.MainMenu.Screen;
using Branevia.SuperstarSoccer.UI.MainMenu.Model;
using Branevia.SuperstarSoccer.UI.MainMenu.Flow;
using Branevia.SuperstarSoccer.UI.Common.Controller;
using Branevia.SuperstarSoccer.UI.MainMenu.Component;
using Branevia.SuperstarSoccer.UI.MainMenu.Component.Customization;
using Branevia.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace Branevia.SuperstarSoccer.UI.MainMenu.Controller
{
    /// <summary>
    /// This class is responsible for controlling the visuals in the Customize Captain Screen.
    /// </summary>
    public class CustomizeCaptainScreenController : BaseScreenController
    {
        [Header("Simulation")]
        public bool Simulate = false;
        public CharacterModel SimulatedCaptain = CharacterModel.None;

        public CustomizeCaptainModelComponent CaptainModelComponent;
        public CustomizeCaptainModelComponent GoalkeeperModelComponent;

        public CustomizeCaptainTabsComponent TabsComponent;
        public CustomizeCaptainItemsComponent ItemsComponent;
        public CustomizeCaptainItemDescriptionComponent DescriptionComponent;

        public List<AttachableItemCategory> AvailableCategories = new List<AttachableItemCategory>();

        // stores the captain referred to in the last OnScreenSpawned call.
        private CharacterModel m_selectedCaptain = CharacterModel.None;

        private AttachableItemCategory m_currentTab;
        private string m_currentItem;

        private List<string> m_cachedProfileEquippedItems = new List<string>();

        private List<AttachableItemDescriptor> m_cachedItems = new List<AttachableItemDescriptor>(10);
        private List<PlayerAttachableItemInfo> m_playerCachedItems = new List<PlayerAttachableItemInfo>(10);

        /// <summary>
        /// Initializes the tabs with the correct categories.
        /// </summary>
        private void Start()
        {
            TabsComponent.InitializeTabs(AvailableCategories);
            ItemsComponent.InitializeItems();
        }

        /// <summary>
        /// Initializes all the components and makes sure the versus screen is setup according with the teams on which
        /// players are wearing.
        /// </summary>
        /// <param name="p_data"></param>
        protected override void OnScreenSpawned(BaseScreenData p_data)
        {
            base.OnScreenSpawned(p_data);

            Simulate = false;

            if(Simulate)
                m_selectedCaptain = SimulatedCaptain;
            else
                m_selectedCaptain = GameFlowFacade.CustomizeThisCaptain;

            // Without a valid captain, Finn is used so the models and item lists can still be
            // built.
            if (m_selectedCaptain == CharacterModel.None)
            {
                Debug.LogError("[CustomizeCaptainScreenController::OnScreenSpawned] Attempting to show the customization screen without a valid captain. Defaulting to Finn.");
                m_selectedCaptain = CharacterModel.Finn;
            }

            // listen tab clicks
            TabsComponent.OnTabClick.AddListener(HandleTabClick);
            ItemsComponent.OnItemClick.AddListener(HandleItemClick);
            DescriptionComponent.OnUnlockButtonClick.AddListener(HandleUnlockButtonClick);
            DescriptionComponent.OnRentButtonClick.AddListener(HandleRentButtonClick);

            CaptainModelComponent.InitializeWithCaptain(m_selectedCaptain);
            GoalkeeperModelComponent.InitializeWithGoalkeeper(m_selectedCaptain);

            // Make sure the currency data is ready and show the captain wearing the items.
            ProfileFacade.EvaluateRentableItems();
            // The first category opens on spawn, so the category list must not be empty.
            SelectTab(AvailableCategories[0], true);
            HandleTabClick(AvailableCategories[0]);
        }

        protected override void OnScreenDespawned()
        {
            base.OnScreenDespawned();

            TabsComponent.OnTabClick.RemoveListener(HandleTabClick);
            ItemsComponent.OnItemClick.RemoveListener(HandleItemClick);
            DescriptionComponent.OnUnlockButtonClick.RemoveListener(HandleUnlockButtonClick);
            DescriptionComponent.OnRentButtonClick.RemoveListener(HandleRentButtonClick);
        }

        private void HandleTabClick(AttachableItemCategory p_category)
        {
            // Only one model shows at a time: the goalkeeper for its tab, the captain for every
            // other tab.
            CaptainModelComponent.ShowCharacter(p_category != AttachableItemCategory.Goalkeeper);
            GoalkeeperModelComponent.ShowCharacter(p_category == AttachableItemCategory.Goalkeeper);

            string equippedItem = ProfileFacade.GetAttachableItemInSlot(m_selectedCaptain, p_category);

            // The tab must be selected first, because SelectItem reads the item list that
            // SelectTab rebuilds.
            SelectTab(p_category);
            SelectItem(equippedItem);

            // reset the preview back to the currently-equipped set
            RestoreProfileEquippedItems();
        }

        private void HandleItemClick(string p_itemId)
        {
            SelectItem(p_itemId);
            // A click equips the item in the profile at once, before the preview check below.
            EquipItem(p_itemId);

            PlayerAttachableItemInfo selectedItem = m_playerCachedItems.Find((PlayerAttachableItemInfo info) =>
                info.Descriptor != null && info.Descriptor.ItemID == p_itemId);

            // If the item is exclusive to a different club and the player doesn't own it, then don't preview it using the captain.
            if(selectedItem.IsExclusive && !selectedItem.OwnsItem)
            {
                // A null id previews the slot as empty.
                p_itemId = null;
            }

            if (m_currentTab == AttachableItemCategory.Goalkeeper)
                GoalkeeperModelComponent.EquipItem(p_itemId, m_currentTab);
            else
                CaptainModelComponent.EquipItem(p_itemId, m_currentTab);
        }

        private void RestoreProfileEquippedItems()
        {
            m_cachedProfileEquippedItems.Clear();

            ProfileFacade.GetEquippedAttachableItems(m_selectedCaptain, m_cachedProfileEquippedItems);

            for (int i = 0; i < AvailableCategories.Count; i++)
            {
                // Takes the first equipped item of this category; if none, the null id clears the
                // slot on the model.
                string equippedId = m_cachedProfileEquippedItems.Find((string id) =>
                    AttachableItemData.GetItem(id).EquipCategory == AvailableCategories[i]);

                if (AvailableCategories[i] == AttachableItemCategory.Goalkeeper)
                    GoalkeeperModelComponent.EquipItem(equippedId, AvailableCategories[i]);
                else
                    CaptainModelComponent.EquipItem(equippedId, AvailableCategories[i]);
            }
        }
        
        private void HandleUnlockButtonClick()
        {
            ConfirmUnlockItem(m_currentItem, GenericPopupController.DialogTypes.PurchaseItem);
        }

        private void HandleRentButtonClick()
        {
            ConfirmUnlockItem(m_currentItem, GenericPopupController.DialogTypes.RentItem);
        }

        private void ConfirmUnlockItem(string p_itemId, GenericPopupController.DialogTypes p_dialogType)
        {
            // The confirm dialog appears only when the profile allows unlocking; option 0
            // confirms.
            if(ProfileFacade.CanUnlockAttachableItem(p_itemId))
            {
                GenericPopupController.CallDialog(p_dialogType, (int option) => 
                {
                    if (option == 0)
                        UnlockAttachableItem(p_itemId);
                }, LocalizationFacade.GetItemName(p_itemId));
            }
            else
            {
                GenericPopupController.CallDialog(GenericPopupController.DialogTypes.UnableToAcquireItem, (int dummy) => { }, LocalizationFacade.GetItemName(p_itemId));
            }
        }

        private void UnlockAttachableItem(string p_itemId)
        {
            AttachableItemDescriptor item = AttachableItemData.GetItem(p_itemId);

            // On success the order is equip, rebuild the list, refresh the rows, then redraw the
            // description from the new data.
            if (ProfileFacade.UnlockAttachableItem(item, false))
            {
                EquipItem(item.ItemID);

                // refresh list to apply changes
                UpdatePlayerItemList();

                // update the corresponding list item
                ItemsComponent.RefreshSpawnedItems(m_playerCachedItems);

                // refresh description box
                SelectItem(item.ItemID);
            }
            else
            {
                // warn about an error
                GenericPopupController.CallDialog(GenericPopupController.DialogTypes.UnableToAcquireItem, (int dummy) => { }, LocalizationFacade.GetItemName(item.ItemID));
            }
        }


        /// <summary>
        /// Updates all components to the new selected tab
        /// </summary>
        private void SelectTab(AttachableItemCategory p_category, bool p_forceChange = false)
        {
            // Picking the current tab again skips the rebuild unless it is forced.
            if (m_currentTab == p_category && !p_forceChange)
                return;

            m_currentTab = p_category;

            UpdateSlotItemList(p_category);
            UpdatePlayerItemList();

            TabsComponent.SelectTab(p_category);
            ItemsComponent.SpawnItems(m_playerCachedItems);
        }

        /// <summary>
        /// Updates the selected item
        /// </summary>
        private void SelectItem(string p_itemId)
        {
            m_currentItem = p_itemId;

            PlayerAttachableItemInfo selectedItem;

            if (string.IsNullOrEmpty(p_itemId))
                selectedItem = m_playerCachedItems[0]; // first one is always the "blank"
            else
                selectedItem = m_playerCachedItems.Find((PlayerAttachableItemInfo p) =>
                    p.Descriptor != null && string.Equals(p.Descriptor.ItemID, p_itemId, StringComparison.InvariantCultureIgnoreCase));

            // Called for the blank entry too, with a null or empty id.
            ProfileFacade.SetSeenItem(p_itemId);
            ItemsComponent.SelectItem(p_itemId);

            DescriptionComponent.ShowItemDescription(selectedItem, m_currentTab, ProfileFacade.GetTotalCoins());
        }

        /// <summary>
        /// Equips the given item to the captain
        /// </summary>
        /// <param name="p_itemId">The item to be equipped</param>
        private void EquipItem(string p_itemId)
        {
            if (String.IsNullOrEmpty(p_itemId))
            {
                // An empty id clears whatever is equipped in the current tab's slot.
                ProfileFacade.UnequipAttachableItem(m_selectedCaptain, m_currentTab);
            }
            else
            {
                ProfileFacade.EquipAttachableItem(m_selectedCaptain, p_itemId);
            }
        }

        /// <summary>
        /// Retrieves the list of all items available for the current tab.
        /// </summary>
        /// <param name="p_category">The category to be filtered.</param>
        private void UpdateSlotItemList(AttachableItemCategory p_category)
        {
            m_cachedItems.Clear();

            AttachableItemData.GetItems(p_category, m_selectedCaptain, m_cachedItems);

            // Remove all club seasaon rewards that haven't been unlocked yet.
            m_cachedItems.RemoveAll((AttachableItemDescriptor p) => 
                p.UnlockMethod == AttachableItemUnlockMethod.ClubSeasonVictory && !ProfileFacade.HasAttachableItem(p.ItemID));
        }

        /// <summary>
        /// Ensures the player item list and the cached item list are of the same size or keeps the arrays one element apart
        /// in order to allow the inclusion of the empty (no item) option.
        /// </summary>
        private void ConsolidateListSizes()
        {
            // One extra entry for the blank option; e.g. 5 items give 6 entries.
            int listSize = m_cachedItems.Count + 1; // + "blank"

            while (m_playerCachedItems.Count < listSize)
                m_playerCachedItems.Add(new PlayerAttachableItemInfo());

            while (m_playerCachedItems.Count > listSize)
                m_playerCachedItems.RemoveAt(m_playerCachedItems.Count - 1);
        }

        // adds extra info to each item in a list, and replaces them in that same list
        private void UpdatePlayerItemList()
        {
            ConsolidateListSizes();

            EPlayerClub playerClub = (EPlayerClub)ProfileFacade.GetPlayerClubID();

            // The blank entry always sits at index 0 and is rebuilt on each update.
            m_playerCachedItems[0] = CreatePlayerItemInfo(null, playerClub);

            for (int i = 0; i < m_cachedItems.Count; i++)
            {
                m_playerCachedItems[i+1] = CreatePlayerItemInfo(m_cachedItems[i], playerClub);
            }

            // Remove all club reward items that don't apply to this captain.
            m_playerCachedItems.RemoveAll((PlayerAttachableItemInfo item) => (item.Descriptor != null && item.Descriptor.UnlockMethod == AttachableItemUnlockMethod.CupVictory && item.Captain == CharacterModel.None));
        }

        // creates info about a single item
        private PlayerAttachableItemInfo CreatePlayerItemInfo(AttachableItemDescriptor p_item, EPlayerClub p_cachedClub)
        {
            // A null descriptor yields the blank "no item" entry.
            if(p_item == null)
                return new PlayerAttachableItemInfo();

            bool isOwned = ProfileFacade.HasAttachableItem(p_item.ItemID);
            bool isNew = ProfileFacade.IsRecentlyObtainedItem(p_item.ItemID);
            DateTime expirationDate = ProfileFacade.GetRentedItemExpirationDate(p_item.ItemID);

            PlayerAttachableItemInfo info = new PlayerAttachableItemInfo() 
            { 
                Descriptor = p_item,
                PlayerClub = p_cachedClub,
                OwnsItem = isOwned,
                IsNewlyAcquired = isNew,
                ExpirationDate = expirationDate,

                SatisfiesPrerequisite = p_item.UnlockPrerequisite == AttachableItemUnlockPrerequisite.None || // either no prerequisite set
                                        (p_item.UnlockPrerequisite == AttachableItemUnlockPrerequisite.Item && ProfileFacade.HasAttachableItem(p_item.ItemPrerequisite)) || // or the lower item is owned
                                        (p_item.UnlockPrerequisite == AttachableItemUnlockPrerequisite.PlayerLevel && ProfileFacade.GetPlayerLevel() >= p_item.LevelPrerequisite) // or level is enough
            };


            // Cup rewards record which captain they belong to; an entry left with None is removed
            // from the list afterward.
            if(p_item.UnlockMethod == AttachableItemUnlockMethod.CupVictory)
            {
                info.Captain = ProgressionData.Instance.GetCaptainForChampionshipAttachable(p_item.ItemID);
            }

            return info;
        }
    }
}

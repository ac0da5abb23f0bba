/*
 * Fills the detail panel for the item picked on the captain customization screen. The public
 * ShowItemDescription stops any running countdown. It then picks the empty-slot layout when the
 * Descriptor is null, or else the private overload, which switches each group from ownership,
 * prerequisites, the rent and unlock flags and whether the player's coins cover the cost. Cost
 * labels and prerequisite text are written after the toggles, because they check which groups
 * ended up active. Presses on the unlock and rent buttons are re-sent through this component's own
 * signals, with listeners attached only while it is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Globalization;
using strange.extensions.signal.impl;
using Branevia.SuperstarSoccer.AttachableItems;

namespace Branevia.SuperstarSoccer.UI.MainMenu.Component.Customization
{
    public class CustomizeCaptainItemDescriptionComponent : MonoBehaviour
    {
        /// <summary>
        /// Formats costs with comma groups of three and no decimals, so a cost of 12500 prints as
        /// 12,500.
        /// </summary>
        private static readonly NumberFormatInfo m_nfi = new NumberFormatInfo ()
        {
            NumberGroupSizes = new int[] { 3 },
            NumberGroupSeparator = ",",
            NumberDecimalDigits = 0,
        };

        /// <summary>
        /// Carry no payload, so the panel passes on only that a button was pressed.
        /// </summary>
        public Signal OnUnlockButtonClick = new Signal ();
        public Signal OnRentButtonClick = new Signal ();

        public SignalButtonComponent UnlockButton;
        public SignalButtonComponent RentButton;

        [Header ("Empty Slot")]
        public GameObject NoItemGO;
        public Text NoItemLabel;

        [Header ("Item Name")]
        public Text ItemNameLabel;

        [Header ("Equipped")]
        public GameObject EquippedGO;

        [Header ("Item Cost")]
        public GameObject HasMoneyCostGO;
        public Text HasMoneyCostLabel;
        public GameObject NoMoneyCostGO;
        public Text NoMoneyCostLabel;

        [Header ("Exclusive Item")]
        public GameObject ExclusiveItemGO;

        [Header ("Prerequisite")]
        public GameObject PrerequisiteItemGO;
        public Text PrerequisiteLabel;

        [Header ("Rent")]
        public GameObject RentAvailableGO;
        public GameObject RentUnavailableGO;
        public GameObject RentTimeGO;
        public Text RentTimeLabel;

        [Header ("Unlock")]
        public GameObject UnlockAvailableGO;
        public GameObject UnlockUnavailableGO;

        private Coroutine m_timerUpdateCR;

        /// <summary>
        /// Paired with OnDisable so each enable adds the handlers once and a disabled panel
        /// dispatches nothing.
        /// </summary>
        private void OnEnable ()
        {
            UnlockButton.OnButtonPress.AddListener (HandleUnlockButtonClick);
            RentButton.OnButtonPress.AddListener (HandleRentButtonClick);
        }

        private void OnDisable ()
        {
            UnlockButton.OnButtonPress.RemoveListener (HandleUnlockButtonClick);
            RentButton.OnButtonPress.RemoveListener (HandleRentButtonClick);
        }

        public void ShowItemDescription (PlayerAttachableItemInfo p_item, AttachableItemCategory p_category, int p_playerCoins)
        {
            // Stops the previous item's countdown so it cannot keep writing to RentTimeLabel after
            // another item is shown.
            if (m_timerUpdateCR != null)
            {
                StopCoroutine (m_timerUpdateCR);
            }
            if (p_item.Descriptor == null)
            {
                ShowEmptyDescription (p_category);
            }
            else
            {
                ShowItemDescription (p_item, p_playerCoins);
            }
        }

        /// <summary>
        /// Shows only the slot's no-item message and hides every other group.
        /// </summary>
        private void ShowEmptyDescription (AttachableItemCategory p_slot)
        {
            this.NoItemGO.SetActive (true);
            this.NoItemLabel.text = LocalizationFacade.GetNoItemEquippedMessage (p_slot);
            this.ItemNameLabel.gameObject.SetActive (false);
            this.EquippedGO.SetActive (false);
            this.HasMoneyCostGO.SetActive (false);
            this.NoMoneyCostGO.SetActive (false);
            this.ExclusiveItemGO.SetActive (false);
            this.PrerequisiteItemGO.SetActive (false);
            this.RentAvailableGO.SetActive (false);
            this.RentUnavailableGO.SetActive (false);
            this.RentTimeGO.SetActive (false);
            this.UnlockAvailableGO.SetActive (false);
            this.UnlockUnavailableGO.SetActive (false);
        }

        private void ShowItemDescription (PlayerAttachableItemInfo p_item, int p_playerCoins)
        {
            this.NoItemGO.SetActive (false);
            this.ItemNameLabel.gameObject.SetActive (true);
            // An exclusive item the player does not own shows a locked description instead of its
            // name.
            if (p_item.IsExclusive && !p_item.OwnsItem)
            {
                this.ItemNameLabel.text = TextLocalization.Get ("item_exclusive_locked_description");
            }
            else
            {
                this.ItemNameLabel.text = LocalizationFacade.GetItemName (p_item.Descriptor.ItemID);
            }
            this.EquippedGO.SetActive (p_item.OwnsItem);
            // When the item costs money and is not owned, exactly one cost group shows: with 900
            // coins and a cost of 1000 the NoMoneyCost group is chosen, with 1000 coins the
            // HasMoneyCost group.
            this.HasMoneyCostGO.SetActive (
                p_item.HasCost && !p_item.OwnsItem && !(p_playerCoins < p_item.Descriptor.Cost)
            );
            this.NoMoneyCostGO.SetActive (
                p_item.HasCost && !p_item.OwnsItem && (p_playerCoins < p_item.Descriptor.Cost)
            );
            this.ExclusiveItemGO.SetActive (p_item.IsExclusive);
            this.PrerequisiteItemGO.SetActive (p_item.HasPrerequisite && !p_item.SatisfiesPrerequisite);
            // Rent and unlock use the same split on coins but also need the prerequisite met; with
            // an unmet prerequisite neither the available nor the unavailable group shows.
            this.RentAvailableGO.SetActive (
                p_item.IsRentable && !p_item.OwnsItem &&
                p_item.SatisfiesPrerequisite && !(p_playerCoins < p_item.Descriptor.Cost)
            );
            this.RentUnavailableGO.SetActive (
                p_item.IsRentable && !p_item.OwnsItem &&
                p_item.SatisfiesPrerequisite && (p_playerCoins < p_item.Descriptor.Cost)
            );
            // Shown for every rentable item, owned or not; the label text is chosen at the end.
            this.RentTimeGO.SetActive (p_item.IsRentable);
            this.UnlockAvailableGO.SetActive (
                p_item.IsUnlockable && !p_item.OwnsItem &&
                p_item.SatisfiesPrerequisite && !(p_playerCoins < p_item.Descriptor.Cost)
            );
            this.UnlockUnavailableGO.SetActive (
                p_item.IsUnlockable && !p_item.OwnsItem &&
                p_item.SatisfiesPrerequisite && (p_playerCoins < p_item.Descriptor.Cost)
            );
            // Relies on the toggles above having run, since only a visible cost label is written.
            if (this.HasMoneyCostGO.activeSelf)
            {
                this.HasMoneyCostLabel.text = p_item.Descriptor.Cost.ToString ("N", m_nfi);
            }
            if (this.NoMoneyCostGO.activeSelf)
            {
                this.NoMoneyCostLabel.text = p_item.Descriptor.Cost.ToString ("N", m_nfi);
            }
            // An unowned exclusive item forces the prerequisite group on with the captain
            // requirement, even when the item has no prerequisite of its own.
            if (this.ExclusiveItemGO.activeSelf && !p_item.OwnsItem)
            {
                this.PrerequisiteItemGO.SetActive (true);
                this.PrerequisiteLabel.text = LocalizationFacade.GetUnlockRequirementMessage (p_item.Captain);
            }
            // An unmet item or level prerequisite overwrites that text; other prerequisite kinds
            // leave the label as it was.
            if (this.PrerequisiteItemGO.activeSelf && p_item.HasPrerequisite && !p_item.SatisfiesPrerequisite)
            {
                switch (p_item.Descriptor.UnlockPrerequisite)
                {
                    case AttachableItemUnlockPrerequisite.Item:
                        this.PrerequisiteLabel.text = LocalizationFacade.GetUnlockRequirementMessage (p_item.Descriptor.ItemPrerequisite);
                        break;
                    case AttachableItemUnlockPrerequisite.PlayerLevel:
                        this.PrerequisiteLabel.text = LocalizationFacade.GetUnlockRequirementMessage (p_item.Descriptor.LevelPrerequisite);
                        break;
                }
            }
            if (this.RentTimeGO.activeSelf)
            {
                // An owned rentable item counts down to its expiry; otherwise the rent length is
                // shown, with RentDuration read as hours, so 24 becomes one day.
                if (p_item.OwnsItem)
                {
                    m_timerUpdateCR = StartCoroutine (ExpirationTimerUpdateCR (RentTimeLabel, p_item.ExpirationDate));
                }
                else
                {
                    this.RentTimeLabel.text = LocalizationFacade.GetRentDurationText (TimeSpan.FromHours (p_item.Descriptor.RentDuration));
                }
            }
        }

        private IEnumerator ExpirationTimerUpdateCR (Text p_label, DateTime p_expirationDate)
        {
            // Rewrites the label once a minute until the UTC expiry passes, then stops and leaves
            // the last text.
            while (DateTime.UtcNow <= p_expirationDate)
            {
                var timeSpan = (p_expirationDate - DateTime.UtcNow);
                p_label.text = LocalizationFacade.GetRentRemainingText (timeSpan, false);
                yield return new WaitForSeconds (60);
            }
        }

        private void HandleUnlockButtonClick ()
        {
            OnUnlockButtonClick.Dispatch ();
        }

        private void HandleRentButtonClick ()
        {
            OnRentButtonClick.Dispatch ();
        }
    }
}

/*
 * Drives one cell of the captain item grid. SetupButton fills the sprites and switches the overlay
 * objects from a PlayerAttachableItemInfo. It treats a null Descriptor as the cell that unequips
 * the slot, and starts a countdown coroutine that updates each minute when the item has a timer.
 * The owning list calls SetupButton, then ShowItem to play the reveal, and SelectItem to mark the
 * chosen cell. A click broadcasts the cell's ItemID on a static signal that every cell shares.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using UnityEngine.EventSystems;
using Branevia.SuperstarSoccer.AttachableItems;

namespace Branevia.SuperstarSoccer.UI.MainMenu.Component.Customization
{
    public class CustomizeCaptainItemCellComponent : MonoBehaviour, IPointerClickHandler
    {
        /// <summary>
        /// Static, so one listener hears clicks from every cell; the payload is ItemID, which is
        /// null for the unequip cell.
        /// </summary>
        public static strange.extensions.signal.impl.Signal<string> OnItemCellClick = new strange.extensions.signal.impl.Signal<string> ();

        public Image ClubIconImage;
        public Image ItemImage;
        public Image HiddenItemImage;

        public GameObject NewItemIconGO;
        public GameObject LockedIconGO;
        public GameObject UnequipSpriteGO;
        public GameObject HiddenItemGO;
        public GameObject AvailableItemGO;

        public GameObject ExclusiveLabelGO;

        public GameObject TimerLabelGO;
        public Text TimerLabel;
        public GameObject SelectionGO;

        public string ItemID { get; private set; }
        private DateTime ExpirationDate;
        private Coroutine m_timerUpdate;
        private Animator m_animatorCache;
        /// <summary>
        /// Looks up the Animator once and caches it for later triggers.
        /// </summary>
        private Animator m_animator
        {
            get { return m_animatorCache ?? (m_animatorCache = this.GetComponent<Animator> ()); }
        }

        public void SetupButton (PlayerAttachableItemInfo p_item, bool p_resetButton = true)
        {
            // Cells are reused, so a countdown left running from the previous item is stopped
            // before a new one may start.
            if (m_timerUpdate != null)
            {
                StopCoroutine (m_timerUpdate);
            }

            bool isUnequipItem = (p_item.Descriptor == null);
            ItemID = isUnequipItem ? null : p_item.Descriptor.ItemID;
            ItemImage.sprite = isUnequipItem ? null : p_item.Descriptor.ItemSprite;
            HiddenItemImage.sprite = ItemImage.sprite;
            // The last argument is true only when the item's club, cast to int, equals the current
            // champion club id.
            ClubIconImage.sprite = isUnequipItem ? null : UI.CharacterVariation.MainMenuSprites.GetClubSprite (p_item.PlayerClub, true, Branevia.SuperstarSoccer.Profile.View.ProfilePlatformSync.GetCurrentChampionClub () == (int) p_item.PlayerClub);

            this.ItemImage.gameObject.SetActive (!isUnequipItem);
            this.ClubIconImage.gameObject.SetActive (p_item.IsSeason);
            this.NewItemIconGO.SetActive (p_item.IsNewlyAcquired);
            this.LockedIconGO.SetActive (!isUnequipItem && !p_item.OwnsItem);
            this.UnequipSpriteGO.SetActive (isUnequipItem);
            // For a real item exactly one of the hidden and available overlays is on; for the
            // unequip cell both are off.
            this.HiddenItemGO.SetActive (!isUnequipItem && p_item.IsHidden);
            this.AvailableItemGO.SetActive (!isUnequipItem && !p_item.IsHidden);
            this.ExclusiveLabelGO.SetActive (p_item.IsExclusive);
            this.TimerLabelGO.SetActive (p_item.HasTimer);
            this.SelectionGO.SetActive (false);

            this.ExpirationDate = p_item.ExpirationDate;
            if (p_item.HasTimer)
            {
                m_timerUpdate = StartCoroutine (TimerUpdateCR ());
            }

            m_animator.SetTrigger ("Reset");
        }

        public void ShowItem ()
        {
            m_animator.SetTrigger ("Show");
        }

        public void SelectItem (bool p_select)
        {
            SelectionGO.SetActive (p_select);
            if (p_select)
            {
                NewItemIconGO.SetActive (false);
            }
        }

        private IEnumerator TimerUpdateCR ()
        {
            // ExpirationDate is compared with DateTime.UtcNow, so it has to be a UTC time; the
            // label refreshes once a minute and keeps its last text after expiry.
            while (DateTime.UtcNow <= ExpirationDate)
            {
                var timeSpan = (ExpirationDate - DateTime.UtcNow);
                TimerLabel.text = LocalizationFacade.GetRentRemainingText (timeSpan, true);
                yield return new WaitForSeconds (60);
            }
        }

        public void OnPointerClick (PointerEventData eventData)
        {
            OnItemCellClick.Dispatch (ItemID);
        }
    }
}

/*
 * Holds an equippable item's configuration and derives per-player display flags from it.
 * AttachableItemDescriptor is a serializable record of the item's sprite, category, unlock method,
 * price and prerequisites. PlayerAttachableItemInfo pairs one descriptor with a player's
 * ownership, captain, club and expiration state. Its properties branch mainly on UnlockMethod, and
 * each returns false when Descriptor is null, as it is in a default struct.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Branevia.SuperstarSoccer.UI;
using Branevia.SuperstarSoccer.Balance.Character;

namespace Branevia.SuperstarSoccer.AttachableItems
{
	[System.Serializable]
	public class AttachableItemDescriptor
	{
		/// <summary>
		/// True for Gold and CupVictory items, and false for Rentable and ClubSeasonVictory items.
		/// </summary>
		public bool IsPermanent
		{
			get
            {
                return UnlockMethod == AttachableItemUnlockMethod.Gold || UnlockMethod == AttachableItemUnlockMethod.CupVictory;
            }
        }

        public string ItemID; 
        public Sprite ItemSprite;
        public AttachableItemCategory EquipCategory;
        public AttachableItemUnlockMethod UnlockMethod;
        public AttachableItemUnlockPrerequisite UnlockPrerequisite;
        public string ItemPrerequisite;
        public int Cost;
        /// <summary>
        /// A new descriptor starts at 30 unless a serialized value replaces it.
        /// </summary>
        public int LevelPrerequisite = 30;
        public bool HasEquipLimitations;
        public List<CharacterModel> ExcludedCaptains = new List<CharacterModel>();
        [Affix(" (in hours)", false)]
        public float RentDuration = 24;
    }

    public struct PlayerAttachableItemInfo
    {
        public AttachableItemDescriptor Descriptor;
        public CharacterModel Captain;
        public EPlayerClub PlayerClub;
        public bool IsNewlyAcquired;
        public bool OwnsItem;
        public bool SatisfiesPrerequisite;
        public int LevelUnlocked;
        public DateTime ExpirationDate;

        public bool IsUnlockable
        {
            get
            {
                return Descriptor != null && Descriptor.UnlockMethod == AttachableItemUnlockMethod.Gold;
            }
        }
        public bool IsRentable
        {
            get
            {
                return Descriptor != null && Descriptor.UnlockMethod == AttachableItemUnlockMethod.Rentable;
            }
        }
        public bool IsExclusive
        {
            get
            {
                return Descriptor != null && Descriptor.UnlockMethod == AttachableItemUnlockMethod.CupVictory;
            }
        }
        public bool IsSeason
        {
            get
            {
                return Descriptor != null && Descriptor.UnlockMethod == AttachableItemUnlockMethod.ClubSeasonVictory;
            }
        }
        public bool IsHidden
        {
            get
            {
                // Only exclusive items the player does not own are hidden, so a CupVictory item
                // shows once it is owned.
                return Descriptor != null && !OwnsItem && IsExclusive;
            }
        }
        public bool HasCost
        {
            get
            {
                // Only Gold and Rentable items carry a cost, so CupVictory and ClubSeasonVictory
                // items never show one.
                return IsRentable || IsUnlockable;
            }
        }
        public bool HasPrerequisite
        {
            get
            {
                // A prerequisite counts only for Gold or Rentable items, and any other unlock
                // method ignores a set UnlockPrerequisite.
                return Descriptor != null && Descriptor.UnlockPrerequisite != AttachableItemUnlockPrerequisite.None
                    && (Descriptor.UnlockMethod == AttachableItemUnlockMethod.Gold || Descriptor.UnlockMethod == AttachableItemUnlockMethod.Rentable);
            }
        }
        public bool HasTimer
        {
            get
            {
                // A timer applies only while the item is owned and its unlock method is Rentable
                // or ClubSeasonVictory.
                return Descriptor != null && OwnsItem &&
                    (Descriptor.UnlockMethod == AttachableItemUnlockMethod.Rentable || Descriptor.UnlockMethod == AttachableItemUnlockMethod.ClubSeasonVictory);
            }
        }
    }
}

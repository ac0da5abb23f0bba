/*
 * Turns profile events into queued on-screen notifications while enabled. A player or captain
 * level-up posts a level-up message, then looks up that level's unlocks in ProgressionData. It
 * posts one gold-reward message for each coin pack among those unlocks. A club match victory posts
 * a single message. Every message goes to the static NotificationView.Notify.
 */
using Branevia.SuperstarSoccer.Balance.Character;
using Branevia.SuperstarSoccer.Profile.Model;
using System.Collections.Generic;
using UnityEngine;

namespace Branevia.SuperstarSoccer.UI
{
    public class NotificationController : MonoBehaviour
    {
        private void OnEnable()
        {
            Signals.Profile.OnPlayerLevelUp.AddListener(HandlePlayerLevelUp);
            Signals.Profile.OnCaptainLevelUp.AddListener(HandleCaptainLevelUp);
            Signals.Profile.OnClubMatchVictory.AddListener(HandleClubMatchVictory);
        }

        private void OnDisable()
        {
            Signals.Profile.OnPlayerLevelUp.RemoveListener(HandlePlayerLevelUp);
            Signals.Profile.OnCaptainLevelUp.RemoveListener(HandleCaptainLevelUp);
            Signals.Profile.OnClubMatchVictory.RemoveListener(HandleClubMatchVictory);
        }

        /// <summary>
        /// The level-up message is queued before any reward messages, so it shows first.
        /// </summary>
        private void HandlePlayerLevelUp(int pLevel)
        {
            NotificationView.Notify(NotificationView.NotificationType.PlayerLevelUp, TextLocalization.Get("notification_player_level_up"));
            List<ProgressionData.LevelUnlockType> outUnlocks = new List<ProgressionData.LevelUnlockType>();
            List<string> outUnlockedItemIds = new List<string>();

            // Fills the two lists passed in. Only the unlock types are used; the item ids are
            // collected but not shown.
            ProgressionData.Instance.GetPlayerUnlocks(pLevel, outUnlocks, outUnlockedItemIds);

            Notify(outUnlocks);
        }

        private void HandleCaptainLevelUp(CharacterModel pCaptain, int pLevel)
        {
            NotificationView.Notify(NotificationView.NotificationType.CaptainLevelUp, LocalizationFacade.GetCharacterName(pCaptain) + " " + TextLocalization.Get("notification_level_up"));
            List<ProgressionData.LevelUnlockType> outUnlocks = new List<ProgressionData.LevelUnlockType>();
            List<string> outUnlockedItemIds = new List<string>();

            ProgressionData.Instance.GetCaptainUnlocks(pLevel, pCaptain, outUnlocks, outUnlockedItemIds);

            Notify(outUnlocks);
        }

        void HandleClubMatchVictory(int pClubId)
        {
            NotificationView.Notify(NotificationView.NotificationType.ClubVictory, LocalizationFacade.GetClubMatchVictoryNotification(pClubId));
        }

        /// <summary>
        /// Unlock types other than the three coin packs fall through the switch and post nothing.
        /// If a level grants two packs, two messages are queued in list order.
        /// </summary>
        private void Notify(List<ProgressionData.LevelUnlockType> pOutUnlocks)
        {
            for (int i = 0; i < pOutUnlocks.Count; i++)
            {
                switch (pOutUnlocks[i])
                {
                    case ProgressionData.LevelUnlockType.SmallCoinsPack:
                        Notify(NotificationView.NotificationType.SmallGoldReward, ProgressionData.Instance.SmallCoinsPackSize);
                        break;
                    case ProgressionData.LevelUnlockType.MediumCoinsPack:
                        Notify(NotificationView.NotificationType.MediumGoldReward, ProgressionData.Instance.MediumCoinsPackSize);
                        break;
                    case ProgressionData.LevelUnlockType.BigCoinsPack:
                        Notify(NotificationView.NotificationType.BigGoldReward, ProgressionData.Instance.BigCoinsPackSize);
                        break;
                }
            }
        }

        /// <summary>
        /// Puts the pack size into the localized coin-reward text through string.Format, so that
        /// text must have a {0} slot.
        /// </summary>
        private void Notify(NotificationView.NotificationType pNotificationType, int pValue)
        {
            NotificationView.Notify(pNotificationType, string.Format(TextLocalization.Get("end_match_reward_coins"), pValue));
        }
    }
}

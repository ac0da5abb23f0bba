/*
 * Fills the player's club screen from one ClubScreenData. It ranks clubs by season points, then
 * passes the header, quest, season timer and each standings row its share of the data. It also
 * toggles the switch-club widgets and re-raises the switch button's press through
 * OnSwitchButtonPress, for outside code to hear while the view is enabled.
 */
using System.Collections.Generic;
using Branevia.SuperstarSoccer.UI.MainMenu.Component.Clubs;
using Branevia.SuperstarSoccer.UI.MainMenu.Component;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;

namespace Branevia.SuperstarSoccer.UI.MainMenu.View
{
	public class PlayerClubScreenView : MonoBehaviour
	{
		public Signal OnSwitchButtonPress = new Signal();
        public ClubScreenHeaderComponent ClubHeader;
		public List<ClubScreenStandingsListComponent> ClubStandingsList = new List<ClubScreenStandingsListComponent>();
        public ClubScreenQuestComponent ClubQuest;
        public ClubScreenSeasonDurationComponent SeasonDuration;
        public SignalButtonComponent SwitchButton;
        public GameObject SwitchEnabledGO;
        public GameObject SwitchDisabledGO;
        public Text TotalPointsLabel;

        /// <summary>
        /// One club's place in the ranking. ClubId is the club's index in SeasonPoints, so the
        /// ranking keeps which club each score came from.
        /// </summary>
        private struct SortableStandings
        {
            public int ClubId;
            public int Score;
        }

        /// <summary>
        /// Static, so every instance of this view shares it as scratch space. SetupClubScreen
        /// clears and refills it on each call, so it holds only the latest call's data.
        /// </summary>
        private static List<SortableStandings> m_sortableStandings = new List<SortableStandings>(4);

        private void OnEnable()
		{
			SwitchButton.OnButtonPress.AddListener(HandleSwitchButtonPress);
		}

		private void OnDisable()
		{
			SwitchButton.OnButtonPress.RemoveListener(HandleSwitchButtonPress);
		}

        /// <summary>
        /// Sorts scores into rank order and hands out every other field unchanged. SeasonPoints
        /// must hold at least one entry for index 0 to exist. It also needs at least as many
        /// entries as ClubStandingsList has rows.
        /// </summary>
        public void SetupClubScreen(ClubScreenData p_screenData)
        {
            m_sortableStandings.Clear();
            for (int i = 0; i < p_screenData.SeasonPoints.Count; i++)
            {
                // The list index stands in as the club id, so SeasonPoints must be ordered by club
                // id.
                m_sortableStandings.Add(new SortableStandings { ClubId = i, Score = p_screenData.SeasonPoints[i] });
            }

            // Bigger score -> higher on the list.
            // Lower club id -> higher on the list.
            m_sortableStandings.Sort((a, b) =>
            {
                int comparison = b.Score.CompareTo(a.Score);
                if (comparison != 0)
                {
                    return comparison;
                }
                return a.ClubId.CompareTo(b.ClubId);
            });

            // After the descending sort the first entry holds the top score. Each row gets it as
            // its normalization factor, so the leader gets the largest value; e.g. points {40,
            // 100, 70} give maxPoints 100.
            float maxPoints = m_sortableStandings[0].Score;

            ClubHeader.SetupClubHeader(p_screenData.Season,
                                       p_screenData.PlayerClubId,
                                       p_screenData.PlayerTotalMatchVictories,
                                       p_screenData.PlayerSeasonMatchVictories);

            ClubQuest.SetupClubQuest(p_screenData.PlayerWeeklyMatchVictories,
                                     p_screenData.GamesPerReward,
                                     p_screenData.MaxRewards,
                                     p_screenData.CoinsPerReward);

            SeasonDuration.SetupRemainingDuration(p_screenData.SeasonRemainingDuration);

            for (int i = 0; i < ClubStandingsList.Count; i++)
            {
                // Row i shows the i-th ranked club. With points {40, 100, 70}, row 0 gets club 1,
                // row 1 gets club 2 and row 2 gets club 0.
                ClubStandingsList[i].SetupClubStanding(p_clubId: m_sortableStandings[i].ClubId,
                                                       p_value: m_sortableStandings[i].Score,
                                                       p_normalizationFactor: maxPoints,
                                                       p_isPlayerClub: m_sortableStandings[i].ClubId == p_screenData.PlayerClubId);
            }

            // Exactly one of the two switch objects is active, chosen by the availability flag.
            SwitchEnabledGO.SetActive(p_screenData.IsClubSwitchAvailable);
            SwitchDisabledGO.SetActive(!p_screenData.IsClubSwitchAvailable);

            TotalPointsLabel.text = p_screenData.TotalPoints.ToString();
        }

        private void HandleSwitchButtonPress()
		{
			OnSwitchButtonPress.Dispatch();
		}
    }
}

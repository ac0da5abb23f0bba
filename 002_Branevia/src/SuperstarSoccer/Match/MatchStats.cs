/*
 * Counts match events for each field side by listening to gameplay and match signals while the
 * component is enabled, and hands the totals to the player's profile after a match. Each signal
 * handler maps an event to one or more MatchStatType counters in the left or right dictionary.
 * GetStat reads those counters and returns 0 for anything never counted. SubmitToProfile reads the
 * player side's counters, works out victory from MatchController's scores and passes everything to
 * ProfileFacade. The static methods go through the instance registered in OnEnable, so one enabled
 * MatchStats must exist before they are called.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Branevia.SuperstarSoccer.Actor;
using Branevia.SuperstarSoccer.Balance.Character;
using Branevia.SuperstarSoccer.Gameplay;
using Branevia.SuperstarSoccer.Gameplay.FieryBall;
using Branevia.SuperstarSoccer.Profile;
using Branevia.SuperstarSoccer.Signals;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Match
{
    public class MatchStats : MonoBehaviour
    {
        /// <summary>
        /// Set in OnEnable; GetStat and SubmitToProfile read through it.
        /// </summary>
        private static MatchStats m_instance;

        /// <summary>
        /// A counter key is added only on its first increment, so a missing key means zero.
        /// </summary>
        private Dictionary<MatchStatType, int> m_leftMatchStats = new Dictionary<MatchStatType, int>();
        private Dictionary<MatchStatType, int> m_rightMatchStats = new Dictionary<MatchStatType, int>();

        [Header("Testing")]
        public bool DebugCurrentValues;

        #region Enum
        public enum MatchStatType
        {
            None = 0,
            /// <summary>
            /// The numbers leave gaps between groups, and nothing here depends on the specific
            /// values; DebugValues lists every member, None included.
            /// </summary>
            ShotsOnGoal = 10,
            GoalScored = 100,
            RegularGoal = 101,
            StarBallGoal = 102,
            OvertimeGoal = 103,
            LastSecondGoal = 104,
            HeaderGoal = 105,
            ChipShotGoal = 106,
            GoalSuffered = 150,
            SpecialActivation = 175,
            StarBallActivation = 200,
            SuccessfulDribble = 300,
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Missing keys leave value at 0 through TryGetValue, so any unrecorded stat reads as 0
        /// rather than throwing.
        /// </summary>
        public static int GetStat(FieldSide p_team, MatchStatType p_type)
        {
            var matchStat = p_team == FieldSide.Left ? m_instance.m_leftMatchStats : m_instance.m_rightMatchStats;

            int value = 0;
            matchStat.TryGetValue(p_type, out value);

            return value;
        }

        /// <summary>
        /// Victory needs a strictly higher score for the player's side, so a draw counts as a loss;
        /// at 2-2 both comparisons are false.
        /// </summary>
        public static void SubmitToProfile(FieldSide p_playerTeam)
        {
            // ---Match
            bool matchVictory = ((MatchController.LeftTeamScore > MatchController.RightTeamScore && p_playerTeam == FieldSide.Left) ||
                (MatchController.RightTeamScore > MatchController.LeftTeamScore && p_playerTeam == FieldSide.Right));

            // ---Captain
            CharacterModel captain = MatchController.GetTeamCaptain(p_playerTeam);
            // The captain's goal figure is the team's total GoalScored count, whoever actually
            // scored.
            int captainGoals = GetStat(p_playerTeam, MatchStatType.GoalScored);


            // ---Extra moves
            int specialActivations = GetStat(p_playerTeam, MatchStatType.SpecialActivation);


            // ---Misc
            int shotsOnGoal = GetStat(p_playerTeam, MatchStatType.ShotsOnGoal);

            // ---Stadium
            int overtimeGoals = GetStat(p_playerTeam, MatchStatType.OvertimeGoal);
            StadiumModel stadium = MatchController.Stadium;

            // ---StarBall
            int starBallGoals = GetStat(p_playerTeam, MatchStatType.StarBallGoal);
            // StarBallActivation counts only the increases seen while the fiery level reads 1, as
            // recorded by HandleFieryLevelIncrease.
            int starBallActivations = GetStat(p_playerTeam, MatchStatType.StarBallActivation);

            ProfileFacade.UpdateCaptainStatistics(captain, matchVictory, captainGoals);
            ProfileFacade.UpdateMiscStatistics(shotsOnGoal);
            ProfileFacade.UpdateOvertimeStatistics(overtimeGoals);
            ProfileFacade.UpdateSpecialMoveStatistics(specialActivations);
            ProfileFacade.UpdateStadiumStatistics(stadium, matchVictory);
            ProfileFacade.UpdateStarBallStatistics(starBallGoals, starBallActivations);
        }
        #endregion

        /// <summary>
        /// Creates the key at 0 on first use and then increments it, so the first event for a stat
        /// leaves it at 1.
        /// </summary>
        private void IncrementStat(FieldSide p_team, MatchStatType p_stat)
        {
            var matchStat = p_team == FieldSide.Left ? m_leftMatchStats : m_rightMatchStats;

            if (!matchStat.ContainsKey(p_stat))
            {
                matchStat.Add(p_stat, 0);
            }

            matchStat[p_stat]++;
        }

        /// <summary>
        /// Listeners exist only while enabled; events raised while the component is disabled are
        /// not counted.
        /// </summary>
        private void OnEnable()
        {
            m_instance = this;

            Signals.Match.OnGoalScored.AddListener(HandleGoalScored);
            Signals.Gameplay.OnFieryLevelIncrease.AddListener(HandleFieryLevelIncrease);
            Signals.Gameplay.OnDribbleSuccess.AddListener(HandleDribbleSuccess);
            Signals.Gameplay.OnSpecialMoveActivate.AddListener(HandleSpecialMoveActivation);
            Signals.Gameplay.OnShootBall.AddListener(HandleShootBall);
        }

        /// <summary>
        /// Removes the same handlers OnEnable added, so re-enabling does not register them twice.
        /// </summary>
        private void OnDisable()
        {
            Signals.Match.OnGoalScored.RemoveListener(HandleGoalScored);
            Signals.Gameplay.OnFieryLevelIncrease.RemoveListener(HandleFieryLevelIncrease);
            Signals.Gameplay.OnDribbleSuccess.RemoveListener(HandleDribbleSuccess);
            Signals.Gameplay.OnSpecialMoveActivate.RemoveListener(HandleSpecialMoveActivation);
            Signals.Gameplay.OnShootBall.RemoveListener(HandleShootBall);
        }

        #region Signals
        private void HandleShootBall(BallOwner p_owner, Vector3 p_ignoredVec, bool p_ignoredBool, bool p_ignoredBool2)
        {
            // Every OnShootBall signal counts as a shot on goal for the shooter's team; the
            // direction and flags are not examined.
            IncrementStat(p_owner.Team, MatchStatType.ShotsOnGoal);
        }

        private void HandleSpecialMoveActivation(CharacterActor p_actor)
        {
            IncrementStat(p_actor.Team, MatchStatType.SpecialActivation);
        }

        private void HandleGoalScored(FieldSide p_team, CharacterActor p_scorer)
        {
            // Every goal counts once in GoalScored for the scorer and once in GoalSuffered for the
            // other side, before any classification below.
            IncrementStat(p_team, MatchStatType.GoalScored);
            IncrementStat(MatchEnums.GetOppositeTeam(p_team), MatchStatType.GoalSuffered);

            //StarBall/Overtime/LastSecond/Header/ChipShot goals are not counted as regular goals
            bool addRegularGoal = true;

            //Starball goal
            if (FieryBallSystem.StarBallActive)
            {
                // A goal can fall into several special types at once; each matching type is
                // counted and any one of them blocks RegularGoal.
                addRegularGoal = false;
                IncrementStat(p_team, MatchStatType.StarBallGoal);
            }

            //Overtime goal
            if (MatchController.IsOnOvertime)
            {
                addRegularGoal = false;
                IncrementStat(p_team, MatchStatType.OvertimeGoal);
            }
            else if (MatchController.RemainingTime < 1.5f)
            {
                addRegularGoal = false;
                IncrementStat(p_team, MatchStatType.LastSecondGoal);
            }


            //Special types: Header/ChipShot
            if (Ball.Instance.LastShootWasHeadstrike)
            {
                addRegularGoal = false;
                IncrementStat(p_team, MatchStatType.HeaderGoal);
            }

            // A goal scored in overtime while the star ball is active and by a header adds
            // GoalScored, StarBallGoal, OvertimeGoal and HeaderGoal, and no RegularGoal.
            if (Ball.Instance.LastShootWasChip)
            {
                addRegularGoal = false;
                IncrementStat(p_team, MatchStatType.ChipShotGoal);
            }

            if (addRegularGoal)
            {
                IncrementStat(p_team, MatchStatType.RegularGoal);
            }
        }

        private void HandleFieryLevelIncrease(StarBallEventType p_eventType, FieldSide p_team)
        {
            // Only an increase that leaves the level at 1 counts as an activation; an increase
            // from 1 to 2 adds nothing.
            if (FieryBallSystem.CurrentLevel == 1)
            {
                IncrementStat(p_team, MatchStatType.StarBallActivation);
            }
        }

        private void HandleDribbleSuccess(CharacterActor p_character)
        {
            IncrementStat(p_character.Team, MatchStatType.SuccessfulDribble);
        }
        #endregion

        #region Debug Methods
        private void DebugValues(FieldSide p_team)
        {
            StringBuilder debugText = new StringBuilder();

            // Writes one line per MatchStatType member, values through GetStat, so unrecorded
            // types show 0.
            debugText.Append(p_team.ToString()).AppendLine(" values:");

            foreach (MatchStatType statType in Enum.GetValues(typeof(MatchStatType)))
            {
                debugText.AppendFormat("- {0}: {1}\n", statType.ToString(), GetStat(p_team, statType));
            }

            Debug.Log(debugText.ToString());
        }
        #endregion

        private void Update()
        {
            if (DebugCurrentValues)
            {
                // The flag works as a one-shot inspector toggle: it clears itself so the values
                // are logged only once per tick of the box.
                DebugCurrentValues = false;

                DebugValues(FieldSide.Left);
                DebugValues(FieldSide.Right);
            }
        }
    }
}

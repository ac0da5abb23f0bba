/*
 * Tracks one team's special-move charge as a value from 0 to 1. Gameplay signals for passes,
 * saves, tackles, dribbles, goals and power-ups add configured amounts scaled by the captain's
 * charge multiplier, and Update adds a steady auto-fill. Awake registers each instance in the
 * static LeftBar or RightBar slot, which the static helpers, the view and the activation handler
 * read. Setting BarCompletion publishes the value to GameDataRepository and a signal, and raises
 * the ready signal once when the value reaches 1. Activate detaches the listeners and makes the
 * bar mirror the active move's remaining duration; Reset re-attaches them and empties the bar.
 */
using System;
using UnityEngine;
using Branevia.SuperstarSoccer.Data;
using Branevia.SuperstarSoccer.Match;
using Branevia.SuperstarSoccer.Signals;
using Branevia.SuperstarSoccer.Actor;
using Branevia.SuperstarSoccer.Gameplay.PowerUps;
using Branevia.SuperstarSoccer.Input;
using Branevia.SuperstarSoccer.AI;
using Branevia.SuperstarSoccer.Balance;
using Branevia.SuperstarSoccer.Balance.Character;

namespace Branevia.SuperstarSoccer.Gameplay.Mechanics.SpecialMoves
{
    public class SpecialMoveBar : MonoBehaviour
    {
        /// <summary>
        /// Static, so one flag switches every bar's Update to TrainingAutoFillSpeed instead of
        /// StandardAutoFillSpeed.
        /// </summary>
        public static bool TutorialRegenActive;

        public FieldSide Team;

        /// <summary>
        /// Counters that the event handlers increment each time they apply the matching bonus.
        /// </summary>
        [Header("Event Count")]
        public int OnPassSuccessCount = 0;
        public int OnDefenseSuccessCount = 0;
        public int OnShootFailedCount = 0;
        public int OnGoalScoredCount = 0;
        public int OnGoalSufferedCount = 0;
        public int OnTackleSuccessCount = 0;
        public int OnTackledCount = 0;
        public int OnDribbleSuccessCount = 0;

        /// <summary>
        /// Per-event charge amounts, hidden in the Inspector because SpecialMoveBarBalance copies
        /// them in at Start; each is multiplied by m_multiplier before it is added.
        /// </summary>
        [HideInInspector] public float OnPassSuccessValue = 0;
        [HideInInspector] public float OnDefenseSuccessValue = 0;
        [HideInInspector] public float OnShootFailedValue = 0;
        [HideInInspector] public float OnGoalScoredValue = 0;
        [HideInInspector] public float OnGoalSufferedValue = 0;
        [HideInInspector] public float OnTackleSuccessValue = 0;
        [HideInInspector] public float OnTackledValue = 0;
        [HideInInspector] public float OnDribbleSuccessValue = 0;
        [HideInInspector] public float OnSpecialMoveBarBonusPowerUpValue = 0;
        [HideInInspector] public float SprintRemoveAmountPerSecond = 0;
        [HideInInspector] public bool ResetsOnGoalDuringSpecial;

        /// <summary>
        /// Seconds between repeated ready reminders, and the probability (0 to 1, compared against
        /// Random.value) that each reminder fires. These are not serialized, so the defaults hold
        /// until SpecialMoveBarBalance overwrites them.
        /// </summary>
        [NonSerialized] public float SpecialReadyNotificationInterval = 15f;
        [NonSerialized] public float NotificationChance = 1f;

        /// <summary>
        /// Charge per second that Update adds while no special is active, before the captain
        /// multiplier is applied; at 0.1 with a multiplier of 1, an empty bar fills in 10 seconds.
        /// </summary>
        public float StandardAutoFillSpeed = 0.1f;
        public float TrainingAutoFillSpeed = 2f;

        /// <summary>
        /// Latched by the setter the first time the value reaches 1, so the ready signal fires once
        /// per fill; cleared when the value drops below 1.
        /// </summary>
        private bool m_isSpecialReady;
        private float m_barCompletion;
        /// <summary>
        /// Match time of the last reminder; Update compares it with MatchController.ElapsedTime to
        /// space out repeats.
        /// </summary>
        private float m_specialReadyLastNotificationTime = -1f;

        #region Accessors

        public float BarCompletion
        {
            get
            {
                return m_barCompletion;
            }
            // Every assignment, even of an unchanged value, writes this side's GameDataRepository
            // entry and dispatches OnSpecialBarUpdate, so the per-frame writes from Update publish
            // every frame.
            set
            {
                m_barCompletion = value;

                GameDataRepository.SetData(Team == FieldSide.Left ? GameDataType.LeftSideSpecialBar : GameDataType.RightSideSpecialBar,
                                           m_barCompletion);

                Signals.Gameplay.OnSpecialBarUpdate.Dispatch(Team, m_barCompletion);

                // On crossing to full: latch ready, start the reminder timer from now, announce
                // readiness, and send the first reminder immediately.
                if (m_barCompletion >= 1f && !m_isSpecialReady)
                {
                    m_isSpecialReady = true;
                    m_specialReadyLastNotificationTime = MatchController.ElapsedTime;

                    Signals.Gameplay.OnSpecialMoveReady.Dispatch(Team);

                    SendSpecialReminder(Team);
                }

                if (m_barCompletion < 1f && m_isSpecialReady)
                {
                    m_isSpecialReady = false;
                }
            }
        }

        /// <summary>
        /// These read the registered instances directly, so they throw if that side's bar has never
        /// run Awake.
        /// </summary>
        public static bool IsLeftReady { get { return LeftBar.BarCompletion >= 1f; } }
        public static bool IsRightReady { get { return RightBar.BarCompletion >= 1f; } }
        public static SpecialMoveBar GetBar(FieldSide p_side) { return p_side == FieldSide.Left ? LeftBar : RightBar; }
        #endregion

        #region Internal Methods

        /// <summary>
        /// Filled in Awake; a later bar for the same side replaces the earlier one.
        /// </summary>
        public static SpecialMoveBar LeftBar;
        public static SpecialMoveBar RightBar;

        private CharacterActor m_actor;
        /// <summary>
        /// The captain's SpecialBarChargeMultiplier, set when match setup finishes. It stays 0
        /// until then, so bonuses and auto-fill add nothing before that signal.
        /// </summary>
        private float m_multiplier;
        /// <summary>
        /// A special counts as active while Activate has stored an actor; Reset clears it.
        /// </summary>
        private bool IsSpecialActive { get { return m_actor != null; } }

        #endregion



        #region Unity Callbacks

        /// <summary>
        /// Registers this bar by Team before Reset, because Reset writes BarCompletion, which
        /// publishes under this Team's side.
        /// </summary>
        private void Awake()
        {
             if(Team == FieldSide.Left)
             {
                 LeftBar = this;
             }
             else
             {
                 RightBar = this;
             }
            Reset();
        }

        private void OnEnable()
        {
            AddListeners();
        }

        private void AddListeners()
        {
            Signals.Match.OnMatchSetupFinished.AddListener(HandleMatchSetupFinished);
            Signals.Match.OnGoalScored.AddListener(HandleOnGoalScored);
            Signals.Gameplay.OnPassSuccess.AddListener(HandleOnPass);
            Signals.Gameplay.OnDefenseSuccess.AddListener(HandleOnDefenseSuccess);
            Signals.Gameplay.OnTackleSuccess.AddListener(HandleOnTackleSuccess);
            Signals.Gameplay.OnDribbleSuccess.AddListener(HandleOnDribbleSuccess);
            Signals.Gameplay.OnPowerUpBegin.AddListener(HandleOnPowerUp);
            Signals.Gameplay.OnSpecialMoveActivate.AddListener(HandleSpecialMoveActivate);
        }




        private void OnDisable()
        {
            RemoveListeners();
        }

        private void RemoveListeners()
        {
            Signals.Match.OnMatchSetupFinished.RemoveListener(HandleMatchSetupFinished);
            Signals.Match.OnGoalScored.RemoveListener(HandleOnGoalScored);
            Signals.Gameplay.OnPassSuccess.RemoveListener(HandleOnPass);
            Signals.Gameplay.OnDefenseSuccess.RemoveListener(HandleOnDefenseSuccess);
            Signals.Gameplay.OnTackleSuccess.RemoveListener(HandleOnTackleSuccess);
            Signals.Gameplay.OnDribbleSuccess.RemoveListener(HandleOnDribbleSuccess);
            Signals.Gameplay.OnPowerUpBegin.RemoveListener(HandleOnPowerUp);
            Signals.Gameplay.OnSpecialMoveActivate.RemoveListener(HandleSpecialMoveActivate);
        }
        
        /// <summary>
        /// Reads the captain's charge multiplier from the balance provider. For example, a
        /// multiplier of 1.5 turns a pass value of 0.04 into 0.06 of the bar.
        /// </summary>
        private void HandleMatchSetupFinished()
        {
            CharacterModel captain = MatchController.GetTeamCaptain(Team);
            var provider = SuperstarSoccerBalance.GetCharacterDataProvider(captain);
            m_multiplier = provider.GetStat(CharacterStat.SpecialBarChargeMultiplier);
        }

        private void HandleOnPass(FieldSide p_team, BallOwner p_agent, BallOwner p_target)
        {
            if (p_team == Team)
            {
                AddBonus(OnPassSuccessValue);
                OnPassSuccessCount++;
            }
        }

        /// <summary>
        /// A save credits the defending team's bar with OnDefenseSuccessValue and the other bar
        /// with OnShootFailedValue, so one signal updates both bars.
        /// </summary>
        private void HandleOnDefenseSuccess(FieldSide p_team, GoalKeeperAgent.DefenseReactionType p_defenseType)
        {
            if (p_team == Team)
            {
                AddBonus(OnDefenseSuccessValue);
                OnDefenseSuccessCount++;
            }
            else
            {
                AddBonus(OnShootFailedValue);
                OnShootFailedCount++;
            }
        }

        /// <summary>
        /// The scorer's bar gets OnGoalScoredValue and the other bar gets OnGoalSufferedValue. If
        /// ResetsOnGoalDuringSpecial is set and an actor is stored, Reset then empties the bar.
        /// </summary>
        private void HandleOnGoalScored(FieldSide p_team, CharacterActor p_scorerCharacter)
        {
            if (p_team == Team)
            {
                AddBonus(OnGoalScoredValue);
            }
            else
            {
                AddBonus(OnGoalSufferedValue);
            }

            if (ResetsOnGoalDuringSpecial && IsSpecialActive)
            {
                Reset();
            }
        }

        private void HandleOnTackleSuccess(CharacterActor p_attacker, CharacterActor p_victim)
        {
            if (p_attacker.Team == Team)
            {
                AddBonus(OnTackleSuccessValue);
                OnTackleSuccessCount++;
            }
            else
            {
                AddBonus(OnTackledValue);
                OnTackledCount++;
            }
        }

        private void HandleOnDribbleSuccess(CharacterActor p_character)
        {
            if (p_character.Team == Team)
            {
                AddBonus(OnDribbleSuccessValue);
                OnDribbleSuccessCount++;
            }
        }

        private void HandleOnPowerUp(CharacterActor p_activatorActor, PowerUp.PowerUpTypes p_powerUp, float p_duration)
        {
            if (p_activatorActor.Team == Team && p_powerUp == PowerUp.PowerUpTypes.SpecialMoveBarBonus)
                AddBonus(OnSpecialMoveBarBonusPowerUpValue);
        }

        /// <summary>
        /// Routes activation to the bar on the activating character's side rather than to this
        /// instance, so the activator's bar stores the actor whichever bar receives the signal.
        /// </summary>
        private void HandleSpecialMoveActivate(CharacterActor p_character)
        {
            if (p_character.Team == FieldSide.Left)
            {
                LeftBar.Activate(p_character);
            }
            else
            {
                RightBar.Activate(p_character);
            }
        }

        private void AddBonus(float p_value)
        {
            AddBonus(p_value, m_multiplier);
        }

        /// <summary>
        /// Only a locally controlled team's bar changes. The sum is clamped to 0–1, so 0.95 + 1 ×
        /// 0.1 stores 1, and any negative sum stores 0.
        /// </summary>
        private void AddBonus(float p_value, float p_multiplier)
        {
            if (MatchController.TeamIsLocal(Team))
                BarCompletion = Mathf.Clamp01(BarCompletion + p_multiplier * p_value);
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Removes this bar's listeners so events stop charging it while the special runs, and
        /// stores the actor whose remaining duration Update reads.
        /// </summary>
        public void Activate(CharacterActor p_actor)
        {
            RemoveListeners();
            m_actor = p_actor;
        }

        /// <summary>
        /// Re-attaches the listeners, clears the actor and empties the bar; emptying also clears
        /// m_isSpecialReady through the setter.
        /// </summary>
        public void Reset()
        {
            AddListeners();
            m_actor = null;
            BarCompletion = 0;
        }

        public static void ResetBar(FieldSide p_team)
        {
            if (p_team == FieldSide.Left)
            {
                LeftBar.Reset();
            }
            else
            {
                RightBar.Reset();
            }
        }

        /// <summary>
        /// Drains SprintRemoveAmountPerSecond × deltaTime and returns true if the bar holds at
        /// least that much; otherwise leaves the bar unchanged and returns false. For example, 0.2
        /// per second over a 0.016 s frame asks for 0.0032. The drain goes through AddBonus, so it
        /// is scaled by the captain multiplier and applied only for a local team.
        /// </summary>
        public static bool ApplySprint(FieldSide p_side)
        {
            SpecialMoveBar bar = GetBar(p_side);
            float removeAmount = bar.SprintRemoveAmountPerSecond * Time.deltaTime;
            if(bar.BarCompletion >= removeAmount)
            {
                bar.AddBonus(-removeAmount);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Auto-fill runs only while no special is active; during a special, a local team's bar
        /// instead tracks the move's remaining duration as a fraction.
        /// </summary>
        private void Update()
        {
            if (!IsSpecialActive)
            {
                AddBonus(Time.deltaTime * (TutorialRegenActive ? TrainingAutoFillSpeed : StandardAutoFillSpeed));
            }
            if (m_actor != null && MatchController.TeamIsLocal(Team))
            {
                BarCompletion = m_actor.Mechanics.SpecialMoveMechanic.GetRemainingDurationPercentage();
            }

            // While ready, a reminder window opens every SpecialReadyNotificationInterval seconds.
            // The timer restarts even when the Random.value roll skips the reminder, so with a
            // chance of 0.5, about half of the 15-second windows notify.
            if (m_isSpecialReady
                && m_specialReadyLastNotificationTime + SpecialReadyNotificationInterval < MatchController.ElapsedTime)
            {
                m_specialReadyLastNotificationTime = MatchController.ElapsedTime;
                if (UnityEngine.Random.value <= NotificationChance)
                {
                    SendSpecialReminder(Team);
                }
            }
        }

        /// <summary>
        /// Reminders are dispatched only for a side controlled by the local player, both on the
        /// first fill and on repeats.
        /// </summary>
        private void SendSpecialReminder(FieldSide p_team)
        {
            switch (p_team)
            {
                case FieldSide.Left:
                    if (MatchController.LeftTeamControl == TeamControl.LocalPlayer)
                        Signals.Gameplay.OnSpecialMoveReminder.Dispatch(p_team);
                    break;
                case FieldSide.Right:
                    if (MatchController.RightTeamControl == TeamControl.LocalPlayer)
                        Signals.Gameplay.OnSpecialMoveReminder.Dispatch(p_team);
                    break;
            }
        }
        #endregion
    }
}

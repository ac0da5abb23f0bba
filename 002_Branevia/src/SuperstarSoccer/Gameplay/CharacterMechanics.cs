/*
 * Builds and drives the set of action mechanics a character can perform: tackle, stun, slow, a
 * role-specific defensive move and, for captains, a special move. Initialize must run first. It
 * instantiates the role mechanic and any captain special move as children and assigns their
 * animation clips. The tackle, stun and slow mechanics come from the serialized fields. Each
 * public action method then calls LoadCurrentBalance to copy current stats from the actor's data
 * provider into the mechanics, sets that action's parameters and calls Execute. The goal-scored
 * and positions-reset match signals both route into InterruptAllMechanics.
 */
using Branevia.SuperstarSoccer.Actor;
using Branevia.SuperstarSoccer.Balance.Character;
using Branevia.SuperstarSoccer.Balance.Mechanics;
using Branevia.SuperstarSoccer.Characters;
using Branevia.SuperstarSoccer.Environment.Particles;
using Branevia.SuperstarSoccer.Gameplay.Mechanics;
using Branevia.SuperstarSoccer.Gameplay.Mechanics.Basic;
using Branevia.SuperstarSoccer.Gameplay.Mechanics.SpecialMoves;
using Branevia.SuperstarSoccer.Input;
using Branevia.SuperstarSoccer.Match;
using Branevia.SuperstarSoccer.Utilities;
using Branevia.SuperstarSoccer.Signals;
using System.Collections.Generic;
using UnityEngine;


namespace Branevia.SuperstarSoccer.Gameplay
{
    public class CharacterMechanics : ActorComponent<CharacterActor>
    {

        public Tackle TackleMechanic;
        public Stun StunMechanic;
        public Slow SlowMechanic;
        /// <summary>
        /// Holds whichever role prefab Initialize instantiated; its concrete type can be a subtype
        /// such as DefensiveDribble or JumpDefense, which other methods test or cast for.
        /// </summary>
        public Dribble RoleDefensiveMechanic;      //i.e goalkeeper defense, defense defense, offense defense
        public SpecialMove SpecialMoveMechanic;
        /// <summary>
        /// False when no slow mechanic is assigned, so it can be read before a slow mechanic
        /// exists.
        /// </summary>
        public bool IsSlowed
        {
            get { return SlowMechanic != null && SlowMechanic.IsSlowed; }
        }
        /// <summary>
        /// False for characters without a special move, which Initialize only loads for captains.
        /// </summary>
        public bool IsSpecialMoveActive
        {
            get { return (SpecialMoveMechanic != null) ? SpecialMoveMechanic.IsSpecialMoveActive : false; }
        }

        /// <summary>
        /// Prefabs instantiated by Initialize according to the character's role; the Dribble
        /// component fetched from the chosen one becomes RoleDefensiveMechanic.
        /// </summary>
        [Header("Role Defensive Mechanics List")]
        public GameObject PlayMakerDribble;
        public GameObject OffensiveDribble;
        public GameObject DefensiveDribble;
        public GameObject GoalKeeperDefense;
        /// <summary>
        /// Forwarded to the special move on every LoadCurrentBalance call.
        /// </summary>
        public bool StopSpecialOnGoal;
        /// <summary>
        /// Maps captain models to special move prefabs; Initialize falls back to the first entry
        /// when a captain has no match, so the list needs at least one entry whenever a captain is
        /// initialized.
        /// </summary>
        public List<CaptainSpecialMove> CaptainSpecialMoves;

        /// <summary>
        /// Default clips that Initialize passes through the model's replacement lookup for
        /// non-goalkeepers.
        /// </summary>
        [Header("Default animation data")]
        public MechanicAnimationData DefaultTackleAnimations;
        public MechanicAnimationData DefaultDribbleAnimations;
        public MechanicAnimationData DefaultStunAnimations;

        /// <summary>
        /// Used as they are for a goalkeeper's tackle, without the replacement lookup.
        /// </summary>
        [Header("GoalKeeper animation data")]
        public MechanicAnimationData GoalKeeperTackleAnimations;

        /// <summary>
        /// Pairs a captain model with the special move prefab instantiated for that captain.
        /// </summary>
        [System.Serializable]
        public class CaptainSpecialMove
        {
            public CharacterModel Captain;
            public GameObject SpecialMove;
        }

        /// <summary>
        /// Intro, active and recovery clips for one mechanic, matching the three clip slots
        /// Initialize fills on each mechanic.
        /// </summary>
        [System.Serializable]
        public class MechanicAnimationData
        {
            public AnimationClip DefaultIntroAnimation;
            public AnimationClip DefaultActiveAnimation;
            public AnimationClip DefaultRecoveryAnimation;
        }

        /// <summary>
        /// Soft and Hard both abort the current animation through PlayerAnimation, passing whether
        /// the abort is soft; Uncertain only sends the finish event.
        /// </summary>
        public enum MechanicInterruptMode { Hard, Soft, Uncertain, };

        #region Unity Methods

        /// <summary>
        /// Subscribes while enabled; OnDisable removes the same handlers so a disabled character
        /// does not react to match events.
        /// </summary>
        private void OnEnable()
        {
            Signals.Match.OnPositionsReset.AddListener(HandlePositionsReset);
            Signals.Match.OnGoalScored.AddListener(HandleGoalScored);
        }

        private void OnDisable()
        {
            Signals.Match.OnPositionsReset.RemoveListener(HandlePositionsReset);
            Signals.Match.OnGoalScored.RemoveListener(HandleGoalScored);
        }

        #endregion // Unity Methods

        /// <summary>
        /// A goal interrupts softly, while a positions reset interrupts hard.
        /// </summary>
        private void HandleGoalScored(FieldSide p_team, CharacterActor p_actor)
        {
            InterruptAllMechanics(MechanicInterruptMode.Soft);
        }

        private void HandlePositionsReset()
        {
            InterruptAllMechanics(MechanicInterruptMode.Hard);
        }

        /// <summary>
        /// Used by callers that do not choose a mode; Uncertain skips the animation abort.
        /// </summary>
        public void InterruptAllMechanics()
        {
            InterruptAllMechanics(MechanicInterruptMode.Uncertain);
        }

        public void InterruptAllMechanics(MechanicInterruptMode p_interruptMode)
        {
            DebugMessenger.LogParams<CharacterMechanics, string>("InterruptAllMechanics for {0}", this, Actor.NameWithTeam);
            // The finish event is sent in every mode; only Hard and Soft additionally abort
            // through PlayerAnimation.
            Actor.PlayerAnimation.DispatchAnimationEvent(BaseMechanic.AnimationEventTypes.FinishMechanic, CharacterAction.None);
            if (p_interruptMode == MechanicInterruptMode.Hard || p_interruptMode == MechanicInterruptMode.Soft)
            {
                Actor.PlayerAnimation.HandleAbortMechanic(p_interruptMode == MechanicInterruptMode.Soft);
            }
        }

        /// <summary>
        /// Dribble with a zero direction.
        /// </summary>
        public void Dribble(bool p_interruptAllMechanics = false)
        {
            Dribble(Vector3.zero, p_interruptAllMechanics);
        }

        public void Dribble(Vector3 p_direction, bool p_interruptAllMechanics = false)
        {
            // Stats are reloaded before every action so the mechanic uses the data provider's
            // current values.
            LoadCurrentBalance();
            RoleDefensiveMechanic.SetDirection(p_direction);
            RoleDefensiveMechanic.Execute(p_interruptAllMechanics);
        }

        /// <summary>
        /// Expects RoleDefensiveMechanic to be a JumpDefense, since the as-cast yields null for any
        /// other type; direction and intercept timing are set before Execute is called with false.
        /// </summary>
        public void GoalKeeperJumpToDefend(Vector3 p_direction, float p_timeToIntercept, AI.GoalKeeperAgent.DefenseReactionType p_reaction)
        {
            var l_jumpMechanic = RoleDefensiveMechanic as JumpDefense;
            l_jumpMechanic.SetDirection(p_direction);
            l_jumpMechanic.Prepare(p_timeToIntercept, p_reaction);
            l_jumpMechanic.Execute(false);
        }

        /// <summary>
        /// Needs a loaded special move, which Initialize provides for captains; passes true to
        /// Execute, as Stun does, whereas tackle and slow pass false.
        /// </summary>
        public void SpecialMove()
        {
            LoadCurrentBalance();
            SpecialMoveMechanic.Execute(true);
        }

        public void Slow(float p_duration, float p_amount, ParticleInstance p_particleToUse)
        {
            LoadCurrentBalance();
            SlowMechanic.Duration = p_duration;
            // Amount is the fraction of speed removed, clamped to 0..1: 0.3 gives a multiplier of
            // 0.7, 1.5 gives 0 and -0.2 gives 1.
            SlowMechanic.SpeedMultiplier = (1.0f - Mathf.Clamp01(p_amount));
            SlowMechanic.EffectParticle = p_particleToUse;
            SlowMechanic.Execute(false);
        }

        /// <summary>
        /// Intro settings copied into a captain's special move during Initialize.
        /// </summary>
        [Header("Special Moves")]
        public float SpecialMoveIntroDuration = 0.5f;
        public float SpecialMoveIntroEndBlendDuration = 0.15f;
        public bool TurnToCameraDuringIntro = true;
        public float IntroSlidingDumpSpeed = 10f;
        public void Stun(float p_duration, CharacterActor p_stunner = null, StunVulnerability.Actions p_stunType = StunVulnerability.Actions.None)
        {
            LoadCurrentBalance();
            // A zero or negative duration becomes 0.0001, so the active phase always has a
            // positive length.
            StunMechanic.ActiveDuration = Mathf.Max(0.0001f, p_duration);
            StunMechanic.Stunner = p_stunner;
            StunMechanic.StunType = p_stunType;
            StunMechanic.Execute(true);
        }

        /// <summary>
        /// Tackle along a direction with no target; the speed multiplier is handed to the mechanic.
        /// </summary>
        public void Tackle(Vector3 p_direction, float p_speedMultiplier = 1f)
        {
            LoadCurrentBalance();
            TackleMechanic.SetTackleModifiers(p_direction, null, p_speedMultiplier);
            TackleMechanic.Execute(false);
        }

        /// <summary>
        /// Tackle aimed at a target, with a zero direction and a speed multiplier of 1.
        /// </summary>
        public void Tackle(CharacterActor p_target)
        {
            LoadCurrentBalance();
            TackleMechanic.SetTackleModifiers(Vector3.zero, p_target, 1f);
            TackleMechanic.Execute(false);
        }

        public float GetTackleDuration()
        {
            return TackleMechanic.GetDuration();
        }

        /// <summary>
        /// Instantiates a mechanic prefab as a child of this character, then overwrites its local
        /// position, rotation and scale, because assigning the parent this way keeps the world
        /// transform; the result sits at the character's origin however the prefab was authored.
        /// </summary>
        public GameObject LoadMechanic(GameObject p_mechanicObject)
        {
            GameObject l_mechanic = ((GameObject)Instantiate(p_mechanicObject));
            l_mechanic.transform.parent = transform;
            l_mechanic.transform.localPosition = Vector3.zero;
            l_mechanic.transform.localRotation = Quaternion.identity;
            l_mechanic.transform.localScale = Vector3.one;
            return l_mechanic;
        }

        /// <summary>
        /// Must run before any action method, because LoadCurrentBalance uses RoleDefensiveMechanic
        /// without a null check and only this method sets it.
        /// </summary>
        public void Initialize(float p_tackleStartupOffset = 0f)
        {
            // -- A. Load mechanics
            GameObject l_roleSettingsGO = null;
            // Any role other than Offensive, Defensive or GoalKeeper gets the play-maker dribble.
            switch (CharacterInfoFacade.GetCharacterRole(Actor.Model))
            {
                case CharacterRole.Offensive:
                    l_roleSettingsGO = LoadMechanic(OffensiveDribble);
                    break;
                case CharacterRole.Defensive:
                    l_roleSettingsGO = LoadMechanic(DefensiveDribble);
                    break;
                case CharacterRole.GoalKeeper:
                    l_roleSettingsGO = LoadMechanic(GoalKeeperDefense);
                    break;

                default:
                    l_roleSettingsGO = LoadMechanic(PlayMakerDribble);
                    break;
            }

            RoleDefensiveMechanic = l_roleSettingsGO.GetComponent<Dribble>();
            // Only captains get a special move here; other characters keep whatever value the
            // field already had.
            if (Actor.IsCaptain)
            {
                // Find returns null when no entry matches this model, which leads to the fallback
                // below.
                CaptainSpecialMove l_specialMove = CaptainSpecialMoves.Find(special => special.Captain == Actor.Model);
                if (l_specialMove != null)
                {
                    SpecialMoveMechanic = LoadMechanic(l_specialMove.SpecialMove).GetComponent<SpecialMove>();
                }
                else
                {
                    SpecialMoveMechanic = LoadMechanic(CaptainSpecialMoves[0].SpecialMove).GetComponent<SpecialMove>();
                }

                // Copy this component's intro settings into the instantiated move.
                SpecialMoveMechanic.SpecialMoveIntroDuration = SpecialMoveIntroDuration;
                SpecialMoveMechanic.SpecialMoveIntroEndBlendDuration = SpecialMoveIntroEndBlendDuration;
                SpecialMoveMechanic.TurnToCameraDuringIntro = TurnToCameraDuringIntro;
                SpecialMoveMechanic.IntroSlidingDumpSpeed = IntroSlidingDumpSpeed;
            }

            // -- B. Set animation indices (all animations are set from inspector reference)
            if (!Actor.IsGoalKeeper)
            {
                // -- Set Dribble animation
                RoleDefensiveMechanic.IntroAnimation = Actor.ModelInfo.GetReplacementAnimationClip(DefaultDribbleAnimations.DefaultIntroAnimation);
                RoleDefensiveMechanic.ActiveAnimation = Actor.ModelInfo.GetReplacementAnimationClip(DefaultDribbleAnimations.DefaultActiveAnimation);
                RoleDefensiveMechanic.RecoveryAnimation = Actor.ModelInfo.GetReplacementAnimationClip(DefaultDribbleAnimations.DefaultRecoveryAnimation);

                // The looped flag is set on the mechanic and mirrored to PlayerAnimation so both
                // use the same dribble mode; the tackle flag below is handled the same way.
                RoleDefensiveMechanic.HasLoopedAnimation = Actor.ModelInfo.HasLoopedDribble;
                Actor.PlayerAnimation.SetLoopedDribble(RoleDefensiveMechanic.HasLoopedAnimation);

                // -- Set Stun animation   
                StunMechanic.IntroAnimation = Actor.ModelInfo.GetReplacementAnimationClip(DefaultStunAnimations.DefaultIntroAnimation);
                StunMechanic.ActiveAnimation = Actor.ModelInfo.GetReplacementAnimationClip(DefaultStunAnimations.DefaultActiveAnimation);
                StunMechanic.RecoveryAnimation = Actor.ModelInfo.GetReplacementAnimationClip(DefaultStunAnimations.DefaultRecoveryAnimation);

                // -- Set Tackle animation
                TackleMechanic.IntroAnimation = Actor.ModelInfo.GetReplacementAnimationClip(DefaultTackleAnimations.DefaultIntroAnimation);
                TackleMechanic.ActiveAnimation = Actor.ModelInfo.GetReplacementAnimationClip(DefaultTackleAnimations.DefaultActiveAnimation);
                TackleMechanic.RecoveryAnimation = Actor.ModelInfo.GetReplacementAnimationClip(DefaultTackleAnimations.DefaultRecoveryAnimation);

                TackleMechanic.HasLoopedAnimation = Actor.ModelInfo.HasLoopedTackle;
                Actor.PlayerAnimation.SetLoopedTackle(TackleMechanic.HasLoopedAnimation);
            }
            else
            {
                // -- Set Tackle animation (for goalkeeper)
                TackleMechanic.IntroAnimation = GoalKeeperTackleAnimations.DefaultIntroAnimation;
                // This branch assigns only tackle clips; the role mechanic and stun get no clips
                // from it.
                TackleMechanic.ActiveAnimation = GoalKeeperTackleAnimations.DefaultActiveAnimation;
                TackleMechanic.RecoveryAnimation = GoalKeeperTackleAnimations.DefaultRecoveryAnimation;

                TackleMechanic.HasLoopedAnimation = Actor.ModelInfo.HasLoopedTackle;
                Actor.PlayerAnimation.SetLoopedTackle(TackleMechanic.HasLoopedAnimation);
            }
        }

        /// <summary>
        /// Copies stats from Actor.DataProvider into the tackle, the role mechanic and, when
        /// present, the special move, then re-initializes them; every action method calls it first.
        /// </summary>
        public void LoadCurrentBalance(float p_tackleStartupOffset = 0f)
        {
            CharacterDataProvider l_provider = Actor.DataProvider;

            // The offset delays tackle startup: a startup stat of 0.2 with an offset of 0.1 gives
            // an intro of 0.3; the callers in this class pass none, so the offset is 0 here.
            TackleMechanic.IntroDuration = l_provider.GetStat(CharacterStat.TacklingStartupTime) + p_tackleStartupOffset;
            TackleMechanic.ActiveDuration = l_provider.GetStat(CharacterStat.TacklingActiveTime);
            TackleMechanic.RecoveryDuration = l_provider.GetStat(CharacterStat.TacklingRecoveryTime);
            TackleMechanic.Distance = l_provider.GetStat(CharacterStat.TacklingDistance);
            TackleMechanic.EffectDuration = l_provider.GetStat(CharacterStat.TacklingKnockdownTime);

            RoleDefensiveMechanic.IntroDuration = l_provider.GetStat(CharacterStat.DribblingStartupTime);
            RoleDefensiveMechanic.ActiveDuration = l_provider.GetStat(CharacterStat.DribblingActiveTime);
            RoleDefensiveMechanic.RecoveryDuration = l_provider.GetStat(CharacterStat.DribblingRecoveryTime);
            RoleDefensiveMechanic.Distance = l_provider.GetStat(CharacterStat.DribblingDistance);

            // Only the DefensiveDribble variant receives an effect duration, taken from the tackle
            // knockdown stat.
            if (RoleDefensiveMechanic is DefensiveDribble)
            {
                var l_dribble = RoleDefensiveMechanic as DefensiveDribble;
                l_dribble.EffectDuration = l_provider.GetStat(CharacterStat.TacklingKnockdownTime);
            }

            if (SpecialMoveMechanic != null)
            {
                SpecialMoveMechanic.Duration = l_provider.GetStat(CharacterStat.SpecialMoveDuration);
                SpecialMoveMechanic.KnockdownTime = l_provider.GetStat(CharacterStat.SpecialMoveKnockdownTime);
                SpecialMoveMechanic.HitChargeTime = l_provider.GetStat(CharacterStat.SpecialMoveHitChargeTime);
                // The stat is numeric: any value of 1 or more turns the flag on, so 0.5 leaves it
                // off.
                SpecialMoveMechanic.StartsChargedUp = l_provider.GetStat(CharacterStat.SpecialMoveStartsChargedUp) >= 1;

                SpecialMoveMechanic.StopSpecialOnGoal = StopSpecialOnGoal;
            }
            // The role mechanic is not re-initialized for goalkeepers, while the tackle always is.
            if (!Actor.IsGoalKeeper)
            {
                RoleDefensiveMechanic.Initialize();
            }
            TackleMechanic.Initialize();
        }

        public void Pushback(float p_speed, float p_distance)
        {

        }
    }
}

/*
 * Keeps a short, time-ordered buffer of received PlayerState snapshots for one character and, for
 * remote characters, moves the character each frame toward the state sampled InterpolationWindow
 * milliseconds in the past. GetStateAtTimestamp either blends the two buffered states around the
 * target time or, past the newest one, extrapolates with damping that shifts while no newer state
 * arrives. ReceiveState feeds the buffer and Update consumes it, and Start must run first because
 * it allocates the scratch state every sample is written into. Local characters instead forward
 * their pass events to the network.
 */
using System;
using UnityEngine;

using Nito.Collections;

using Branevia.SuperstarSoccer.Actor;
using Branevia.SuperstarSoccer.Balance;
using Branevia.SuperstarSoccer.Balance.Character;
using Branevia.SuperstarSoccer.Gameplay;
using Branevia.SuperstarSoccer.Gameplay.Movement;
using Branevia.SuperstarSoccer.Network.Handlers.Gameplay;
using Branevia.SuperstarSoccer.Utilities;

namespace Branevia.SuperstarSoccer.Network
{
    public class NetworkCharacter : ActorComponent<CharacterActor>
    {
        /// <summary>
        /// Set by Initialize; Update only drives the transform from received states when this is
        /// false.
        /// </summary>
        public bool IsLocal;

        ////////////////////////////////////////////////////////////////////////////
        // Debug visualization
        ////////////////////////////////////////////////////////////////////////////
        [Header("Debug visualization")]
        public int LastPacketLag;

        /// <summary>
        /// When assigned, SetState moves it to each target state and bobs it vertically so it stays
        /// visible next to the character.
        /// </summary>
        public Transform DebugGhost;

        ////////////////////////////////////////////////////////////////////////////
        // Parameters for remote player
        ////////////////////////////////////////////////////////////////////////////

        [Header("Parameters for remote player")]
        public int InterpolationWindow = 150; //ms

        /// <summary>
        /// Caps how far beyond the newest buffered state extrapolation reaches: 450 becomes 0.45 s
        /// however long packets are late.
        /// </summary>
        public int MaxExtrapolationTime = 450; //ms
        public float InterpolationDamping = 9999.0f;

        /// <summary>
        /// Lerped with MaxExtrapolationDamping by m_extrapolationDampingFactor: factor 0 gives
        /// 9999, factor 1 gives 10, then scaled by unscaled frame time before reaching Extrapolate.
        /// </summary>
        public float MinExtrapolationDamping = 9999.0f;
        public float MaxExtrapolationDamping = 10.0f;

        /// <summary>
        /// Per-second rate the damping factor moves toward 1; at 1.0 it takes one second of
        /// continuous extrapolation to reach MaxExtrapolationDamping.
        /// </summary>
        public float ExtrapolatinDampingChangeSpeed = 1.0f; // extrapolation damping per second

        /// <summary>
        /// Seconds over which the position blend weight ramps from 0 to 1 once the actor can move
        /// again.
        /// </summary>
        public float InterpolationTimeAfterCanMove = 0.3f;

        [NonSerialized]
        public int LastMechanicTimestamp = -999;        // The timestamp of the beginning of the mechanic that the character is currently performing.
        // Only mechanics performed by this character have a timestamp. E.g. for a remote character, it will always be -999.

        private bool m_firstState = true;
        /// <summary>
        /// Reset to 0 whenever a buffered state is newer than the sampled time.
        /// </summary>
        private float m_extrapolationDampingFactor;
        /// <summary>
        /// Oldest first, because ReceiveState only appends states not older than the last one;
        /// capped at 32 entries.
        /// </summary>
        private Deque<PlayerState> m_lastStates = new Deque<PlayerState>();
        /// <summary>
        /// Every GetStateAtTimestamp call overwrites and returns this same object, so callers must
        /// read it before sampling again.
        /// </summary>
        private PlayerState m_tempState;
        private CharacterMovement m_characterMovement;
        /// <summary>
        /// Match timestamp of the latest frame on which Actor.CanMove was false.
        /// </summary>
        private int m_lastTimeWithoutCanMove = -999;
        private Vector3 m_lastVelocity;

        private void Log(string p_message, params object[] p_params)
        {
            // Logs only for one specific character model, and only when debug output is active for
            // this component.
            if (Actor.Model == CharacterModel.Jake && DebugMessenger.CheckDebugActivation(this))
            {
                DebugMessenger.LogFormat(
                    "[NetworkCharacter on frame:" + Time.frameCount + " time:" + Time.time + " character:" + Actor.NameWithTeam+"] " + p_message,
                    this, p_params);
            }
        }

        public CharacterId CharacterId
        {
            get
            {
                // Built anew on each read; NetworkCharacterList uses its Value as the list index.
                return new CharacterId(Actor.Team, Actor.TeamPosition);
            }
        }

        public void Initialize(bool p_isLocal)
        {
            IsLocal = p_isLocal;

            if (IsLocal)
            {
                Actor.BallOwner.OnPassBall.AddListener(HandlePassBall);
            }
        }

        private void Start()
        {
            m_characterMovement = GetComponent<CharacterMovement>();

            // Must exist before GetStateAtTimestamp runs, since every branch writes into it.
            m_tempState = PlayerStateSync.AllocateState();
         }

        private void OnEnable()
        {
            NetworkCharacterList.RegisterCharacter(this);
            Signals.Network.OnNetworkDisconnect.AddListener(HandleNetworkDisconnect);
        }

        private void OnDisable()
        {
            NetworkCharacterList.UnregisterCharacter(this);
            Signals.Network.OnNetworkDisconnect.RemoveListener(HandleNetworkDisconnect);
        }

        private void HandleNetworkDisconnect()
        {
            // Removing the component also triggers OnDisable, which unregisters it and drops the
            // disconnect listener.
            Destroy(this);
        }

        public PlayerState GetStateAtTimestamp(int p_timestamp, int p_maxExtrapolationTime = 999999)
        {
            return GetStateAtTimestamp(p_timestamp, false, p_maxExtrapolationTime);
        }

        public PlayerState GetStateAtTimestamp(int p_timestamp, bool p_clampSpeed, int p_maxExtrapolationTime = 999999)
        {
            PlayerState previousState = null;
            PlayerState nextState = null;
            bool foundResult = false;
            // Finds the first state newer than the target; previousState ends as the last one at
            // or before it. With states at 100, 200 and 300, target 250 gives 200 and 300, while
            // target 350 ends the loop with both pointing at 300.
            for (int i = 0; i < m_lastStates.Count; ++i)
            {
                nextState = m_lastStates[i];
                if (nextState.Timestamp > p_timestamp)
                {
                    foundResult = true;
                    break;
                }
                previousState = nextState;
            }

            if (foundResult)
            {
                m_extrapolationDampingFactor = 0.0f;
            }
            else
            {
                // Interpolation made it to the last state, continue the extrapolation longer.
                m_extrapolationDampingFactor =
                    Mathf.MoveTowards(m_extrapolationDampingFactor, 1.0f, ExtrapolatinDampingChangeSpeed * Time.unscaledDeltaTime);
            }

            // No earlier state, the first sample, or a position reset: snap straight to nextState
            // instead of blending from a stale pose.
            if (previousState == null || m_firstState || nextState.PositionsReset)
            {
                m_firstState = false;
                m_tempState.Extrapolate(nextState, 0.0f, 1.0f);
            }
            else if (foundResult)
            {
                // Target 250 between states at 200 and 300 gives (250-200)/(300-200) = 0.5.
                float weight = (float)(p_timestamp - previousState.Timestamp) / (float)(nextState.Timestamp - previousState.Timestamp);
                m_tempState.Interpolate(previousState, nextState, weight);
            }
            else
            {
                // Converted to seconds: target 350 after a newest state at 300 gives 0.05 s, never
                // more than the cap.
                float extrapolationTime = 0.001f * Mathf.Min((p_timestamp - nextState.Timestamp), p_maxExtrapolationTime);
                float extrapolationDamping = Mathf.Lerp(MinExtrapolationDamping, MaxExtrapolationDamping, m_extrapolationDampingFactor);
                // Fills the scratch state with the character's current position, velocity and
                // facing before extrapolating from nextState.
                GetState(m_tempState);
                float maxSpeed;
                if (p_clampSpeed)
                {
                    // Per-frame distance cap: top sprint speed times frame time, with a 5% margin.
                    maxSpeed = 1.05f * Actor.DataProvider.GetStat(CharacterStat.MoveSpeed) * Actor.DataProvider.GetStat(CharacterStat.SprintMultiplier) * Time.deltaTime;
                }
                else
                {
                    maxSpeed = float.PositiveInfinity;
                }
                m_tempState.Extrapolate(nextState, extrapolationTime, maxSpeed, extrapolationDamping * Time.unscaledDeltaTime);
            }


            return m_tempState;
        }

        private void Update()
        {
            if (NetworkManager.IsInGame && !IsLocal)
            {
                if (m_lastStates.Count > 0)
                {
                    int timestamp = NetworkManager.MatchTimestamp;

                    // Sampling in the past usually leaves received states on both sides of the
                    // target, so the common case interpolates.
                    int interpolationTimestamp = timestamp - InterpolationWindow;
                    PlayerState state = GetStateAtTimestamp(interpolationTimestamp, true, MaxExtrapolationTime);

                    if (!Actor.CanMove)
                    {
                        m_lastTimeWithoutCanMove = NetworkManager.MatchTimestamp;
                    }

                    // While the actor cannot move, the stamp is refreshed to now, so a sampled
                    // state not newer than that moment gives a non-positive value and the
                    // transform is left alone; afterwards the weight ramps, e.g. 0.15 s after with
                    // a 0.3 s window gives 0.5.
                    float interpolationStart = 0.001f * (state.Timestamp - m_lastTimeWithoutCanMove);

                    if (interpolationStart > 0.0f)
                    {
                        float interpolationWeight = Mathf.Clamp01(interpolationStart / InterpolationTimeAfterCanMove);
                        SetState(state, interpolationWeight);
                    }

                    PlayerState lastState = m_lastStates[m_lastStates.Count - 1];
                    // Milliseconds between now and the newest buffered state.
                    LastPacketLag = timestamp - lastState.Timestamp;
                }
            }
        }

        private void ClearStateQueue()
        {
            m_lastStates.Clear();
            // Forces the next sample to snap rather than blend from older data.
            m_firstState = true;
        }

        public void GetState(PlayerState p_state)
        {
            p_state.CharacterId = CharacterId;

            p_state.Position = transform.position;
            p_state.Velocity = m_characterMovement.Velocity;
            p_state.LookDirection = transform.forward;
        }

        /// <summary>
        /// The first state is taken without timestamp checks; later ones must be valid and not
        /// older, and equal timestamps are accepted.
        /// </summary>
        public void ReceiveState(PlayerState p_state)
        {
            p_state.PositionsReset = false;

            if (m_lastStates.Count > 0)
            {
                if (!NetworkManager.IsValidTimestamp(p_state.Timestamp))
                {
                    return;
                }

                PlayerState latestState = m_lastStates[m_lastStates.Count - 1];
                if (p_state.Timestamp < latestState.Timestamp)
                {
                    return;
                }

                // A reset newer than everything buffered means the character was repositioned, so
                // older states are discarded and the flag makes the next sample snap.
                if (p_state.LastResetPositionTimestamp > latestState.Timestamp)
                {
                    p_state.PositionsReset = true;
                    ClearStateQueue();
                }
            }

            m_lastStates.AddToBack(p_state);

            while (m_lastStates.Count > 32)
            {
                PlayerState state = m_lastStates.RemoveFromFront();
                // Removed states go back to the PlayerState pool instead of being left for
                // collection.
                PlayerState.Deallocate(state);
            }
        }

        private void SetState(PlayerState p_state, float p_weight = 1.0f)
        {
            Vector3 position = p_state.Position;
            // A weight of 1 snaps to the target position, but facing is always applied in full.
            transform.position = Vector3.Lerp(transform.position, position, p_weight);

            Actor.FaceDirection(p_state.LookDirection, false);

            if (DebugGhost != null)
            {
                DebugGhost.position = p_state.Position;
                DebugGhost.forward = p_state.LookDirection;
                DebugGhost.position += Mathf.Sin(Time.time) * Vector3.up;
            }
        }

        private void HandlePassBall(BallOwner p_receiver, bool p_highPass)
        {
            if (IsLocal)
            {
                // Sends the receiver's NetworkCharacter, looked up on its game object.
                PassBallHandler.SendPassBallEvent(this, p_receiver.GetComponent<NetworkCharacter>(), p_highPass);
            }
        }
    }
}

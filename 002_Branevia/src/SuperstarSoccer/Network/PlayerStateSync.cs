/*
 * Packs this peer's match state into one compact packet at a fixed rate, and unpacks the peer's
 * packets into ball, clock, focus, charge-bar and per-character updates. Signal handlers record
 * the values to send: focus indices, charge settings and charge amount. Update sends them through
 * SendData every 1/SendRate seconds of unscaled time, and HandlePlayerDataReceived reads the same
 * fields back in the same order. Static methods reach the component through m_instance, which
 * Awake sets. Both peers need the same MinPositionReference and MaxPositionReference, since ball
 * positions and every pooled PlayerState use them.
 */
using Branevia.SuperstarSoccer.Actor;
using Branevia.SuperstarSoccer.Data;
using Branevia.SuperstarSoccer.Gameplay;
using Branevia.SuperstarSoccer.Input;
using Branevia.SuperstarSoccer.Match;
using Branevia.SuperstarSoccer.Network.Util;
using Branevia.SuperstarSoccer.Signals;
using static Branevia.SuperstarSoccer.Signals.Gameplay;
using static Branevia.SuperstarSoccer.Signals.Match;
using static Branevia.SuperstarSoccer.Signals.Network;
using Branevia.Uilities;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Network
{
    public class PlayerStateSync : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake; the static methods that touch instance fields dereference it, so calling
        /// them before Awake throws.
        /// </summary>
        static PlayerStateSync m_instance;

        /// <summary>
        /// Packets per second; Update divides 1 by it, so a value of 0 gives an infinite interval
        /// and nothing is sent.
        /// </summary>
        public int SendRate = 15;
        /// <summary>
        /// Multiplied by Time.deltaTime to form the Lerp factor in UpdateChargeBar; at 20 and 60
        /// fps the shown bar closes about a third of the gap each frame.
        /// </summary>
        public float ChargeBarFilterFactor = 20f;
        /// <summary>
        /// Scales how far UpdateChargeBar projects the received charge along m_lastChargeSpeed; 0
        /// shows only the last received amount.
        /// </summary>
        public float ChargeBarExtrapolationFactor = 1f;

        /// <summary>
        /// Flags occupy the top five bits (27 to 31) of the packet's first 32-bit word, above the
        /// timestamp and target fields; the sender ORs them in and the receiver masks them with
        /// FlagsMask.
        /// </summary>
        [Flags]
        private enum Flags
        {
            None = 0,
            HasBallStateValues = 1 << 27,
            HasMatchTime = 1 << 28,
            HasChargeData = 1 << 29,
            IsExtendedTimestamp = 1 << 30,
            HasBallStateOwner = 1 << 31,
            MAX = 1 << 31
        }

        /// <summary>
        /// The timestamp takes the low 21 bits of the first word, and TimestampMask is 0x1FFFFF.
        /// Adding TimestampOffset (2^20) before packing lets match timestamps from -1048576 to
        /// 1048575 fit without the extension byte; bits above 21 travel in one extra byte.
        /// </summary>
        const int TimestampBits = 21;
        const int TimestampOffset = 1 << 20;
        const uint TimestampMask = 0xFFFFFFFF >> (32 - TimestampBits);

        /// <summary>
        /// Bits 21 to 26 carry the focus index (21 to 23) and the pass focus index (24 to 26), each
        /// 0 to 7, with 0 meaning no character; CurrentTargetMask selects exactly these six bits.
        /// </summary>
        const int CurrentTargetStartBit = TimestampBits;
        const int CurrentTargetBits = 6; //3 bits focus, 3 bits pass focus
        const uint CurrentTargetMask = (0xFFFFFFFF >> (32 - CurrentTargetBits - CurrentTargetStartBit)) & ~(0xFFFFFFFF >> (32 - CurrentTargetStartBit));


        /// <summary>
        /// FlagsStartBit works out to 27, so FlagsMask keeps bits 27 to 31; changing TimestampBits
        /// or CurrentTargetBits moves this boundary, and the enum values must stay inside it.
        /// </summary>
        const int FlagsStartBit = CurrentTargetStartBit + CurrentTargetBits;        // last 5 bits used for flags
        const uint FlagsMask = 0xFFFFFFFF & ~(0xFFFFFFFF >> (32 - FlagsStartBit));

        /// <summary>
        /// Ranges for PackFloat and PackSmallFloat; sender and receiver pass the same bounds, so
        /// changing one side alone misreads the value.
        /// </summary>
        const float MinMatchTime = 0;
        const float MaxMatchTime = 630f;
        const float MinChargeTime = 0;
        const float MaxChargeTime = 2.5f;

        /// <summary>
        /// Bounds for packing the ball position and for every pooled PlayerState;
        /// HandleMatchSetupFinished overwrites them from the field area.
        /// </summary>
        public Vector3 MinPositionReference;
        public Vector3 MaxPositionReference;

        /// <summary>
        /// Charge data is a 24-bit word: amount in bits 0 to 9 (0 to 1023), sweet spot start in
        /// bits 10 to 15 and end in bits 16 to 21 (0 to 63 each), and charge type in bits 22 to 23.
        /// ChargeAmountBits is also passed to PackPoint and UnpackPoint for the ball position, so
        /// changing it alters that encoding too.
        /// </summary>
        const int ChargeAmountBits = 10;
        const int ChargeSweetSpotBits = 6;
        const int ChargeTypeBits = 2;

        const int ChargeAmountMask = (1 << ChargeAmountBits) - 1;
        const int ChargeSweetSpotMask = (1 << ChargeSweetSpotBits) - 1;
        const int ChargeTypeMask = (1 << ChargeTypeBits) - 1;

        /// <summary>
        /// Remote characters by focus index, filled by RegisterRemotePlayer; eight slots cover the
        /// 3-bit index, and the receiver reads a slot directly with the index taken from the
        /// packet.
        /// </summary>
        static CharacterActor[] m_remoteCharacterInPosition = new CharacterActor[8];


        /// <summary>
        /// Characters whose state this peer sends; Update sends nothing while the list is empty.
        /// </summary>
        List<NetworkCharacter> m_localPlayers = new List<NetworkCharacter>();

        /// <summary>
        /// Reused for every packet; SendData copies only the bytes it wrote into a pooled array of
        /// exact length.
        /// </summary>
        byte[] m_stagingData = new byte[256];

        float m_timeSinceSendingData;

        /// <summary>
        /// Sender's timestamp of the previous packet with the offset already removed; it is used
        /// for the charge speed and for the extrapolation delay in UpdateChargeBar.
        /// </summary>
        int m_lastTimestampReceived;

        float m_timeSinceReceivedMatchTime;
        /// <summary>
        /// Stays -1 until the first match time arrives, which keeps UpdateMatchTime from touching
        /// the clock before then.
        /// </summary>
        float m_lastMatchTimeReceived = -1f;

        /// <summary>
        /// Outgoing focus indices set by the focus handlers, and the last indices received, which
        /// let the receiver dispatch focus signals only on a change.
        /// </summary>
        uint m_currentFocusIndexToSend;
        uint m_currentPassFocusIndexToSend;
        uint m_lastFocusIndexReceived;
        uint m_lastPassFocusIndexReceived;

        /// <summary>
        /// Outgoing charge values are captured when a local charge starts, and HandleFloatUpdated
        /// keeps the amount current; an amount above 0 is what makes SendData add charge data. The
        /// received side keeps the last decoded amount, its rate of change per second, and the
        /// smoothed value shown on the remote bar.
        /// </summary>
        float m_currentChargeAmountToSend;
        float m_currentChargeMaxTimeToSend;
        float m_currentChargeSweetSpotMinToSend;
        float m_currentChargeSweetSpotMaxToSend;
        float m_lastChargeAmountReceived;
        float m_lastChargeSpeed;
        float m_currentChargeAmount;



        /// <summary>
        /// Formats p_length bytes from p_startIndex as space-separated numbers, stopping at the
        /// array end, and logs them with p_msg as the format string.
        /// </summary>
        void DebugArray(string p_msg, byte[] p_array, int p_startIndex, int p_length)
        {
            var sb = new System.Text.StringBuilder();

            for (int i = p_startIndex; i < p_array.Length && i < p_startIndex + p_length; ++i)
            {
                sb.AppendFormat("{0} ", p_array[i]);
            }

            Debug.LogFormat(p_msg, sb.ToString());
        }

        /// <summary>
        /// Shifts positions up by one so that 0 is free to mean no character in the 3-bit focus
        /// fields.
        /// </summary>
        static uint TeamPositionToIndex(TeamPosition p_position)
        {
            return (uint)p_position + 1;
        }

        public static void RegisterLocalPlayer(NetworkCharacter p_player)
        {
            m_instance.m_localPlayers.Add(p_player);
        }

        /// <summary>
        /// Stores the actor under the same index the peer uses when sending focus, so
        /// HandlePlayerDataReceived can map a received index back to a character.
        /// </summary>
        public static void RegisterRemotePlayer(NetworkCharacter p_player)
        {
            uint index = TeamPositionToIndex(p_player.Actor.TeamPosition);
            m_remoteCharacterInPosition[index] = p_player.Actor;
        }

        /// <summary>
        /// Clears only the local list; the static remote table keeps its entries until they are
        /// overwritten.
        /// </summary>
        public static void Reset()
        {
            m_instance.m_localPlayers.Clear();
        }

        /// <summary>
        /// Takes a PlayerState from PlayerState's pool with the current position bounds and a
        /// velocity range of -20 to 20 on x and z and 0 on y; SendData returns it with
        /// PlayerState.Deallocate.
        /// </summary>
        public static PlayerState AllocateState()
        {
            Vector3 maxVelocity = new Vector3(20f, 0f, 20f);
            return PlayerState.Allocate(m_instance.MinPositionReference, m_instance.MaxPositionReference, -maxVelocity, maxVelocity);
        }



        #region Mono

        /// <summary>
        /// Only the last instance to wake is reachable from the static methods.
        /// </summary>
        void Awake()
        {
            m_instance = this;
        }

        /// <summary>
        /// Handlers are attached only while the component is enabled; a disabled component neither
        /// decodes packets nor tracks focus or charge changes.
        /// </summary>
        void OnEnable()
        {
            OnPlayerDataReceived.AddListener(HandlePlayerDataReceived);
            OnMatchSetupFinished.AddListener(HandleMatchSetupFinished);
            OnCharacterGetFocus.AddListener(HandleCharacterGetFocus);
            OnCharacterGetPassFocus.AddListener(HandleCharacterGetPassFocus);
            OnStartCharging.AddListener(HandleStartCharging);
            OnStopCharging.AddListener(HandleStopCharging);
            GameDataRepository.OnFloatUpdated.AddListener(HandleFloatUpdated);
        }

        void OnDisable()
        {
            OnPlayerDataReceived.RemoveListener(HandlePlayerDataReceived);
            OnMatchSetupFinished.RemoveListener(HandleMatchSetupFinished);
            OnCharacterGetFocus.RemoveListener(HandleCharacterGetFocus);
            OnCharacterGetPassFocus.RemoveListener(HandleCharacterGetPassFocus);
            OnStartCharging.RemoveListener(HandleStartCharging);
            OnStopCharging.RemoveListener(HandleStopCharging);
            GameDataRepository.OnFloatUpdated.RemoveListener(HandleFloatUpdated);
        }


        #endregion


        #region Signals

        /// <summary>
        /// Uses the corners of the field movement area, scaled by 1.1 about the world origin, as
        /// the packing bounds and fixes the vertical range to 0 to 10. For example, a corner at
        /// (-50, 0, -30) becomes (-55, 0, -33).
        /// </summary>
        void HandleMatchSetupFinished()
        {
            Vector3 minPos = 1.1f * MatchController.Instance.FieldMovementArea.BottomLeft.position;
            Vector3 maxPos = 1.1f * MatchController.Instance.FieldMovementArea.TopRight.position;
            minPos.y = 0;
            maxPos.y = 10;
            MinPositionReference = minPos;
            MaxPositionReference = maxPos;
        }
        /// <summary>
        /// Only local charges are recorded; the amount starts at 0, so SendData sets no charge flag
        /// until HandleFloatUpdated reports a positive value.
        /// </summary>
        void HandleStartCharging(BallOwner p_owner, ChargeBarData p_chargeData)
        {
            if (p_owner.Actor.IsLocal)
            {
                m_currentChargeAmountToSend = 0;
                m_currentChargeMaxTimeToSend = p_chargeData.MaxChargeTime;
                m_currentChargeSweetSpotMinToSend = p_chargeData.SweetSpotStart;
                m_currentChargeSweetSpotMaxToSend = p_chargeData.SweetSpotEnd;
            }
        }

        /// <summary>
        /// Zeroing the amount drops HasChargeData from the next packet, which the receiver decodes
        /// as amount 0 and turns into OnStopCharging.
        /// </summary>
        void HandleStopCharging(BallOwner p_owner)
        {
            if (p_owner.Actor.IsLocal)
            {
                m_currentChargeAmountToSend = 0;
            }
        }

        /// <summary>
        /// The local team's bar is Player1 on the left side and Player2 otherwise; UpdateChargeBar
        /// writes the remote team's bar with the same mapping.
        /// </summary>
        void HandleFloatUpdated(GameDataType p_key, float p_value)
        {
            GameDataType teamChargeBar = NetworkManager.LocalTeam == FieldSide.Left ? GameDataType.ShootChargeAmountPlayer1 : GameDataType.ShootChargeAmountPlayer2;
            if (teamChargeBar == p_key)
            {
                m_currentChargeAmountToSend = p_value;
            }
        }


        /// <summary>
        /// Only local-team focus is recorded here; HandlePlayerDataReceived dispatches this same
        /// signal for the remote team.
        /// </summary>
        void HandleCharacterGetFocus(FieldSide p_team, CharacterActor p_actor)
        {
            if (MatchController.TeamIsLocal(p_team))
            {
                if (p_actor == null)
                {
                    m_currentFocusIndexToSend = 0;
                }
                else
                {
                    m_currentFocusIndexToSend = TeamPositionToIndex(p_actor.TeamPosition);
                }
            }
        }

        void HandleCharacterGetPassFocus(FieldSide p_team, CharacterActor p_actor)
        {
            if (MatchController.TeamIsLocal(p_team))
            {
                if (p_actor == null)
                {
                    m_currentPassFocusIndexToSend = 0;
                }
                else
                {
                    m_currentPassFocusIndexToSend = TeamPositionToIndex(p_actor.TeamPosition);
                }
            }
        }

        #endregion


        #region MatchTime

        /// <summary>
        /// Restarts the elapsed counter so UpdateMatchTime extrapolates from this value.
        /// </summary>
        void ReceivedMatchTime(float p_remainingSecondsReceived)
        {
            m_timeSinceReceivedMatchTime = 0;
            m_lastMatchTimeReceived = p_remainingSecondsReceived;
        }

        /// <summary>
        /// On clients, counts down from the last received remaining time and moves RemainingTime
        /// halfway toward it each frame, never below 0. For example, 120 s received, 0.1 s elapsed
        /// and a local 121 s give a target of 119.9 and a new value of 120.45. The host only sends
        /// its time.
        /// </summary>
        void UpdateMatchTime()
        {
            if (!NetworkManager.IsHost)
            {
                if (m_lastMatchTimeReceived >= 0)
                {
                    m_timeSinceReceivedMatchTime += Time.deltaTime;
                    float correctTime = m_lastMatchTimeReceived - m_timeSinceReceivedMatchTime;
                    MatchController.RemainingTime = Mathf.Max(0, Mathf.Lerp(MatchController.RemainingTime, correctTime, 0.5f));
                }
            }
        }
        #endregion


        #region Charge

        /// <summary>
        /// Runs only while the last received amount is positive. It projects that amount forward by
        /// the time since the sender stamped it, reading timestamps as milliseconds: 0.4 at 0.8 per
        /// second with 50 ms elapsed gives 0.44. It then eases the shown value toward that amount.
        /// Mathf.Max keeps the shown bar from moving down during a charge; it returns to 0 only
        /// when the receiver sees the charge stop.
        /// </summary>
        void UpdateChargeBar()
        {
            if (m_lastChargeAmountReceived > 0f)
            {
                float fixedPipelineDelay = 0.001f * (NetworkManager.MatchTimestamp - m_lastTimestampReceived);
                float extrapolatedAmount = Mathf.Clamp01(m_lastChargeAmountReceived + (fixedPipelineDelay * m_lastChargeSpeed) * ChargeBarExtrapolationFactor);
                m_currentChargeAmount = Mathf.Max(m_currentChargeAmount, Mathf.Lerp(m_currentChargeAmount, extrapolatedAmount, ChargeBarFilterFactor * Time.deltaTime));

                GameDataType teamChargeBar = NetworkManager.RemoteTeam == FieldSide.Left ? GameDataType.ShootChargeAmountPlayer1 : GameDataType.ShootChargeAmountPlayer2;
                GameDataRepository.SetData(teamChargeBar, m_currentChargeAmount);
            }
        }
        #endregion


        /// <summary>
        /// Sending is driven from here, so a peer with no registered local players only receives,
        /// while the clock and charge bar are smoothed every frame.
        /// </summary>
        void Update()
        {
            if (m_localPlayers.Count > 0)
            {
                m_timeSinceSendingData += Time.unscaledDeltaTime; //We cannot use game simulation time since it is sent via network
                // At SendRate 15 the interval is about 0.0667 s; Mathf.Repeat keeps the overshoot,
                // so 0.07 s accumulated leaves about 0.0033 s toward the next packet.
                float updateRate = 1f / SendRate;
                if (m_timeSinceSendingData > updateRate)
                {
                    SendData();
                    m_timeSinceSendingData = Mathf.Repeat(m_timeSinceSendingData, updateRate);
                }
            }

            UpdateMatchTime();
            UpdateChargeBar();
        }

        /// <summary>
        /// Builds one packet in this field order, which HandlePlayerDataReceived reads back the
        /// same way: the first word (flags, focus indices, timestamp), an optional timestamp
        /// extension byte, the ball owner block, ball position and velocity, the remaining match
        /// time, charge data, then one serialized PlayerState per sent character to the end of the
        /// data.
        /// </summary>
        void SendData()
        {
            int index = 0;
            // Example: match timestamp 1,100,000 plus the offset gives 2,148,576, which needs more
            // than 21 bits, so the extension byte is 1 and the word keeps the low 21 bits, 51,424.
            int timestamp = NetworkManager.MatchTimestamp + TimestampOffset;

            bool packBallValues = Ball.Instance.Owner == null && NetworkManager.MatchTimestamp > 0; //If ball doesnt have owner and match is starting, send values
            bool packBallOwner = NetworkManager.MatchTimestamp > 0;                           //when match begins send ball owner
            // Only the host sends remaining time; clients follow it in UpdateMatchTime.
            bool packMatchTime = NetworkManager.IsHost;
            bool isCharging = m_currentChargeAmountToSend > 0;

            byte timestampExtension = (byte)(timestamp < 0 ? 0 : timestamp >> TimestampBits);
            bool needExtension = (timestampExtension != 0);

            Flags flags = Flags.None;

            if (packMatchTime)
                flags |= Flags.HasMatchTime;
            if (packBallOwner)
                flags |= Flags.HasBallStateOwner;
            if (packBallValues)
                flags |= Flags.HasBallStateValues;
            if (isCharging)
                flags |= Flags.HasChargeData;
            if (needExtension)
                flags |= Flags.IsExtendedTimestamp;

            // Focus goes to bits 21 to 23 and pass focus to bits 24 to 26; the mask keeps the
            // result inside bits 21 to 26.
            uint currentTargetToSend = ((m_currentFocusIndexToSend << TimestampBits) | (m_currentPassFocusIndexToSend << (TimestampBits + 3))) & CurrentTargetMask;
            uint firstInt = (((uint)flags) & FlagsMask) | ((uint)timestamp & TimestampMask) | currentTargetToSend;

            index = m_stagingData.PackInt(index, firstInt);

            if (needExtension)
                m_stagingData[index++] = timestampExtension;

            if (packBallOwner || packBallValues)
            {
                NetworkBall.BallState ballState = NetworkBall.Instance.CurrentState;

                if (packBallOwner)
                {
                    // 99 stands for no owner; the receiver looks the id up in NetworkCharacterList
                    // and uses a null owner when no character is found.
                    m_stagingData[index++] = (ballState.Owner == null) ? (byte)99 : (byte)ballState.Owner.Actor.NetworkCharacter.CharacterId.Value;
                    index = m_stagingData.PackInt(index, (uint)ballState.OwnerSetTimestamp);
                    m_stagingData[index++] = (byte)ballState.OwnerSetter;
                    m_stagingData[index++] = (byte)ballState.Authority;
                    index = m_stagingData.PackInt(index, (uint)ballState.AuthorityTimestamp);
                }

                if (packBallValues)
                {
                    Vector3 pos = ballState.Position;
                    // The extra arguments to PackPoint must match those given to UnpackPoint on
                    // the receiving side.
                    index = m_stagingData.PackPoint(index, pos, MinPositionReference, MaxPositionReference, 14, 8, ChargeAmountBits, true);

                    Vector3 vel = ballState.Velocity;
                    // Velocity is packed against a range of 0 to the ball's MaxSpeed on every
                    // axis, the same range the receiver unpacks with.
                    index = m_stagingData.PackVector3(index, vel, Vector3.zero, Vector3.one * Ball.Instance.MaxSpeed);
                }
            }

            if (packMatchTime)
                index = m_stagingData.PackFloat(index, MatchController.RemainingTime, MinMatchTime, MaxMatchTime);

            if (isCharging)
            {
                index = m_stagingData.PackSmallFloat(index, m_currentChargeMaxTimeToSend, MinChargeTime, MaxChargeTime);
                // Type 0 is sent when the ball has no owner or the owner's action is none of the
                // charge actions listed below.
                uint chargeType = 0;

                if (Ball.Instance.Owner != null)
                {
                    var action = Ball.Instance.Owner.Actor.CurrentAction;

                    switch (action)
                    {
                        case CharacterAction.ShootCharging:
                        case CharacterAction.ShootChargingDuringReceivingPass:
                            chargeType = 1;
                            break;
                        case CharacterAction.PassCharging:
                        case CharacterAction.PassChargingDuringReceivingPass:
                            chargeType = 2;
                            break;
                        case CharacterAction.ChipShotHolding:
                            chargeType = 3;
                            break;
                        default:
                            break;
                    }

                }

                // CeilToInt makes any positive amount encode as at least 1, so a charge that has
                // just begun is not decoded as 0 and taken for a stop; 0.5 gives 512. Sweet spots
                // are rounded, so 0.25 becomes 16 and decodes as about 0.254.
                uint chargeAmount = (uint)Mathf.CeilToInt(Mathf.Clamp01(m_currentChargeAmountToSend) * ChargeAmountMask);
                uint chargeSweetSpotMinAmount = (uint)Mathf.RoundToInt(Mathf.Clamp01(m_currentChargeSweetSpotMinToSend) * ChargeSweetSpotMask);
                uint chargeSweetSpotMaxAmount = (uint)Mathf.RoundToInt(Mathf.Clamp01(m_currentChargeSweetSpotMaxToSend) * ChargeSweetSpotMask);

                // The layout follows the Charge constants, which puts the type at bit 22.
                uint chargeData = (chargeAmount | (chargeSweetSpotMinAmount << ChargeAmountBits) | (chargeSweetSpotMaxAmount << (ChargeAmountBits + ChargeSweetSpotBits)) | (chargeType << (ChargeAmountBits + ChargeSweetSpotBits * 2)));
                index = m_stagingData.PackSemiInt(index, chargeData);

            }



            // One pooled state is reused for every sent character and returned once after the
            // loop.
            PlayerState state = AllocateState();
            for (int i = 0; i < m_localPlayers.Count; ++i)
            {
                // Local goalkeepers are sent only while they hold the ball.
                if (m_localPlayers[i].Actor.IsGoalKeeper && !m_localPlayers[i].Actor.HasBall)
                    continue;

                state.Timestamp = timestamp;
                m_localPlayers[i].GetState(state);
                index = state.Serialize(m_stagingData, index);
            }
            PlayerState.Deallocate(state);

            // index is the packet length; only these bytes are copied out of the staging buffer
            // into a pooled array, which goes back to the pool right after SendPlayerState
            // returns.
            int length = index;
            byte[] compactStagingData = ArrayPool<byte>.GetBuffer(length);
            Array.Copy(m_stagingData, compactStagingData, length);
            NetworkManager.SendPlayerState(compactStagingData);
            ArrayPool<byte>.FreeBuffer(compactStagingData);
        }



        /// <summary>
        /// Skips the local client's own packets and empty ones, then decodes fields in the order
        /// SendData wrote them; reading out of order, or skipping a flag check, shifts every later
        /// read.
        /// </summary>
        void HandlePlayerDataReceived(int p_clientId, byte[] p_data, int p_lastResetPositionTimestamp)
        {
            if (p_clientId == NetworkManager.LocalClientId)
            {
                return;
            }

            if (p_data == null || p_data.Length == 0)
            {
                return;
            }

            int index = 0;
            uint firstInt;
            index = p_data.UnpackInt(index, out firstInt);


            Flags flags = (Flags)(firstInt & FlagsMask);
            int timestamp = ((int)(firstInt & TimestampMask));

            // The extension byte is read only when flagged, and the offset is removed afterwards,
            // which undoes SendData's encoding.
            if ((flags & Flags.IsExtendedTimestamp) == Flags.IsExtendedTimestamp)
            {
                int timestampExtension = p_data[index++];
                timestamp |= (timestampExtension << TimestampBits);
            }
            timestamp -= TimestampOffset;

            // Local match time minus the sender's stamp, in match timestamp units.
            NetworkManager.LastPacketDelay = NetworkManager.MatchTimestamp - timestamp;
            bool unpackBallState = (flags & Flags.HasBallStateValues) == Flags.HasBallStateValues;
            bool unpackBallOwner = (flags & Flags.HasBallStateOwner) == Flags.HasBallStateOwner;

            if (unpackBallState || unpackBallOwner)
            {
                // Both ball parts go into one state stamped with the sender's time and reach
                // NetworkBall together.
                NetworkBall.BallState state = new NetworkBall.BallState(timestamp);

                if (unpackBallOwner)
                {
                    // Read as signed; the owner stays null when NetworkCharacterList returns no
                    // character for the id.
                    CharacterId ownerId = new CharacterId((sbyte)p_data[index++]);
                    NetworkCharacter networkCharacter = NetworkCharacterList.GetCharacter(ownerId);
                    BallOwner owner = networkCharacter == null ? null : networkCharacter.Actor.BallOwner;

                    uint count;
                    index = p_data.UnpackInt(index, out count);
                    int setterTimestamp = (int)count;

                    FieldSide setter = (FieldSide)p_data[index++];

                    FieldSide authority = (FieldSide)p_data[index++];

                    uint count2;
                    index = p_data.UnpackInt(index, out count2);
                    int authorityTimestamp = (int)count2;

                    state.UpdateBallOwner(owner, setterTimestamp, setter);
                    state.UpdateAuthority(authority, authorityTimestamp);
                }
                if (unpackBallState)
                {
                    Vector3 pos;
                    index = p_data.UnpackPoint(index, out pos, MinPositionReference, MaxPositionReference, 14, 8, ChargeAmountBits);

                    Vector3 vel;
                    index = p_data.UnpackVector3(index, out vel, Vector3.zero, Vector3.one * Ball.Instance.MaxSpeed);

                    state.Position = pos;
                    state.Velocity = vel;
                }

                NetworkBall.Instance.ReceiveState(state);
            }

            if ((flags & Flags.HasMatchTime) == Flags.HasMatchTime)
            {
                float remainingTimestamp;
                index = p_data.UnpackFloat(index, out remainingTimestamp, MinMatchTime, MaxMatchTime);
                ReceivedMatchTime(remainingTimestamp);

            }

            // Focus indices sit in the first word, so they arrive with every packet, and signals
            // fire only when an index changes.
            uint remoteCurrentTargetInt = firstInt & CurrentTargetMask;
            uint remoteCurrentFocusIndex = ((remoteCurrentTargetInt >> TimestampBits) & 7u);
            uint remoteCurrentPassFocusIndex = ((remoteCurrentTargetInt >> (TimestampBits + 3)) & 7u);

            // Focus is handled before charge data because the charge signals below use
            // NetworkManager.CurrentRemoteTarget, which is set here.
            if (remoteCurrentFocusIndex != m_lastFocusIndexReceived)
            {
                var target = m_remoteCharacterInPosition[remoteCurrentFocusIndex];
                NetworkManager.CurrentRemoteTarget = target;
                OnCharacterGetFocus.Dispatch(NetworkManager.RemoteTeam, target);
            }

            if (remoteCurrentPassFocusIndex != m_lastPassFocusIndexReceived)
            {
                var target = m_remoteCharacterInPosition[remoteCurrentPassFocusIndex];
                NetworkManager.CurrentRemotePassTarget = target;
                OnCharacterGetPassFocus.Dispatch(NetworkManager.RemoteTeam, target);
            }

            m_lastFocusIndexReceived = remoteCurrentFocusIndex;
            m_lastPassFocusIndexReceived = remoteCurrentPassFocusIndex;

            // Without HasChargeData every charge value stays 0, which the sender uses to mean no
            // charge.
            float chargeAmount = 0f, sweetSpotStart = 0f, sweetSpotEnd = 0f, maxChargeTime = 0f; uint chargeTypeInt = 0;

            if ((flags & Flags.HasChargeData) == Flags.HasChargeData)
            {
                index = p_data.UnpackSmallFloat(index, out maxChargeTime, MinChargeTime, MaxChargeTime);

                uint chargeData;
                index = p_data.UnpackSemiInt(index, out chargeData);

                chargeAmount = (chargeData & ChargeAmountMask) / (float)ChargeAmountMask;
                sweetSpotStart = ((chargeData >> ChargeAmountBits) & ChargeSweetSpotMask) / (float)ChargeSweetSpotMask;
                sweetSpotEnd = ((chargeData >> (ChargeAmountBits + ChargeSweetSpotBits)) & ChargeSweetSpotMask) / (float)ChargeSweetSpotMask;
                chargeTypeInt = (chargeData >> (ChargeAmountBits + ChargeSweetSpotBits * 2)) & ChargeTypeMask;

            }

            // A change to 0 stops the remote charge, and a change from 0 starts one with the
            // decoded sweet spot, max time and type. Any change updates the charge speed per
            // second: 0.2 then 0.3 stamped 100 ms apart gives 1.0 per second.
            if (chargeAmount != m_lastChargeAmountReceived)
            {
                if (chargeAmount == 0)
                {
                    OnStopCharging.Dispatch(NetworkManager.CurrentRemoteTarget.BallOwner);
                    m_currentChargeAmount = 0;
                }
                else if (m_lastChargeAmountReceived == 0)
                {
                    m_currentChargeAmount = 0;
                    OnStartCharging.Dispatch(NetworkManager.CurrentRemoteTarget.BallOwner,
                        new ChargeBarData
                        {
                            SweetSpotStart = sweetSpotStart,
                            SweetSpotEnd = sweetSpotEnd,
                            MaxChargeTime = maxChargeTime,
                            ChargeType = (ChargeType)chargeTypeInt,
                        }
                        );
                }

                // Uses m_lastTimestampReceived before it is overwritten at the end of this method.
                m_lastChargeSpeed = (chargeAmount - m_lastChargeAmountReceived) / (0.001f * (timestamp - m_lastTimestampReceived));
            }
            m_lastChargeAmountReceived = chargeAmount;

            // The remaining bytes are character states. The loop stops when Deserialize does not
            // advance or runs past the data, and returns that state to the pool. A state that
            // decodes for a known character goes to that character's ReceiveState and is not
            // deallocated here.
            while (index < p_data.Length)
            {
                PlayerState state = AllocateState();

                state.Timestamp = timestamp;
                state.LastResetPositionTimestamp = p_lastResetPositionTimestamp;

                int stateStartIndex = index;
                index = state.Deserialize(p_data, index);
                if (index <= stateStartIndex || index > p_data.Length)
                {
                    PlayerState.Deallocate(state);
                    break;
                }

                NetworkCharacter networkCharacter = NetworkCharacterList.GetCharacter(state.CharacterId);
                if (networkCharacter != null)
                    networkCharacter.ReceiveState(state);
            }
            // Updated last so the charge speed above used the previous packet's time.
            m_lastTimestampReceived = timestamp;
        }
    }
}

/*
 * Relays shots, tackle kicks and lerp-shot wind-ups between clients. Local signals pass an in-game
 * check and a locality check, then static Send methods fill pooled events and send them.
 * HandleEvent takes events from other clients and replays them on the shared Ball instance or on
 * the character's animation. For a lerp shot, the wind-up duration is sent as an absolute match
 * timestamp, so each receiver can work out how much time remains on its own clock.
 */
using System;
using Branevia.SuperstarSoccer.Gameplay;
using Branevia.SuperstarSoccer.Gameplay.Hazards;
using Branevia.SuperstarSoccer.Gameplay.Mechanics.SpecialMoves;
using Branevia.SuperstarSoccer.Network.Events;
using Branevia.SuperstarSoccer.Network.Util;
using UnityEngine;
using Branevia.SuperstarSoccer.Actor;
using static Branevia.SuperstarSoccer.Signals.Gameplay;
using Branevia.SuperstarSoccer.Match;

namespace Branevia.SuperstarSoccer.Network.Handlers.Gameplay
{
    [Serializable]
    class ShootBallHandler : BaseEventHandler
    {
        const byte ShootBallEventCode = EventCodes.ShootBall;
        const byte LerpShotPrepareEventCode = EventCodes.LerpShotPrepare;
        const byte TackleKickEventCode = EventCodes.TackleKick;

        void OnEnable()
        {
            OnShootBall.AddListener(HandleShoot);
            OnTackleKick.AddListener(HandleTackleKick);
            OnLerpShotBegin.AddListener(HandleLerpShotBegin);
        }

        void OnDisable()
        {
            OnShootBall.RemoveListener(HandleShoot);
            OnTackleKick.RemoveListener(HandleTackleKick);
            OnLerpShotBegin.RemoveListener(HandleLerpShotBegin);
        }

        static void Log(string p_format, params object[] p_args)
        {
        }

        void HandleShoot(BallOwner p_owner, Vector3 p_direction, bool p_isPerfect, bool p_isChipShot)
        {
            // A shot is sent when the owner's team is local, while the tackle and lerp handlers
            // check the individual actor's IsLocal.
            if ( NetworkManager.IsInGame && global::Branevia.SuperstarSoccer.Match.MatchController.TeamIsLocal(p_owner.Team) )
            {
                // The origin is taken from the ball's current position, not from the owner's
                // position.
                SendShootBallEvent(Branevia.SuperstarSoccer.Gameplay.Ball.Instance.transform.position, p_direction, p_isPerfect, p_isChipShot);
            }
        }

        void HandleTackleKick(BallOwner p_owner, Vector3 p_direction)
        {
            if ( NetworkManager.IsInGame && p_owner.Actor.IsLocal )
            {
                SendTackleKickEvent(Branevia.SuperstarSoccer.Gameplay.Ball.Instance.transform.position, p_direction, p_owner.Actor.NetworkCharacter);
            }
        }

        void HandleLerpShotBegin(CharacterActor p_character, bool p_isHighBall, float p_lerpTime)
        {
            if ( NetworkManager.IsInGame && p_character.IsLocal )
            {
                SendLerpShotPrepareEvent(p_character.NetworkCharacter, p_isHighBall, p_lerpTime);
            }
        }

        static void SendShootBallEvent(Vector3 p_origin, Vector3 p_direction, bool p_isPerfect, bool p_isChipShot)
        {
            ShootBallEvent data = EventPool<ShootBallEvent>.Get();
            // The shooter id comes from the ball's LastValidOwner, not from the signal's owner,
            // and is 99 when there is none. If that id resolves to no character on the receiver,
            // the shot still applies there as long as the ball has no owner.
            data.CharacterId = Branevia.SuperstarSoccer.Gameplay.Ball.Instance.LastValidOwner != null ? Branevia.SuperstarSoccer.Gameplay.Ball.Instance.LastValidOwner.Actor.NetworkCharacter.CharacterId.Value : (sbyte)99;
            data.ShootOrigin = new PackedVector3(p_origin);
            data.ShootDirection = new PackedVector3(p_direction);
            data.IsPerfectShoot = p_isPerfect;
            data.IsChipShot = p_isChipShot;
            // The head-strike flag is read from the last owner's current action at send time, and
            // is false when there is no owner.
            data.IsHeadStrike = Branevia.SuperstarSoccer.Gameplay.Ball.Instance.LastValidOwner != null ? Branevia.SuperstarSoccer.Gameplay.Ball.Instance.LastValidOwner.Actor.CurrentAction == Input.CharacterAction.HeadStrike : false;
            NetworkManager.SendEvent<ShootBallEvent>(ShootBallEventCode, data);
        }

        static void SendTackleKickEvent(Vector3 p_origin, Vector3 p_direction, NetworkCharacter p_character)
        {
            TackleKickEvent data = EventPool<TackleKickEvent>.Get();
            data.ShootOrigin = new PackedVector3(p_origin);
            data.ShootDirection = new PackedVector3(p_direction);
            data.CharacterId = p_character.CharacterId.Value;
            NetworkManager.SendEvent<TackleKickEvent>(TackleKickEventCode, data);
        }

        static void SendLerpShotPrepareEvent(NetworkCharacter p_character, bool p_isHighBall, float p_timeToHitBall)
        {
            LerpShotPrepareEvent data = EventPool<LerpShotPrepareEvent>.Get();
            data.CharacterId = p_character.CharacterId.Value;
            data.IsHighBall = p_isHighBall;
            // Converts the duration into an absolute hit time in the units of MatchTimestamp,
            // which the factor of 1000 treats as milliseconds. For example, a timestamp of 50000
            // and 0.35 s gives 50350.
            data.BallHitTimestamp = NetworkManager.MatchTimestamp + Mathf.RoundToInt(1000.0f * p_timeToHitBall);
            NetworkManager.SendEvent<LerpShotPrepareEvent>(LerpShotPrepareEventCode, data);
        }

        public override void HandleEvent(byte p_eventCode, byte[] p_rawData, int p_senderID, NetworkManager p_manager)
        {
            // Events from this client are skipped, because the local simulation already ran them.
            if ( p_senderID != NetworkManager.LocalClientId )
            {
                switch ( p_eventCode )
                {
                    case ShootBallEventCode:
                        HandleShootBallEvent(GetEventData<ShootBallEvent>(p_rawData));
                        break;
                    case TackleKickEventCode:
                        HandleTackleKickEvent(GetEventData<TackleKickEvent>(p_rawData));
                        break;
                    case LerpShotPrepareEventCode:
                        HandleLerpShotPrepareEvent(GetEventData<LerpShotPrepareEvent>(p_rawData));
                        break;
                }
            }
        }

        void HandleShootBallEvent(ShootBallEvent p_data)
        {
            NetworkCharacter character = NetworkCharacterList.GetCharacter(p_data.CharacterId);
            Vector3 origin = p_data.ShootOrigin.AsUnityVector3;
            Vector3 direction = p_data.ShootDirection.AsUnityVector3;

            // A remote shot applies only if the ball is free here or is held by the shooter's
            // character. If someone else holds the ball locally, the shot is dropped.
            if ( Branevia.SuperstarSoccer.Gameplay.Ball.Instance.Owner == null || (Branevia.SuperstarSoccer.Gameplay.Ball.Instance.Owner != null && Branevia.SuperstarSoccer.Gameplay.Ball.Instance.Owner.Actor.NetworkCharacter == character))
            {
                Branevia.SuperstarSoccer.Gameplay.Ball.Instance.Shoot(direction, origin, p_data.IsPerfectShoot, p_data.IsChipShot, p_data.IsHeadStrike);
            }
        }

        void HandleTackleKickEvent(TackleKickEvent p_data)
        {
            Vector3 origin = p_data.ShootOrigin.AsUnityVector3;
            Vector3 direction = p_data.ShootDirection.AsUnityVector3;
            NetworkCharacter character = NetworkCharacterList.GetCharacter(p_data.CharacterId);
            if ( character != null )
            {
                // Ownership moves to the tackler before ReleaseBall, so the release acts from that
                // character's possession.
                Branevia.SuperstarSoccer.Gameplay.Ball.Instance.SetOwner(character.Actor.BallOwner, true, false);
                Branevia.SuperstarSoccer.Gameplay.Ball.Instance.ReleaseBall(direction, origin);
            }
        }

        /// <summary>
        /// If the character id does not resolve, the wind-up is skipped.
        /// </summary>
        void HandleLerpShotPrepareEvent(LerpShotPrepareEvent p_data)
        {
            NetworkCharacter character = NetworkCharacterList.GetCharacter(p_data.CharacterId);
            if ( character != null )
            {
                // Remaining time in seconds. For example, a hit at 50350 with a local timestamp of
                // 50200 gives 0.15 s. An event that arrives after the hit time gives a negative
                // value, which is passed on unchanged.
                float timeToBallHit = 0.001f * (p_data.BallHitTimestamp - NetworkManager.MatchTimestamp);
                character.Actor.PlayerAnimation.SimulateLerpShot(timeToBallHit, p_data.IsHighBall);
            }
        }
    }
}

/*
 * Keeps special moves and the team special bar in step across clients. Local signals are filtered
 * by the in-game check, whether the attacker is local, and the move's action type, so hit events
 * come only from Hit moves and spawn events only from Spawn moves. Special-bar updates are
 * throttled with one timestamp per handler. HandleEvent sends each event from another client to
 * the character's mechanics, to HazardHandler for hazard hits, or to the SpecialMoveBar of the
 * given side.
 */
using System;
using Branevia.SuperstarSoccer.Gameplay;
using Branevia.SuperstarSoccer.Gameplay.Hazards;
using Branevia.SuperstarSoccer.Gameplay.Mechanics.SpecialMoves;
using Branevia.SuperstarSoccer.Match;
using Branevia.SuperstarSoccer.Network.Events;
using Branevia.SuperstarSoccer.Network.Util;
using UnityEngine;
using Branevia.SuperstarSoccer.Actor;
using static Branevia.SuperstarSoccer.Signals.Gameplay;

namespace Branevia.SuperstarSoccer.Network.Handlers.Gameplay
{
    [Serializable]
    class SpecialMoveHandler : BaseEventHandler
    {
        const byte SpecialMoveActivateEventCode = EventCodes.SpecialMoveActivate;
        const byte SpecialMoveHitEventCode = EventCodes.SpecialMoveHit;
        const byte SpecialMoveSpawnEventCode = EventCodes.SpecialMoveSpawn;
        const byte SpecialBarUpdateEventCode = EventCodes.SpecialBarUpdate;

        /// <summary>
        /// The interval is in seconds and is compared against Time.time.
        /// </summary>
        const float SpecialBarUpdateInterval = 0.1f;
        /// <summary>
        /// This timestamp starts at 0 and is shared by all teams, so an update for any team within
        /// 0.1 s of the last sent one is dropped.
        /// </summary>
        float m_lastSpecialBarUpdateTime;

        void OnEnable()
        {
            OnSpecialMoveActivate.AddListener(HandleSpecialMoveActivate);
            OnSpecialMoveAction.AddListener(HandleSpecialMoveHit);
            OnSpecialMoveSpawn.AddListener(HandleSpecialMoveSpawn);
            OnSpecialBarUpdate.AddListener(HandleSpecialBarUpdate);
        }

        void OnDisable()
        {
            OnSpecialMoveActivate.RemoveListener(HandleSpecialMoveActivate);
            OnSpecialMoveAction.RemoveListener(HandleSpecialMoveHit);
            OnSpecialMoveSpawn.RemoveListener(HandleSpecialMoveSpawn);
            OnSpecialBarUpdate.RemoveListener(HandleSpecialBarUpdate);
        }

        void HandleSpecialMoveActivate(CharacterActor p_character)
        {
            if ( NetworkManager.IsInGame && p_character.IsLocal )
            {
                SendSpecialMoveActivateEvent(p_character.NetworkCharacter);
            }
        }

        void HandleSpecialMoveHit(CharacterActor p_attacker, Component p_target)
        {
            // Only Hit-type moves send a hit event; other action types go through
            // HandleSpecialMoveSpawn.
            if ( NetworkManager.IsInGame && p_attacker.IsLocal && p_attacker.Mechanics.SpecialMoveMechanic.SpecialActionType == SpecialMove.ActionType.Hit )
            {
                SendSpecialMoveHitEvent(p_attacker.NetworkCharacter, p_target);
            }
        }

        void HandleSpecialMoveSpawn(CharacterActor p_attacker, CharacterActor p_target, Vector3 p_spawnPosition)
        {
            if ( NetworkManager.IsInGame && p_attacker.IsLocal && p_attacker.Mechanics.SpecialMoveMechanic.SpecialActionType == SpecialMove.ActionType.Spawn )
            {
                // A missing target is allowed and is sent as -1 by SendSpecialMoveSpawnEvent.
                NetworkCharacter target = ((p_target != null) ? p_target.NetworkCharacter : null);
                SendSpecialMoveSpawnEvent(p_attacker.NetworkCharacter, target, p_spawnPosition);
            }
        }

        void HandleSpecialBarUpdate(FieldSide p_team, float p_value)
        {
            // For example, if the last send was at 5.00, an update at 5.05 is dropped and one at
            // 5.11 is sent. A dropped value is not queued, so the next value that passes is the
            // one receivers see.
            if ( NetworkManager.IsInGame && MatchController.TeamIsLocal(p_team) && Time.time > m_lastSpecialBarUpdateTime + SpecialBarUpdateInterval )
            {
                SendSpecialBarUpdateEvent(p_team, p_value);
                m_lastSpecialBarUpdateTime = Time.time;
            }
        }

        void SendSpecialBarUpdateEvent(FieldSide p_team, float p_value)
        {
            SpecialBarUpdateEvent data = EventPool<SpecialBarUpdateEvent>.Get();
            // The team enum goes over the wire as an sbyte, and HandleSpecialBarUpdateEvent casts
            // it back to FieldSide.
            data.Team = (sbyte)p_team;
            // The float is packed into a PackedFixed, and the receiver restores it with ToFloat.
            data.Value = new PackedFixed(p_value);
            NetworkManager.SendEvent<SpecialBarUpdateEvent>(SpecialBarUpdateEventCode, data);
        }

        static void SendSpecialMoveActivateEvent(NetworkCharacter p_character)
        {
            SpecialMoveActivateEvent data = EventPool<SpecialMoveActivateEvent>.Get();
            data.CharacterId = p_character.CharacterId.Value;
            NetworkManager.SendEvent<SpecialMoveActivateEvent>(SpecialMoveActivateEventCode, data);
        }

        static void SendSpecialMoveHitEvent(NetworkCharacter p_attacker, Component p_target)
        {
            // Hazards are detected by type. Any other target is read as a CharacterActor to get
            // its id.
            bool targetIsHazard = p_target is Hazard;
            CharacterActor hitCharacter = p_target as CharacterActor;
            SpecialMoveHitEvent data = EventPool<SpecialMoveHitEvent>.Get();
            data.AttackerCharacterId = p_attacker.CharacterId.Value;

            // For a hazard, 0 is sent in the victim field. The receiver routes on VictimIsHazard
            // and hands that field to HazardHandler.
            data.VictimCharacterId = (targetIsHazard ? (sbyte)0 : hitCharacter.NetworkCharacter.CharacterId.Value);
            data.VictimIsHazard = targetIsHazard;
            NetworkManager.SendEvent<SpecialMoveHitEvent>(SpecialMoveHitEventCode, data);
        }

        static void SendSpecialMoveSpawnEvent(NetworkCharacter p_attacker, NetworkCharacter p_target, Vector3 p_spawnPosition)
        {
            SpecialMoveSpawnEvent data = EventPool<SpecialMoveSpawnEvent>.Get();
            data.AttackerCharacterId = p_attacker.CharacterId.Value;
            // If the victim lookup fails, HandleSpecialMoveSpawnEvent passes a null target.
            data.VictimCharacterId = ((p_target != null) ? p_target.CharacterId.Value : (sbyte)-1);
            data.SpawnPosition = new PackedVector3(p_spawnPosition);
            NetworkManager.SendEvent<SpecialMoveSpawnEvent>(SpecialMoveSpawnEventCode, data);
        }

        public override void HandleEvent(byte p_eventCode, byte[] p_rawData, int p_senderID, NetworkManager p_manager)
        {
            // Events from this client are skipped, and unknown codes fall through the switch.
            if ( p_senderID != NetworkManager.LocalClientId )
            {
                switch ( p_eventCode )
                {
                    case SpecialMoveActivateEventCode:
                        HandleSpecialMoveActivateEvent(GetEventData<SpecialMoveActivateEvent>(p_rawData));
                        break;
                    case SpecialMoveHitEventCode:
                        HandleSpecialMoveHitEvent(GetEventData<SpecialMoveHitEvent>(p_rawData));
                        break;
                    case SpecialMoveSpawnEventCode:
                        HandleSpecialMoveSpawnEvent(GetEventData<SpecialMoveSpawnEvent>(p_rawData));
                        break;
                    case SpecialBarUpdateEventCode:
                        HandleSpecialBarUpdateEvent(GetEventData<SpecialBarUpdateEvent>(p_rawData));
                        break;
                }
            }
        }

        void HandleSpecialMoveActivateEvent(SpecialMoveActivateEvent p_data)
        {
            NetworkCharacter character = NetworkCharacterList.GetCharacter(p_data.CharacterId);
            if ( character != null )
            {
                // The activation is replayed through the same Mechanics entry point that a local
                // activation uses.
                character.Actor.Mechanics.SpecialMove();
            }
        }

        void HandleSpecialMoveHitEvent(SpecialMoveHitEvent p_data)
        {
            NetworkCharacter attacker = NetworkCharacterList.GetCharacter(p_data.AttackerCharacterId);
            if ( attacker != null )
            {
                // Only the attacker must resolve; a hazard hit is handed on without any victim
                // lookup.
                if ( p_data.VictimIsHazard )
                {
                    HazardHandler.HandleHazardHitBySpecialMove(p_data.VictimCharacterId);
                }
                else
                {
                    NetworkCharacter victim = NetworkCharacterList.GetCharacter(p_data.VictimCharacterId);
                    // The receiver's own CanDoSpecialMoveAction also gates the hit, so it is
                    // skipped if the attacker cannot act on this client.
                    if ( victim != null && attacker.Actor.CanDoSpecialMoveAction )
                    {
                        attacker.Actor.Mechanics.SpecialMoveMechanic.StartSpecialMoveAction(victim.Actor);
                    }
                }
            }
        }

        void HandleSpecialMoveSpawnEvent(SpecialMoveSpawnEvent p_data)
        {
            NetworkCharacter attacker = NetworkCharacterList.GetCharacter(p_data.AttackerCharacterId);
            NetworkCharacter victim = NetworkCharacterList.GetCharacter(p_data.VictimCharacterId);
            // The victim is optional, and only a missing attacker drops the event.
            if ( attacker != null )
            {
                CharacterActor targetActor = ((victim != null) ? victim.Actor : null);
                attacker.Actor.Mechanics.SpecialMoveMechanic.StartSpecialMoveSpawnAction(targetActor, p_data.SpawnPosition.AsUnityVector3);
            }
        }

        void HandleSpecialBarUpdateEvent(SpecialBarUpdateEvent p_data)
        {
            FieldSide side = (FieldSide) p_data.Team;
            // Any side other than Left maps to the right bar.
            SpecialMoveBar bar = (side == FieldSide.Left) ? SpecialMoveBar.LeftBar : SpecialMoveBar.RightBar;
            // If the selected bar is null, the value is dropped.
            if ( bar != null )
            {
                bar.BarCompletion = p_data.Value.ToFloat();
            }
        }
    }
}

/*
 * Keeps power-up spawns and pickups in step across clients. Local gameplay signals reach the
 * Handle methods, which send pooled network events while in game. HandleEvent takes those events
 * from other clients and rebuilds the spawn or pickup locally. The static _powerUpTriggers list
 * ties each trigger to an integer id: the master client assigns the id on spawn, and receivers
 * store the trigger under that same id, so a later collected event can name the trigger by id
 * alone.
 */
using System;
using Branevia.SuperstarSoccer.Actor;
using Branevia.SuperstarSoccer.Gameplay.PowerUps;
using Branevia.SuperstarSoccer.Network.Events;
using Branevia.SuperstarSoccer.Network.Util;
using static Branevia.SuperstarSoccer.Signals.Gameplay;
using UnityEngine;
using static Branevia.SuperstarSoccer.Signals.Match;

namespace Branevia.SuperstarSoccer.Network.Handlers.Gameplay
{
    [Serializable]
    class PowerupHandler : BaseEventHandler
    {
        const byte PowerupSpawnEventCode = EventCodes.PowerupSpawn;
        const byte PowerupCollectedEventCode = EventCodes.PowerupCollected;

        /// <summary>
        /// Static, so every handler instance shares one id table, and ids must agree across clients
        /// for collected events to resolve.
        /// </summary>
        static InstanceList<PowerUpTrigger> _powerUpTriggers = new InstanceList<PowerUpTrigger>();

        static void Log(string p_msg, params object[] p_args)
        {
            
        }

        void OnEnable()
        {
            OnMatchStart.AddListener(HandleMatchStart);
            OnPowerUpSpawn.AddListener(HandlePowerUpSpawn);
            OnPowerUpCollected.AddListener(HandlePowerUpCollected);
        }

        void OnDisable()
        {

            OnMatchStart.RemoveListener(HandleMatchStart);
            OnPowerUpSpawn.RemoveListener(HandlePowerUpSpawn);
            OnPowerUpCollected.RemoveListener(HandlePowerUpCollected);
        }

        void HandleMatchStart()
        {
            // Only the master runs the local spawner; other clients get their power-ups from spawn
            // events through HandlePowerupSpawnEvent.
            PowerUpSpawner.LocallyActive = NetworkManager.IsMasterClient;
        }

        void HandlePowerUpSpawn(PowerUpTrigger p_powerup)
        {
            // Only the master broadcasts spawns, so the id that AddInstance returns here is the
            // one every receiver stores.
            if ( NetworkManager.IsInGame && NetworkManager.IsMasterClient )
            {
                int index = _powerUpTriggers.AddInstance(p_powerup);
                SendPowerUpSpawnEvent(index, p_powerup.PowerUpType, p_powerup.transform.position);
            }
        }

        void HandlePowerUpCollected(PowerUpTrigger pPowerup, CharacterActor pCharacter)
        {
            // The pickup is reported by the client that controls the collecting character, not by
            // every client that sees it.
            if ( NetworkManager.IsInGame && pCharacter.IsLocal )
            {
                // The id is read before RemoveInstance, because after removal the trigger can no
                // longer be mapped to its id.
                int id = _powerUpTriggers.GetId(pPowerup);
                _powerUpTriggers.RemoveInstance(id);
                SendPowerUpCollectedEvent(id, pCharacter.NetworkCharacter);
            }
        }

        void SendPowerUpSpawnEvent(int p_id, PowerUp.PowerUpTypes pPowerUpType, Vector3 p_position)
        {
            PowerupSpawnEvent data = EventPool<PowerupSpawnEvent>.Get();
            data.PowerupId = p_id;
            // The enum goes over the wire as an sbyte, and HandlePowerupSpawnEvent casts it back.
            data.PowerUpType = ((sbyte)pPowerUpType);
            data.SpawnPosition = new PackedVector3(p_position);
            NetworkManager.SendEvent<PowerupSpawnEvent>(PowerupSpawnEventCode, data);
        }

        void SendPowerUpCollectedEvent(int p_id, NetworkCharacter p_character)
        {
            PowerupCollectedEvent data = EventPool<PowerupCollectedEvent>.Get();
            data.PowerupId = p_id;
            data.CharacterId = p_character.CharacterId.Value;
            NetworkManager.SendEvent<PowerupCollectedEvent>(PowerupCollectedEventCode, data);
        }

        public override void HandleEvent(byte p_eventCode, byte[] p_rawData, int p_senderID, NetworkManager p_manager)
        {
            // Events from this client are skipped, because it already acted on them when it sent
            // them.
            if ( p_senderID != NetworkManager.LocalClientId )
            {
                // Any event code other than these two is ignored.
                switch ( p_eventCode )
                {
                    case PowerupSpawnEventCode:
                        HandlePowerupSpawnEvent(GetEventData<PowerupSpawnEvent>(p_rawData));
                        break;
                    case PowerupCollectedEventCode:
                        HandlePowerupCollectedEvent(GetEventData<PowerupCollectedEvent>(p_rawData));
                        break;
                }
            }
        }

        void HandlePowerupSpawnEvent(PowerupSpawnEvent p_data)
        {
            // There is no master check here, because only the master sends spawn events.
            PowerUpTrigger trigger = PowerUpSpawner.Instance.SpawnPowerUpTrigger((PowerUp.PowerUpTypes) p_data.PowerUpType, p_data.SpawnPosition.AsUnityVector3);
            // The trigger is stored under the sender's id rather than a new local one, so both
            // sides use the same id.
            _powerUpTriggers.AddInstance(trigger, p_data.PowerupId);
        }

        void HandlePowerupCollectedEvent(PowerupCollectedEvent p_data)
        {
            NetworkCharacter character = NetworkCharacterList.GetCharacter(p_data.CharacterId);
            PowerUpTrigger trigger = _powerUpTriggers.GetInstance(p_data.PowerupId);
            // If the id was never registered here or the character is not in the list, the pickup
            // is dropped.
            if ( character != null && trigger != null )
            {
                trigger.CollectAndActivate(character.Actor, 0.0f);
            }
        }
    }
}

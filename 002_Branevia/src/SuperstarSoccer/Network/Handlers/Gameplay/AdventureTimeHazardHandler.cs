/*
 * Keeps AdventureTime penguin hazards in step across clients. On the master client, local spawn
 * and despawn signals register or unregister the hazard with HazardHandler, which returns an id.
 * That id is sent either with the spawn position and direction or in a despawn event. On other
 * clients, the Receive methods force-spawn a penguin at the given position and register it under
 * the sent id, or remove the hazard with that id. Listeners are attached in the constructor and
 * removed in the finalizer.
 */
using Branevia.SuperstarSoccer.Gameplay.Hazards;
using Branevia.SuperstarSoccer.Gameplay.Hazards.AdventureTime;
using Branevia.SuperstarSoccer.Network.Events;
using Branevia.SuperstarSoccer.Network.Util;
using Branevia.SuperstarSoccer.Log;
using static Branevia.SuperstarSoccer.Signals.Gameplay;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Network.Handlers.Gameplay
{
    /// <summary>
    ///     Receives data from the EventDispatcher.
    ///     Handles AdventureTime hazard-specific events.
    /// </summary>
    public class AdventureTimeHazardHandler
    {
        public AdventureTimeHazardHandler()
        {
            OnHazardSpawn.AddListener(HandlePenguinHazardSpawn);
            OnHazardDespawn.AddListener(HandlePenguinHazardDespawn);
        }

        private static void Log(string p_msg, params object[] p_args)
        {
            DevLogger.Log( p_msg, p_args);
        }

        ~AdventureTimeHazardHandler()
        {
            OnHazardSpawn.RemoveListener(HandlePenguinHazardSpawn);
            OnHazardDespawn.RemoveListener(HandlePenguinHazardDespawn);
        }

        public void ReceiveSpawnPenguinEvent(HazardAdventureTimeSpawnPenguinEvent p_data)
        {
            // The packed vectors are turned back into Unity vectors, and the new hazard is
            // registered under the master's id so that a later despawn event carrying that id
            // finds it.
            var spawnedPenguin = AdventureTimeHazardController.ForceSpawnPenguinHazard(p_data.SpawnPosition.AsUnityVector3, p_data.SpawnDirection.AsUnityVector3);
            HazardHandler.AddHazardInstance(spawnedPenguin, p_data.PenguinId);
        }

        public void ReceiveDespawnPenguinEvent(HazardAdventureTimeDespawnPenguinEvent p_data)
        {    
            // Removal goes by the id alone; the hazard's own despawn is left to HazardHandler.
            HazardHandler.RemoveHazardInstance(p_data.PenguinId);
        }
       
        private void HandlePenguinHazardSpawn(Hazard p_hazard)
        {
            if (NetworkManager.IsInGame)
            {
                // Only the master client assigns ids and announces spawns, so other clients get
                // their penguins and ids solely through ReceiveSpawnPenguinEvent.
                if (NetworkManager.IsMasterClient)
                {
                    int hazardId = HazardHandler.AddHazardInstance(p_hazard);
                    SendPenguinHazardSpawnEvent(hazardId, p_hazard.transform.position, p_hazard.transform.forward);
                }
            }
        }

        private void HandlePenguinHazardDespawn(Hazard p_hazard, bool p_sendNetworkEvent)
        {
            // A despawn raised with p_sendNetworkEvent false is neither unregistered nor sent from
            // here.
            if (p_sendNetworkEvent)
            {
                if (NetworkManager.IsInGame)
                {
                    if (NetworkManager.IsMasterClient)
                    {
                        int hazardId = HazardHandler.RemoveHazardInstance(p_hazard);
                        SendPenguinHazardDespawnEvent(hazardId);
                    }
                }
            }
        }

        private void SendPenguinHazardSpawnEvent(int p_hazardId, Vector3 p_position, Vector3 p_direction)
        {
            var spawnPenguinEvent = EventPool<HazardAdventureTimeSpawnPenguinEvent>.Get();
            spawnPenguinEvent.PenguinId = p_hazardId;
            spawnPenguinEvent.SpawnPosition = new PackedVector3(p_position);
            spawnPenguinEvent.SpawnDirection = new PackedVector3(p_direction);
            NetworkManager.SendEvent(EventCodes.HazardAdventureTimeSpawnPenguin, spawnPenguinEvent, false);
        }

        private void SendPenguinHazardDespawnEvent(int p_hazardId)
        {
            var spawnPenguinEvent = EventPool<HazardAdventureTimeSpawnPenguinEvent>.Get();
            spawnPenguinEvent.PenguinId = p_hazardId;
            NetworkManager.SendEvent(EventCodes.HazardAdventureTimeDespawnPenguin, spawnPenguinEvent, false);
        }
    }
}

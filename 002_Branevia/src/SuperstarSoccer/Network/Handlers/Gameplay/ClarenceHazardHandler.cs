/*
 * Syncs the Clarence hazard across clients: hazard start and end, turret buttons, gum projectiles
 * hitting characters, and gum despawns. Local signals lead to outgoing events. Start and end are
 * sent only by the master client, and button presses only for the local team. The Receive methods
 * apply incoming events by forcing the matching change through ClarenceHazardController or
 * HazardHandler. Button presses carry the match timestamp, and m_buttonTimestamps, cleared at each
 * hazard start, keeps one press time per button so that presses from two clients settle on the
 * earlier one.
 */
using System.Collections.Generic;
using Branevia.SuperstarSoccer.Actor;
using Branevia.SuperstarSoccer.Gameplay.Hazards;
using Branevia.SuperstarSoccer.Gameplay.Hazards.Clarence;
using Branevia.SuperstarSoccer.Network.Events;
using Branevia.SuperstarSoccer.Network.Util;
using Branevia.SuperstarSoccer.Match;
using Branevia.SuperstarSoccer.Log;
using static Branevia.SuperstarSoccer.Signals.Gameplay;

using UnityEngine;

namespace Branevia.SuperstarSoccer.Network.Handlers.Gameplay
{
    /// <summary>
    ///     Receives data from the EventDispatcher.
    ///     Handles Clarence hazard-specific events.
    /// </summary>
    public class ClarenceHazardHandler
    {
        /// <summary>
        /// Maps a button id to the match time of the press recorded for it on this client, whether
        /// that press was local or received.
        /// </summary>
        private readonly Dictionary<int, float> m_buttonTimestamps = new Dictionary<int, float>();

        public ClarenceHazardHandler()
        {
            OnClarenceHazardStart.AddListener(HandleClarenceHazardStart);
            OnClarenceHazardEnd.AddListener(HandleClarenceHazardEnd);
            OnClarenceButtonPress.AddListener(HandleHazardClarenceButtonPress);
            OnClarenceGumHitCharacter.AddListener(HandleHazardClarenceGumHitCharacter);
            OnClarenceGumSpawned.AddListener(HandleHazardClarenceGumSpawn);
            OnClarenceGumDespawned.AddListener(HandleHazardClarenceGumDespawn);
        }

        private static void Log(string p_msg, params object[] p_args)
        {
            DevLogger.Log( p_msg, p_args);
        }

        ~ClarenceHazardHandler()
        {
            OnClarenceHazardStart.RemoveListener(HandleClarenceHazardStart);
            OnClarenceHazardEnd.RemoveListener(HandleClarenceHazardEnd);
            OnClarenceButtonPress.RemoveListener(HandleHazardClarenceButtonPress);
            OnClarenceGumHitCharacter.RemoveListener(HandleHazardClarenceGumHitCharacter);
            OnClarenceGumSpawned.RemoveListener(HandleHazardClarenceGumSpawn);
            OnClarenceGumDespawned.RemoveListener(HandleHazardClarenceGumDespawn);
        }

        public void ReceiveStartEvent(HazardStartEvent p_data)
        {
            ClarenceHazardController.ForceStartClarenceHazard(p_data.HazardId, p_data.VariationId);
        }

        public void ReceiveEndEvent(HazardEndEvent p_data)
        {
            ClarenceHazardController.ForceEndClarenceHazard();
        }

        public void ReceiveButtonPressedEvent(HazardClarenceButtonPressedEvent p_data)
        {
            float buttonTimestamp;
            // If this client already has a press for the button, the incoming press takes the
            // turret only when it is earlier. For example, a local press at 12.5 and a received
            // press at 12.3 give 12.5 > 12.3, so the turret goes to the sender's team, while a
            // received press at 12.8 changes nothing.
            if (m_buttonTimestamps.TryGetValue(p_data.ButtonId, out buttonTimestamp))
            {
                if (buttonTimestamp > p_data.Timestamp.ToFloat())
                {
                    ClarenceHazardController.ForceTurretAllegiance(p_data.ButtonId, (FieldSide) p_data.TeamId);
                }
            }
            else
            {
                // With no press known yet, the received time is stored and the press is applied
                // here as well.
                m_buttonTimestamps[p_data.ButtonId] = p_data.Timestamp.ToFloat();
                ClarenceHazardController.ForceButtonPress(p_data.ButtonId, (FieldSide) p_data.TeamId);
            }
        }

        public void ReceiveGumHitCharacterEvent(HazardClarenceGumHitCharacterEvent p_data)
        {
            // An unknown character id is ignored.
            NetworkCharacter character = NetworkCharacterList.GetCharacter(p_data.CharacterId);
            if (character != null)
            {
                ClarenceHazardController.ForceProjectileEffect(character.Actor);
            }
        }

        public void ReceiveGumDespawnEvent(HazardClarenceGumDespawnEvent p_data)
        {
            HazardHandler.RemoveHazardInstance(p_data.GumId);
        }

        private void HandleClarenceHazardStart(int p_hazardId, int p_variationId)
        {
            // Clears the recorded presses so that button times from an earlier run of the hazard
            // cannot decide presses in this one.
            m_buttonTimestamps.Clear();

            if (NetworkManager.IsInGame && NetworkManager.IsMasterClient) SendHazardClarenceStartEvent(p_hazardId, p_variationId);
        }

        private void HandleClarenceHazardEnd()
        {
            if (NetworkManager.IsInGame && NetworkManager.IsMasterClient) SendHazardClarenceEndEvent();
        }
        private void HandleHazardClarenceButtonPress(int p_buttonId, FieldSide p_side)
        {
            // The time is recorded for every press, for either team and before the network check,
            // so ReceiveButtonPressedEvent has a local time to compare against.
            m_buttonTimestamps[p_buttonId] = (float) NetworkManager.MatchTimestamp;

            // Only the local team's presses are sent, so each client reports its own team.
            if (NetworkManager.IsInGame && MatchController.TeamIsLocal(p_side))
            {
                SendHazardClarenceButtonPressedEvent(p_buttonId, p_side);
            }
        }

        private void HandleHazardClarenceGumHitCharacter(CharacterActor p_target, bool p_sendNetworkEvent)
        {
            if (NetworkManager.IsInGame && p_sendNetworkEvent)
            {
                SendHazardClarenceGumHitCharacterEvent(p_target.NetworkCharacter);
            }
        }

        private void HandleHazardClarenceGumSpawn(GumProjectileHazard p_bullet)
        {
            // Gum projectiles are registered on every client in a game, and no spawn event is sent
            // for them.
            if (NetworkManager.IsInGame)
            {
                HazardHandler.AddHazardInstance(p_bullet);
            }
        }

        private void HandleHazardClarenceGumDespawn(GumProjectileHazard p_bullet, bool p_sendNetworkEvent)
        {
            if (NetworkManager.IsInGame && p_sendNetworkEvent)
            {
                // The id is the one HazardHandler returns on removal; receivers remove their
                // hazard with the same id in ReceiveGumDespawnEvent.
                int gumId = HazardHandler.RemoveHazardInstance(p_bullet);
                SendHazardClarenceGumDespawnEvent(gumId);
            }
        }

        private void SendHazardClarenceStartEvent(int p_hazardId, int p_variationId)
        {
            var hazardStartData = EventPool<HazardStartEvent>.Get();
            // The sbyte casts wrap values above 127 into negatives.
            hazardStartData.HazardId = (sbyte) p_hazardId;
            hazardStartData.VariationId = (sbyte) p_variationId;
            NetworkManager.SendEvent(EventCodes.HazardClarenceStart, hazardStartData, false);
        }

        private void SendHazardClarenceEndEvent()
        {
            var hazardEndData = EventPool<HazardEndEvent>.Get();
            hazardEndData.HazardId = 0;
            NetworkManager.SendEvent(EventCodes.HazardClarenceEnd, hazardEndData, false);
        }

        private void SendHazardClarenceButtonPressedEvent(int p_buttonId, FieldSide p_side)
        {
            var buttonPressedData = EventPool<HazardClarenceButtonPressedEvent>.Get();
            buttonPressedData.ButtonId = (sbyte) p_buttonId;
            buttonPressedData.TeamId = (sbyte) p_side;
            // Receivers convert this back with ToFloat for the comparison in
            // ReceiveButtonPressedEvent.
            buttonPressedData.Timestamp = new PackedFixed((float) NetworkManager.MatchTimestamp);

            NetworkManager.SendEvent(EventCodes.HazardClarenceButtonPressed, buttonPressedData, false);
        }

        private void SendHazardClarenceGumHitCharacterEvent(NetworkCharacter p_target)
        {
            var hitCharacterEvent = EventPool<HazardClarenceGumHitCharacterEvent>.Get();
            // Requires the target to have a character id, since Value is read directly.
            hitCharacterEvent.CharacterId = p_target.CharacterId.Value;

            NetworkManager.SendEvent(EventCodes.HazardClarenceGumHitCharacter, hitCharacterEvent, false);
        }

        private void SendHazardClarenceGumDespawnEvent(int p_bulletId)
        {
            var gumDespawnEvent = EventPool<HazardClarenceGumDespawnEvent>.Get();
            gumDespawnEvent.GumId = p_bulletId;

            NetworkManager.SendEvent(EventCodes.HazardClarenceGumDespawn, gumDespawnEvent, false);
        }
    }
}

/*
 * Routes hazard network events and keeps a static registry of hazard instances by id. Events from
 * other clients are decoded by their code and passed to one of two helpers, one for the Clarence
 * hazard and one for the Adventure Time penguins. The registry is shared by every handler
 * instance. Other code reaches it through the public methods, which add a hazard under a generated
 * or a forced id and remove one by id or by reference. At match start, the hazard controller's
 * LocallyActive flag is set to whether this client is the master client.
 */
using Branevia.SuperstarSoccer.Gameplay.Hazards;

namespace Branevia.SuperstarSoccer.Network.Handlers.Gameplay {
    using Branevia.SuperstarSoccer.Gameplay.Hazards;
    using Branevia.SuperstarSoccer.Network.Events;
    using Branevia.SuperstarSoccer.Network.Util;
    using Branevia.SuperstarSoccer.Signals;
    using UnityEngine;

    internal class HazardHandler : BaseEventHandler {
        private const byte CLARENCE_HAZARD_START_EVENT = EventCodes.HazardClarenceStart;
        private const byte CLARENCE_HAZARD_END_EVENT = EventCodes.HazardClarenceEnd;
        private const byte AT_SPAWN_PENGUIN_EVENT = EventCodes.HazardAdventureTimeSpawnPenguin;
        private const byte AT_DESPAWN_PENGUIN_EVENT = EventCodes.HazardAdventureTimeDespawnPenguin;
        private const byte CLARENCE_BALL_BUTTON_PRESSED_EVENT = EventCodes.HazardClarenceButtonPressed;
        private const byte CLARENCE_GUM_HIT_CHARACTER_EVENT = EventCodes.HazardClarenceGumHitCharacter;
        private const byte CLARENCE_GUM_DESPAWN_EVENT = EventCodes.HazardClarenceGumDespawn;

        private AdventureTimeHazardHandler m_adventureTimeHandler = new AdventureTimeHazardHandler();
        private ClarenceHazardHandler m_clarenceHandler = new ClarenceHazardHandler();

        /// <summary>
        /// Because the list is static, the id mapping outlives any one handler and is the same for
        /// every caller.
        /// </summary>
        private static InstanceList<Hazard> m_hazardsList = new InstanceList<Hazard>();

        /// <summary>
        /// A special-move hit both unregisters and despawns the hazard, through the id overload.
        /// </summary>
        public static void HandleHazardHitBySpecialMove(int p_hazardId) {
            RemoveHazardInstance(p_hazardId);
        }

        /// <summary>
        /// Returns the id the list assigns; the overload below registers the hazard under an id the
        /// caller chooses instead.
        /// </summary>
        public static int AddHazardInstance(Hazard p_hazard) {
            return m_hazardsList.AddInstance(p_hazard);
        }

        public static void AddHazardInstance(Hazard p_hazard, int p_forcedId) {
            m_hazardsList.AddInstance(p_hazard, p_forcedId);
        }

        public static void RemoveHazardInstance(int p_id) {
            // The hazard is looked up before it is removed so it can still be despawned
            // afterwards; an unknown id gives null and the despawn is skipped.
            Hazard lHazard = m_hazardsList.GetInstance(p_id);
            m_hazardsList.RemoveInstance(p_id);

            if(lHazard != null) {
                lHazard.Despawn(true);
            }
        }
        
        /// <summary>
        /// Unlike the id overload, this one only unregisters the hazard and leaves it spawned,
        /// returning the id it had.
        /// </summary>
        public static int RemoveHazardInstance(Hazard p_hazard) {
            int lHazardId = m_hazardsList.GetId(p_hazard);

            m_hazardsList.RemoveInstance(lHazardId);
            return lHazardId;
        }

        private static void Log(string p_msg, params object[] p_args) {
        }

        private void OnEnable() {
            Signals.Match.OnMatchStart.AddListener(HandleMatchStart);
        }

        private void OnDisable() {
            Signals.Match.OnMatchStart.RemoveListener(HandleMatchStart);
        }

        private void HandleMatchStart() {
            // Only the master client gets LocallyActive set to true; every other client gets
            // false.
            HazardController.LocallyActive = NetworkManager.IsMasterClient;
        }

        public override void HandleEvent(byte p_eventCode, byte[] p_rawData, int p_senderID, NetworkManager p_manager) {
            // Events this client sent itself are skipped, and unknown codes do nothing.
            if (p_senderID != NetworkManager.LocalClientId) {
                switch (p_eventCode) {
                    case CLARENCE_HAZARD_START_EVENT:
                        m_clarenceHandler.ReceiveStartEvent(GetEventData<HazardStartEvent>(p_rawData));
                        break;

                    case CLARENCE_HAZARD_END_EVENT:
                        m_clarenceHandler.ReceiveEndEvent(GetEventData<HazardEndEvent>(p_rawData));
                        break;

                    case CLARENCE_BALL_BUTTON_PRESSED_EVENT:
                        m_clarenceHandler.ReceiveButtonPressedEvent(GetEventData<HazardClarenceButtonPressedEvent>(p_rawData));
                        break;

                    case CLARENCE_GUM_HIT_CHARACTER_EVENT:
                        m_clarenceHandler.ReceiveGumHitCharacterEvent(GetEventData<HazardClarenceGumHitCharacterEvent>(p_rawData));
                        break;

                    case CLARENCE_GUM_DESPAWN_EVENT:
                        m_clarenceHandler.ReceiveGumDespawnEvent(GetEventData<HazardClarenceGumDespawnEvent>(p_rawData));
                        break;

                    case AT_SPAWN_PENGUIN_EVENT:
                        m_adventureTimeHandler.ReceiveSpawnPenguinEvent(GetEventData<HazardAdventureTimeSpawnPenguinEvent>(p_rawData));
                        break;

                    case AT_DESPAWN_PENGUIN_EVENT:
                        m_adventureTimeHandler.ReceiveDespawnPenguinEvent(GetEventData<HazardAdventureTimeDespawnPenguinEvent>(p_rawData));
                        break;
                }
            }
        }
    }
}

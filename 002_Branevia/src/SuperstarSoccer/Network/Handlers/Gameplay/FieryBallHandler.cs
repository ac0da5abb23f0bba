/*
 * Keeps the fiery ball level in step across clients. Level combo, increase and decrease signals
 * each send one update event with the current level, but only when the team that last had the ball
 * is local. As a result, the client whose team caused the change is the one that reports it.
 * Receivers dispatch the combo signal again when a combo level is present. They set the level only
 * when it differs from their own, tagging the change with the remote team.
 */
using Branevia.SuperstarSoccer.Gameplay.FieryBall;
using Branevia.SuperstarSoccer.Match;
using Branevia.SuperstarSoccer.Network.Events;

namespace Branevia.SuperstarSoccer.Network.Handlers.Gameplay {
    using Branevia.SuperstarSoccer.Network.Events;
    using Branevia.SuperstarSoccer.Network.Util;
    using Branevia.SuperstarSoccer.Signals;

    internal class FieryBallHandler : BaseEventHandler {
        private const byte FIERY_BALL_UPDATE_EVENT = EventCodes.FieryBallLevelUpdate;

        private static void Log(string p_msg, params object[] p_args) {
        }

        private void OnEnable() {
            Gameplay.OnFieryLevelCombo.AddListener(HandleFieryLevelCombo);
            Gameplay.OnFieryLevelIncrease.AddListener(HandleFieryLevelIncrease);
            Gameplay.OnFieryLevelDecrease.AddListener(HandleFieryLevelDecrease);
        }

        private void OnDisable() {
            Gameplay.OnFieryLevelCombo.RemoveListener(HandleFieryLevelCombo);
            Gameplay.OnFieryLevelIncrease.RemoveListener(HandleFieryLevelIncrease);
            Gameplay.OnFieryLevelDecrease.RemoveListener(HandleFieryLevelDecrease);
        }

        /// <summary>
        /// Dispatching the combo signal on receive calls back into this method, but it sends again
        /// only if the local team last had the ball.
        /// </summary>
        private void HandleFieryLevelCombo(StarBallEventType p_eventType, int p_comboLevel) {
            if (MatchController.TeamIsLocal(SuperstarSoccer.Gameplay.Ball.Instance.LastTeamWithBall)) {
                SendFieryBallLevelUpdateEvent(FieryBallSystem.CurrentLevel, p_eventType, p_comboLevel);
            }
        }

        /// <summary>
        /// The team argument is not used; whether to send depends only on the ball's last team.
        /// </summary>
        private void HandleFieryLevelIncrease(StarBallEventType p_eventType, FieldSide p_team) {
            if (MatchController.TeamIsLocal(SuperstarSoccer.Gameplay.Ball.Instance.LastTeamWithBall)) {
                SendFieryBallLevelUpdateEvent(FieryBallSystem.CurrentLevel, p_eventType);
            }
        }

        private void HandleFieryLevelDecrease() {
            if (MatchController.TeamIsLocal(SuperstarSoccer.Gameplay.Ball.Instance.LastTeamWithBall)) {
                SendFieryBallLevelUpdateEvent(FieryBallSystem.CurrentLevel);
            }
        }

        /// <summary>
        /// Level, combo and event type are narrowed to sbyte, so they must lie in -128..127. A
        /// combo of -1, the default, marks an update with no combo; a plain decrease, for example,
        /// sends the current level, -1 and None.
        /// </summary>
        private static void SendFieryBallLevelUpdateEvent(int p_fieryBallLevel, StarBallEventType p_eventType = StarBallEventType.None, int p_comboLevel = -1) {
            FieryBallLevelUpdateEvent lEvent = EventPool<FieryBallLevelUpdateEvent>.Get();

            lEvent.FieryBallLevel = (sbyte) p_fieryBallLevel;
            lEvent.FieryBallComboLevel = (sbyte) p_comboLevel;
            lEvent.EventType = (sbyte) p_eventType;

            NetworkManager.SendEvent<FieryBallLevelUpdateEvent>(FIERY_BALL_UPDATE_EVENT, lEvent, false);
        }

        override public void HandleEvent(byte p_eventCode, byte[] p_rawData, int p_senderID, NetworkManager p_manager) {
            if (p_senderID != NetworkManager.LocalClientId) {
                switch (p_eventCode) {
                    case FIERY_BALL_UPDATE_EVENT:
                        HandleFieryBallLevelUpdateEvent(GetEventData<FieryBallLevelUpdateEvent>(p_rawData));
                        break;
                }
            }
        }

        private void HandleFieryBallLevelUpdateEvent(FieryBallLevelUpdateEvent p_data) {
            StarBallEventType lEventType = (StarBallEventType) p_data.EventType;

            // A received combo of 3 is dispatched, while the -1 marker is skipped.
            if (p_data.FieryBallComboLevel >= 0) {
                Signals.Gameplay.OnFieryLevelCombo.Dispatch(lEventType, p_data.FieryBallComboLevel);
            }

            // Because of this comparison, an update carrying the level already held locally causes
            // no SetLevel call.
            if (p_data.FieryBallLevel != FieryBallSystem.CurrentLevel) {
                FieryBallSystem.SetLevel(p_data.FieryBallLevel, lEventType, NetworkManager.RemoteTeam, false);
            }
        }
    }
}

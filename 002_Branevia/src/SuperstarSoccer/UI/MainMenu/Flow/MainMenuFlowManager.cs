/*
 * Holds at most one active main-menu flow in a static field and routes button presses and screen
 * requests to it. StartFlow refuses to replace an active flow, records the type on GameFlowFacade,
 * then builds and starts the matching flow. Online, LAN and friend play share one class that
 * differs only by matchmaking type. Next and Back presses during a screen transition return false.
 * CancelFlow clears the field after the flow's own cancel, while ClearCurrentFlow drops it with no
 * callback.
 */
namespace Branevia.SuperstarSoccer.UI.MainMenu.Flow
{
    using GameFlow.Facade;
    using Network;
    using Screen;
    using UnityEngine;

    public static class MainMenuFlowManager
    {
        private static BaseMainMenuFlow m_currentflow;

        public static bool HasFlow
        {
            get { return m_currentflow != null; }
        }

        public static void StartFlow(EFlowType p_type)
        {
            if (m_currentflow != null)
            {
                // The request is logged and dropped; LastFlowType and IsNormalFlow are left as
                // they were.
                Debug.LogErrorFormat("[MainMenuFlowManager::StartFlow] Trying to start a new menu flow ({0}) while another is active ({1}).", p_type.ToString(), m_currentflow.GetType().ToString());
                return;
            }

            // These flags are set even for None or an unlisted type, which create no flow, so
            // HasFlow stays false.
            GameFlowFacade.LastFlowType = p_type;

            GameFlowFacade.IsNormalFlow = true;
            switch (p_type)
            {
                case EFlowType.None:
                    break;
                case EFlowType.QuickMatch:
                    // Each flow is stored before StartFlow is called, so a flow that cancels
                    // itself during start through CancelFlow is found and cleared there.
                    m_currentflow = new QuickMatchMainMenuFlow();
                    m_currentflow.StartFlow();
                    break;
                case EFlowType.CustomMatch:
                    m_currentflow = new CustomMatchMainMenuFlow();
                    m_currentflow.StartFlow();
                    break;
                case EFlowType.Championship:
                    m_currentflow = new ChampionshipMainMenuFlow();
                    m_currentflow.StartFlow();
                    break;
                case EFlowType.OnlineCasual:
                    m_currentflow = new OnlineMatchMainMenuFlow(Matchmaker.MatchmakingType.OnlineCasual);
                    m_currentflow.StartFlow();
                    break;
                case EFlowType.OnlineRanked:
                    m_currentflow = new OnlineMatchMainMenuFlow(Matchmaker.MatchmakingType.OnlineRanked);
                    m_currentflow.StartFlow();
                    break;
                case EFlowType.LocalMultiplayer:
                    m_currentflow = new LocalMultiplayerMatchMainMenuFlow();
                    m_currentflow.StartFlow();
                    break;
                case EFlowType.LocalWifi:
                    // Reuse the online match flow, but with the type of LANFriend
                    m_currentflow = new OnlineMatchMainMenuFlow(Matchmaker.MatchmakingType.LANFriend);
                    m_currentflow.StartFlow();
                    break;
                case EFlowType.PlayWithFriendOnline:
                    // Reuse the online match flow, but with the type of OnlineFriend
                    m_currentflow = new OnlineMatchMainMenuFlow(Matchmaker.MatchmakingType.OnlineFriend);
                    m_currentflow.StartFlow();
                    break;
                case EFlowType.Training:
                    m_currentflow = new TrainingMainMenuFlow();
                    m_currentflow.StartFlow();
                    break;
            }
        }

        public static bool NextButtonClicked()
        {
            // A press during a transition is rejected with false; otherwise true is returned, even
            // when no flow is active.
            if (ScreensManager.IsDoingTransition)
                return false;

            if (m_currentflow != null)
                m_currentflow.OnNextButton();

            return true;
        }

        public static bool BackButtonClicked()
        {
            if (ScreensManager.IsDoingTransition)
                return false;

            // A Back press with no flow is logged as an error but still reported with true.
            if (m_currentflow == null)
                Debug.LogErrorFormat("[MainMenuFlowManager::BackButtonClicked] Invalid use of a Back button: unusable when not in a menu flow.");
            else
                m_currentflow.OnBackButton();

            return true;
        }

        public static bool TryShowScreenInFlow(EScreenType p_screenType)
        {
            // Returns false when no flow is active or the flow declines the screen type.
            return m_currentflow != null && m_currentflow.TryShowScreen(p_screenType);
        }

        public static bool TryCloseScreenInFlow(EScreenType p_screenType)
        {
            return m_currentflow != null && m_currentflow.TryCloseScreen(p_screenType);
        }

        public static void RestartFlow()
        {
            if (m_currentflow != null)
                m_currentflow.RestartFlow();
        }

        public static void CancelFlow(bool p_showNextScreen = true)
        {
            if (m_currentflow != null)
            {
                // The flow's cancel runs first, so it still sees itself as current; the field is
                // cleared afterwards.
                m_currentflow.CancelFlow(p_showNextScreen);
                m_currentflow = null;
            }
        }

        public static void ClearCurrentFlow()
        {
            m_currentflow = null;
        }
    }
}

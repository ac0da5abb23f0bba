/*
 * Holds the match setup and the flow state in static fields, so they outlive scene loads. Menu
 * code writes team, player and stadium choices into one MatchInfoBuilder. Most setters dispatch a
 * Signal so views can follow. LoadGame settles the random stadium and the items, then hands off to
 * LoadingManager. For championship play, SetupChampionshipMatchListeners must run before the match
 * so OnChampionshipMatchFinished can resolve and save it. BackToMenu either returns to the menu
 * scene or resets the match in place.
 */
using Branevia.SuperstarSoccer.Gameplay.Championship;
using Branevia.SuperstarSoccer.GameFlow.Model;
using Branevia.SuperstarSoccer.Match;
using Branevia.SuperstarSoccer.UI.MainMenu.Screen;
using strange.extensions.signal.impl;
using System.Collections;
using UnityEngine;
using Branevia.SuperstarSoccer.Config;
using Branevia.SuperstarSoccer.Profile;
using Branevia.SuperstarSoccer.UI.Controller;
using Branevia.SuperstarSoccer.Balance.Character;
using Branevia.SuperstarSoccer.Gameplay.Championship.Model;
using Branevia.Utilities;

namespace Branevia.SuperstarSoccer.GameFlow.Facade
{
    public static class GameFlowFacade
    {
        private const string menuSceneName = "UI_menu";
        private const string gameplaySceneName = "GameplayScene";
        /// <summary>
        /// A bit set of menu hints, changed only through the flag methods below.
        /// </summary>
        public static EScreenInformation MainMenuInformation = EScreenInformation.None;

        /// <summary>
        /// The one builder that every setter and query in this class reads or writes; GetMatchInfo
        /// builds the final MatchInfo from it.
        /// </summary>
        private static MatchInfoBuilder m_info = new MatchInfoBuilder();

        public static Signal<FieldSide, TeamFormation> OnTeamFormationUpdated = new Signal<FieldSide, TeamFormation>();
        public static Signal<StadiumModel, bool> OnStadiumUpdated = new Signal<StadiumModel, bool>();
        public static Signal<FieldSide, MatchInfo.Player> OnPlayerInfoUpdated = new Signal<FieldSide, MatchInfo.Player>();
        public static Signal OnGameStartLoading = new Signal();

        public static CharacterModel CustomizeThisCaptain = CharacterModel.None;

        public static EFlowType LastFlowType = EFlowType.None;
        public static bool IsNormalFlow = false;
        public static bool IsChampionshipMatch = false;
        public static bool IsOnboardingMode = false;
        public static bool IsTrainingMode = false;
        public static bool PlayedChampionshipMatch = false;
        public static SinglePlayerChampionshipController Championship = null;
        public static SinglePlayerChampionshipController LastChampionshipState = null;

        /// <summary>
        /// True for both OnlineCasual and OnlineRanked flow types, so casual online games count
        /// here too.
        /// </summary>
        public static bool IsRankedMultiplayer
        {
            get { return LastFlowType == EFlowType.OnlineCasual || LastFlowType == EFlowType.OnlineRanked; }
        }

        public static bool IsRemoteMultiplayer
        {
            get
            {
                // Adds LocalWifi and PlayWithFriendOnline to the two online types; GetMatchInfo
                // passes the result to the builder.
                return
                    LastFlowType == EFlowType.OnlineCasual ||
                    LastFlowType == EFlowType.OnlineRanked ||
                    LastFlowType == EFlowType.LocalWifi ||
                    LastFlowType == EFlowType.PlayWithFriendOnline;
            }
        }

        public static bool IsLocalMultiplayer
        {
            get
            {
                // Decided from team control, not from LastFlowType: true only when both the left
                // and right teams are LocalPlayer.
                return
                    m_info.GetTeam(FieldSide.Left).Control == TeamControl.LocalPlayer &&
                    m_info.GetTeam(FieldSide.Right).Control == TeamControl.LocalPlayer;
            }
        }

        public static bool IsExhibitionMatch
        {
            get
            {
                // At least one side must be AI, and championship and training modes are excluded.
                // For example, Left AI with Right LocalPlayer outside a championship gives true.
                return
                    (m_info.GetTeam(FieldSide.Left).Control == TeamControl.AI || m_info.GetTeam(FieldSide.Right).Control == TeamControl.AI)
                    && !IsChampionshipMatch && !IsTrainingMode;
            }
        }

        private static string GetStadiumSceneName(StadiumModel p_stadium)
        {
            switch (p_stadium)
            {
                case StadiumModel.AdventureTime:
                    return "Adventure_time";
                case StadiumModel.Clarence:
                    return "Clarence";
                case StadiumModel.RegularShow:
                    return "Regular_show";
                case StadiumModel.Steven:
                    return "Steven_Universe";
                case StadiumModel.Gumball:
                    return "Gumball";
                case StadiumModel.CNStadium:
                    return "Cartoon Network";
                // StadiumModel.Random and any unlisted value also map to the Adventure_time scene,
                // but LoadGame swaps Random for an owned stadium before this is reached.
                default:
                    return "Adventure_time";
            }
        }

        public static void CreateChampionship(TeamFormation p_formation)
        {
            // The new model is saved to the profile at once, and both championship fields then
            // point at the same controller.
            SinglePlayerChampionshipModel l_model = SinglePlayerChampionshipModel.Create(16, p_formation);

            ProfileFacade.SaveChampionship(l_model);

            Championship = new SinglePlayerChampionshipController(l_model);
            LastChampionshipState = Championship;
        }

        /// <summary>
        /// Also clears the saved championship, so LoadChampionship will find nothing afterwards.
        /// </summary>
        public static void ResetChampionship()
        {
            Championship = null;
            LastChampionshipState = null;
            ProfileFacade.SaveChampionship(null);
        }

        public static MatchInfo GetMatchInfo()
        {
            return m_info.GetMatchInfo(IsRemoteMultiplayer);
        }

        public static StadiumModel SelectedStadium
        {
            get { return m_info.Stadium; }
        }

        public static void SetInformationFlag(EScreenInformation p_flag)
        {
            // Flags combine: setting SkipTitleScreen and then PlayedChampionshipMatch keeps both,
            // and RemoveInformationFlag(SkipTitleScreen) leaves only PlayedChampionshipMatch.
            MainMenuInformation |= p_flag;
        }

        public static void RemoveInformationFlag(EScreenInformation p_flag)
        {
            MainMenuInformation &= ~p_flag;
        }

        public static bool HasInformationFlag(EScreenInformation p_flag)
        {
            // Every bit in p_flag must be set, so a combined query such as A|B is true only when
            // both A and B are present.
            return (MainMenuInformation & p_flag) == p_flag;
        }

        public static void ResetInformationFlag()
        {
            MainMenuInformation = EScreenInformation.None;
        }

        public static void SetCharacterModel(FieldSide p_side, TeamPosition p_position, CharacterModel p_model)
        {
            TeamFormation l_teamFormation = m_info.GetTeam(p_side).Formation;
            l_teamFormation.SetCharacter(p_position, p_model);

            // The captain level comes from the profile and is refreshed only when the captain slot
            // changes; other positions leave it as it was.
            if (p_position == TeamPosition.Captain)
            {
                l_teamFormation.CaptainLevel = ProfileFacade.GetCaptainLevel(p_model);
            }

            OnTeamFormationUpdated.Dispatch(p_side, l_teamFormation);
        }

        public static void SetMinionName(FieldSide p_side, TeamPosition p_position, string p_name)
        {
            TeamFormation l_teamFormation = m_info.GetTeam(p_side).Formation;
            l_teamFormation.SetMinionName(p_position, p_name);
            OnTeamFormationUpdated.Dispatch(p_side, l_teamFormation);
        }

        /// <summary>
        /// Unlike the other formation setters, this one dispatches no OnTeamFormationUpdated, so
        /// listeners see the new item lists only on a later dispatch.
        /// </summary>
        public static void SetCharacterItems(FieldSide p_side, System.Collections.Generic.List<string> p_captainItems, System.Collections.Generic.List<string> p_goalKeeperItems)
        {
            TeamFormation l_teamFormation = m_info.GetTeam(p_side).Formation;
            l_teamFormation.CaptainItems = p_captainItems;
            l_teamFormation.GoalkeeperItems = p_goalKeeperItems;
        }

        public static void SetTeamControl(FieldSide p_side, TeamControl p_teamControl)
        {
            // Sends no signal; IsLocalMultiplayer and IsExhibitionMatch read this value directly.
            m_info.GetTeam(p_side).Control = p_teamControl;
        }

        public static void SetLocalTeam(FieldSide p_side)
        {
            m_info.SetLocalTeam(p_side);
        }

        public static void SetTeamFormation(FieldSide p_side, TeamFormation p_formation)
        {
            m_info.GetTeam(p_side).Formation = p_formation;
            // Reads the team back through GetTeam after assigning, and sets the captain level from
            // the profile for the new formation's captain.
            m_info.GetTeam(p_side).Formation.CaptainLevel = ProfileFacade.GetCaptainLevel(p_formation.Captain);
            OnTeamFormationUpdated.Dispatch(p_side, p_formation);
        }

        public static void FillItems(FieldSide p_side)
        {
            m_info.GetTeam(p_side).FillItems();
        }

        public static void FillCharacterItems()
        {
            // Fills Mine as well as Left and Right; LoadGame calls this before the match scenes
            // load.
            m_info.GetTeam(FieldSide.Mine).FillItems();
            m_info.GetTeam(FieldSide.Left).FillItems();
            m_info.GetTeam(FieldSide.Right).FillItems();
        }

        public static void SetPlayerInfo(FieldSide p_side, string p_name, double p_rating, int p_club, int p_playerLevel, int p_playerRank)
        {
            // Each field is written through its own GetPlayer call; the dispatch passes the player
            // object held by the builder.
            m_info.GetPlayer(p_side).Name = p_name;
            m_info.GetPlayer(p_side).Rating = p_rating;
            m_info.GetPlayer(p_side).Club = p_club;
            m_info.GetPlayer(p_side).PlayerLevel = p_playerLevel;
            m_info.GetPlayer(p_side).PlayerRank = p_playerRank;

            OnPlayerInfoUpdated.Dispatch(p_side, m_info.GetPlayer(p_side));
        }

        public static void SetStadium(StadiumModel p_stadium, bool p_sendNetworkEvent = true)
        {
            m_info.Stadium = p_stadium;
            // p_sendNetworkEvent is only forwarded to listeners; this method does nothing with it.
            OnStadiumUpdated.Dispatch(p_stadium, p_sendNetworkEvent);
        }

        public static void SetupChampionshipMatch(MatchInfo p_match)
        {
            // Each side gets its formation before its control, and each SetTeamFormation
            // dispatches a formation update. The stadium is set last, with the network flag left
            // at its default of true.
            SetTeamFormation(FieldSide.Left, p_match.LeftTeam.Formation);
            SetTeamControl(FieldSide.Left, p_match.LeftTeam.Control);

            SetTeamFormation(FieldSide.Right, p_match.RightTeam.Formation);
            SetTeamControl(FieldSide.Right, p_match.RightTeam.Control);

            SetStadium(p_match.Stadium);
        }

        public static void SaveChampionship()
        {
            // Championship must be non-null here; it is set by CreateChampionship or
            // LoadChampionship.
            ProfileFacade.SaveChampionship(Championship.Model);
        }

        public static void LoadChampionship()
        {
            var l_model = ProfileFacade.GetChampionship();
            // With no saved model, both championship fields keep their current values.
            if (l_model != null)
            {
                Championship = new SinglePlayerChampionshipController(l_model);
                // Unlike CreateChampionship, LastChampionshipState is set here from DeepCopy.Copy
                // rather than from the live controller field.
                LastChampionshipState = DeepCopy.Copy(Championship);
            }
        }

        public static void SetupChampionshipMatchListeners()
        {
            // OnChampionshipMatchFinished removes itself when it runs, so this must be called
            // again before each championship match.
            Signals.Match.OnMatchSubmitResults.AddListener(OnChampionshipMatchFinished);
        }

        private static void OnChampionshipMatchFinished(FieldSide p_winningTeam, int p_leftScore, int p_rightScore)
        {
            // Unsubscribes first, so a single submission is handled once per
            // SetupChampionshipMatchListeners call.
            Signals.Match.OnMatchSubmitResults.RemoveListener(OnChampionshipMatchFinished);
            // The snapshot is taken before ResolvePlayerMatch, so LastChampionshipState holds the
            // state from before this match's result is applied.
            LastChampionshipState = DeepCopy.Copy(Championship);
            Championship.ResolvePlayerMatch(p_leftScore, p_rightScore);
            SetInformationFlag(EScreenInformation.PlayedChampionshipMatch);            
            ProfileFacade.SaveChampionship(Championship.Model);
        }

        public static void LoadGame()
        {
            ProfileFacade.SetFirstStart(false);

            // Random is settled here, so the scene lookup in LoadGameRoutine gets a real stadium;
            // SetStadium also dispatches OnStadiumUpdated with the network flag true.
            if (SelectedStadium == StadiumModel.Random)
            {
                SetStadium(ProfileFacade.GetRandomOwnedStadium());
            }

            FillCharacterItems();

            // A static class cannot call StartCoroutine, which is a MonoBehaviour instance method,
            // so the routine is started through CoroutineTools.
            CoroutineTools.Invoke(new CoroutineTools.CoroutineDelegate(LoadGameRoutine));
        }

        private static IEnumerator LoadGameRoutine()
        {
            OnGameStartLoading.Dispatch();
            // LoadingManager loads the stadium scene as the main scene, adds the gameplay scene
            // additively, then runs the match setup. If a load is already in progress, Load
            // returns null, the yield lasts one frame, and the finished signal below still fires.
            yield return LoadingManager.Load(LoadingManager.LoadingMode.Gameplay, GetStadiumSceneName(m_info.Stadium), gameplaySceneName, MatchController.SetupMatchRoutine());
            Signals.Match.OnMatchLoadingFinished.Dispatch();
        }

        public static void BackToMenu(bool p_forceQuit = false, bool p_forceNormalFlow = false)
        {            
            // Clears any audio pause left over from an in-match pause before leaving.
            AudioListener.pause = false;

            Signals.Match.OnMatchQuit.Dispatch();

            // A forced quit from a championship match drops the result listener and wipes the
            // championship, including the saved copy.
            if (p_forceQuit && IsChampionshipMatch)
            {
                Signals.Match.OnMatchSubmitResults.RemoveListener(OnChampionshipMatchFinished);
                ResetChampionship();
            }

            // Normal flow reloads the menu scene and skips the title screen. Otherwise the match
            // is reset in place and no scene is loaded.
            if (IsNormalFlow || p_forceNormalFlow)
            {
                SetInformationFlag(EScreenInformation.SkipTitleScreen);
                LoadingManager.Load(LoadingManager.LoadingMode.MainMenu, menuSceneName);
            }
            else
            {
                MatchController.ResetMatch();
            }
        }
    }
}

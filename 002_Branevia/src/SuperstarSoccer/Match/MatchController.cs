using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Branevia.SuperstarSoccer.Actor;
using Branevia.SuperstarSoccer.AI;
using Branevia.SuperstarSoccer.AI.Formation;
using Branevia.SuperstarSoccer.AI.Player;
using Branevia.SuperstarSoccer.Animation;
using Branevia.SuperstarSoccer.Balance.Character;
using Branevia.SuperstarSoccer.Celebration;
using Branevia.SuperstarSoccer.Characters;
using Branevia.SuperstarSoccer.Data;
using Branevia.SuperstarSoccer.Environment;
using Branevia.SuperstarSoccer.Field;
using Branevia.SuperstarSoccer.GameFlow.Facade;
using Branevia.SuperstarSoccer.GameFlow.Model;
using Branevia.SuperstarSoccer.Gameplay;
using Branevia.SuperstarSoccer.Input;
using Branevia.SuperstarSoccer.Match.Model;
using Branevia.SuperstarSoccer.Network;
using Branevia.SuperstarSoccer.Profile;
using Branevia.SuperstarSoccer.Profile.View;
using Branevia.SuperstarSoccer.Signals;
using Branevia.SuperstarSoccer.UI;
using Branevia.SuperstarSoccer.UI.Common.Controller;
using Branevia.SuperstarSoccer.UI.Ingame.VirtualInput;
using Branevia.SuperstarSoccer.UI.MainMenu.Model;
using Branevia.SuperstarSoccer.UI.MainMenu.Screen;
using Branevia.SuperstarSoccer.Utilities;
using Branevia.Utilities;
using TeamControl = Branevia.SuperstarSoccer.Match.TeamControl;

namespace Branevia.SuperstarSoccer.Match
{
    public class MatchController : MonoBehaviour
    {
        public static MatchController Instance;

        [Header("Match parameters")]
        public float MatchDuration = 180;
        public float GoalCelebrationRunningDuration = 3.5f;
        public bool UseOvertime = true;
        public bool SymmetricalKickoffAfterGoal = true;
        [Tooltip("Time when overtime is considered a \"long overtime\".\n" +
                "Used for the commentary.\n" +
                "Uses a random value between x and y.")]
        public Vector2 LongOvertimeTime = new Vector2(8, 15);

        // Time spent in overtime and the threshold for a long overtime.
        private static float m_overtimeTime = 0;
        private static float m_overtimeExtendedTime = 0;
        private static int m_leftTeamScore = 0;
        private static int m_rightTeamScore = 0;
        public bool DoGoalCelebrationPose = false;

        #region references

        [Header("Match setup references")]
        public TeamPositions LeftSidePositions;
        public TeamPositions RightSidePositions;

        public FormationSet OffensiveFormationSet;
        public FormationSet DefensiveFormationSet;

        public FieldArea FieldMovementArea;

        [Header("Character prefabs")]
        public CharacterActor FieldPlayerPrefab;
        public CharacterActor GoalKeeperPrefab;

        #endregion

        public bool ShowIconsOnEditorScene;
        
        private static TeamCharacters m_leftTeamCharacters;
        private static TeamCharacters m_rightTeamCharacters;

        [Header("This is for testing!")]
        [SerializeField] private TeamFormation m_leftTeamFormation = new TeamFormation(CharacterModel.Finn);

        [SerializeField] private TeamFormation m_rightTeamFormation = new TeamFormation(CharacterModel.Finn);


        // Remaining time (in seconds) before real match ends.
        // Ticks only when match is running.
        private static float m_remainingTime = 0;
        
        
        public static float RemainingTime 
        { 
            get
            {
                return m_remainingTime;
            }
            set
            {
                m_remainingTime = value;
                 // Training matches show the localized tutorial text instead of a number.
                 // m_remainingTime is still stored.
                 if(IsTrainingMatch)
                {
                    GameDataRepository.SetData(GameDataType.MatchTimeRemaining, TextLocalization.Get("tutorial_time"));
                }
                else
                {
                    GameDataRepository.SetData(GameDataType.MatchTimeRemaining, m_remainingTime);    
                }
            }
        }

        // Returns a value from 0 to 1 representing the completion of the match.
        // 0 is when the match is beginning, 1 is when the match is over.
        // Defaults to 1 when match duration is 0 (training mode).
        public static float MatchCompletionFactor
        {
            get
            {
                // A duration of zero or less is treated as fully complete, which also avoids
                // dividing by zero.
                if (Instance.MatchDuration <= 0)
                {
                    return 1;
                }

                // Example: duration 180 with 45 left gives 1 - 0.25 = 0.75.
                return 1 - Mathf.Clamp01(RemainingTime / Instance.MatchDuration);
            }
        }


        // Total time elapsed since the beginning of the match.
        // Ticks only when match is running.
        public static float ElapsedTime { get; private set; }


        // True if match timer reaches 00:00 and overtime is not possible
        public static bool MatchHasEnded { get; private set; }

        // True if match timer is running.
        public static bool MatchTimerRunning { get; private set; }


        // Number of goals scored by Left and Right teams, respectivelly.
        public static int LeftTeamScore
        {
            get
            {
                return m_leftTeamScore;
            }
            private set
            {
                m_leftTeamScore = value;
                GameDataRepository.SetData(GameDataType.LeftSideGoals, m_leftTeamScore);
            }
        }

        public static int RightTeamScore
        {
            get
            {
                return m_rightTeamScore;
            }
            private set
            {
                m_rightTeamScore = value;
                GameDataRepository.SetData(GameDataType.RightSideGoals, m_rightTeamScore);
            }
        }


        // We use the right handed system (x = left, y = up, -z = forward)
        // Left team ALWAYS attacks forward. Right team has their attack direction flipped as -z.
        // Other properties optionally flip as well based on this one.


        // The team that currently owns the ball
        public static FieldSide CurrentBallOwnerTeam { get; private set; }

        // The team that last touched the ball
        public static FieldSide LastSideWithBall { get; private set; }

        // The team that last scored a goal
        private static FieldSide m_lastGoalScorer;

        public static FieldSide LastGoalScorer => m_lastGoalScorer;


        // Which team won the match
        public static FieldSide WinningSide => LeftTeamScore > RightTeamScore ? FieldSide.Left : RightTeamScore > LeftTeamScore ? FieldSide.Right : FieldSide.Undefined;

        //complex trigger scenes need specific character last ball owner
        public static CharacterActor LastLeftCharacterWithBall { get; private set; }
        //complex trigger scenes need specific character last ball owner
        public static CharacterActor LastRightCharacterWithBall { get; private set; }
        // Both teams captains - also in the TeamCharacters
        public static CharacterModel LeftSideCaptain => LeftTeamFormation.GetCharacter(TeamPosition.Captain);

        public static CharacterModel RightSideCaptain => RightTeamFormation.GetCharacter(TeamPosition.Captain);

        public static StadiumModel Stadium => GameFlowFacade.IsNormalFlow ? GameFlowFacade.SelectedStadium : StadiumModel.AdventureTime;

        // Who is scoring the goals celebration - when in doubt, captains.
        public static CharacterActor GoalCelebrationTarget { get; private set; }

        public static TeamFormation LeftTeamFormation
        {
            get
            {
                if (GameFlowFacade.IsNormalFlow)
                {
                    return GameFlowFacade.GetMatchInfo().GetTeam(FieldSide.Left).Formation;
                }
                else
                {
                    return Instance.m_leftTeamFormation;
                }
            }
        }

        public static TeamFormation RightTeamFormation
        {
            get
            {
                // The winner is set only here, when scores differ, or when time runs out without
                // overtime. A tie with overtime on leaves the match running until the next goal,
                // because CheckMatchEnd runs again after each goal.
                if (GameFlowFacade.IsNormalFlow)
                {
                    return GameFlowFacade.GetMatchInfo().GetTeam(FieldSide.Right).Formation;
                }
                else
                {
                    return Instance.m_rightTeamFormation;
                }
            }
        }

        public static bool MatchIsSetup => (m_leftTeamCharacters != null) && (m_rightTeamCharacters != null);


        // Each team is either Local or Remote.
        // Usually one of them is Local and the other is Remote by default.
        // In local multiplayer, they're both Local.
        // In training, named Local.
        // In an online / LAN game, one is automatically the Host and the other is Client, but this doesn't matter on our side.
        public static TeamControl LeftTeamControl { get; private set; }

        public static TeamControl RightTeamControl { get; private set; }


        // True if the game is local
        public static bool LeftTeamIsLocal => LeftTeamControl != TeamControl.RemotePlayer;

        public static bool RightTeamIsLocal => RightTeamControl != TeamControl.RemotePlayer;


        // Both players are local
        public static bool IsLocalMultiplayer => (LeftTeamControl == TeamControl.LocalPlayer) && (RightTeamControl == TeamControl.LocalPlayer);


        // The game is sent over a LAN/Online connection: MatchManager will replicated team actions via the NetworkManager. Inputs are owned accordingly.
        public static bool GameIsNetworked { get; private set; }

        public static bool IsTrainingMatch { get; private set; }

        public static bool IsOnboardingMatch { get; private set; }


        public static TeamPositions GetTeamPositions(FieldSide p_team)
        {
            return p_team == FieldSide.Left ? Instance.LeftSidePositions : Instance.RightSidePositions;
        }

        public static TeamCharacters GetTeamCharacters(FieldSide p_team)
        {
            return p_team == FieldSide.Left ? m_leftTeamCharacters : m_rightTeamCharacters;
        }

        public static CharacterModel GetTeamCaptain(FieldSide p_team)
        {
            return p_team == FieldSide.Left ? LeftSideCaptain : RightSideCaptain;
        }

        public static TeamControl GetTeamControl(FieldSide p_team)
        {
            return p_team == FieldSide.Left ? LeftTeamControl : RightTeamControl;
        }

        public static CharacterActor[] GetTeamFieldCharacters(FieldSide p_team)
        {
            return GetTeamCharacters(p_team).GetFieldCharacters();
        }

        public static Transform GetGoalPosition(FieldSide p_team)
        {
            return p_team == FieldSide.Left ? Instance.LeftSidePositions.GoalPosition : Instance.RightSidePositions.GoalPosition;
        }

        // Local team == not remote (local control or self networked player)
        public static bool TeamIsLocal(FieldSide p_team)
        {
            return p_team == FieldSide.Left ? LeftTeamIsLocal : RightTeamIsLocal;
        }


        // Regular time's up and scores are equal, so time limit is extended for overtime.
        public static bool IsOnOvertime { get; private set; }

        #region Setup

        #region Reset




        // Resets everything to base state and disallows interactions.
        public static void ResetMatch()
        {
            IsTrainingMatch = GameFlowFacade.IsTrainingMode;
            IsOnboardingMatch = GameFlowFacade.IsOnboardingMode;

            LastSideWithBall = FieldSide.Undefined;

            Ball.Instance.Reset();

            MatchTimerRunning = false;
            // The extra 0.1 s keeps the first frames above zero, so the display starts at the full
            // duration and an end check cannot fire before the first tick.
            RemainingTime = Instance.MatchDuration + 0.1f;
            IsOnOvertime = false;
            MatchHasEnded = false;

            LeftTeamScore = 0;

            RightTeamScore = 0;

            if (m_leftTeamCharacters != null)
            {
                m_leftTeamCharacters.DestroyTeam();
                m_leftTeamCharacters = null;
            }

            if (m_rightTeamCharacters != null)
            {
                m_rightTeamCharacters.DestroyTeam();
                m_rightTeamCharacters = null;
            }

            InputManager.InputEnabled = false;

            // Input stays off until StartMatch turns it back on.
            Signals.Match.OnMatchReset.Dispatch();
        }

        // Enables input and starts the match timer.
        public static void StartMatch()
        {
            InputManager.InputEnabled = true;

            ResumeMatch();

            Signals.Match.OnMatchStart.Dispatch();
        }

        // Local (or not) game, every: stops the timers and closes the gameplay screen.
        public static void PauseMatch()
        {
            MatchTimerRunning = false;

            // Pausing closes the gameplay HUD, and ResetStuffAfterGoal shows it again after a
            // goal.
            ScreensManager.CloseScreen(EScreenType.Gameplay, true);

            Signals.Match.OnMatchPaused.Dispatch();
        }

        // Local (or not) game, every: starts the timers - can also be called via Network to resume a certain match with two devices.
        public static void ResumeMatch()
        {
            MatchTimerRunning = true;

            Signals.Match.OnMatchResumed.Dispatch();
        }

        #endregion



        public static IEnumerator SetupMatchRoutine()
        {
            // Get the match info and currently selected characters.
            MatchInfo info = GameFlowFacade.GetMatchInfo();
            TeamControl leftControl = info.GetTeam(FieldSide.Left).Control;
            TeamControl rightControl = info.GetTeam(FieldSide.Right).Control;




            yield return Instance.StartCoroutine(SetupMatchRoutine(leftControl, rightControl));
        }

        public static IEnumerator SetupMatchRoutine(TeamControl p_leftControl, TeamControl p_rightControl)
        {
            // Reset the match before starting.
            ResetMatch();

            // Store local or remote for the controllers and in-game stats processing
            LeftTeamControl = p_leftControl;
            RightTeamControl = p_rightControl;

            // Check captains for secondary uniform
            SecondaryUniformData.ShouldUseSecondaryUniform(LeftTeamControl, LeftTeamFormation.Captain, RightTeamControl, RightTeamFormation.Captain, out bool leftSecondaryUniform, out bool rightSecondaryUniform);

            // Check if it's a networked game (matchmaking or PC LAN)
            GameIsNetworked = (LeftTeamControl == TeamControl.RemotePlayer) || (RightTeamControl == TeamControl.RemotePlayer);

            // Set-up both teams - ball handling is here: ball will only play once both are ready.
            yield return Instance.StartCoroutine(Instance.SetupTeamRoutine(FieldSide.Left, GameIsNetworked, leftSecondaryUniform));
            yield return Instance.StartCoroutine(Instance.SetupTeamRoutine(FieldSide.Right, GameIsNetworked, rightSecondaryUniform));
            
            // Notify other systems so they'll hook onto the local match controller state.
            Signals.Match.OnMatchSetupFinished.Dispatch();

            // Show game UI.
            ScreensManager.ShowScreen(EScreenType.Gameplay);
        }

        #endregion
    


        #region Game Loop

        public static void GoalScored(FieldSide p_scorer, CharacterActor p_scorerCharacter = null)  
        {
            // Make sure we don't receive multiple goals on same play (for example, we had two characters from the same team with back-to-back collision events on the goal colliders)
            // Also ignore the goal if the match has ended.
            if(!MatchTimerRunning)
            {
                return;
            }

            if (p_scorerCharacter == null)
            {
                // When no scorer is given, use the last character of the scoring side that held
                // the ball. If that is null too, the captain is used, so a celebration target
                // always exists.
                p_scorerCharacter = (p_scorer == FieldSide.Left) ? LastLeftCharacterWithBall : LastRightCharacterWithBall;
            }

            if (p_scorerCharacter == null)
            {
                // Fallback.
                p_scorerCharacter = GetTeamCharacters(p_scorer).Captain;
            }


            Instance.StartCoroutine(GoalRoutine(p_scorer, p_scorerCharacter));
        }


        // Reset positions and dispatch message - this is called either by simple scenes or by trigger
        private static void ResetStuffAfterGoal()
        {
            FlyingBallController.PlayTransition(delegate
            {
                // Shows gameplay HUD and sets control states.
                GoalCelebrationTarget = null;

                // The side that conceded kicks off, so it is the opposite of the last scorer.
                FieldSide teamToKickOff = MatchEnums.GetOppositeTeam(m_lastGoalScorer); // The team that got scored, will pass the ball to the other.

                LastSideWithBall = FieldSide.Undefined;

                ScreensManager.ShowScreen(EScreenType.Gameplay);

                // Always symmetrical kick-off
                if (Instance.SymmetricalKickoffAfterGoal)
                {
                    // Undefined makes both ResetPositions calls get false, so neither team takes
                    // the ball-owner position.
                    Instance.ResetCharacterPositions(FieldSide.Undefined);
                }
                // Standard asymmetrical kick-off with teams alternating who passes the ball at midfield
                else
                {
                    Instance.ResetCharacterPositions(teamToKickOff);
                    // Only on an asymmetrical kick-off does the conceding captain get the ball
                    // right away.
                    Ball.Instance.SetOwner(GetTeamCharacters(teamToKickOff).Captain.BallOwner, true, false);
                }
            });
        }

        // This is used either by simple scenes or by the trigger scene (from animator)
        private static void ResumeMatchAfterGoal()
        {
            if (!CheckMatchEnd())
            {
                StartCountDown();
            }
        }


        // Timer shows 3-2-1.
        public static void StartCountDown()
        {
            Ball.Instance.Reset();

            Signals.Match.OnMatchCountdownStart.Dispatch();

            VirtualIncontrolsView.ShowAllControls();
        }


        private static IEnumerator GoalRoutine(FieldSide p_scorer, CharacterActor p_scorerCharacter)
        {
            // Note: Goals are counted at the scored side, not by the scorer.
            if (p_scorer == FieldSide.Left)
            {
                LeftTeamScore++;
            }
            else
            {
                RightTeamScore++;
            }



            Signals.Match.OnGoalScored.Dispatch(p_scorer, p_scorerCharacter);

            PauseMatch();

            // This is stored before CheckMatchEnd so ResetStuffAfterGoal can choose the kick-off
            // team from it.
            m_lastGoalScorer = p_scorer;

                

            // Check for a match win condition.
            if (CheckMatchEnd())
            {
                yield break;
            }

            // Goal scene - do not wait for goal animation - either simple or trigger animator scene
            if (!SceneTriggerInfo.AnimationSignalsSent.ResetPositionsOnGoal)
            {
                GoalCelebrationTarget = p_scorerCharacter;
                yield return new WaitForSeconds(Instance.GoalCelebrationRunningDuration);

                if (Instance.DoGoalCelebrationPose)
                {
                    CelebrationRunner.Celebrate(p_scorerCharacter);

                    // This waits one frame at a time until the celebration ends, so positions are
                    // not reset in the middle of the pose.
                    while (CelebrationRunner.IsCelebrating)
                    {
                        yield return null;
                    }
                }

                ResetStuffAfterGoal();
            }

            // Wait for match UI
            if (!SceneTriggerInfo.AnimationSignalsSent.MatchResumeOnGoal)
            {
                yield return new WaitForSeconds(1.5f);
                ResumeMatchAfterGoal();
            }
        }

        #endregion

        #region Routine Helpers

        // Instantiate a character and the bridge between control, AI and physical position.
        private CharacterActor InstantiateCharacter(FieldSide p_teamId, TeamControl p_teamControl, TeamPosition p_teamPosition, CharacterModel p_character, Transform p_position, Transform p_parent, bool p_networked, Material p_uniform, CharacterModel p_captain, string p_minionNameKey = null, bool p_secondaryUniform = false, List<string> p_itemsToAttach = null)
        {
            // Check if the character is a goal keeper and instantiate from this or regular prefab.
            CharacterActor prefab;

            if (p_character == CharacterModel.GoalKeeper)
            {
                prefab = GoalKeeperPrefab;
            }
            else
            {
                prefab = FieldPlayerPrefab;
            }

            CharacterActor l_instance = Instantiate<CharacterActor>(prefab);
            l_instance.transform.parent = p_parent;
            l_instance.transform.position = p_position.position;
            l_instance.transform.rotation = p_position.rotation;

            // Load the character's gameplay model.
            GameObject charModelPrefab = Resources.Load<GameObject>(CharacterInfoFacade.GetResourcePathForGameplayModel(p_character, p_teamId));

            // A missing model falls back to Jake so the match can still run. The error is logged.
            if (charModelPrefab == null)
            {
                Debug.LogError("[MatchController::InstantiateCharacter] Could not find character prefab for " + p_character + ". Defaulting Jake.");
                charModelPrefab = Resources.Load<GameObject>(CharacterInfoFacade.GetResourcePathForGameplayModel(CharacterModel.Jake, p_teamId));
            }

            GameObject physicalInstance = Instantiate(charModelPrefab);

            physicalInstance.transform.parent = l_instance.transform;
            physicalInstance.transform.localPosition = Vector3.zero;
            physicalInstance.transform.localRotation = Quaternion.identity;
            physicalInstance.transform.localScale = Vector3.one;

            l_instance.gameObject.SetActive(true);
            l_instance.Initialize(p_character, p_teamId, p_teamControl, p_teamPosition, physicalInstance, p_networked, p_uniform, p_captain, p_minionNameKey, p_secondaryUniform, p_itemsToAttach);


            // Get some references to the actor's body parts.
            CharacterModelInfo modelInfo = physicalInstance.GetComponentInChildren<CharacterModelInfo>();

            l_instance.BallOwner.BallPivot = modelInfo.BallPivot;
            l_instance.BallOwner.HeadStrikeBallPivot = modelInfo.HeadStrikeBallPivot;

            // Hook AI into local characters.

            if (l_instance.CharacterAgent != null)
            {

                // Add free character's AI to Team Formation Agent.
                FieldCharacterAgent l_fAgent = l_instance.CharacterAgent as FieldCharacterAgent;

                if (l_fAgent != null)
                {
                    TeamFormationAgent l_tfAgent = p_parent.GetComponent<TeamFormationAgent>();

                    if (l_tfAgent !=  null)
                    {

                        l_tfAgent.AddCharacter(l_instance);

                        // If we don't have a FormationSet, then have the FS agent control the character AI instead - it's easier to provision tactics just by using the agent that already exists.
                        if (!l_tfAgent.OffensiveFormationSet || !l_tfAgent.DefensiveFormationSet)
                        {
                            l_instance.ControlledByCharacterAI = false;
                        }
                    }                
                }
                
            }

            // For sorting purposes in editor
            l_instance.name = l_instance.name.Split('(')[0];
            l_instance.name = l_instance.name + "(" + p_character + ")";


            return l_instance;
        }

        // Reset all characters except the ball owner (parent gets a BallOwner Component).
        private void ResetCharacterPositions(FieldSide p_ballOwnerTeam)
        {
            // Reset ball
            Ball.Instance.Reset();

            // Reset characters
            m_leftTeamCharacters.ResetPositions(p_ballOwnerTeam == FieldSide.Left);
            m_rightTeamCharacters.ResetPositions(p_ballOwnerTeam == FieldSide.Right);

            Signals.Match.OnPositionsReset.Dispatch();
        }

        // Run characters to their positions in the field.
        // This is called both from the update loop and from game setup.
        public static void MoveLocalTeamsIntoPosition()
        {
            // Broadcast the message for captains to run.
            // If offline, the Level::OnCaptainsRunToCenter will put them to run, if networked, this will happen upon receipt from BaseMatchObject/MatchClientManager.
            if (!GameIsNetworked)
            {
                Signals.Match.OnCaptainsRunToCenter.Dispatch(m_leftTeamCharacters.Captain, m_rightTeamCharacters.Captain);
            }


            if (LeftTeamIsLocal)
            {
                m_leftTeamCharacters.MoveTeamIntoPosition();
            }

            if (RightTeamIsLocal)
            {
                m_rightTeamCharacters.MoveTeamIntoPosition();
            }
        }

        public static void MoveRemoteTeamsIntoPosition()
        {
            if(GameIsNetworked)
            {
                Signals.Match.OnCaptainsRunToCenter.Dispatch(m_leftTeamCharacters.Captain, m_rightTeamCharacters.Captain);
            }

            if (!LeftTeamIsLocal)
            {
                m_leftTeamCharacters.MoveTeamIntoPosition();
            }

            if (!RightTeamIsLocal)
            {
                m_rightTeamCharacters.MoveTeamIntoPosition();
            }
        }


        

        #endregion

        #region Local Games

        // Start local: gets called when a local character is ready to start a match - such as when the intro transition is done
        public static void StartLocalGame(TeamControl p_leftControl, TeamControl p_rightControl, Action p_doAfter = null)
        {
            Instance.StartCoroutine(StartLocalGameRoutine(p_leftControl, p_rightControl, p_doAfter));
        }

        #endregion

        #region Initialization Routines

        // Instantiates both team performer lists and the ball.
        // Check TeamCharacters to see how the instantiated characters are organized hierarchically.
        private static IEnumerator StartLocalGameRoutine(TeamControl p_leftControl, TeamControl p_rightControl, Action p_doAfter = null)
        {
            // Coming from menu always has network and teams set up
            if (!MatchIsSetup)
            {
                yield return Instance.StartCoroutine(SetupMatchRoutine(p_leftControl, p_rightControl));
            }


            // Run both teams into position first.
            MoveLocalTeamsIntoPosition();


            // Show identities and start match.
            CoroutineTools.InvokeLater(1.0f, StartCountDown);

            if(p_doAfter != null)
            {
                p_doAfter();
            }


        }





        // Every save, the setup is done, except for the Network Manager, which is handled by GameFlow
        private IEnumerator SetupTeamRoutine(FieldSide p_team, bool p_networked, bool p_secondaryUniform)
        {
            MatchInfo info = GameFlowFacade.GetMatchInfo();
            TeamControl teamControl = p_team == FieldSide.Left ? LeftTeamControl : RightTeamControl;

            // Get team formation
            TeamFormation teamFormation;
            if (!GameFlowFacade.IsNormalFlow)
            {
                teamFormation = (p_team == FieldSide.Left) ? LeftTeamFormation : RightTeamFormation;
            }
            else
            {
                teamFormation = info.GetTeam(p_team).Formation;
            }

            TeamPositions positions = (p_team == FieldSide.Left) ? LeftSidePositions : RightSidePositions;

            // Create team object
            Transform teamParent = new GameObject(p_team.ToString() + " Team").transform;

            // Add TFA
            TeamFormationAgent teamFormationAgent = teamParent.gameObject.AddComponent<TeamFormationAgent>();
            teamFormationAgent.OffensiveFormationSet = OffensiveFormationSet;
            teamFormationAgent.DefensiveFormationSet = DefensiveFormationSet;
            teamFormationAgent.Team = p_team;

            TeamCharacters team = new TeamCharacters();
            team.TeamParent = teamParent;



            // Instantiate captain first since his identity is shared to other characters.
            yield return null;
            // The captain is created first because the uniforms for the keeper and the children
            // come from the captain's Uniforms below.
            team.Captain = InstantiateCharacter(p_team, teamControl, TeamPosition.Captain, teamFormation.GetCharacter(TeamPosition.Captain), positions.CaptainPosition, teamParent, p_networked, null, teamFormation.Captain, null, p_secondaryUniform, teamFormation.CaptainItems);

            // Get uniforms
            Material minionsUniform = team.Captain.Uniforms.GetUniform(CharacterModel.OffensiveKid, p_secondaryUniform, false);
            Material goalkeeperUniform = team.Captain.Uniforms.GetUniform(CharacterModel.GoalKeeper, p_secondaryUniform, false);


            // Instantiate Goalkeeper
            yield return null;
            // The goalkeeper always gets the primary uniform flag (false) for the character
            // itself. Its material is still taken with p_secondaryUniform.
            team.Goalkeeper = InstantiateCharacter(p_team, teamControl, TeamPosition.GoalKeeper, CharacterModel.GoalKeeper, positions.GoalKeeperPosition, teamParent, p_networked, goalkeeperUniform, teamFormation.Captain,null,false,teamFormation.GoalkeeperItems);

            // Hook up position markers for Goal Keeper AI to use.
            GoalKeeperAgent l_gkAgent = team.Goalkeeper.CharacterAgent as GoalKeeperAgent;

            if (l_gkAgent != null)
            {
                l_gkAgent.GoalBackPoint = positions.GoalBackPoint;
                l_gkAgent.LeftPole = positions.LeftPole;
                l_gkAgent.RightPole = positions.RightPole;
            }


            // Instantiate first child
            yield return null;
            team.Child1 = InstantiateCharacter(p_team, teamControl, TeamPosition.Child1, teamFormation.GetCharacter(TeamPosition.Child1), positions.Child1Position, teamParent, p_networked, minionsUniform, teamFormation.Captain, teamFormation.GetMinionName(TeamPosition.Child1));

            // Instantiate second child
            yield return null;
            team.Child2 = InstantiateCharacter(p_team, teamControl, TeamPosition.Child2, teamFormation.GetCharacter(TeamPosition.Child2), positions.Child2Position, teamParent, p_networked, minionsUniform, teamFormation.Captain, teamFormation.GetMinionName(TeamPosition.Child2));

            // Instantiate third child
            yield return null;
            team.Child3 = InstantiateCharacter(p_team, teamControl, TeamPosition.Child3, teamFormation.GetCharacter(TeamPosition.Child3), positions.Child3Position, teamParent, p_networked, minionsUniform, teamFormation.Captain, teamFormation.GetMinionName(TeamPosition.Child3));


            // Add Captain with ball position
            yield return null;
            team.AddCaptainWithBallPosition(positions.CaptainWithBallPosition);

            // The team is registered only after all characters exist, so MatchIsSetup stays false
            // until both sides are fully built.
            team.MoveToOffCameraPositions();

            if (p_team == FieldSide.Left)
                m_leftTeamCharacters = team;
            else
                m_rightTeamCharacters = team;
        }
        #endregion

        public static void SetupInputs()
        {
            Instance.SetupInput(LeftTeamControl, FieldSide.Left, m_leftTeamCharacters);
            Instance.SetupInput(RightTeamControl, FieldSide.Right, m_rightTeamCharacters);
        }

        // Sets up an input configuration for a team with given control setup
        private void SetupInput(TeamControl p_teamControl, FieldSide p_team, TeamCharacters p_characters)
        {
            // Get team areas for AI as allocated during setup routines
            FieldManager.TeamAreas teamAreas = FieldManager.GetTeamAreas(p_team);
            FieldManager.TeamAreas oppositeTeamAreas = FieldManager.GetTeamAreas(MatchEnums.GetOppositeTeam(p_team));



            // If team is remote (no local character control), create indicator!
            if (p_teamControl == TeamControl.RemotePlayer)
            {
                InputManager.CreateCharacterIndicator(p_team);
            }
            else
            {
                List<BasePlayerInput> l_playerInputs = new List<BasePlayerInput>();
            
                // Instantiate local player
                BasePlayerInput l_localPlayer = InputManager.AddPlayer(p_team, p_teamControl);
                l_playerInputs.Add(l_localPlayer);

                // Prepare character list for input switching.
                List<CharacterActor> l_switchableTargets = new List<CharacterActor>()
                {
                    p_characters.Captain, p_characters.Child1, p_characters.Child2, p_characters.Child3
                };

                foreach (var l_char in p_characters.GetTeamCharacters())
                {
                    l_char.InputOwner = l_localPlayer;
                }


                // Add switchable targets
                if (l_playerInputs != null)
                {
                    for (int i = 0; i < l_playerInputs.Count; i++)
                    {
                        l_playerInputs[i].SwitchableTargets = l_switchableTargets;
                        // The index matches the player input list, so the single local input
                        // starts on the captain, the first entry.
                        l_playerInputs[i].CurrentTarget = l_switchableTargets[i];

                        PlayerInputAgent l_pia = l_playerInputs[i] as PlayerInputAgent;

                        if (l_pia != null)
                        {
                            l_pia.GoalTargetOffensive = oppositeTeamAreas.AI_ShootOriginArea;
                            l_pia.ShootTargetOffensive = oppositeTeamAreas.AI_ShootTargetArea;
                            l_pia.GoalKeeperMoveTarget = teamAreas.AI_GoalKeeperMoveToPassArea;
                        }
                    }
                }
            }

        }

        #region MatchEnd

        // Called after every goal scored and also in overtime. If true, game will cease.
        // If regular game time isn't over, does nothing.
        // If game time is over but scores are different, set the proper team as winner and show end match results.
        // If game time is over and scores are same,
        //      If overtime is enabled, set overtime true and wait for next goal to set match over.
        // Else, end match and show result.
        private static bool CheckMatchEnd()
        {
            // OVERTIME - match tied when regular time is up
            if (!IsOnOvertime && (RemainingTime <= 0f) && Instance.UseOvertime && (LeftTeamScore == RightTeamScore))
            {
                // We check it only once when regular-time is up
                Signals.Match.OnMatchOvertimeStart.Dispatch();

                IsOnOvertime = true;
                m_overtimeTime = 0f;
                // The threshold is picked at random between LongOvertimeTime.x and .y, for example
                // 8 and 15 seconds, so the long-overtime commentary does not always come at the
                // same moment.
                m_overtimeExtendedTime = UnityEngine.Random.Range(Instance.LongOvertimeTime.x, Instance.LongOvertimeTime.y);
            }

            // m_overtimeTime grows only in CheckMatchEnd, which Update calls every frame while the
            // timer runs, so this is frames spent in overtime, not goals. After firing once, the
            // threshold is pushed to float.MaxValue so the extended-overtime signal is never sent
            // twice.
            if (IsOnOvertime && m_overtimeTime > m_overtimeExtendedTime)
            {
                Signals.Match.OnMatchExtendedOvertime.Dispatch();
                m_overtimeExtendedTime = float.MaxValue;
            }

            // Check if the time is up and the scores are different.
            if (RemainingTime <= 0f)
            {
                // With overtime on and the score tied, this falls through and play goes on. The
                // first goal breaks the tie and ends the match on the next check.
                if (!Instance.UseOvertime || LeftTeamScore != RightTeamScore)
                {
                    TriggerMatchEnd();
                    return true;
                }
            }


            m_overtimeTime += Time.deltaTime;
            return false;
        }

        private static FieldSide m_winningTeam;
        // Does both simple scene and animation sync when the animator can't settle the match results.
        public static void TriggerMatchEnd(FieldSide p_winningTeam = FieldSide.Undefined)
        {

            PauseMatch();

            // Determine wining team from scores
            if (p_winningTeam == FieldSide.Undefined)
            {
                // A tie never reaches this line through CheckMatchEnd with overtime on. A tie with
                // overtime off has no winner by score, so Right is named the winner.
                p_winningTeam = LeftTeamScore > RightTeamScore ? FieldSide.Left : FieldSide.Right;
            }

            m_winningTeam = p_winningTeam;

            // Show scoreboard with final images. Animators usually do this, but if the match just ends without a signal, we can manually call a win pose by the winning team's captains.
            GoalCelebrationTarget = GetTeamCharacters(p_winningTeam).Captain;

            // Match stats
            FieldSide leftTeamControlForStats = (LeftTeamControl == TeamControl.LocalPlayer ? FieldSide.Left : FieldSide.Right);
            MatchStats.SubmitToProfile(leftTeamControlForStats);

            // Prevent a draw from overtime from continuing.
            // Shows the match results screen (usually via end of goal scene on a match that does not end in overtime).
            MatchHasEnded = true;

            Signals.Match.OnMatchEnded.Dispatch();

            Signals.Match.OnMatchEndScreenShowResults.Dispatch(m_winningTeam);

            Signals.Match.OnMatchSubmitResults.Dispatch(m_winningTeam, LeftTeamScore, RightTeamScore);
        }


        // Handles all win/lose game logic based on result and controls. Updates profile.
        public static void ProcessMatchEnd()
        {
            // Record victory/loss to platform.
            int thisTeamScore;
            int otherTeamScore;
            CharacterModel thisCaptain;
            CharacterModel rivalCaptain;
            MatchInfo.Player enemyProfile;
            bool isVictory;

            if (LeftTeamControl == TeamControl.LocalPlayer)
            {
                thisTeamScore = LeftTeamScore;
                otherTeamScore = RightTeamScore;
                thisCaptain = LeftSideCaptain;
                rivalCaptain = RightSideCaptain;
                enemyProfile = GameFlowFacade.GetMatchInfo().RightPlayer;
                isVictory = (m_winningTeam == FieldSide.Left);
            }
            else
            {
                thisTeamScore = RightTeamScore;
                otherTeamScore = LeftTeamScore;
                thisCaptain = RightSideCaptain;
                rivalCaptain = LeftSideCaptain;
                enemyProfile = GameFlowFacade.GetMatchInfo().LeftPlayer;
                isVictory = (m_winningTeam == FieldSide.Right);
            }


            // Get match type from matchmaking of last match
            bool onlineMatch;
            switch (Matchmaker.LastMatchmakingType)
            {
                case Matchmaker.MatchmakingType.OnlineCasual:
                case Matchmaker.MatchmakingType.OnlineRanked:
                    onlineMatch = true;
                    break;
                default:
                    onlineMatch = false;
                    break;
            }

            if (isVictory)
            {
                // The platform is told only about victories. Losses go only to the profile below.
                ProfilePlatformSync.ProcessVictory(null);
            }

            // Only online matchmaking types count as online. LAN networked games are recorded as
            // local with rating 0.
            if (GameIsNetworked && onlineMatch)
            {
                bool ranked = Matchmaker.LastMatchmakingType == Matchmaker.MatchmakingType.OnlineRanked;
                ProfileFacade.ProcessMatchResults(isVictory, MatchCompletionFactor, thisTeamScore, otherTeamScore, thisCaptain, rivalCaptain, false, true, ranked, enemyProfile.Rating);
            }
            else
            {
                ProfileFacade.ProcessMatchResults(isVictory, MatchCompletionFactor, thisTeamScore, otherTeamScore, thisCaptain, rivalCaptain, IsLocalMultiplayer, false, false, 0d);
            }
        }
        
        

        #endregion

        private void Awake()
        {
            // The static accessors all read Instance, so this has to be set before any of them are
            // used.
            Instance = this;

            // Initialize anything that requires/this requires Instance to be set up.
            this.gameObject.AddComponent<EventTracker>();
        }

        // Start match only when scenes are ready
        IEnumerator Start()
        {
            // One frame is waited so other objects in the scene finish their own Awake and Start
            // first.
            yield return null;

            // We see if we call the start match or is done by an animation/transition (non standard flow like onboarding or audio trial doesn't have these animation)
            if (GameFlowFacade.IsNormalFlow && !SceneTriggerInfo.AnimationSignalsSent.MatchStart)
            {
                CheckStartMatchLocalOrNetworked();
            }
        }

        /// <summary>
        /// The listeners are added and removed together, so a disabled controller gets no ball or
        /// animation signals.
        /// </summary>
        private void OnEnable()
        {
            Signals.Gameplay.OnBallOwnerSet.AddListener(HandleBallOwnerSet);
            Signals.Environment.OnAnimationSignal.AddListener(HandleAnimationSignal);
        }

        private void OnDisable()
        {
            Signals.Gameplay.OnBallOwnerSet.RemoveListener(HandleBallOwnerSet);
            Signals.Environment.OnAnimationSignal.RemoveListener(HandleAnimationSignal);
        }
        
        
        private void HandleAnimationSignal(AnimationSignal p_signal, AnimatorStateInfo p_stateInfo)
        {
            // Handle character presentation transition signals.
            
            switch (p_signal)
            {
                case AnimationSignal.MatchStart:
                    CheckStartMatchLocalOrNetworked();
                    break;
                case AnimationSignal.ResetPositions:
                    ResetStuffAfterGoal();
                    break;
                case AnimationSignal.MatchResume:
                    ResumeMatchAfterGoal();
                    break;
                default:
                    break;
            }
        }

        // Keep track of who has the ball through the event, which is fired from the Ball behaviour.
        private void HandleBallOwnerSet(BallOwner p_owner, bool p_sendNetworkEvent)
        {
            if (p_owner == null)
            {
                CurrentBallOwnerTeam = FieldSide.Undefined;
            }
            else
            {
                // Undefined owners are recorded as the team but do not update either
                // last-character slot.
                CurrentBallOwnerTeam = p_owner.Team;

                // Register last team that had the ball - used for, for example, positioning in the scene after a goal and transitions
                LastSideWithBall = p_owner.Team;

                // Store last character with ball per team
                if (p_owner.Team == FieldSide.Left)
                {
                    LastLeftCharacterWithBall = p_owner.Actor;
                }
                else if (p_owner.Team == FieldSide.Right)
                {
                    LastRightCharacterWithBall = p_owner.Actor;
                }
            }
        }

        private void CheckStartMatchLocalOrNetworked()
        {
            // Scenes are ready, check local/networked and handle start of match
            MatchInfo l_matchInfo = GameFlowFacade.GetMatchInfo();
            TeamControl leftControl = l_matchInfo.GetTeam(FieldSide.Left).Control;
            TeamControl rightControl = l_matchInfo.GetTeam(FieldSide.Right).Control;


            // This is set again here because Start can run before SetupMatchRoutine has set it.
            GameIsNetworked = leftControl == TeamControl.RemotePlayer || rightControl == TeamControl.RemotePlayer;

            SetupInputs();

            if (GameIsNetworked)
            {
                // Network activation process below will call the MatchManager::StartLocalGame when the host is ready for a networked match start
                NetworkManager.ClientIsReadyForMatchStart();
            }
            else
            {
                StartLocalGame(leftControl, rightControl);
            }
        }

        // Called from the test menu - skip all menus and match orchestration
        public static void StartNetworkedGameInTestingMode()
        {
            GameIsNetworked = true;

            NetworkManager.ClientIsReadyForMatchStart();

            Instance.StartCoroutine(SetupInputsASAPRoutine());           
        }

        static IEnumerator SetupInputsASAPRoutine()
        {
            // Inputs need both teams' characters, so this polls each frame until setup is done.
            while (!MatchIsSetup)
            {
                yield return null;
            }

            SetupInputs();
        }

        private void Update()
        {
            // Training matches never tick or check for an end here. Their time display shows a
            // fixed localized text instead.
            if (MatchTimerRunning && !IsTrainingMatch)
            {
                ElapsedTime += Time.deltaTime;

                // note: match controller should be hosted for best accuracy on networked games
                if (!GameIsNetworked || NetworkManager.IsHost)
                {
                    RemainingTime -= Time.deltaTime;
                }
                // The clock is held at zero so the end check and the display never see a negative
                // time.
                if (RemainingTime < 0f)
                {
                    RemainingTime = 0f;
                }

                CheckMatchEnd();
            }
        }
    }
}

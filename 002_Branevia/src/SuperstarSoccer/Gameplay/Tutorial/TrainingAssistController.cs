/*
 * Runs the training-match tutorial as an ordered sequence of assist steps. On match start it
 * either shows the onboarding intro messages or asks through a popup whether to run the tutorial;
 * in non-training matches it destroys itself. A successful step completion starts the next step
 * after a delay, a failed one restarts the same step, and finishing the last step shows a closing
 * popup and marks onboarding complete. While a step after the first runs, Update shows a reminder
 * when an opposing outfield player keeps the ball too long. Pausing here only disables local
 * player input.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Branevia.Utilities;
using Branevia.SuperstarSoccer.UI.Ingame;
using Branevia.SuperstarSoccer.Match;
using Branevia.SuperstarSoccer.Signals;
using Branevia.SuperstarSoccer.Input;
using Branevia.SuperstarSoccer.GameFlow.Facade;
using Branevia.SuperstarSoccer.UI.Common.Controller;

namespace Branevia.SuperstarSoccer.Gameplay.Tutorial
{
    public class TrainingAssistController : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake; a later instance overwrites it.
        /// </summary>
        public static TrainingAssistController Instance;

        /// <summary>
        /// The list order is the tutorial order, and each step gets its position in this list and
        /// the list count.
        /// </summary>
        public List<BaseTrainingAssist> TrainingAssists;

        /// <summary>
        /// Seconds each intro, reminder or finish message stays up. It is also added to the
        /// reminder wait after a reminder is shown.
        /// </summary>
        public float GrizzlyMessageDuration = 2.0f;
        /// <summary>
        /// Delay between one step succeeding and the next starting, and before the finish popup.
        /// </summary>
        public float TrainingAssistIntervalDuration = 2.0f;
        /// <summary>
        /// Seconds an opposing outfield player must hold the ball before the reminder appears.
        /// </summary>
        public float WaitTimeForGrizzlyNoBallMessage = 3.0f;

        /// <summary>
        /// True only when the tutorial was entered through onboarding mode; it selects the
        /// onboarding finish popup.
        /// </summary>
        bool _runningOnboarding = false;

        /// <summary>
        /// Counts down while an opposing outfield player owns the ball; see Update.
        /// </summary>
        float _grizzlyNoBallMessageTimer = 0.0f;

        public int CurrentAssistIndex { get; private set; }
        public BaseTrainingAssist CurrentTrainingAssist { get; private set; }

        /// <summary>
        /// Handle of the pending delayed start, kept so a newer start can cancel it.
        /// </summary>
        Coroutine _waitCR = null;

        void Awake()
        {
            Instance = this;

            // Every step object is deactivated up front, so none of their handlers run until a
            // step is started.
            foreach (var aAssist in TrainingAssists)
                aAssist.gameObject.SetActive(false);

            // -1 means no step is open. CloseStepWithoutSuccess skips closing at -1, and Update's
            // check for an index above 0 also fails.
            CurrentAssistIndex = -1;

            // The timer starts full, so the first reminder needs the whole wait.
            _grizzlyNoBallMessageTimer = WaitTimeForGrizzlyNoBallMessage;
        }

        void OnEnable()
        {
            Signals.Match.OnMatchStart.AddListener(HandleMatchStart);
            Signals.Match.OnMatchQuit.AddListener(HandleMatchQuit);
            Signals.Gameplay.OnTutorialStepComplete.AddListener(HandleTutorialStepComplete);
        }

        void OnDisable()
        {
            Signals.Match.OnMatchStart.RemoveListener(HandleMatchStart);
            Signals.Match.OnMatchQuit.RemoveListener(HandleMatchQuit);
            Signals.Gameplay.OnTutorialStepComplete.RemoveListener(HandleTutorialStepComplete);
        }

        void HandleMatchStart()
        {
            if (MatchController.IsTrainingMatch)
            {
                // Local input stays disabled until the intro messages or the popup are done.
                PauseGame();

                if (GameFlowFacade.IsOnboardingMode)
                {
                    // The onboarding flag is consumed here, so a later training match gets the
                    // popup instead.
                    GameFlowFacade.IsOnboardingMode = false;
                    _runningOnboarding = true;

                    StartCoroutine(TutorialStartCR());
                }
                else
                {
                    // Response 0 starts the steps. Any other response stops them, which closes
                    // nothing while the index is still -1 and deactivates this object.
                    GenericPopupController.CallDialog(GenericPopupController.DialogTypes.TutorialStart, (int response) =>
                    {
                        UnpauseGame();

                        if (response == 0)
                        {
                            StartTrainingAssists();
                        }
                        else
                        {
                            StopTrainingAssists();
                        }
                    });
                }
            }
            else
            {
                // Outside training matches the controller removes itself, so none of its handlers
                // or Update run.
                Destroy(gameObject);
            }
        }

        void HandleMatchQuit()
        {
            // Quitting the match marks onboarding complete and saves the profile at once.
            SetOnboardingComplete();
        }

        void SetOnboardingComplete()
        {
            Profile.ProfileFacade.SetOnboardingComplete();
            Profile.ProfileFacade.SaveProfileIfDirty();
        }

        /// <summary>
        /// pId is not used; only the index is tracked. Example with four steps: success at index 2
        /// moves to 3 and starts it after TrainingAssistIntervalDuration. Success at index 3 runs
        /// the finish routine instead.
        /// </summary>
        void HandleTutorialStepComplete(string pId, bool pSuccess)
        {
            if(pSuccess)
            {
                if(CurrentAssistIndex < TrainingAssists.Count-1)
                {
                    CurrentAssistIndex++;
                    WaitAndStartAssist(TrainingAssists[CurrentAssistIndex]);                    
                }
                else
                {
                    StartCoroutine(WaitForLastAssistCR());                    
                    // OnTutorialComplete is dispatched immediately, while the finish routine is
                    // still waiting out its interval.
                    Signals.Gameplay.OnTutorialComplete.Dispatch();
                }
            }
            else
            {
                // A failed completion restarts the current step at once, with no delay.
                StartAssist(TrainingAssists[CurrentAssistIndex]);
            }
        }

         /// <summary>
         /// The reminder runs only when an outfield player owns the ball and the first step is
         /// over. Example with defaults: after 3 seconds of opponent possession the message shows
         /// for 2 seconds, and the timer is set to 5. If the left side then takes the ball while
         /// the message shows, the message is closed and the timer refilled to 3. A free ball or a
         /// goalkeeper holding it only pauses the countdown.
         /// </summary>
         void Update()
         {
             BallOwner aOwner = Ball.Instance.Owner;

             if(aOwner != null && 
                 !aOwner.Actor.IsGoalKeeper &&
                 CurrentAssistIndex > 0)
             {
                 if(aOwner.Team != FieldSide.Left)
                 {
                     if(_grizzlyNoBallMessageTimer > 0)
                     {
                         _grizzlyNoBallMessageTimer -= Time.deltaTime;
                     
                         if(_grizzlyNoBallMessageTimer <= 0)
                         {
                             GrizzlyMessageView.AddMessage(UI.LocalizationFacade.GetTutorialGrizzlyMessage("3"),
                                                             GrizzlyMessageDuration);
                             _grizzlyNoBallMessageTimer = WaitTimeForGrizzlyNoBallMessage + GrizzlyMessageDuration;
                         }
                     }
                 }
                 else if(GrizzlyMessageView.IsShowing(UI.LocalizationFacade.GetTutorialGrizzlyMessage("3")))
                 {
                     // If the left side gains the ball while no reminder is showing, the timer
                     // keeps its remaining time.
                     GrizzlyMessageView.CloseMessage();
                     _grizzlyNoBallMessageTimer = WaitTimeForGrizzlyNoBallMessage;
                 }
             }
         }

        void PauseGame()
        {
            SetPauseGame(true);
        }

        void UnpauseGame()
        {
            SetPauseGame(false);
        }

        /// <summary>
        /// The time scale is not touched here; the finish routine pauses it separately through
        /// TimescaleManager.
        /// </summary>
        void SetPauseGame(bool pPause)
        {
            InputManager.GetLocalPlayerInput().enabled = !pPause;
        }

        /// <summary>
        /// Pauses input and records onboarding as complete before any popup, so it is saved even if
        /// the popup is never answered.
        /// </summary>
        IEnumerator WaitForLastAssistCR()
        {
            yield return CoroutineTools.WaitForRealSeconds(TrainingAssistIntervalDuration);
            PauseGame();
            SetOnboardingComplete();

            if(_runningOnboarding)
            {
                GrizzlyMessageView.AddMessage(UI.LocalizationFacade.GetTutorialGrizzlyMessage("2"),
                                                GrizzlyMessageDuration);
                yield return CoroutineTools.WaitForRealSeconds(GrizzlyMessageDuration);

                // TimescaleManager.Pause(false) here is paired with Unpause in the popup callback,
                // so the match stays paused while the popup is open.
                Match.TimescaleManager.Pause(false);

                GenericPopupController.CallDialog(GenericPopupController.DialogTypes.TutorialOnboardingFinish, (int response) =>
                { 
                    UnpauseGame();
                    Match.TimescaleManager.Unpause();
                    // The onboarding finish popup returns to the menu whatever the response.
                    GameFlowFacade.BackToMenu();
                });
            }
            else
            {
                Match.TimescaleManager.Pause(false);

                GenericPopupController.CallDialog(GenericPopupController.DialogTypes.TutorialFinish, (int response) =>
                { 
                    UnpauseGame();
                    Match.TimescaleManager.Unpause();

                    // A response of 0 keeps the current match going; any other response returns to
                    // the menu.
                    if(response != 0)
                    {
                        GameFlowFacade.BackToMenu();
                    }
                });
            }

            // Reached as soon as CallDialog returns; the popup callback does the rest.
            gameObject.SetActive(false);
        }


        /// <summary>
        /// Only one delayed start may be pending, and a new request cancels the old one.
        /// </summary>
        void WaitAndStartAssist(BaseTrainingAssist pAssist)
        {
            if (_waitCR != null)
                StopCoroutine(_waitCR);

            _waitCR = StartCoroutine(WaitToStartAssistCR(pAssist));
        }

        IEnumerator WaitToStartAssistCR(BaseTrainingAssist pAssist)
        {
            yield return CoroutineTools.WaitForRealSeconds(TrainingAssistIntervalDuration);
            StartAssist(pAssist);
        }

        /// <summary>
        /// A direct start, such as a failed step's restart, also cancels any queued delayed start.
        /// </summary>
        void StartAssist(BaseTrainingAssist pAssist)
        {
            if (_waitCR != null)
                StopCoroutine(_waitCR);

            CurrentTrainingAssist = pAssist;
            pAssist.StartAssist(CurrentAssistIndex, TrainingAssists.Count);
        }

        /// <summary>
        /// Whether this object is active stands for whether the tutorial is running.
        /// </summary>
        public void ToggleTrainingAssist()
        {
            if (!gameObject.activeSelf)
            {
                StartTrainingAssists();
            }
            else
            {
                StopTrainingAssists();
            }
        }

        /// <summary>
        /// Always restarts from the first step, even after an earlier stop.
        /// </summary>
        void StartTrainingAssists()
        {
            gameObject.SetActive(true);
            UnpauseGame();
            CurrentAssistIndex = 0;
            StartAssist(TrainingAssists[CurrentAssistIndex]);
        }

        void StopTrainingAssists()
        {
            // The open step is closed without success before the object is deactivated.
            CloseStepWithoutSuccess();
            gameObject.SetActive(false);
        }

        void CloseStepWithoutSuccess()
        {
            // -1 means no step is open.
            if (CurrentAssistIndex >= 0)
            {
                TrainingAssists[CurrentAssistIndex].CloseAssist(false);
            }
        }

        /// <summary>
        /// Queues both intro messages, then waits one frame at a time until the message view is no
        /// longer visible before starting the first step.
        /// </summary>
        IEnumerator TutorialStartCR()
        {
            GrizzlyMessageView.AddMessage(UI.LocalizationFacade.GetTutorialGrizzlyMessage("0"), 
                                            GrizzlyMessageDuration);
            GrizzlyMessageView.AddMessage(UI.LocalizationFacade.GetTutorialGrizzlyMessage("1"), 
                                            GrizzlyMessageDuration);

            while(GrizzlyMessageView.IsVisible)
                yield return null;

            StartTrainingAssists();
        }
    }
}

/*
 * Counts perfect receptions by local players, and reports success through the base action once the
 * required count is reached. A reception is perfect when a quick pass or shoot input comes within
 * a time window of the ball arriving; for a high ball, it also counts when the action executes.
 * Each team keeps its own ReceptionData with reception and input timestamps, while the combo count
 * is shared by both teams. Input can come before or after ownership: a buffered press records its
 * time and waits, and OnBallOwnerSet later supplies the reception time and evaluates. Update
 * expires stale timestamps every frame, and a reception that outlives the window without any input
 * breaks the combo.
 */
using Branevia.SuperstarSoccer.Actor;
using Branevia.SuperstarSoccer.Balance;
using Branevia.SuperstarSoccer.Input;
using Branevia.SuperstarSoccer.Match;
using Branevia.SuperstarSoccer.Signals;
using Branevia.SuperstarSoccer.Utilities;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Gameplay.FieryBall.Action
{
    public class PerfectReceptionFieryBallAction : FieryBallAction
    {
        /// <summary>
        /// Per-team timestamps for one pending reception. A value of 0 means "not recorded", and
        /// EvaluateReception relies on that.
        /// </summary>
        private class ReceptionData
        {
            public float BallReceptionTime;
            public float InputTime;
            public bool AlreadyPressed;
            public bool IsHeadStrike;
            public FieldSide Team;
            public bool ComboExpired;

            public ReceptionData(FieldSide p_team)
            {
                Team = p_team;
            }

            public void Reset()
            {
                BallReceptionTime = InputTime = 0f;
                AlreadyPressed = false;
                IsHeadStrike = false;
            }

            /// <summary>
            /// Clears stale state once a timestamp is older than the window. A recorded input takes
            /// priority and expires silently. A reception with no input expires as a missed combo:
            /// it raises ComboExpired and dispatches a combo level of 0 for QuickMoves. Example:
            /// with a window of 0.3, a reception at 10.0 and no input, the reset happens on the
            /// first frame after 10.3.
            /// </summary>
            public void UpdateWindow(float p_timeWindow)
            {
                if (InputTime > 0f)
                {
                    float timeSinceInput = Time.time - InputTime;
                    if (timeSinceInput > p_timeWindow)
                    {
                        Reset();
                    }
                }
                else if (BallReceptionTime > 0f)
                {
                    float timeSinceReception = Time.time - BallReceptionTime;
                    if (timeSinceReception > p_timeWindow)
                    {
                        Reset();
                        // Consumed and cleared by the outer Update, which also zeroes the shared
                        // count.
                        ComboExpired = true;
                        Signals.Gameplay.OnFieryLevelCombo.Dispatch(StarBallEventType.QuickMoves, 0);
                    }
                }
            }
        }
        /// <summary>
        /// Maximum gap in seconds between reception and input. UpdateWindow also uses it as the
        /// lifetime of a lone timestamp.
        /// </summary>
        public float PerfectReceptionTimeWindow;
        public int PerfectReceptionRequiredCount = 1;
        
        /// <summary>
        /// Shared by both teams. A perfect reception by either side adds to it, and any failure or
        /// expiry clears it.
        /// </summary>
        private int m_currentReceptionCount;
        private ReceptionData LeftTeamReceptionData = new ReceptionData(FieldSide.Left);
        private ReceptionData RightTeamReceptionData = new ReceptionData(FieldSide.Right);

        private void OnEnable()
        {
            // Clears timestamps left over from before the component was disabled. ComboExpired is
            // not touched by Reset.
            LeftTeamReceptionData.Reset();
            RightTeamReceptionData.Reset();

            Signals.Gameplay.OnBallOwnerSet.AddListener(OnBallOwnerSet);
            Signals.Gameplay.OnBufferInputAction.AddListener(OnBufferAction);
            Signals.Gameplay.OnExecuteInputAction.AddListener(OnExecuteAction);
        }

        private void OnDisable()
        {
            Signals.Gameplay.OnBallOwnerSet.RemoveListener(OnBallOwnerSet);
            Signals.Gameplay.OnBufferInputAction.RemoveListener(OnBufferAction);
            Signals.Gameplay.OnExecuteInputAction.RemoveListener(OnExecuteAction);
        }

        private void Update()
        {
            LeftTeamReceptionData.UpdateWindow(PerfectReceptionTimeWindow);
            RightTeamReceptionData.UpdateWindow(PerfectReceptionTimeWindow);

            // An expiry on either team clears the shared combo.
            if (LeftTeamReceptionData.ComboExpired || RightTeamReceptionData.ComboExpired)
            {
                m_currentReceptionCount = 0;
                LeftTeamReceptionData.ComboExpired = RightTeamReceptionData.ComboExpired = false;
            }
        }

        private bool IsQuickMoveAction(GameplayInput p_action)
        {
            // Shoot and pass releases always count; the begin inputs count only while the ball is
            // high.
            return p_action == GameplayInput.ShootEnd ||
                p_action == GameplayInput.PassEnd ||
                ((p_action == GameplayInput.ShootBegin || p_action == GameplayInput.PassBegin) && Ball.Instance.IsHighBall);
        }

        private void OnBufferAction(CharacterActor p_actor, GameplayInput p_action)
        {
            DebugLog<CharacterActor, GameplayInput, bool>("OnBufferAction p_actor={0} p_action={1} IsHighBall={2}", p_actor, p_action, Ball.Instance.IsHighBall);
            
            // Only local actors are tracked, so remote players' inputs never affect the combo.
            if (!p_actor.IsLocal)
            {
                return;
            }

            if (IsQuickMoveAction(p_action))
            {
                ReceptionData receptionData = (p_actor.Team == FieldSide.Left) ?
                    LeftTeamReceptionData :
                    RightTeamReceptionData;

                // Only the first press per reception is recorded, and later presses keep the
                // earlier time. If the ball has not been received yet, EvaluateReception returns
                // early. The press then stays pending for OnBallOwnerSet or for expiry.
                if (!receptionData.AlreadyPressed)
                {
                    receptionData.AlreadyPressed = true;
                    receptionData.IsHeadStrike = Ball.Instance.IsHighBall;
                    receptionData.InputTime = Time.time;

                    EvaluateReception(receptionData);
                }
            }
        }

        private void OnBallOwnerSet(BallOwner p_newBallOwner, bool p_forced)
        {
            // A null owner (loose ball) is ignored.
            if (p_newBallOwner != null)
            {
                if (!p_newBallOwner.Actor.IsLocal)
                {
                    return;
                }

                ReceptionData receptionData = (p_newBallOwner.Team == FieldSide.Left) ?
                    LeftTeamReceptionData :
                    RightTeamReceptionData;

                receptionData.BallReceptionTime = Time.time;

                // Evaluation only runs when a press is already waiting; otherwise the reception
                // time waits for input.
                if (receptionData.AlreadyPressed)
                {
                    EvaluateReception(receptionData);
                }
            }
        }

        private void OnExecuteAction(CharacterActor p_actor, GameplayInput p_action)
        {
            DebugLog<CharacterActor, GameplayInput, bool>("OnExecuteAction p_actor:{0} p_action:{1} IsHighBall:{2}", p_actor, p_action, Ball.Instance.IsHighBall);

            if (!p_actor.IsLocal)
            {
                return;
            }

            if (IsQuickMoveAction(p_action))
            {
                ReceptionData receptionData = (p_actor.Team == FieldSide.Left) ?
                    LeftTeamReceptionData :
                    RightTeamReceptionData;

                // For a high ball with no earlier press, reception and input are stamped at the
                // same moment. The difference is then 0, which always passes the window check.
                if (!receptionData.AlreadyPressed && Ball.Instance.IsHighBall)
                {
                    receptionData.BallReceptionTime = Time.time;
                }

                // A ground ball whose press was already buffered is not evaluated again here, and
                // the Reset below drops it.
                if (!receptionData.AlreadyPressed || Ball.Instance.IsHighBall)
                {
                    receptionData.InputTime = Time.time;
                    EvaluateReception(receptionData);
                }

                // The pending state is always cleared after an executed quick move, so a buffered
                // press never carries over to the next reception.
                receptionData.Reset();
            }
        }

        private void EvaluateReception(ReceptionData p_data)
        {
            // Both timestamps must be set. This is what lets a press that arrives before the ball
            // be evaluated later.
            if ((p_data.InputTime == 0f) || (p_data.BallReceptionTime == 0f))
                return;

            float diff = Mathf.Abs(p_data.InputTime - p_data.BallReceptionTime);

            // Example: with a window of 0.25 and a reception at 12.0, an input at 12.2 gives 0.2,
            // a perfect reception. An input at 12.4 gives 0.4 and breaks the combo.
            if (Mathf.Abs(p_data.InputTime - p_data.BallReceptionTime) <= PerfectReceptionTimeWindow)
            {
                m_currentReceptionCount++;

                Signals.Gameplay.OnPerfectReceive.Dispatch(p_data.Team, m_currentReceptionCount);
                Signals.Gameplay.OnFieryLevelCombo.Dispatch(EventType, m_currentReceptionCount);
                DebugLog<float, int>("PERFECT RECEPTION! time={0} count={1}", diff, m_currentReceptionCount);
                
                // With the default required count of 1, every perfect reception succeeds and
                // immediately restarts the count.
                if (m_currentReceptionCount >= PerfectReceptionRequiredCount)
                {
                    OnActionSuccess(FieldSide.Undefined);
                    m_currentReceptionCount = 0;
                }
            }
            else
            {
                DebugLog<float>("LOUSY RECEPTION! time={0}", diff);
                m_currentReceptionCount = 0;
                Signals.Gameplay.OnFieryLevelCombo.Dispatch(EventType, 0);
            }

            // Cleared on both outcomes, so each reception is judged only once.
            p_data.Reset();
        }

        private void DebugLog(string p_msg)
        {
            DebugMessenger.Log<PerfectReceptionFieryBallAction>(p_msg, this);
        }

        private void DebugLog<T>(string p_msg, T p_param1)
        {
            DebugMessenger.LogParams<PerfectReceptionFieryBallAction, T>(p_msg, this, p_param1);
        }

        private void DebugLog<T, U>(string p_msg, T p_param1, U p_param2)
        {
            DebugMessenger.LogParams<PerfectReceptionFieryBallAction, T, U>(p_msg, this, p_param1, p_param2);
        }

        private void DebugLog<T, U, V>(string p_msg, T p_param1, U p_param2, V p_param3)
        {
            DebugMessenger.LogParams<PerfectReceptionFieryBallAction, T, U, V>(p_msg, this, p_param1, p_param2, p_param3);
        }
    }
}

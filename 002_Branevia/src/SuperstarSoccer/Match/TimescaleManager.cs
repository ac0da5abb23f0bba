/*
 * Controls Time.timeScale through one shared coroutine and static state. LerpTimeScaleTo only
 * records a target and a duration, and it starts the coroutine on first use. After that, the same
 * coroutine keeps running and picks up each new target. Pause and Unpause always set GameIsPaused,
 * but they change time scale, audio and the OnPause signal only when the match is not networked.
 */
using static Branevia.SuperstarSoccer.Signals.Match;
using Branevia.Utilities;
using System.Collections;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Match
{
    public static class TimescaleManager
    {
        private static Coroutine _timeScaleLerpCR;
        private static float _targetTimeScale = 1;
        private static float _duration;

        public static bool GameIsPaused
        {
            get;
            private set;
        }

        public static void Pause(bool p_pauseSounds = true)
        {
            GameIsPaused = true;
            if (Time.timeScale != 0 && !MatchController.GameIsNetworked)
            {
                LerpTimeScaleTo(0);
                if (p_pauseSounds)
                {
                    AudioListener.pause = true;
                }
                OnPause.Dispatch(true);
            }
        }

        public static void Unpause()
        {
            GameIsPaused = false;
            // Checking the target as well as the current scale catches a pause that has not yet
            // taken effect, where timeScale is still 1 but the target is already 0.
            if ((Time.timeScale != 1 || _targetTimeScale != 1) && !MatchController.GameIsNetworked)
            {
                LerpTimeScaleTo(1);
                AudioListener.pause = false;
                OnPause.Dispatch(false);
            }
        }

        public static void LerpTimeScaleTo(float pTargetTimeScale, float pDuration = 0)
        {
            _targetTimeScale = pTargetTimeScale;
            _duration = pDuration;
            if (_timeScaleLerpCR == null)
            {
                _timeScaleLerpCR = CoroutineTools.Invoke(TimeScaleLerpCR()).Coroutine;
            }
        }

        private static IEnumerator TimeScaleLerpCR()
        {
            while (true)
            {
                if (_duration < 0.001f) // Harcoded epsilon because floating point inaccuracy
                {
                    Time.timeScale = _targetTimeScale;
                }
                else
                {
                    // The rate is the full 0-to-1 range over _duration. For example, going from 1
                    // to 0 with a duration of 0.5 takes half a second of real time.
                    Time.timeScale = Mathf.MoveTowards(Time.timeScale, _targetTimeScale, Time.unscaledDeltaTime / _duration);
                }
                // Once started, the loop writes Time.timeScale every frame, so a value assigned
                // elsewhere holds only until the next frame.
                yield return null;
            }
        }
    }
}

/*
 * Pings one address with up to p_count Unity Ping objects started p_interval milliseconds apart,
 * driven by a coroutine that starts in the constructor and polls every frame. The first ping in
 * creation order that has finished with a non-negative time sets success, time and
 * attemptsRequired. Polling then continues until p_timeout milliseconds have passed in total, and
 * time becomes 999999 if no ping succeeded. DestroyPing cancels the outstanding pings while no
 * result is in.
 */
using Branevia.Utilities;
using static Branevia.Utilities.CoroutineTools;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Network.Util
{
    public class BetterPing
    {
        public string ip
        {
            get;
            private set;
        }

        public bool isDone
        {
            get;
            private set;
        }

        public int time
        {
            get;
            private set;
        }

        public bool success
        {
            get;
            private set;
        }

        public int attemptsRequired
        {
            get;
            private set;
        }

        private CoroutineProxy m_pingRoutine;
        private List<Ping> m_pings = new List<Ping>();

        /// <summary>
        /// Timings are in milliseconds. For example, interval 200, timeout 1000 and count 3 start
        /// pings at about 0, 200 and 400 ms and poll until about 1000 ms.
        /// </summary>
        public BetterPing(string p_address, int p_interval, int p_timeout, int p_count)
        {
            m_pingRoutine = CoroutineTools.Invoke(PingRoutine(p_address, p_interval, p_timeout, p_count));
        }

        /// <summary>
        /// Destroy pings that are not completed. This should be safe to consider after the ping is done, since the callback result is returned to the main thread
        /// </summary>
        public void DestroyPing()
        {
            // Once isDone is set, nothing is destroyed or stopped.
            if (!isDone)
            {
                for (int i = 0; i < m_pings.Count; ++i)
                {
                    m_pings[i].DestroyPing();
                }

                m_pingRoutine.StopCoroutine();
            }
        }

        IEnumerator PingRoutine(string p_address, int p_interval, int p_timeout, int p_count)
        {
            ip = p_address;
            success = false;
            isDone = false;
            attemptsRequired = 0;

            float secondsInterval = 0.001f * p_interval;
            float secondsTimeout = 0.001f * p_timeout;
            float totalElapsed = 0;

            // Scans from the first ping, so attemptsRequired counts from 1 up to the
            // earliest-created ping that succeeded; a later poll can replace time with an earlier
            // ping that finishes after a later one.
            System.Action checkAllPings = () =>
            {
                for (int i = 0; i < m_pings.Count; ++i)
                {
                    if (m_pings[i].isDone && m_pings[i].time >= 0)
                    {
                        isDone = true;
                        success = true;
                        time = m_pings[i].time;
                        attemptsRequired = i + 1;
                        break;
                    }
                }
            };

            for (int i = 0; i < p_count; ++i)
            {
                Ping ping = new Ping(p_address);
                m_pings.Add(ping);

                float elapsed = 0f;
                // With an interval of 0 this loop is skipped and all pings start in the same
                // frame.
                while (elapsed < secondsInterval)
                {
                    elapsed += Time.unscaledDeltaTime;
                    totalElapsed += Time.unscaledDeltaTime;

                    checkAllPings();

                    if (isDone)
                        break;

                    yield return null;
                }

                if (isDone)
                    break;
            }

            //Wait for time-out
            while (totalElapsed < secondsTimeout)
            {
                // Keeps polling after a success until the total reaches the timeout, so the result
                // can still change during this wait.
                totalElapsed += Time.unscaledDeltaTime;
                checkAllPings();
                yield return null;
            }

            // 999999 marks a failed ping in time.
            if (!success)
                time = 999999;

            isDone = true;
        }
    }
}

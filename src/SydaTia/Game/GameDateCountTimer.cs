using System;
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
    /// <summary>
    /// A count of uses that refills one at a time, one every interval seconds, up to maxCount.
    /// The count and the time stamp of the running refill are kept in PlayerPrefs, so they carry
    /// over from one panel to the next and across restarts.
    /// </summary>
    public class GameDateCountTimer
    {
        private const string KEY_COUNT = "GameDateCountTimer_Count";
        private const string KEY_REFILL_START = "GameDateCountTimer_RefillStart";

        /// <summary>
        /// Every second while refilling, with the seconds left until the next use comes back.
        /// </summary>
        public Action<int> ticktockAction;
        /// <summary>
        /// When uses have come back.
        /// </summary>
        public Action timerReachAction;

        private int m_MaxCount;
        private int m_Interval;
        private int m_TimerId = -1;

        public GameDateCountTimer(int maxCount, int interval)
        {
            m_MaxCount = maxCount;
            m_Interval = interval;
        }

        public int CurrentCount
        {
            get { return PlayerPrefs.GetInt(KEY_COUNT, m_MaxCount); }
        }

        /// <summary>
        /// Spends uses. Dropping below full starts the refill; a running refill keeps its start.
        /// </summary>
        public void MinusCount(int count)
        {
            if (CurrentCount >= m_MaxCount)
            {
                PlayerPrefs.SetString(KEY_REFILL_START, GameExtensions.GetTimeStamp());
            }
            PlayerPrefs.SetInt(KEY_COUNT, Mathf.Max(CurrentCount - count, 0));
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Counts the refills due since the last check, then checks again every second.
        /// </summary>
        public void StartTimer()
        {
            OnDisable();
            Refresh(0);
            m_TimerId = TMonoSingleton<Timer>.S.Post2Really(Refresh, 1, -1);
        }

        public void OnDisable()
        {
            if (m_TimerId != -1)
            {
                TMonoSingleton<Timer>.S.Cancel(m_TimerId);
                m_TimerId = -1;
            }
        }

        private void Refresh(int count)
        {
            int curCount = CurrentCount;
            if (curCount >= m_MaxCount)
            {
                return;
            }

            string refillStart = PlayerPrefs.GetString(KEY_REFILL_START, GameExtensions.GetTimeStamp());
            long passed = GameExtensions.GetSecFromTimestamps(refillStart);
            if (passed >= m_Interval)
            {
                // Several uses may have come back while the panel was closed. The next refill
                // starts where the last one ended, so no time is lost.
                int refillCount = (int)(passed / m_Interval);
                curCount = Mathf.Min(curCount + refillCount, m_MaxCount);
                passed -= (long)refillCount * m_Interval;
                PlayerPrefs.SetInt(KEY_COUNT, curCount);
                PlayerPrefs.SetString(KEY_REFILL_START, (Int64.Parse(refillStart) + (long)refillCount * m_Interval).ToString());
                PlayerPrefs.Save();

                if (timerReachAction != null)
                {
                    timerReachAction();
                }
                if (curCount >= m_MaxCount)
                {
                    return;
                }
            }

            if (ticktockAction != null)
            {
                ticktockAction(m_Interval - (int)passed);
            }
        }
    }
}

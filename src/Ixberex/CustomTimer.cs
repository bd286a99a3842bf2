using System;
using UnityEngine;

namespace Ixberex
{
    /// <summary>
    /// Countdown on scaled time. UpdateSeconds adds time, holding at most maxInterval seconds, and
    /// starts a stopped timer (timerStartAction). When the time is spent, and the timer has run at
    /// least reachTimerSeconds, timerReachAction runs once and the timer stops. ForceStop stops it
    /// without the reach callback.
    /// </summary>
    public class CustomTimer
    {
        public Action timerStartAction;
        public Action timerReachAction;

        private float m_MaxInterval;
        private float m_ReachTimerSeconds;
        private float m_LeftSeconds;
        private float m_RunSeconds;
        private int m_TimerId = -1;

        public CustomTimer(float maxInterval, float reachTimerSeconds)
        {
            m_MaxInterval = maxInterval;
            m_ReachTimerSeconds = reachTimerSeconds;
        }

        public void UpdateSeconds(float seconds)
        {
            m_LeftSeconds = Mathf.Min(m_LeftSeconds + seconds, m_MaxInterval);
            if (m_TimerId != -1)
            {
                return;
            }

            m_RunSeconds = 0;
            m_TimerId = TMonoSingleton<Timer>.S.Post2Scale(OnTick, 0, -1);
            if (timerStartAction != null)
            {
                timerStartAction();
            }
        }

        public void ForceStop()
        {
            if (m_TimerId != -1)
            {
                TMonoSingleton<Timer>.S.Cancel(m_TimerId);
                m_TimerId = -1;
            }
            m_LeftSeconds = 0;
            m_RunSeconds = 0;
        }

        private void OnTick(int count)
        {
            m_LeftSeconds -= Time.deltaTime;
            m_RunSeconds += Time.deltaTime;
            if (m_LeftSeconds > 0 || m_RunSeconds < m_ReachTimerSeconds)
            {
                return;
            }

            ForceStop();
            if (timerReachAction != null)
            {
                timerReachAction();
            }
        }
    }
}

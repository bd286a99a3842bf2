using System;
using System.Collections.Generic;
using UnityEngine;

namespace Ixberex
{
    /// <summary>
    /// Repeating callbacks on real (unscaled) or scaled time. The callback gets the tick count,
    /// starting at 1. A repeat of -1 (or any value below 1) repeats until Cancel; an interval of 0
    /// ticks once a frame. Ids start at 1, so a cleared id of 0 or -1 cancels nothing.
    /// </summary>
    public class Timer : TMonoSingleton<Timer>
    {
        private class TimerItem
        {
            public int id;
            public Action<int> callback;
            public float interval;
            public int repeat;
            public bool isReally;
            public float elapsed;
            public int count;
            public bool isCancelled;
        }

        private int m_NextId = 1;
        private List<TimerItem> m_TimerList = new List<TimerItem>();

        public int Post2Really(Action<int> callback, float interval, int repeat = 1)
        {
            return Post(callback, interval, repeat, true);
        }

        public int Post2Scale(Action<int> callback, float interval, int repeat = 1)
        {
            return Post(callback, interval, repeat, false);
        }

        public void Cancel(int id)
        {
            for (int i = m_TimerList.Count - 1; i >= 0; i--)
            {
                if (m_TimerList[i].id == id)
                {
                    m_TimerList[i].isCancelled = true;
                    m_TimerList.RemoveAt(i);
                }
            }
        }

        private int Post(Action<int> callback, float interval, int repeat, bool isReally)
        {
            TimerItem item = new TimerItem();
            item.id = m_NextId++;
            item.callback = callback;
            item.interval = interval;
            item.repeat = repeat;
            item.isReally = isReally;
            m_TimerList.Add(item);
            return item.id;
        }

        private void Update()
        {
            float scaleDelta = Time.deltaTime;
            float realDelta = Time.unscaledDeltaTime;

            // Timers posted by a callback wait for the next Update; a timer cancelled by one is
            // skipped at once.
            foreach (TimerItem item in m_TimerList.ToArray())
            {
                if (item.isCancelled)
                {
                    continue;
                }

                item.elapsed += item.isReally ? realDelta : scaleDelta;
                while (!item.isCancelled && item.elapsed >= item.interval)
                {
                    item.elapsed = item.interval > 0 ? item.elapsed - item.interval : 0;
                    item.count++;
                    if (item.repeat > 0 && item.count >= item.repeat)
                    {
                        Cancel(item.id);
                    }

                    if (item.callback != null)
                    {
                        item.callback(item.count);
                    }

                    if (item.interval <= 0)
                    {
                        break;
                    }
                }
            }
        }
    }
}

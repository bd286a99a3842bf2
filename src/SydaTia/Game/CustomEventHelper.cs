    /*
     * Raises one-off events keyed by days since install and the total reward-video count. Init
     * builds nine thresholds covering days 3 to 5 and counts of 20, 30 and 40. After each ad,
     * OnShowADEnd reads both values from PlayerPrefs and sends every matching entry. Each entry
     * keeps its sent flag in PlayerPrefs under its own name, so it fires at most once across
     * sessions. The install date is stored the first time GetInstallDays runs.
     */
    using System;
    using System.Collections.Generic;
    using Ixberex;
    using UnityEngine;

    namespace SydaTia.Game
    {
        public class CustomEventHelper : TSingleton<CustomEventHelper>
        {
            /// <summary>
            /// PlayerPrefs key for the install date string, written by the first GetInstallDays
            /// call.
            /// </summary>
            const string KEY_APP_INSTALL_TIME = "key_install1027";

            public class BuyPlayerEventData
            {
                public int retainDay;
                public int rewardVideoCount;
                public string eventName;
                public bool isEventSent;

                public BuyPlayerEventData(int retainDay, int rewardVideoCount)
                {
                    this.retainDay = retainDay;
                    this.rewardVideoCount = rewardVideoCount;
                    // The name doubles as the PlayerPrefs key of the sent flag; for example (3,
                    // 20) gives "HQU3_20".
                    eventName = "HQU" + retainDay + "_" + rewardVideoCount;
                    // Restoring the flag from PlayerPrefs is what keeps an event from repeating
                    // after a restart.
                    isEventSent = (PlayerPrefs.GetInt(eventName, 0) == 1);
                }

                //判断场景条件
                public bool IsThisEventShouldBeSent(int retainDay, int rewardVideoCount)
                {
                    // Matches a window of ten counts on the exact day: the entry (3, 20) accepts
                    // counts 20 to 29, so the 20, 30 and 40 entries never overlap, and a count of
                    // 50 or more matches none.
                    return this.retainDay == retainDay && rewardVideoCount >= this.rewardVideoCount && rewardVideoCount <= (this.rewardVideoCount + 9);
                }

                public void SendEvent()
                {
                    // Repeated matches in the same window only log and store the flag the first
                    // time.
                    if (!isEventSent)
                    {
                        isEventSent = true;
                        PlayerPrefs.SetInt(eventName, 1);
                        Log.i(eventName + " is sent");
                    }
                }
            }

            List<BuyPlayerEventData> m_buyPlayerEventDataList = new List<BuyPlayerEventData>();

            /// <summary>
            /// Must run before OnShowADEnd, otherwise the list is empty and nothing fires; Clear
            /// stops repeated calls from adding duplicates.
            /// </summary>
            public void Init()
            {
                m_buyPlayerEventDataList.Clear();
                m_buyPlayerEventDataList.Add(new BuyPlayerEventData(3, 20));
                m_buyPlayerEventDataList.Add(new BuyPlayerEventData(3, 30));
                m_buyPlayerEventDataList.Add(new BuyPlayerEventData(3, 40));

                m_buyPlayerEventDataList.Add(new BuyPlayerEventData(4, 20));
                m_buyPlayerEventDataList.Add(new BuyPlayerEventData(4, 30));
                m_buyPlayerEventDataList.Add(new BuyPlayerEventData(4, 40));

                m_buyPlayerEventDataList.Add(new BuyPlayerEventData(5, 20));
                m_buyPlayerEventDataList.Add(new BuyPlayerEventData(5, 30));
                m_buyPlayerEventDataList.Add(new BuyPlayerEventData(5, 40));
            }

            public void OnShowADEnd()
            {
                int installDays = GetInstallDays();
                int rewardVideoCount = GetTotalRewardVideoCount();

                // Every matching entry is sent, not only the first one.
                foreach (var item in m_buyPlayerEventDataList)
                {
                    if (item.IsThisEventShouldBeSent(installDays, rewardVideoCount))
                    {
                        item.SendEvent();
                    }
                }
            }

            int GetTotalRewardVideoCount()
            {
                // The total comes from PlayerPrefs key "Reward0"; this class only reads it.
                var count = PlayerPrefs.GetInt("Reward0", 0);
                Log.i("Reward video count is: " + count);
                return count;
            }

            int GetInstallDays()
            {
                string timeStr = PlayerPrefs.GetString(KEY_APP_INSTALL_TIME, string.Empty);
                // The first call with no stored date treats today as the install day and saves it
                // at once.
                if (string.IsNullOrEmpty(timeStr))
                {
                    // ToLongDateString drops the time of day, so day counts are whole calendar
                    // days from that date.
                    timeStr = DateTime.Now.ToLongDateString();
                    PlayerPrefs.SetString(KEY_APP_INSTALL_TIME, timeStr);
                    PlayerPrefs.Save();
                }
                DateTime installTime = DateTime.Parse(timeStr);
                int passDay = GetPassDay(installTime);
                // Capped at 30, so very old installs report 30.
                if (passDay > 30)
                {
                    passDay = 30;
                }
                return passDay;
            }

            int GetPassDay(DateTime time)
            {
                DateTime curTime = DateTime.Now;
                // Across a year change, 365 days are added per year of difference: day 365 of one
                // year and day 2 of the next give 2 - 365 + 365 = 2.
                int passDay = curTime.DayOfYear - time.DayOfYear;
                if (curTime.Year != time.Year)
                {
                    passDay = passDay + (curTime.Year - time.Year) * 365;
                }
                return passDay;
            }
        }
    }

    /*
     * Holds the player's save section: coins, experience, diamonds and level, plus counters for
     * timing analytics. Coins and experience live in runtime fields that are mirrored to string
     * fields, which Init parses back after a load. Each mutator updates the mirror, marks the
     * section dirty and usually sends an EventSystem event. Time tracking covers play minutes per
     * day against Define.TIME_THRESHOLD, whole days since fistStartTime, and a first-login play
     * timer that only runs for new players who return within 45 seconds.
     */
    using Ixberex;
    using UnityEngine;
    using System;

    namespace SydaTia.Game
    {
        public class PlayerInfoData : DataDirtyHandler
        {
            /// <summary>
            /// Decimal string of m_CoinNum; this is what gets saved.
            /// </summary>
            public string coinNumStr;
            public string expStr;
            public string lastPlayTime;
            public int diamondCount;
            public int level;
            /// <summary>
            /// Counter treated as seconds: AddPlayDailyTime divides it by 60 to get minutes.
            /// </summary>
            public int daily_Time;
            /// <summary>
            /// Index of the next Define.TIME_THRESHOLD entry to report; it is reset each new day.
            /// </summary>
            public int indexDailyTime;
            public string fistStartTime;
            public int loginTime;
            public string loginTimeCheck;
            public bool isNewPlayer;
            /// <summary>
            /// -1 lets the first CheckAnalysisDaily reset the counters, since any pass day of 0 or
            /// more is greater.
            /// </summary>
            public int dataAnalysisPassDay = -1;
            /// <summary>
            /// Starting at -1 makes the first AddFirstLoginTime call report index 0.
            /// </summary>
            public int indexLoginTime = -1;
            public bool checkLoginTime = true;

            private BigInteger m_CoinNum;
            private long m_CurExp;
            /// <summary>
            /// Time.time of the last OnAddCoinNum event, used for the half-second throttle.
            /// </summary>
            private float m_LastSendEventTime;

            public void SetDefaultValue()
            {
                m_CoinNum = new BigInteger(0);
                coinNumStr = m_CoinNum.ToString();
                lastPlayTime = "0";
                // A new player starts at level 1 with 20 diamonds and no coins or experience.
                diamondCount = 20;
                m_CurExp = 0;
                expStr = m_CurExp.ToString();
                level = 1;
                isNewPlayer = true;
                SetDataDirty();
            }

            /// <summary>
            /// Must run after a load before the coin or experience getters, because only the string
            /// fields are saved.
            /// </summary>
            public void Init()
            {
                m_CoinNum = new BigInteger(coinNumStr);
                m_CurExp = Int64.Parse(expStr);
                if (m_CurExp < 0)
                {
                    m_CurExp = 0;
                }
            }

            public BigInteger GetCoinNum() { return m_CoinNum; }
            public int GetDiamondNum() { return diamondCount; }
            public long GetExp() { return m_CurExp; }
            public void SetExp(long exp)
            {
                m_CurExp = exp;

                if (m_CurExp < 0)
                {
                    m_CurExp = 0;
                }

                expStr = m_CurExp.ToString();

                SetDataDirty();
            }

            public void AddCoinNum(BigInteger delta)
            {
                // Coins are not clamped, so a negative delta can take the total below zero.
                m_CoinNum = m_CoinNum + delta;
                coinNumStr = m_CoinNum.ToString();

                // 0.5秒内 不会重复发送多次
                if (Time.time - m_LastSendEventTime > 0.5f)
                {
                    // The first send needs Time.time above 0.5, because the stored time starts at
                    // 0.
                    m_LastSendEventTime = Time.time;
                    TSingleton<EventSystem>.S.Send(EventID.OnAddCoinNum);
                }

                // The mission section gets the same delta but ignores negative ones.
                TSingleton<GameDataMgr>.S.GetMissionData().AddCoinNum(delta);
                SetDataDirty();
            }

            public void AddDiamondNum(int delta)
            {
                diamondCount += delta;
                // Diamonds are clamped at zero, and the event is still sent.
                if (diamondCount < 0)
                {
                    diamondCount = 0;
                }

                TSingleton<EventSystem>.S.Send(EventID.OnAddDiamondNum);
                SetDataDirty();
            }

            public void AddLevel(int deltaLevel)
            {
                level += deltaLevel;
                // Only a negative result is reset, and it is reset to 1.
                if (level < 0)
                {
                    level = 1;
                }

                // A level change empties the experience bar and saves before OnPlayerLevelUp goes
                // out.
                m_CurExp = 0;
                expStr = m_CurExp.ToString();
                SetDataDirty();
                TSingleton<EventSystem>.S.Send(EventID.OnPlayerLevelUp);
            }

            public void SetLevel(int value)
            {
                level = value;
                SetDataDirty();
            }

            public void AddExp(long deltaExp)
            {
                // At max level, experience is not added at all.
                if (level >= Define.PLAYER_MAX_LEVEL)
                {
                    return;
                }

                m_CurExp += deltaExp;
                // The table values are cumulative: if level 2 needed 100 and level 3 needed 250,
                // the bar would hold 150. Experience is capped there and OnLevelExpFull is sent
                // with the level. No level-up happens here, and the event repeats on each call
                // while the bar is full.
                long curLevelNeedExp = TDLevelConfigTable.GetPlayerUpgradeNeedExp(level);
                long nextLevelNeedExp = TDLevelConfigTable.GetPlayerUpgradeNeedExp(level + 1);
                long upToNextLevelExp = nextLevelNeedExp - curLevelNeedExp;
                if (m_CurExp >= upToNextLevelExp)
                {
                    m_CurExp = upToNextLevelExp;
                    TSingleton<EventSystem>.S.Send(EventID.OnLevelExpFull, level);
                }

                expStr = m_CurExp.ToString();
                SetDataDirty();
            }

            public void SetLastPlayTime(string time)
            {
                // Both strings must parse as Int64 (the default is "0"), and only a larger value
                // replaces the stored one.
                if (Int64.Parse(time) > Int64.Parse(lastPlayTime))
                {
                    lastPlayTime = time;
                    SetDataDirty();
                }
            }

            /// <summary>
            /// 每天玩的时间
            /// </summary>
            public void AddPlayDailyTime()
            {
                daily_Time++;
                int minutes = daily_Time / 60;
                // Once every threshold has been reported, the counter still grows but the section
                // is no longer marked dirty.
                if (indexDailyTime >= Define.TIME_THRESHOLD.Length)
                {
                    return;
                }
                // At most one threshold is reported per call, then the index moves on.
                if (minutes >= Define.TIME_THRESHOLD[indexDailyTime])
                {
                    TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("TimePerDay", Define.TIME_THRESHOLD[indexDailyTime].ToString());
                    indexDailyTime++;
                }
                SetDataDirty();
            }

            public void CheckAnalysisDaily()
            {
                // A new day since the last check resets the per-day counters and records that day.
                if (GetPassDay() > dataAnalysisPassDay)
                {
                    dataAnalysisPassDay = GetPassDay();
                    daily_Time = 0;
                    indexDailyTime = 0;
                    SetDataDirty();
                }
            }

            /// <summary>
            /// 第一次安装到现在经过了多少天
            /// </summary>
            public int GetPassDay()
            {
                // Throws if fistStartTime is unset or unparsable; GameData.OnDataLoadFinish fills
                // it in.
                DateTime firstTime = DateTime.Parse(fistStartTime);
                DateTime curTime = DateTime.Now;
                // A year change adds the days of the years between, leap days included: day 360
                // of a 365-day year, then day 5 of the next year, gives 10.
                int passDay = curTime.DayOfYear - firstTime.DayOfYear;
                if (curTime.Year != firstTime.Year)
                {
                    passDay = passDay + (new DateTime(curTime.Year, 1, 1) - new DateTime(firstTime.Year, 1, 1)).Days;
                }
                return passDay;
            }

            /// <summary>
            /// 记录游戏时间戳
            /// </summary>
            public void SetLoginTime()
            {
                // Stores the current timestamp, which CheckLoginTimeAvaliavle later compares
                // against.
                loginTimeCheck = GameExtensions.GetTimeStamp();
                SetDataDirty();
            }

            /// <summary>
            /// 玩家返回游戏时 检测是否超时
            /// </summary>
            public void CheckLoginTimeAvaliavle()
            {
                // Once checkLoginTime is false, nothing here sets it back, so the first-login
                // timer stops for good.
                if (checkLoginTime)
                {
                    // A returning player stops the timer at once, and the rest of the check still
                    // runs.
                    if (!isNewPlayer)//不是新玩家不做统计
                    {
                        checkLoginTime = false;
                        SetDataDirty();
                    }

                    // Without a stored timestamp, the timer keeps running.
                    if (string.IsNullOrEmpty(loginTimeCheck))
                    {
                        return;
                    }

                    // A gap of more than 45 seconds since SetLoginTime stops the timer.
                    long intervalSec = GameExtensions.GetSecFromTimestamps(loginTimeCheck);
                    if (intervalSec > 45)// 45秒以上的不做统计
                    {
                        checkLoginTime = false;
                        SetDataDirty();
                    }
                }
            }

            /// <summary>
            /// Each call adds one to loginTime. Index 0 is reported on the first call and 1 on the
            /// second (minutes 0 is at least 0); after that, index n+1 is reported when loginTime
            /// reaches n × 60, for example 2 at 60 and 3 at 120.
            /// </summary>
            public void AddFirstLoginTime()
            {
                if (checkLoginTime)
                {
                    loginTime++;
                    int minnutes = loginTime / 60;
                    if (minnutes >= indexLoginTime)
                    {
                        indexLoginTime++;

                        TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("LifeTimeFirstLogin", indexLoginTime.ToString());
                        Log.i("LifeTimeFirstLogin : " + indexLoginTime);
                    }
                    SetDataDirty();
                }
            }
        }
    }

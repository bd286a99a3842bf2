/*
 * Runs the game session. A coroutine starts the config tables and manager singletons over several
 * frames and reports load progress. It then opens the main panel and hands control back through a
 * callback. While the game runs, it stamps and saves the last play time every minute and on pause,
 * and adds play time every second. On start or resume, it turns the gap since the last stamp into
 * an offline coin reward shown in a panel. Pause, focus and quit notifications reach it through
 * event handlers registered during startup.
 */
using UnityEngine;
using Ixberex;
using System.Collections;
using System;
using System.Collections.Generic;
using LitJson;

namespace SydaTia.Game
{
    public class GameplayMgr : TMonoSingleton<GameplayMgr>
    {
        [SerializeField]
        private Transform m_EntityRoot;

        /// <summary>
        /// Handle of the repeating one-minute timer that calls OnGameTimeRecord.
        /// </summary>
        int m_GameplayTimer;

        /// <summary>
        /// Handle of the per-second timer. It starts at -1, so the Cancel in StartTimeRecord
        /// receives -1 before any timer has been posted.
        /// </summary>
        int m_GameplayTimerSec = -1;

        public int watchSuperUPAdCount;

        public int notWatchSuperUPAdCount;

        public int upgradeClickCount;

        /// <summary>
        /// Seconds since the stored last play time. CheckTimeReward sets it even when the gap is
        /// too short for a reward.
        /// </summary>
        public int offlineTime;

        private int m_SuperUpInterval;

        public bool isAdPause = false;

        public GameplayMgr()
        {
        }

        #region 游戏生命周期

        public void InitGameplay(System.Action callback)
        {
            StartCoroutine(Init(callback));
        }

        /// <summary>
        /// Each yield return null ends a frame, so the four stages run across separate frames, and
        /// each stage sends a load-progress value of 0.2.
        /// </summary>
        private IEnumerator Init(System.Action callback)
        {
            TDPassiveSkillConfigTable.Init();
            TDMissionConfigTable.Init();
            TSingleton<GameDataMgr>.S.Init();
            TSingleton<EventSystem>.S.Send(EventID.OnUpdateLoadProgress, 0.2f);
            yield return null;

            TSingleton<GameConfig>.S.Init();
            TMonoSingleton<EffectMgr>.S.Init();
            TSingleton<InputMgr>.S.Init();
            TSingleton<GameStateMgr>.S.Init();
            TSingleton<EventSystem>.S.Send(EventID.OnUpdateLoadProgress, 0.2f);
            yield return null;

            TSingleton<UIMsgHandler>.S.Init();
            TSingleton<UILoader>.S.Init();
            TSingleton<PopDialogMgr>.S.Init();
            TSingleton<EventSystem>.S.Send(EventID.OnUpdateLoadProgress, 0.2f);
            yield return null;

            TSingleton<FellowSpawnerMgr>.S.Init();
            TMonoSingleton<AudioMgr>.S.OnSingletonInit();

            //设置数据为对应版本
            TSingleton<GameDataMgr>.S.SetDataByVersion();

            //event
            TSingleton<EventSystem>.S.Register(EngineEventID.OnApplicationQuit, ApplicationQuit);
            TSingleton<EventSystem>.S.Register(EngineEventID.OnApplicationPauseChange, OnGamePauseChange);
            TSingleton<EventSystem>.S.Register(EngineEventID.OnApplicationFocusChange, OnGameFocusChange);

            TMonoSingleton<UIMgr>.S.OpenPanel(UIID.MainGamePanel);
            TSingleton<GameDataMgr>.S.GetPlayerInfoData().CheckAnalysisDaily();
            TSingleton<GameDataMgr>.S.GetPlayerInfoData().CheckLoginTimeAvaliavle();
            // CheckTimeReward must run before StartTimeRecord, because StartTimeRecord at once
            // overwrites lastPlayTime with the current stamp, and the measured offline gap would
            // then be about zero.
            CheckTimeReward();
            StartTimeRecord();
           
            m_SuperUpInterval = Define.FREE_UPGRADE_TIME_COUNTER;

            TSingleton<CustomEventHelper>.S.Init();

            TSingleton<EventSystem>.S.Send(EventID.OnUpdateLoadProgress, 0.2f);
            yield return null;

            // The logo panel closes only after every stage, and the callback runs last, so callers
            // resume with all these managers initialised.
            TMonoSingleton<UIMgr>.S.ClosePanelAsUIID(UIID.LogoPanel);
            callback();
        }

        public void StartTimeRecord()
        {
            // Stamps and saves at once instead of waiting for the first minute tick.
            OnGameTimeRecord(0);
            //每分钟记录一次
            m_GameplayTimer = TMonoSingleton<Timer>.S.Post2Really(OnGameTimeRecord, 60, -1);

            // Cancelling the previous per-second timer first means a second call to
            // StartTimeRecord leaves one per-second callback, not two.
            TMonoSingleton<Timer>.S.Cancel(m_GameplayTimerSec);
            m_GameplayTimerSec = TMonoSingleton<Timer>.S.Post2Really(OnGameTimeRecordSec, 1, -1);
            // A count of 0 adds no play time, because OnGameTimeRecordSec acts only on counts
            // above 0.
            OnGameTimeRecordSec(0);
        }

        private void OnGamePauseChange(int key, params object[] args)
        {
            // args[0] carries the paused flag, and false means the app has resumed.
            bool paused = (bool)args[0];
            if (!paused)
            {
                Log.i("Game Unpause.");
                // On resume, the login check and the offline reward run against the stamp saved
                // when the pause began.
                TSingleton<GameDataMgr>.S.GetPlayerInfoData().CheckLoginTimeAvaliavle();
                CheckTimeReward();
            }
            else
            {
                Log.i("Game paused.");
                // On resume, CheckTimeReward measures from lastPlayTime, which is stamped and
                // saved here as well as by the minute timer.
                TSingleton<GameDataMgr>.S.GetPlayerInfoData().SetLoginTime();
                OnGameTimeRecord(0);
            }
        }

        private void OnGameFocusChange(int key, params object[] args)
        {
            bool focus = (bool)args[0];
            // Saving on focus loss keeps the data when the app goes to the background.
            if (focus == false)
            {
                TSingleton<GameDataMgr>.S.Save();
            }
        }

        #endregion

        void Update()
        {
            // Keys 7, 8, D and 9 add coins, experience or diamonds, or open the boss-fight-over
            // panel.
            if (Input.GetKeyDown(KeyCode.Alpha7))
            {
                TSingleton<GameDataMgr>.S.GetPlayerInfoData().AddCoinNum(new BigInteger("999999999999999999999999999"));
            }
            if (Input.GetKeyDown(KeyCode.Alpha8))
            {
                TSingleton<GameDataMgr>.S.GetPlayerInfoData().AddExp(1000000000);
            }

            if (Input.GetKeyDown(KeyCode.D))
            {
                TSingleton<GameDataMgr>.S.GetPlayerInfoData().AddDiamondNum(100);
            }
            if (Input.GetKeyDown(KeyCode.Alpha9))
            {
                TMonoSingleton<UIMgr>.S.OpenPanel(UIID.BossFightOverPanel, false, 2);
            }
        }

        public int SuperInterval()
        {
            // Resets the interval to FREE_UPGRADE_TIME_COUNTER before returning it, so each call
            // gives that constant.
            m_SuperUpInterval = Define.FREE_UPGRADE_TIME_COUNTER;
            return m_SuperUpInterval;
        }

        public bool UpgradeClickEnough()
        {
            // Returns false only when the changed tutorial is active and the highest unlocked
            // block is below the trigger id. At or past the trigger, or with the tutorial
            // unchanged, every path returns true, whether or not the UPGRADE guide has finished.
            bool tutorialChanged = AbTestActor.IsTutorialChanged();
            int curID = TSingleton<GameDataMgr>.S.GetBlockData().GetMaxUnlockedBlockId();

            //如果触发了倍速教多
            if (tutorialChanged)
            {
                //如果当前地块小于触发教学的ID，则说明不满足条件
                if (curID < Define.SUPER_UPGRADE_TUTORIAL_TRIGGER_BLOCK_ID)
                {
                    return false;
                }
                else if (curID == Define.SUPER_UPGRADE_TUTORIAL_TRIGGER_BLOCK_ID)
                {
                    if (!TMonoSingleton<GuideMgr>.S.IsGuideFinish((int)GuideID.UPGRADE))
                    {
                        return true;
                    }
                }
            }
            return true;
        }

        private void OnGameTimeRecord(int count)
        {
            TSingleton<GameDataMgr>.S.GetPlayerInfoData().CheckAnalysisDaily();
            // Each minute the current timestamp becomes lastPlayTime and the data is saved, so the
            // next CheckTimeReward measures from the latest minute tick or pause stamp.
            TSingleton<GameDataMgr>.S.GetPlayerInfoData().SetLastPlayTime(GameExtensions.GetTimeStamp());
            TSingleton<GameDataMgr>.S.Save();
        }

        private void CheckTimeReward()
        {
            string lastPlayStamp = TSingleton<GameDataMgr>.S.GetPlayerInfoData().lastPlayTime;
            // A stored stamp of "0" skips the reward entirely.
            if (lastPlayStamp != "0")
            {
                DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, 0);
                string backTime = GameExtensions.GetTimeStamp();
                if (!string.IsNullOrEmpty(backTime))
                {
                    long lastTime;
                    // If parsing fails, lastTime stays 0, so the gap is measured from the Unix
                    // epoch.
                    long.TryParse(lastPlayStamp, out lastTime);
                    DateTime lastPlayUtc = epoch.AddSeconds(lastTime);
                    int offTime = (int)(DateTime.UtcNow - lastPlayUtc).TotalSeconds;
                    offlineTime = offTime;
                    Log.i("offline time" + offTime);
                    if (offTime < Define.OFFLINE_MIN_TIME)
                    {
                        return;
                    }
                    int maxOfflineTime = TDLevelConfigTable.GetData(TSingleton<GameDataMgr>.S.GetPlayerInfoData().level).offineTime;
                    Debug.Log("Offline Time: " + maxOfflineTime);
                    Debug.Log("Income Rate : " + TSingleton<GameDataMgr>.S.GetBlockData().GetTotalCoinIncreaseSpeed());
                    // Uses the smaller of the level's cap and the gap. With an income speed of 50,
                    // a cap of 3600 and a gap of 7200 seconds, 50 × 3600 = 180000 is divided by
                    // OFFLINE_MONEY_RATE, and the same capped seconds go to the panel.
                    BigInteger reward = TSingleton<GameDataMgr>.S.GetBlockData().GetTotalCoinIncreaseSpeed() * Mathf.Min(maxOfflineTime,offTime) / Define.OFFLINE_MONEY_RATE;
                    Debug.Log("Offline Income : "+ reward);
                    TMonoSingleton<UIMgr>.S.OpenTopPanel(UIID.OfflinePanel, null, reward, Mathf.Min(maxOfflineTime,offTime));

                }
            }
        }

        private void OnGameTimeRecordSec(int count)
        {
            if (count > 0)
            {
                // Only timer ticks, whose count is above 0, add daily and first-login play time.
                TSingleton<GameDataMgr>.S.GetPlayerInfoData().AddPlayDailyTime();
                TSingleton<GameDataMgr>.S.GetPlayerInfoData().AddFirstLoginTime();
            }
        }

        private void ApplicationQuit(int key, params object[] args)
        {
            // Quitting records the login time, as pausing does.
            TSingleton<GameDataMgr>.S.GetPlayerInfoData().SetLoginTime();
        }
    }
}

/*
 * Keeps game-wide values computed at run time: talent ratios per talent id, the fellow speed scale
 * used in income math, and two timed boosts. The money boost doubles the static time scale and
 * ends through a repeating timer callback, which also reports the time left. The level boost
 * doubles levelIncreaseScale, which experience rewards read, until its timer fires. Init must run
 * before any ratio getter, because it registers for talent upgrades and fills the ten-entry talent
 * list that the getters index.
 */
using Ixberex;
using System.Collections.Generic;
using UnityEngine;

namespace SydaTia.Game
{
    public class GameConfig : TSingleton<GameConfig>
    {
        /// <summary>
        /// Shared static time multiplier: 2 while a money boost runs, 1 otherwise.
        /// </summary>
        public static float s_TimeScale = 1f;
        /// <summary>
        /// Time left of the money boost as of its latest timer callback; a new boost adds its time
        /// to this value.
        /// </summary>
        int m_SpeedUpLeftTime = 0;
        int m_SpeedUpInitTime = 0;
        public float levelIncreaseScale = 1f;

        /// <summary>
        /// -1 means not yet computed. The refresh sets 0.5, so readers get 0.5; if the value stayed
        /// -1, the getter would fall back to 1. Income math multiplies it by 10 and truncates, so
        /// 0.5 becomes 5.
        /// </summary>
        float m_FellowMoveSpeedScaleInRemoteCofing = -1;
        public float fellowMoveSpeedScaleInRemoteCofing
        {
            get
            {
                if (m_FellowMoveSpeedScaleInRemoteCofing == -1)
                {
                    RefreshFellowSpeedScale();
                }
                if (m_FellowMoveSpeedScaleInRemoteCofing == -1)
                {
                    m_FellowMoveSpeedScaleInRemoteCofing = 1;
                }
                return m_FellowMoveSpeedScaleInRemoteCofing;
            }
        }

        /// <summary>
        /// Timer handles; -1 while no boost timer is running.
        /// </summary>
        int m_MoneySpeedUpTimer = -1;
        int m_ExpSpeedUpTimer = -1;

        public List<float> talentSkillValue = new List<float>();
        public void Init()
        {
            TSingleton<EventSystem>.S.Register(EventID.OnTalentUpgraded, HandleEvent);
            // Index i holds the ratio for talent id i + 1, covering ids 1 to 10.
            for (int i = 0; i <= 9; i++)
            {
                talentSkillValue.Add(GetTalentRatio(i + 1));
            }
        }


        void RefreshFellowSpeedScale()
        {
            m_FellowMoveSpeedScaleInRemoteCofing = 0.5f;
        }

        /// <summary>
        /// Ratio = config skill value * talent level / 100; skill value 5 at level 4 gives 0.2. The
        /// product is an integer and the division is float.
        /// </summary>
        float GetTalentRatio(int talentId)
        {
            TDPassiveSkillConfigTable.TalentItemData tData = TDPassiveSkillConfigTable.GetTalentItemData(talentId);
            int ratio = tData.skillValue;
            int level = TSingleton<GameDataMgr>.S.GetTalentData().GetTalentData(talentId).level;
            float skillRatio = ((ratio * level) / 100f);
            Log.i("Skill" + tData.type + " ratio is: " + skillRatio);
            return skillRatio;
        }

        void HandleEvent(int eventId, params object[] param)
        {
            switch (eventId)
            {
                case (int)EventID.OnTalentUpgraded:
                    // param[0] must be a talent id from 1 to 10, because it indexes the list
                    // directly.
                    int talentId = (int)param[0];
                    float ratio = GetTalentRatio(talentId);
                    talentSkillValue[talentId - 1] = ratio;
                    Log.i("Talent id: " + talentId + " ratio is: " + ratio);
                    break;
            }
        }

        /// <summary>
        /// Cancels a running boost and carries its remaining time over. Example: 30 left plus a new
        /// 60 gives an initial time of 90, which is announced and passed to the timer as the call
        /// count.
        /// </summary>
        public void StartMoneySpeedUp(int time)
        {
            if (m_MoneySpeedUpTimer != -1)
            {
                TMonoSingleton<Timer>.S.Cancel(m_MoneySpeedUpTimer);
            }
            m_SpeedUpInitTime = m_SpeedUpLeftTime + time;
            s_TimeScale = 2f;
            TSingleton<EventSystem>.S.Send(EventID.OnMoneySpeedUp, m_SpeedUpInitTime);
            m_MoneySpeedUpTimer = TMonoSingleton<Timer>.S.Post2Really(StopMoneySpeedUp, 1f, m_SpeedUpInitTime);
        }

        /// <summary>
        /// count is taken as the number of ticks so far. With initial time 90 and count 10, 80 are
        /// left and reported. When count reaches the initial time, the boost ends, the time left is
        /// 0 and the time scale returns to 1.
        /// </summary>
        void StopMoneySpeedUp(int count)
        {
            m_SpeedUpLeftTime = m_SpeedUpInitTime - count;
            TSingleton<EventSystem>.S.Send(EventID.OnRefreshSpeedUpTime, m_SpeedUpLeftTime);
            if (count == m_SpeedUpInitTime)
            {
                m_MoneySpeedUpTimer = -1;
                s_TimeScale = 1f;
                TSingleton<EventSystem>.S.Send(EventID.OnMoneySpeedDown);
            }
        }

        /// <summary>
        /// Unlike the money boost, a restart adds no time. It cancels the old timer and starts a
        /// new one for the given time.
        /// </summary>
        public void StartLevelSpeedUp(int time)
        {
            if (m_ExpSpeedUpTimer != -1)
            {
                TMonoSingleton<Timer>.S.Cancel(m_ExpSpeedUpTimer);
            }
            levelIncreaseScale = 2f;
            TSingleton<EventSystem>.S.Send(EventID.OnExpSpeedUp, time);
            m_ExpSpeedUpTimer = TMonoSingleton<Timer>.S.Post2Really(StopLevelSpeedUp, time, 1);
        }

        private void StopLevelSpeedUp(int count)
        {
            levelIncreaseScale = 1f;
            m_ExpSpeedUpTimer = -1;
            TSingleton<EventSystem>.S.Send(EventID.OnExpSpeedDown);
        }
        /// <summary>
        /// Ids outside 1 to 10 are clamped, so they read the first or last entry instead of
        /// failing.
        /// </summary>
        float GetSkillValue(int talentId)
        {
            talentId = Mathf.Clamp(talentId, 1, 10);
            return talentSkillValue[talentId - 1];
        }

        //总收益
        float GetAllIncomSkillValue()
        {
            float skillValue = GetSkillValue((int)TDPassiveSkillConfigTable.TalentType.AllIncom);//总收益ID=1
            return skillValue;
        }
        //经验加成
        public float GetExpRatio()
        {
            float allIncomeValue = GetAllIncomSkillValue();
            float skillValue = GetSkillValue((int)TDPassiveSkillConfigTable.TalentType.ExpEnhance);//经验加成ID=2
            return allIncomeValue + skillValue;
        }
        //离线加成
        public float GetOfflineRatio()
        {
            float allIncomeValue = GetAllIncomSkillValue();
            float skillValue = GetSkillValue((int)TDPassiveSkillConfigTable.TalentType.OfflineEarning);//离线加成ID=3
            return allIncomeValue + skillValue;
        }

        //vip 加成
        public float GetPhoneVipRatio()
        {
            float allIncomeValue = GetAllIncomSkillValue();
            float skillValue = GetSkillValue((int)TDPassiveSkillConfigTable.TalentType.VIPEnhance);
            return allIncomeValue + skillValue;
        }

        /// <summary>
        /// Uses the raw id 5 and, unlike the other ratio getters, does not add the all-income
        /// value.
        /// </summary>
        public float GetUpgradeDecreaseRatio()
        {
            float skillValue = GetSkillValue(5);//升级费用减少ID=5
            return skillValue;
        }

        public float GetStreetIncomeRatio()
        {
            float allIncomeValue = GetAllIncomSkillValue();
            float skillValue = GetSkillValue((int)TDPassiveSkillConfigTable.TalentType.StreetEnhance);//ID=5
            return allIncomeValue + skillValue;
        }

        public float GetHarborIncomeRatio()
        {
            float allIncomeValue = GetAllIncomSkillValue();
            float skillValue = GetSkillValue((int)TDPassiveSkillConfigTable.TalentType.HarborEnhance);//ID=6
            return allIncomeValue + skillValue;
        }

        public float GetWineIncomeRatio()
        {
            float allIncomeValue = GetAllIncomSkillValue();
            float skillValue = GetSkillValue((int)TDPassiveSkillConfigTable.TalentType.WineEnhance);//ID=7
            return allIncomeValue + skillValue;
        }

        public float GetTobaccoIncomeRatio()
        {
            float allIncomeValue = GetAllIncomSkillValue();
            float skillValue = GetSkillValue((int)TDPassiveSkillConfigTable.TalentType.TobaccoEnhance);//ID=8
            return allIncomeValue + skillValue;
        }

        public float GetBlackMarketIncomeRatio()
        {
            float allIncomeValue = GetAllIncomSkillValue();
            float skillValue = GetSkillValue((int)TDPassiveSkillConfigTable.TalentType.BlackMarketEnhance);//ID=9
            return allIncomeValue + skillValue;
        }

        public float GetCasinoIncomeRatio()
        {
            float allIncomeValue = GetAllIncomSkillValue();
            float skillValue = GetSkillValue((int)TDPassiveSkillConfigTable.TalentType.CasinoEnhance);//ID=10
            return allIncomeValue + skillValue;
        }
    }
}

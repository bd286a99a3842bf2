/*
 * A block building that adds its block's income to the player's coins on a fixed interval, scaled
 * by the game time scale and the click speed, and shows a coin effect at its own position. Update
 * does nothing until Init supplies the block data and the interval. Talent upgrade events refresh
 * a stored ratio.
 */
using DG.Tweening;
using Ixberex;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class Casino : EventObj
    {
        private float m_GetMoneyTime;
        private float m_GetMoneyInterval;

        /// <summary>
        /// Guards Update, which would otherwise read m_BlockItemData before Init has set it.
        /// </summary>
        private bool m_IsInited;

        private BlockData.BlockItemData m_BlockItemData;

        private float m_TalentRatio;

        private float m_SpeedScale = 1f;

        public void Init(BlockData.BlockItemData data)
        {
            m_BlockItemData = data;
            m_GetMoneyInterval = TDBlockConfigTable.GetIncomeInterval(data.blockId);
            m_IsInited = true;
        }

        private void Update()
        {
            if (!m_IsInited)
            {
                return;
            }

            m_GetMoneyTime += Time.deltaTime;
            // Example: an 8 s interval at time scale 1 and speed scale 2 pays every 4 s; any time
            // past the threshold is dropped when the timer resets to zero.
            if (m_GetMoneyTime >= m_GetMoneyInterval / GameConfig.s_TimeScale / m_SpeedScale)
            {
                m_GetMoneyTime = 0f;
                GetMoney();
            }
        }

        public void IncreaseSpeed(bool increase)
        {
            if (increase)
            {
                m_SpeedScale = Define.CLICK_SPEED_SCALE;
            }
            else
            {
                m_SpeedScale = 1f;
            }
        }

        protected void GetMoney()
        {
            // Income is read from the block data on every payout rather than cached.
            BigInteger income = m_BlockItemData.GetIncome();
            TSingleton<GameDataMgr>.S.GetPlayerInfoData().AddCoinNum(income);

            PlayCoinRewardEffect(income, GetComponent<RectTransform>().anchoredPosition3D);
        }

        protected void PlayCoinRewardEffect(BigInteger coinNum, Vector3 pos)
        {
            GameObject coinReward = Ixberex.TSingleton<UILoader>.S.SpawnCoinReward();
            // The effect goes under this object's parent, the same space as the anchoredPosition3D
            // passed in from GetMoney.
            coinReward.transform.SetParent(transform.parent);
            coinReward.GetComponent<CoinReward>().ShowCoinRewardEffect(pos, coinNum);
        }

        protected override void SetInterestEvent()
        {
            m_InteresetEvents = new int[] { 
                (int)EventID.OnTalentUpgraded
            };
        }

        public override void HandleEvent(int eventId, params object[] param)
        {
            if(eventId == (int)EventID.OnTalentUpgraded)
            {
                RefreshTalentRatio();
            }
        }

        protected void RefreshTalentRatio()
        {
            m_TalentRatio = TSingleton<GameConfig>.S.GetTobaccoIncomeRatio();
        }
    }
}

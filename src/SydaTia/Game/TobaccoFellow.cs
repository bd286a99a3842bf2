/*
 * Keeps a tobacco worker in place and pays income at an interval taken from the block table, with
 * a small random jitter for each payment. After each payment it idles for up to 0.2 seconds, then
 * resumes the work animation.
 */
using DG.Tweening;
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
    public class TobaccoFellow : FellowBase
    {
        private Transform m_SpawnPos;
        private float m_GetMoneyTime = 0;
        private float m_GetMoneyInterval = 0;
        private float m_DelayTime = 0;
        private float m_DeltaTime = 0;
        private float m_WaitTime = 0;

        private bool m_StartGetMoney = true;

        public void Init(BlockContent blockContent, Transform spawnPos)
        {
            Init(blockContent);
            m_SpawnPos = spawnPos;
            // Interval in seconds for this block, before time and speed scaling.
            m_GetMoneyInterval = TDBlockConfigTable.GetIncomeInterval(m_BlockItemData.blockId);
            PlayAnim("factory_work", true);
            m_StartGetMoney = true;
            m_DeltaTime = Random.Range(-0.5f, 0.5f);
            // A jitter of plus or minus half a second is rolled here and after each payment;
            // m_DelayTime is rolled but not read by the timer.
            m_DelayTime = Random.Range(0f, 10f);
        }

        protected override void Update()
        {
            base.Update();

            // Paused during the short idle after a payment, so neither the timer nor payments
            // advance.
            if (!m_StartGetMoney)
            {
                return;
            }

            m_GetMoneyTime += Time.deltaTime;

            // Interval shrinks with game speed and speed scale; e.g. (4 + 0.3) / 2 / 1 = 2.15 seconds.
            if (m_GetMoneyTime >= (m_GetMoneyInterval + m_DeltaTime) / GameConfig.s_TimeScale / m_SpeedScale)
            {
                m_DeltaTime = Random.Range(-0.5f, 0.5f);
                m_GetMoneyTime = 0;

                GetMoney();
                m_StartGetMoney = false;

                float delayIdleTime = Random.Range(0, 0.2f);
                PlayAnim("common_idle1", true);
                // Counting restarts only after the delay, so the idle time adds to the gap between
                // payments.
                this.CallWithDelay(() => {                 
                    m_StartGetMoney = true;
                    PlayAnim("factory_work", true);
                }, delayIdleTime);
            }
        }

        protected override void RefreshTalentRatio()
        {
            base.RefreshTalentRatio();
            m_TalentRatio = TSingleton<GameConfig>.S.GetTobaccoIncomeRatio();
        }
    }
}

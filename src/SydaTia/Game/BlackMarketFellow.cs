/*
 * A block fellow that, after a random start delay, pays its block's income on a timer and now and
 * then shows a pop dialog above itself. Init reads the income interval, starts the intro loop,
 * picks a random facing and queues the block's skin. OnEnable arms a delayed start flag, and until
 * that flag is set Update runs only the base skin and visibility work.
 */
using DG.Tweening;
using Ixberex;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class BlackMarketFellow : FellowBase
    {
        private float m_GetMoneyTime;
        private float m_GetMoneyInterval;

        private float m_DelayTime;
        private bool m_StartGetMoney;

        /// <summary>
        /// Facing sign, 1 or -1; it is written straight into the x scale, so -1 mirrors the fellow.
        /// </summary>
        private int m_Dir = 1;

        public void Init(BlockContent blockContent)
        {
            base.Init(blockContent);
            m_GetMoneyInterval = TDBlockConfigTable.GetIncomeInterval(m_BlockItemData.blockId);
            PlayAnim("market_intro", true);

            m_DelayTime = UnityEngine.Random.Range(0f, 3f);
            // Integer Range(0, 100) yields 0 to 99, so 49 of the 100 values face 1 and 51 face -1.
            m_Dir = (UnityEngine.Random.Range(0, 100) > 50) ? 1 : -1;
            transform.localScale = new Vector3(m_Dir, 1f, 1f);
            SetSkin(m_BlockItemData.GetSkinName());
        }

        private float m_SayTime;
        /// <summary>
        /// Starts at 4 s and is re-rolled to between 2 and 6 s after each chat check.
        /// </summary>
        private float m_SayInterval = 4f;

        private void OnEnable()
        {
            // m_DelayTime is read when OnEnable runs, so the wait uses whatever delay is set at
            // that moment.
            this.CallWithDelay(() =>
            {
                m_StartGetMoney = true;
            }, m_DelayTime);
        }

        protected override void Update()
        {
            base.Update();          
            if (!m_StartGetMoney)
            {
                return;
            }

            m_GetMoneyTime += Time.deltaTime;
            // Game and click speed shorten the wait: an interval of 6 s at time scale 2 and speed
            // scale 1 pays every 3 s.
            if (m_GetMoneyTime >= m_GetMoneyInterval / GameConfig.s_TimeScale / m_SpeedScale)
            {
                m_GetMoneyTime = 0f;
                GetMoney();
            }

            // Chat time only builds up after the start flag is set, because the early return above
            // skips it.
            m_SayTime += Time.deltaTime;            
            if(m_SayTime >= m_SayInterval)
            {
                SaySomething();
            }
        }

        private void SaySomething()
        {
            m_SayTime = 0f;
            m_SayInterval = 4f + UnityEngine.Random.Range(-2f, 2f);

            int randomNum = UnityEngine.Random.Range(0, 120);
            // Integer Range(0, 120) yields 0 to 119, so 69 of 120 checks (about 57%) show a
            // dialog; the others only restart the timer.
            if(randomNum > 50)
            {
                Vector3 pos = GetComponent<RectTransform>().anchoredPosition3D + new Vector3(0f, 50f, 0f);
                SpawnPopDialog(pos);
            }
        }

        protected override void RefreshTalentRatio()
        {
            base.RefreshTalentRatio();
            m_TalentRatio = TSingleton<GameConfig>.S.GetTobaccoIncomeRatio();
        }
    }
}

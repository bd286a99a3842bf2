/*
 * A boss fellow driven by events. An attack event carrying a count plays that many knock
 * animations one after another, and idle and move events switch to looping idle or walk
 * animations. It is set up without block content, so FellowBase runs no visibility checks and
 * computes no income for it.
 */
using DG.Tweening;
using Ixberex;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class BossFellow : FellowBase
    {
        private int m_AtkedCount;
        private int m_CanAtkCount;

        public void Init()
        {
            // Passing null leaves m_BlockContent and m_BlockItemData unset.
            Init(null);
        }

        protected override void SetInterestEvent()
        {
            m_InteresetEvents = new int[] { (int)EventID.OnBossFellowAtk,
                (int)EventID.OnBossFellowIdle,
                (int)EventID.OnBossFellowMove
            };
        }

        public override void HandleEvent(int eventId, params object[] param)
        {
            switch (eventId)
            {
                case (int)EventID.OnBossFellowAtk:
                    {
                        // An attack event without a count is ignored.
                        if(param == null || param.Length == 0)
                        {
                            return;
                        }
                        m_CanAtkCount = (int)param[0];
                        m_AtkedCount = 0;
                        // Stops this component's coroutines before the new sequence starts
                        // counting from zero.
                        StopAllCoroutines();
                        DoAtkProcess();                        
                    }
                    break;
                case (int)EventID.OnBossFellowIdle:
                    {
                        PlayAnim("common_idle1", true);
                    }
                    break;
                case (int)EventID.OnBossFellowMove:
                    {
                        PlayAnim("common_walk", true);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Each knock finishes before the next starts, 0.2 s later, until m_CanAtkCount is reached.
        /// </summary>
        private void DoAtkProcess()
        {
            // Counted before the knock plays, so a count of 0 or 1 still gives one knock. A count
            // of 3 plays knocks 1, 2 and 3 and stops when 3 < 3 fails.
            m_AtkedCount++;
            PlayAnimWithCallback("street_knock", () =>
            {
                if (m_AtkedCount < m_CanAtkCount)
                {
                    this.CallWithDelay(DoAtkProcess, 0.2f);
                }
            });         
        }

        public void DoDieAnim()
        {
            // Removes the boss by destroying its GameObject; nothing is animated here.
            GameObject.Destroy(gameObject);
        }      

    }
}

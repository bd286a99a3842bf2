/*
 * Animates a fellow driven entirely by events. Idle and move events switch the looping animation,
 * and an attack event plays a work animation a given number of times. It has no block content.
 */
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
    public class UserFellow : FellowBase
    {
        private int m_AtkedCount;
        private int m_CanAtkCount;

        public void Init()
        {
            Init(null);
        }

        protected override void SetInterestEvent()
        {
            m_InteresetEvents = new int[]
            {
                (int)EventID.OnUserFellowAtk, (int)EventID.OnUserFellowIdle, (int)EventID.OnUserFellowMove
            };
        }

        public override void HandleEvent(int eventId, params object[] param)
        {
            switch (eventId)
            {
                case (int)EventID.OnUserFellowAtk:
                    if (param == null || param.Length == 0)
                        return;
                    // Resets the count, so a new attack event restarts the chain.
                    m_CanAtkCount = (int)param[0];
                    m_AtkedCount = 0;
                    DoAtkProcess();
                    break;
                case (int)EventID.OnUserFellowIdle:
                    PlayAnim("common_idle1", true);
                    break;
                case (int)EventID.OnUserFellowMove:
                    PlayAnim("common_walk", true);
                    break;
                default:
                    break;
            }
        }

        private void DoAtkProcess()
        {
            // The count rises before playing, so a count of 0 still plays once. A count of 3 plays
            // three times with 0.2 s gaps.
            m_AtkedCount++;
            PlayAnimWithCallback("factory_work", () =>
            {
                if (m_AtkedCount < m_CanAtkCount)
                    this.CallWithDelay(DoAtkProcess, 0.2f);
            });
        }
        
        public void DoDieAnim()
        {
            // Destroys the object at once, without playing an animation.
            Destroy(gameObject);
        }
    }
}

/*
 * Drives the boss fellow in battle by tweening it between the start and end anchors inherited from
 * RootBase and turning each phase into EventSystem events. Attacks are paced by timers sized from
 * the attack count, so listeners and the caller's callback stay in step.
 */
using UnityEngine;
using DG.Tweening;
using Ixberex;

namespace SydaTia.Game
{
    public class BossRoot : RootBase
    {
        public BossRoot() { }

        public override void DoAtkProcess(System.Action callback)
        {
            // With no attacks queued, the caller continues at once and no attack events are sent.
            if (m_AtkCount <= 0)
            {
                callback();
                return;
            }

            Ixberex.Log.i("Boss atk");
            EventSystem.S.Send<EventID>(EventID.OnBossFellowAtk, m_AtkCount);
            // The callback fires after all attacks have had their time. For example, 3 attacks ×
            // 0.5 seconds gives 1.5 seconds.
            Timer.S.Post2Scale(v =>
            {
                callback();
            }, m_AtkCount * m_AtkDurnation);
            // The completion event is paced at one attack duration and is also given the attack
            // count.
            Timer.S.Post2Scale(v =>
            {
                EventSystem.S.Send<EventID>(EventID.OnBossAtkComplete);
            }, m_AtkDurnation, m_AtkCount);
        }

        public override void ApplyDamage(int damage)
        {
            
        }

        public override void DoIdleProcess()
        {
            EventSystem.S.Send<EventID>(EventID.OnBossFellowIdle);
        }

        public override void DoMoveToBattleProcess(System.Action callback)
        {
            // Moves on local X only, over 1 second. When the tween ends it runs the callback and
            // then enters idle.
            transform.DOLocalMoveX(m_EndPos.localPosition.x, 1).OnComplete(() =>
            {
                callback();
                DoIdleProcess();
            });
            // The move event is sent as the tween starts, not when it ends.
            EventSystem.S.Send<EventID>(EventID.OnBossFellowMove);
        }

        public override void DoMoveToIdleProcess(System.Action callback)
        {
            // Unlike the move into battle, arriving back at the start sends no idle event.
            transform.DOLocalMoveX(m_StartPos.localPosition.x, 1).OnComplete(() => { callback(); });
            EventSystem.S.Send<EventID>(EventID.OnBossFellowMove);
        }
    }
}

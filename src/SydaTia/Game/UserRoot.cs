/*
 * Drives the player's fellow in battle. It tweens between the inherited start and end anchors and
 * sends user-side EventSystem events for moving, idling and attacking. The attack caller is
 * released after the whole attack run.
 */
using UnityEngine;
using DG.Tweening;
using Ixberex;

namespace SydaTia.Game
{
    public class UserRoot : RootBase, IBattleBehavior
    {
        public override void DoAtkProcess(System.Action callback)
        {
            // With no attacks queued, the callback runs at once and no events are sent.
            if (m_AtkCount <= 0)
            {
                callback();
                return;
            }

            EventSystem.S.Send<EventID>(EventID.OnUserFellowAtk, m_AtkCount);
            // Unlike the boss, the callback is delayed through CallWithDelay. For example, 4
            // attacks × 0.5 seconds gives 2 seconds.
            this.CallWithDelay(callback, m_AtkDurnation * m_AtkCount);
            // The completion event is paced at one attack duration and is also given the attack
            // count.
            Timer.S.Post2Scale(v => { EventSystem.S.Send<EventID>(EventID.OnUserAtkComplete); }, m_AtkDurnation,
                m_AtkCount);
            Log.i("user atk");
        }

        public override void DoIdleProcess()
        {
            Ixberex.Log.i("user idle");
            EventSystem.S.Send<EventID>(EventID.OnUserFellowIdle);
        }

        public override void DoMoveToBattleProcess(System.Action callback)
        {
            Ixberex.Log.i("user to atk");
            // Moves on local X over 1 second. When the tween ends it runs the callback and then
            // goes idle, which sends the idle event.
            transform.DOLocalMoveX(m_EndPos.localPosition.x, 1)
                .OnComplete(() =>
                {
                    callback();
                    DoIdleProcess();
                })
                ;
            EventSystem.S.Send<EventID>(EventID.OnUserFellowMove);
        }

        public override void DoMoveToIdleProcess(System.Action callback)
        {
            // Returns to the start anchor. On arrival it runs only the callback, with no idle
            // event.
            transform
                .DOLocalMoveX(m_StartPos.localPosition.x, 1)
                .OnComplete(() => { callback(); })
                ;
            EventSystem.S.Send<EventID>(EventID.OnUserFellowMove);
            Ixberex.Log.i("user to idle");
        }


        /// <summary>
        /// Forwards to the base hook, which has an empty body.
        /// </summary>
        public override void ApplyDamage(int damage)
        {
            base.ApplyDamage(damage);
        }
    }
}

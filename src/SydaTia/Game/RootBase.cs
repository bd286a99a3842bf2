/*
 * Shared base for battle fellows. It holds the two anchor points, the attack count and the seconds
 * per attack. Every process method here is an empty virtual hook, so each behaviour comes from a
 * subclass override.
 */
using UnityEngine;
using System;

namespace SydaTia.Game
{
    public class RootBase : MonoBehaviour, IBattleBehavior
    {
        [SerializeField] protected Transform m_StartPos;
        [SerializeField] protected Transform m_EndPos;

        /// <summary>
        /// Set through atkCount. Subclasses treat zero or less as nothing to attack.
        /// </summary>
        protected int m_AtkCount;
        /// <summary>
        /// Seconds per attack, 0.5 by default. Subclasses multiply it by the attack count to time a
        /// whole attack run.
        /// </summary>
        protected float m_AtkDurnation = 0.5f;

        public int atkCount
        {
            get { return m_AtkCount; }
            set { m_AtkCount = value; }
        }

        public virtual void ApplyDamage(int damage)
        {
        }

        public virtual void DoAtkProcess(Action callback)
        {
        }

        public virtual void DoIdleProcess()
        {
        }

        public virtual void DoMoveToBattleProcess(Action callback)
        {
        }

        public virtual void DoMoveToIdleProcess(Action callback)
        {
        }
    }
}

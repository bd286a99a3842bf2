/*
 * Moves a pooled UI object right along x at a scaled speed and hands it back to the object pool
 * once it reaches the end position.
 */
using DG.Tweening;
using Ixberex;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class BoardObj : EventObj
    {
        protected RectTransform m_RectTransform;

        protected float m_EndPosX = 320f;
        /// <summary>
        /// Units per second before the game time scale and click speed are applied.
        /// </summary>
        protected float m_MoveSpeed = 150f;

        protected float m_SpeedScale = 1f;

        protected void Start()
        {
            m_RectTransform = GetComponent<RectTransform>();
        }

        protected override void SetInterestEvent()
        {
         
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

        protected void Update()
        {
            if (m_RectTransform.anchoredPosition3D.x < m_EndPosX)
            {
                // Example: from a board's spawn x of -320 to 320 is 640 units, about 4.3 s at 150
                // units per second with both scales at 1.
                m_RectTransform.anchoredPosition3D += new Vector3(m_MoveSpeed * GameConfig.s_TimeScale * m_SpeedScale * Time.deltaTime, 0f, 0f);
            }
            else
            {
                // Recycled rather than destroyed so spawners can reuse it, and the RectTransform
                // cached in Start stays valid for the next trip.
                GameObjectPoolMgr.S.Recycle(gameObject);
            }
        }
    }
}

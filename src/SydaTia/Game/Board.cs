/*
 * A backdrop for a block that shows a base image plus two overlay parts and periodically spawns
 * moving objects while its field row is on screen. Init stores the block data and the row's
 * transform and loads the images, and an unlock event for the same block reloads them. Update
 * polls visibility every 0.5 s and feeds a spawn timer whose period shrinks with the fellow count,
 * the game time scale and the click speed. Subclasses supply the resource names and what SpawnObj
 * creates.
 */
using DG.Tweening;
using Ixberex;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class Board : EventObj
    {
        [SerializeField] protected Transform m_FellowParent;
        [SerializeField] protected Transform m_ObjParent;
        [SerializeField] protected Image m_Part1Image;
        [SerializeField] protected Image m_Part2Image;
        protected Image m_BgImage;

        protected string m_SpawnObjName;
        /// <summary>
        /// Only the first spawn waits this 8 s; ResetSpanwInterval overwrites it from then on.
        /// </summary>
        protected float m_SpawnInterval = 8f;
        protected float m_InitSpawnInterval = 4f;
        /// <summary>
        /// Local x at which subclasses place newly spawned objects.
        /// </summary>
        protected float m_SpawnPos = -320f;
       
        protected BlockData.BlockItemData m_BlockItemData;
        protected float m_SpawnTime;
        private float m_CheckVisibleTime;
        /// <summary>
        /// The spawn timer only moves in steps of this size, once per check.
        /// </summary>
        private float m_CheckVisibleInterval = 0.5f;

        protected RectTransform m_FieldItem;

        protected float m_SpeedScale = 1f;

        protected override void SetInterestEvent()
        {
            m_InteresetEvents = new int[] {
                (int)EventID.OnBlockUnlocked
            };
        }

        public override void HandleEvent(int eventId, params object[] param)
        {
            base.HandleEvent(eventId, param);
            if(eventId == (int)EventID.OnBlockUnlocked)
            {
                BlockData.BlockItemData blockItemData = TSingleton<GameDataMgr>.S.GetBlockData().GetBlockItemData((int)param[0]);
                // For this event param[0] is a block id; only a board of the unlocked block
                // reloads its art.
                if(blockItemData.blockId == m_BlockItemData.blockId)
                {
                    LoadBgImage();
                    LoadPart12Image();
                }
            }
        }

        protected void ResetImageRes(Image image, string newRes)
        {
            ResLoader loader = ResLoader.Allocate("ImageLoader");
            Texture2D tx2d = loader.LoadSync(newRes) as Texture2D;
            // The sprite covers the whole texture and has a centred pivot.
            image.sprite = Sprite.Create(tx2d, new Rect(0, 0, tx2d.width, tx2d.height), new Vector2(0.5f, 0.5f));
            loader.Recycle2Cache();
        }

        /// <summary>
        /// Must run before Update's first check reaches the visibility test, which reads
        /// m_FieldItem.
        /// </summary>
        public void Init(BlockData.BlockItemData data, RectTransform fieldItem)
        {
            m_BlockItemData = data;
            m_BgImage = GetComponent<Image>();
            m_FieldItem = fieldItem;

            LoadBgImage();
            LoadPart12Image();
        }

        public void IncreaseSpeed(bool increase)
        {
            if(increase)
            {
                m_SpeedScale = Define.CLICK_SPEED_SCALE;
            }
            else
            {
                m_SpeedScale = 1f;
            }
        }

        protected void LoadBgImage()
        {
            string spriteName = GetBgName();
            // The base GetBgName returns an empty string, so a board without an override keeps the
            // image already on its Image component.
            if(!string.IsNullOrEmpty(spriteName))
            {
                ResetImageRes(m_BgImage, spriteName);
            }            
        }

        protected void LoadPart12Image()
        {
            ResetImageRes(m_Part1Image, GetPart1ResName());

            ResetImageRes(m_Part2Image, GetPart2ResName());
        }

        protected virtual string GetPart1ResName()
        {
            return string.Empty;
        }

        protected virtual string GetPart2ResName()
        {
            return string.Empty;
        }

        protected void Update()
        {
            m_CheckVisibleTime += Time.deltaTime;
            if(m_CheckVisibleTime < m_CheckVisibleInterval)
            {
                return;
            }
            m_CheckVisibleTime = 0f;

            // 不可见情况下停止计时
            if (!FieldScrollView.S.IsFieldItemVisible(m_FieldItem.anchoredPosition3D.y))
            {
                return;
            }

            if (GetFellowCount() == 0)
            {
                return;
            }

            // Adds the check period rather than deltaTime, so only checks where the row was
            // visible and had fellows count toward a spawn.
            m_SpawnTime += m_CheckVisibleInterval;
            if (m_SpawnTime >= m_SpawnInterval)
            {
                // The new interval uses the fellow count and speed scale at this moment, so a
                // later IncreaseSpeed call only takes effect after the next spawn.
                ResetSpanwInterval();
                m_SpawnTime = 0f;
                SpawnObj();
            }
        }

        protected void ResetSpanwInterval()
        {
            // Example: 4 fellows at time scale 1 and speed scale 1 give 4 / 4 = 1 s. The timer
            // only advances in 0.5 s steps, so any interval of 0.5 s or less still gives at most
            // one spawn per check. Update has already returned when the count is zero, so the
            // division is never by zero here.
            m_SpawnInterval = m_InitSpawnInterval / GetFellowCount() / GameConfig.s_TimeScale / m_SpeedScale;
        }

        protected virtual void SpawnObj()
        {

        }

        protected virtual string GetBgName()
        {
            return string.Empty;
        }

        protected int GetFellowCount()
        {
            // Counts the direct children of m_FellowParent, so it tracks whatever fellows are
            // currently attached there.
            return m_FellowParent.childCount;
        }
    }
}

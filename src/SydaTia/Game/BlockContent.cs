/*
 * Base behaviour for one block on the field: Init(int, FieldItemView) loads the block's data,
 * background and tap handler, then calls the virtual Init so subclasses can build their fellows.
 * It listens for upgrade and reset events for its own block id and for the money speed-up events,
 * and routes them to virtual hooks. Tapping the background drives a CustomTimer whose start and
 * reach callbacks switch speed-up on and off through OnIncreaseSpeed.
 */
using System.Collections.Generic;
using Ixberex;
using UnityEngine;
using UnityEngine.UI;
namespace SydaTia.Game
{
	public class BlockContent : EventObj 
	{
        [SerializeField]
        protected Image m_BgImage;
        [SerializeField]
        protected Image m_SpeedUpProgressImg;

        /// <summary>
        /// Fellows added here receive speed changes from the base OnIncreaseSpeed.
        /// </summary>
        protected List<FellowBase> m_FellowList = new List<FellowBase>();

        protected BlockData.BlockItemData m_BlockItemData;
        protected FieldItemView m_FieldItem;
        protected RectTransform m_FieldItemRT;

        public bool isIncreasingSpeed = false;
        private int m_IncreaseSpeedTimerId = -1;
        private CustomTimer m_Timer;
        private bool m_IsSpeedUpChange;

        [SerializeField]
        private Material m_FillMat;

        public BlockData.BlockItemData BlockItemData{ get { return m_BlockItemData; } }

        protected override void SetInterestEvent()
        {
            m_InteresetEvents = new int[]
            {
                (int)EventID.OnBlockUpgraded,
                (int)EventID.OnBlockReseted,

                (int)EventID.OnMoneySpeedUp,
                (int)EventID.OnMoneySpeedDown,
            };
        }

        /// <summary>
        /// Upgrade and reset events carry a BlockItemData in param[0]; each block compares block
        /// ids and reacts only to its own.
        /// </summary>
        public override void HandleEvent(int eventId, params object[] param)
        {
            base.HandleEvent(eventId, param);

            // m_BlockItemData is assigned before the timer is created in Init, so this guard also
            // keeps events from reaching m_Timer before it exists.
            if(m_BlockItemData == null)
            {
                Log.e("m_BlockItemData is null");
                return;
            }

            if(eventId == (int)EventID.OnBlockUpgraded)
            {
                BlockData.BlockItemData blockItemData = (BlockData.BlockItemData)param[0];
                if(blockItemData.blockId == m_BlockItemData.blockId)
                {
                    OnBlockUpgraded();
                }
            }
            else if(eventId == (int)EventID.OnBlockReseted)
            {
                BlockData.BlockItemData blockItemData = (BlockData.BlockItemData)param[0];
                if (blockItemData.blockId == m_BlockItemData.blockId)
                {
                    OnBlockReseted();
                }
            }else if(eventId == (int)EventID.OnMoneySpeedUp)
            {
                // The money speed-up cancels any tap speed-up: the flag is cleared, fellows are
                // told, the timer is stopped and the fill material's OffsetUV_Y_1 is set to 1; the
                // speed-down event sets it back to 0.
                isIncreasingSpeed = false;
                OnIncreaseSpeed(isIncreasingSpeed);
                m_Timer.ForceStop();
                m_FillMat.SetFloat("OffsetUV_Y_1", 1);
            }else if(eventId == (int)EventID.OnMoneySpeedDown)
            {
                m_FillMat.SetFloat("OffsetUV_Y_1",0);
            }
        }

        /// <summary>
        /// Order matters: the block data must be loaded before LoadBgImage and the virtual Init,
        /// which both read it. Each call adds one more click listener to the background button.
        /// </summary>
        public void Init(int id, FieldItemView fieldItem)
        {
            m_SpeedUpProgressImg.transform.gameObject.SetActive(false);
            m_BlockItemData = TSingleton<GameDataMgr>.S.GetBlockData().GetBlockItemData(id);
            m_FieldItem = fieldItem;
            m_FieldItemRT = fieldItem.GetComponent<RectTransform>();

            LoadBgImage();

            Button button = m_BgImage.GetComponent<Button>();
            button.onClick.AddListener(delegate () {
                IncreaseSpeed();
            });
            Init();
        }
        
        /// <summary>
        /// The scroll view decides visibility from the item's anchored y position.
        /// </summary>
        public bool IsItemVisible()
        {
            return TMonoSingleton<FieldScrollView>.S.IsFieldItemVisible(m_FieldItemRT.anchoredPosition3D.y);
        }
        
        /// <summary>
        /// Both timer values are 0.6 seconds; the start callback turns speed-up on, and the reach
        /// callback turns it off and clears m_IncreaseSpeedTimerId.
        /// </summary>
        protected virtual void Init()
        {
            float maxInterval = 0.6f;
            float reachTimerSeconds = 0.6f;

            m_Timer = new CustomTimer(maxInterval, reachTimerSeconds);
            m_Timer.timerStartAction = () =>
            {
                isIncreasingSpeed = true;
                OnIncreaseSpeed(isIncreasingSpeed);
            };
            m_Timer.timerReachAction = () =>
            {
                m_IncreaseSpeedTimerId = -1;
                isIncreasingSpeed = false;
                OnIncreaseSpeed(isIncreasingSpeed);
            };
        }

        protected void LoadBgImage()
        {
            string resName = GetBgName();
            if (!string.IsNullOrEmpty(resName))
            {
                ResetImageRes(m_BgImage, resName);
            }
        }

        /// <summary>
        /// The base returns an empty name, which makes LoadBgImage leave the image unchanged.
        /// </summary>
        protected virtual string GetBgName()
        {
            return string.Empty;
        }

        protected virtual void OnBlockUpgraded()
        {
            Log.i("On block upgraded : " + m_BlockItemData.blockId);
        }

        /// <summary>
        /// Reloads the background so it matches the reset block data.
        /// </summary>
        protected virtual void OnBlockReseted()
        {
            Log.i("On block reseted : " + m_BlockItemData.blockId);

            LoadBgImage();
        }

        public int GetFellowCount()
        {
            return m_BlockItemData.GetFellowCount();
        }

        public int GetPlaceCount()
        {
            return m_BlockItemData.GetPlaceCount();
        }

        protected List<GameObject> SpawnFellows(SexType sexType, Vector3 spawnPos, Transform parent)
        {
            return TSingleton<FellowSpawnerMgr>.S.SpawnFellows(this, sexType, spawnPos, parent);
        }

        protected GameObject SpawnSingleFellow(SexType sexType, Vector3 spawnPos, Transform parent)
        {
            return TSingleton<FellowSpawnerMgr>.S.SpawnSingleFellow(this, sexType, spawnPos, parent);
        }

        protected void RecycleFellow(GameObject go)
        {
            TSingleton<FellowSpawnerMgr>.S.RecycleFellow(go);
        }

        /// <summary>
        /// The texture is loaded synchronously and wrapped in a sprite covering its full size with
        /// a centered pivot; if the resource is missing or is not a Texture2D, texture is null and
        /// reading its width throws.
        /// </summary>
        protected void ResetImageRes(Image image, string newRes)
        {
            ResLoader loader = ResLoader.Allocate("ImageLoader");

            var texture = loader.LoadSync(newRes) as Texture2D;
            image.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f,0.5f));
            loader.Recycle2Cache();
        }

        private void IncreaseSpeed()
        {
            // Taps are ignored while the global time scale is above 1.
            if(GameConfig.s_TimeScale > 1)
            {
                return;
            }
            Log.i("Increase speed : " + m_BlockItemData.blockId);
            float maxInterval = .6f;

            m_Timer.ForceStop();
            m_Timer.UpdateSeconds(maxInterval);
        }

        protected virtual void OnIncreaseSpeed(bool increase)
        {
            foreach (FellowBase fellow in m_FellowList)
            {
                fellow.IncreaseSpeed(increase);
            }
        }
    }
}

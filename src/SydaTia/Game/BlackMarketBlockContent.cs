/*
 * Shows the black-market block's stalls: the first GetPlaceCount() entries of the serialized stall
 * list are switched on and their BlackMarketFellow set up, and the rest are switched off. The same
 * pass reruns on block upgrade and reset, and speed-up changes are forwarded to the fellows of
 * stalls that are currently shown.
 */
using System.Collections.Generic;
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
	public class BlackMarketBlockContent : BlockContent 
	{
        [SerializeField]
        private List<Transform> m_StallList = new List<Transform>();

		public BlackMarketBlockContent()
        {
            
        }

        protected override void Init()
        {
            base.Init();

            SetStall();
        }

        /// <summary>
        /// Example: with five stalls and a place count of 2, indices 0 and 1 are shown and Init is
        /// called on their fellows again on every pass, while indices 2 to 4 are hidden.
        /// </summary>
        private void SetStall()
        {
            int placeCount = GetPlaceCount();
            for (int i = 0; i < m_StallList.Count; i++)
            {
                if (i < placeCount)
                {
                    m_StallList[i].gameObject.SetActive(true);
                    BlackMarketFellow fellow = m_StallList[i].GetComponent<BlackMarketFellow>();
                    if(fellow != null)
                    {
                        fellow.Init(this);
                    }
                }
                else
                {
                    m_StallList[i].gameObject.SetActive(false);
                }
            }
        }

        protected override void OnBlockUpgraded()
        {
            base.OnBlockUpgraded();

            SetStall();
        }

        protected override void OnBlockReseted()
        {
            base.OnBlockReseted();

            SetStall();
        }

        protected override string GetBgName()
        {
            return Define.BLOCK_BLACKMARKET_BG_NAME + m_BlockItemData.GetCountryName() + m_BlockItemData.starLevel;
        }

        protected override void OnIncreaseSpeed(bool increase)
        {
            base.OnIncreaseSpeed(increase);
            // Hidden stalls are skipped, so only the stalls left on by the last SetStall get the
            // speed change.
            foreach(Transform trans in m_StallList)
            {
                if (trans.gameObject.activeSelf)
                {
                    BlackMarketFellow fellow = trans.GetComponent<BlackMarketFellow>();
                    if (fellow != null)
                    {
                        fellow.IncreaseSpeed(increase);
                    }
                }
            }
        }
    }
}

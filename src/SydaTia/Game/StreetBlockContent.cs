/*
 * Drives the street block: fellows are spawned directly under this block at the spawn point, and
 * each gets a StreetFellow with the spawn point, the house list and the block's skin. They are
 * tracked in m_FellowList so the base speed changes reach them. An upgrade spawns only the
 * shortfall and a reset destroys only the surplus.
 */
using System.Collections.Generic;
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
	public class StreetBlockContent : BlockContent 
	{
        [SerializeField]
        private Transform m_FellowSpawnPos;
        [SerializeField]
        private List<Transform> m_HouseList = new List<Transform>();

        public StreetBlockContent()
        {
            
        }

        protected override void Init()
        {
            base.Init();

            SexType sexType = m_BlockItemData.GetSexType();
            string skinName = m_BlockItemData.GetSkinName();
            // The parent is this block's own transform, unlike the harbor block's separate fellow
            // parent.
            List<GameObject> fellows = SpawnFellows(sexType, m_FellowSpawnPos.GetComponent<RectTransform>().anchoredPosition3D, transform);
            foreach (GameObject fellow in fellows)
            {
                StreetFellow streetFellow = fellow.AddComponent<StreetFellow>();
                streetFellow.Init(this, m_FellowSpawnPos, m_HouseList);
                streetFellow.SetSkin(skinName);
                m_FellowList.Add(streetFellow);
            }
        }
			
        protected override void OnBlockUpgraded()
        {
            base.OnBlockUpgraded();

            SexType sexType = m_BlockItemData.GetSexType();
            string skinName = m_BlockItemData.GetSkinName();

            int fellowNeed = GetFellowCount();
            int fellowCount = m_FellowList.Count;
            // Example: with 4 needed and 1 present, three fellows are spawned one at a time; if
            // none are missing nothing happens.
            int offset = fellowNeed - fellowCount;
            if (offset > 0)
            {
                for (int i = 0; i < offset; i++)
                {
                    GameObject fellow = SpawnSingleFellow(sexType, m_FellowSpawnPos.GetComponent<RectTransform>().anchoredPosition3D, transform);
                    StreetFellow streetFellow = fellow.AddComponent<StreetFellow>();
                    streetFellow.Init(this, m_FellowSpawnPos, m_HouseList);
                    streetFellow.SetSkin(skinName);
                    m_FellowList.Add(streetFellow);
                }
            }
        }

        protected override void OnBlockReseted()
        {
            base.OnBlockReseted();

            int fellowNeed = GetFellowCount();
            int fellowCount = m_FellowList.Count;
            // Surplus is counted as present minus needed and removed from the end, so the
            // first-spawned fellows stay.
            int offset = fellowCount - fellowNeed;
            if (offset > 0)
            {
                for (int i = 0; i < offset; i++)
                {
                    int count = m_FellowList.Count;
                    Object.Destroy(m_FellowList[count - 1].gameObject);
                    m_FellowList.RemoveAt(count - 1);
                }
            }
        }

        /// <summary>
        /// For star 3 and a country name C this yields "Block_Street_C3"; unlike the harbor block
        /// there is no "_ab" variant.
        /// </summary>
        protected override string GetBgName()
        {
            return Define.BLOCK_STREET_BG_NAME + m_BlockItemData.GetCountryName() + m_BlockItemData.starLevel;
        }
    }
}

/*
 * Drives the harbor block: GetFellowCount() fellows are spawned under m_FellowParent at the spawn
 * point, and each gets a HarborFellow with the spawn, car and goods points and the block's skin.
 * Upgrades only add missing fellows and resets only remove extra ones, and the ship matching the
 * star level is shown.
 */
using System.Collections.Generic;
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
	public class HarborBlockContent : BlockContent 
	{
        [SerializeField]
        private Transform m_FellowSpawnPos;
        [SerializeField]
        private Transform m_CarPos;
        [SerializeField]
        private Transform m_GoodPos;
        [SerializeField]
        private List<GameObject> m_ShipList;

        [SerializeField]
        private Transform m_FellowParent;

		public HarborBlockContent()
        {
            
        }

        protected override void Init()
        {
            base.Init();

            SexType sexType = m_BlockItemData.GetSexType();
            string skinName = m_BlockItemData.GetSkinName();

            // The spawn point's anchored position, not its world position, is handed to the
            // spawner.
            List<GameObject> fellows = SpawnFellows(sexType, m_FellowSpawnPos.GetComponent<RectTransform>().anchoredPosition3D, m_FellowParent);
            foreach (GameObject fellow in fellows)
            {
                HarborFellow harborFellow = fellow.AddComponent<HarborFellow>();
                harborFellow.Init(this, m_FellowSpawnPos, m_CarPos, m_GoodPos);
                harborFellow.SetSkin(skinName);
                m_FellowList.Add(harborFellow);
            }

            ShowShip();
        }

        protected override void OnBlockUpgraded()
        {
            base.OnBlockUpgraded();

            SexType sexType = m_BlockItemData.GetSexType();
            string skinName = m_BlockItemData.GetSkinName();

            int fellowNeed = GetFellowCount();
            int fellowCount = m_FellowList.Count;
            // Example: needing 5 with 3 present gives an offset of 2 and two new fellows; a zero
            // or negative offset spawns none.
            int offset = fellowNeed - fellowCount;
            if (offset > 0)
            {
                for (int i = 0; i < offset; i++)
                {
                    GameObject fellow = SpawnSingleFellow(sexType, m_FellowSpawnPos.GetComponent<RectTransform>().anchoredPosition3D, m_FellowParent);

                    HarborFellow harborFellow = fellow.AddComponent<HarborFellow>();
                    harborFellow.Init(this, m_FellowSpawnPos, m_CarPos, m_GoodPos);
                    harborFellow.SetSkin(skinName);
                    m_FellowList.Add(harborFellow);
                }
            }
        }

        protected override void OnBlockReseted()
        {
            base.OnBlockReseted();

            int fellowNeed = GetFellowCount();
            int fellowCount = m_FellowList.Count;
            // The offset is reversed here: 5 present and 2 needed removes 3, always from the end
            // of the list.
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

            ShowShip();
        }

        protected override string GetBgName()
        {
            string bgName = Define.BLOCK_HARBOR_BG_NAME + m_BlockItemData.GetCountryName() + m_BlockItemData.starLevel;
            // When AbTestActor.IsUnlockedItemChanged() is true, "_ab" is appended; for star 1 and
            // a country name C that gives "Block_Harbor_C1_ab".
            if(AbTestActor.IsUnlockedItemChanged())
            {
                bgName += "_ab";
            }
            return bgName;
        }

        /// <summary>
        /// Ship index i is shown only when i + 1 equals the star level, so star 1 shows index 0; a
        /// star level outside 1 to Count hides every ship.
        /// </summary>
        private void ShowShip()
        {
            for (int i = 0; i < m_ShipList.Count; i++)
            {
                if (i + 1 == m_BlockItemData.starLevel)
                {
                    m_ShipList[i].gameObject.SetActive(true);
                }
                else
                {
                    m_ShipList[i].gameObject.SetActive(false);
                }
            }
        }
    }
}

/*
 * Runs the casino block: the first GetPlaceCount() casinos in the serialized list are shown and
 * initialized with the block data, the rest are hidden, and twice the place count of casino
 * players is kept alive. Players are spawned at the spawn point under this block, get a
 * CasinoPlayer component and are tracked in their own list. SetCasino reruns on upgrade and reset
 * to grow or shrink that list.
 */
using System.Collections.Generic;
using DG.Tweening;
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
	public class CasinoBlockContent : BlockContent 
	{
		[SerializeField]
        private Transform m_PlayerSpawnPos;
        [SerializeField]
        private List<Transform> m_CasinoList = new List<Transform>();
        [SerializeField]
        private List<Transform> m_HouseList = new List<Transform>();

        /// <summary>
        /// Kept apart from m_FellowList, so the base OnIncreaseSpeed does not reach these players.
        /// </summary>
        private List<CasinoPlayer> m_CasinoPlayerList = new List<CasinoPlayer>();

		public CasinoBlockContent()
        {
            
        }

        protected override void Init()
        {
            base.Init();

            SetCasino();
        }

		private void SetCasino()
        {
            // Any exception is logged with its stack trace instead of propagating out of Init or
            // the event handlers.
            try
            {
                int placeCount = GetPlaceCount();
                for (int i = 0; i < m_CasinoList.Count; i++)
                {
                    if (i < placeCount)
                    {
                        m_CasinoList[i].gameObject.SetActive(true);
                        Casino casino = m_CasinoList[i].GetComponent<Casino>();
                        if (casino != null)
                        {
                            casino.Init(m_BlockItemData);
                        }
                    }
                    else
                    {
                        m_CasinoList[i].gameObject.SetActive(false);
                    }
                }
                int playerNeed = placeCount * 2;
                // Example: 3 places need 6 players; with 4 already spawned the offset is 2 and two
                // are added, while with 1 place and 4 players the offset is -2 and the last two
                // are destroyed.
                int playerOffset = playerNeed - m_CasinoPlayerList.Count;

                if(playerOffset > 0)
                {
                    SexType sexType = m_BlockItemData.GetSexType();
                    string skinName = m_BlockItemData.GetSkinName();

                    for (int i = 0; i < playerOffset; i++)
                    {
                        GameObject player = SpawnSingleFellow(sexType, m_PlayerSpawnPos.GetComponent<RectTransform>().anchoredPosition3D, transform);

                        CasinoPlayer fellow = player.AddComponent<CasinoPlayer>();
                        fellow.Init(this, m_PlayerSpawnPos, m_HouseList);

                        m_CasinoPlayerList.Add(fellow);
                    }
                }
                else
                {
                    // Removal always takes the last entry, so the earliest players stay.
                    for (int i = 0; i < -playerOffset; i++)
                    {
                        int count = m_CasinoPlayerList.Count;
                        Object.Destroy(m_CasinoPlayerList[count - 1].gameObject);
                        m_CasinoPlayerList.RemoveAt(count - 1);
                    }
                }
            }
            catch(System.Exception e)
            {
                Log.e("Error when set casino: " + e.ToString() + e.StackTrace);
            }
        }

        protected override void OnBlockUpgraded()
        {
            base.OnBlockUpgraded();

            SetCasino();
        }

        protected override void OnBlockReseted()
        {
            base.OnBlockReseted();

            SetCasino();
        }

        protected override string GetBgName()
        {
            return Define.BLOCK_CASINO_BG_NAME + m_BlockItemData.GetCountryName() + m_BlockItemData.starLevel;
        }

        protected override void OnIncreaseSpeed(bool increase)
        {
            base.OnIncreaseSpeed(increase);
            // Every listed casino is told, shown or hidden, and each is expected to carry a Casino
            // component.
            foreach (Transform trans in m_CasinoList)
            {
                Casino casino = trans.GetComponent<Casino>();
                casino.IncreaseSpeed(increase);
            }
        }
    }
}

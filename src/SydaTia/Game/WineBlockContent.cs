/*
 * A wine block that spawns one WineFellow for each head in its block data's count, places each at
 * its spawn slot, and drives two wine boards. Upgrades fill the next free slots, resets destroy
 * the newest fellows first, and click speed changes reach both boards. The slot list must be at
 * least as long as the fellow count.
 */
using DG.Tweening;
using Ixberex;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class WineBlockContent : BlockContent
    {
        [SerializeField] private Transform m_FellowParent1;
        [SerializeField] private Transform m_FellowParent2;

        [SerializeField] private List<Transform> m_FellowSpawnPosList = new List<Transform>();

        [SerializeField] private WineBoard m_WineBoard1;
        [SerializeField] private WineBoard m_WineBoard2;

        protected override void Init()
        {
            base.Init();

            // 按档次初始化相应的人数
            int fellowNum = GetFellowCount();
            SexType sex = m_BlockItemData.GetSexType();

            string fellowSkin = m_BlockItemData.GetSkinName();

            for (int i = 0; i < fellowNum; i++)
            {
                Transform parent = null;
                // 人数不会大于12个
                if (i < 6)
                {
                    // Indices 0 to 5 go under the first parent and 6 onward under the second.
                    parent = m_FellowParent1;
                }
                else
                {
                    parent = m_FellowParent2;
                }
                // The slot at index i gives both the spawn position and the Transform passed to
                // the fellow.
                GameObject fellowObj = SpawnSingleFellow(sex, m_FellowSpawnPosList[i].GetComponent<RectTransform>().anchoredPosition3D, parent);

                // The WineFellow component is added at runtime and then initialised with this
                // content and its slot.
                WineFellow wineFellow = fellowObj.AddComponent<WineFellow>();
                wineFellow.Init(this, m_FellowSpawnPosList[i]);
                wineFellow.SetSkin(fellowSkin);
                m_FellowList.Add(wineFellow);
            }

            // Both boards share the field row transform for their visibility test.
            m_WineBoard1.Init(m_BlockItemData, m_FieldItemRT);
            m_WineBoard2.Init(m_BlockItemData, m_FieldItemRT);
        }

        protected override void OnBlockUpgraded()
        {
            base.OnBlockUpgraded();

            int fellowNum = GetFellowCount();
            int curFellowNum = m_FellowList.Count;
            int fellowNumInc = fellowNum - curFellowNum;
            // Only growth spawns fellows; a smaller or equal count leaves the list unchanged.
            if (fellowNumInc > 0)
            {
                SexType sex = m_BlockItemData.GetSexType();

                string fellowSkin = m_BlockItemData.GetSkinName();

                for (int i = 0; i < fellowNumInc; i++)
                {
                    // Slots continue from the current count: with 5 fellows and a target of 8, the
                    // new fellows take slot 5 under the first parent and slots 6 and 7 under the
                    // second.
                    Transform spawnPos = m_FellowSpawnPosList[curFellowNum + i];
                    Transform parent = null;
                    // 人数不会大于12个
                    if (curFellowNum + i < 6)
                    {
                        parent = m_FellowParent1;
                    }
                    else
                    {
                        parent = m_FellowParent2;
                    }
                    GameObject fellowObj = SpawnSingleFellow(sex, spawnPos.GetComponent<RectTransform>().anchoredPosition3D, parent);

                    WineFellow wineFellow = fellowObj.AddComponent<WineFellow>();
                    wineFellow.Init(this, m_FellowSpawnPosList[curFellowNum + i]);
                    wineFellow.SetSkin(fellowSkin);
                    m_FellowList.Add(wineFellow);
                }
            }
        }

        protected override void OnBlockReseted()
        {
            base.OnBlockReseted();

            int fellowNum = GetFellowCount();
            int curFellowNum = m_FellowList.Count;
            int fellowNumDec = curFellowNum - fellowNum;

            // Logged even when nothing is to be removed.
            Log.i(fellowNumDec + " fellow should be destroyed");

            if (fellowNumDec > 0)
            {
                for (int i = 0; i < fellowNumDec; i++)
                {
                    // Removes the newest entry each pass: with 6 fellows and a target of 3,
                    // entries 5, 4 and 3 are destroyed.
                    int fellowCount = m_FellowList.Count;
                    GameObject.Destroy(m_FellowList[fellowCount - 1].gameObject);
                    m_FellowList.RemoveAt(fellowCount - 1);
                }
            }
        }

        protected override string GetBgName()
        {
            // Built from the block's country name in the form Block_<country>_Wine.
            return "Block_" + m_BlockItemData.GetCountryName() + "_Wine";
        }

        protected override void OnIncreaseSpeed(bool increase)
        {
            // Runs the base handling before passing the speed change to both boards.
            base.OnIncreaseSpeed(increase);
            m_WineBoard1.IncreaseSpeed(increase);
            m_WineBoard2.IncreaseSpeed(increase);
        }
    }
}

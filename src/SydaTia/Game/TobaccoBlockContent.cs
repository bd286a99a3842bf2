/*
 * A tobacco block that spawns one TobaccoFellow for each head in its block data's count, places
 * each at the matching spawn slot, and drives two tobacco boards. Upgrades add fellows into the
 * next free slots, resets remove the newest ones, and click speed changes reach both boards. The
 * spawn slot list must have at least as many entries as the fellow count.
 */
using DG.Tweening;
using Ixberex;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class TobaccoBlockContent : BlockContent
    {
        [SerializeField] private Transform m_FellowParent1;
        [SerializeField] private Transform m_FellowParent2;

        [SerializeField] private List<Transform> m_FellowSpawnPosList = new List<Transform>();

        [SerializeField] private TobaccoBoard m_TobaccoBoard1;
        [SerializeField] private TobaccoBoard m_TobaccoBoard2;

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

                // The same slot index gives both the spawn position and the Transform passed to
                // the fellow.
                GameObject fellowObj = SpawnSingleFellow(sex, m_FellowSpawnPosList[i].GetComponent<RectTransform>().anchoredPosition3D, parent);

                // The fellow component is added to the spawned object at runtime and then
                // initialised with this content and its slot.
                TobaccoFellow tobaccoFellow = fellowObj.AddComponent<TobaccoFellow>();
                tobaccoFellow.Init(this, m_FellowSpawnPosList[i]);
                tobaccoFellow.SetSkin(fellowSkin);
                m_FellowList.Add(tobaccoFellow);
            }

            // Both boards get the same field row transform for their visibility test.
            m_TobaccoBoard1.Init(m_BlockItemData, m_FieldItemRT);
            m_TobaccoBoard2.Init(m_BlockItemData, m_FieldItemRT);
        }

        protected override void OnBlockUpgraded()
        {
            base.OnBlockUpgraded();

            int fellowNum = GetFellowCount();
            int curFellowNum = m_FellowList.Count;
            // Only growth is handled; when the count drops or stays the same, nothing is spawned.
            int fellowNumInc = fellowNum - curFellowNum;
            if (fellowNumInc > 0)
            {
                SexType sex = m_BlockItemData.GetSexType();

                string fellowSkin = m_BlockItemData.GetSkinName();

                for (int i = 0; i < fellowNumInc; i++)
                {                    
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
                    Transform spawnPos = m_FellowSpawnPosList[curFellowNum + i];
                    GameObject fellowObj = SpawnSingleFellow(sex, spawnPos.GetComponent<RectTransform>().anchoredPosition3D, parent);

                    TobaccoFellow tobaccoFellow = fellowObj.AddComponent<TobaccoFellow>();
                    tobaccoFellow.Init(this, m_FellowSpawnPosList[curFellowNum + i]);
                    tobaccoFellow.SetSkin(fellowSkin);
                    m_FellowList.Add(tobaccoFellow);
                }
            }
        }

        protected override void OnBlockReseted()
        {
            base.OnBlockReseted();

            int fellowNum = GetFellowCount();
            int curFellowNum = m_FellowList.Count;
            int fellowNumDec = curFellowNum - fellowNum;

            // Logged even when the difference is zero or negative.
            Log.i(fellowNumDec + " fellow should be destroyed");

            if (fellowNumDec > 0)
            {
                for (int i = 0; i < fellowNumDec; i++)
                {
                    // Removes from the end of the list, newest first: with 7 fellows and a target
                    // of 2, entries 6 down to 2 are destroyed and slots 0 and 1 stay.
                    int fellowCount = m_FellowList.Count;
                    GameObject.Destroy(m_FellowList[fellowCount - 1].gameObject);
                    m_FellowList.RemoveAt(fellowCount - 1);
                }
            }
        }

        protected override string GetBgName()
        {
            // Built from the block's country name in the form Block_<country>_Tobacco.
            return "Block_" + m_BlockItemData.GetCountryName() + "_Tobacco";
        }

        protected override void OnIncreaseSpeed(bool increase)
        {
            // Runs the base handling before passing the speed change to both boards.
            base.OnIncreaseSpeed(increase);
            m_TobaccoBoard1.IncreaseSpeed(increase);
            m_TobaccoBoard2.IncreaseSpeed(increase);
        }
    }
}

/*
 * A tobacco board that places a pooled tobacco object at the board's spawn x on each spawn tick,
 * and names its background and part images by the block's star level.
 */
using DG.Tweening;
using Ixberex;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class TobaccoBoard : Board
    {
        protected override void SpawnObj()
        {
            base.SpawnObj();
            GameObject tobaccoObj = UILoader.S.SpawnToboccoObj();
            // Parented under the board's object container, so the object moves in that container's
            // local space.
            tobaccoObj.transform.SetParent(m_ObjParent);
            RectTransform rt = tobaccoObj.GetComponent<RectTransform>();
            rt.anchoredPosition3D = new Vector3(m_SpawnPos, -2f, 0f);
            // SetParent keeps the world transform by default, so local scale and rotation are
            // reset here to drop values left over from the pool.
            rt.localScale = Vector3.one;
            rt.localEulerAngles = Vector3.zero;
        }

        protected override string GetBgName()
        {            
            // Star level 2 gives map_smoke_equipment2; the part names add _a and _b.
            return "map_smoke_equipment" + m_BlockItemData.starLevel;
        }

        protected override string GetPart1ResName()
        {
            return "map_smoke_equipment" + m_BlockItemData.starLevel + "_a";
        }

        protected override string GetPart2ResName()
        {
            return "map_smoke_equipment" + m_BlockItemData.starLevel + "_b";
        }
    }
}

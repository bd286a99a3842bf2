/*
 * Singleton that builds a pool of pop dialog objects in Init and spawns bubbles from it over a
 * block; Init must run before SpawnPopDialog.
 */
using UnityEngine;
using Ixberex;

namespace SydaTia.Game
{
    public class PopDialogMgr : TSingleton<PopDialogMgr>
    {
        private ResLoader m_PopDialogLoader;

        public void Init()
        {
            m_PopDialogLoader = ResLoader.Allocate("PopDialogLoader");
            TMonoSingleton<GameObjectPoolMgr>.S.AddPool("PopDialog", m_PopDialogLoader.LoadSync("PopDialog") as GameObject, 15, 5);
        }

        public void SpawnPopDialog(Vector3 pos, BlockContent blockContent)
        {
            GameObject popDialogObj = TMonoSingleton<GameObjectPoolMgr>.S.Allocate("PopDialog");
            // After reparenting, scale and rotation are reset, and the anchored position gets a
            // random vertical offset of -20 to 19 added to pos.
            popDialogObj.transform.SetParent(blockContent.transform);

            RectTransform popDialogTransform = popDialogObj.GetComponent<RectTransform>();
            popDialogTransform.localScale = new Vector3(1f, 1f, 1f);
            popDialogTransform.localEulerAngles = Vector3.zero;
            popDialogTransform.anchoredPosition3D = pos + new Vector3(0, Random.Range(-20, 20), 0);

            PopDialog popDialog = popDialogObj.GetComponent<PopDialog>();
            if(popDialog != null)
            {
                // The block item's name is passed in as the type that PopDialog matches against.
                popDialog.Init(blockContent.BlockItemData.ItemName());
            }
            
        }
    }    
}

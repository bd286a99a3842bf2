/*
 * Startup step that loads ad data and adds the UI data, input, common resource and guide
 * components to the game manager. It then initializes the color, sign, security and purchase
 * singletons. All of this happens in OnBegin, which also marks the node finished.
 */
using UnityEngine;
using Ixberex;

namespace SydaTia.Game
{
    public class InitModuleNode : ExecuteNode
    {
        #region public method

        public InitModuleNode()
        {
        }
        #endregion

        #region system override

        public override void OnBegin()
        {
            Log.i("ExecuteNode:" + GetType().Name);

            TSingleton<AdsMgr>.S.InitAllAdData();

            // UIDataModule's OnComAwake registers the full panel set.
            GameMgr.S.AddCom<UIDataModule>();
            GameMgr.S.AddCom<InputModule>();
            GameMgr.S.AddCom<CommonResModule>();
            GameMgr.S.AddCom<GuideModule>();
            TSingleton<ColorModule>.S.Init();
            TSingleton<SignSystem>.S.InitSignSystem();
            TSingleton<SecurityMgr>.S.DoSecurityChecker();
            TSingleton<PurchaseModule>.S.Init();

            isFinish = true;
        }

        #endregion
    }
}

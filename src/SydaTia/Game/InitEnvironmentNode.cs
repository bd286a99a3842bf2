/*
 * Startup step that sets up the resource manager and app configuration and seeds the shared random
 * helper from the clock. It does all its work in OnBegin and marks itself finished there.
 */
using UnityEngine;
using Ixberex;
using System;

namespace SydaTia.Game
{
    public class InitEnvironmentNode : ExecuteNode
    {
        #region public method
        public InitEnvironmentNode()
        {
        }
        #endregion

        #region system override

        public override void OnBegin()
        {
            Log.i("ExecuteNode:" + GetType().Name);

            TMonoSingleton<ResMgr>.S.InitResMgr();
            AppConfig.S.InitAppConfig();				//初始化App配置
            // The long-to-int cast keeps only the low 32 bits of the tick count, so the seed
            // differs from run to run.
            RandomHelper.seed = (int)DateTime.Now.Ticks;

            if (AppConfig.S.dumpToFile) { 
            }

            isFinish = true;
        }
        #endregion
    }
}

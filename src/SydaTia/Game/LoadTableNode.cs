/*
 * Startup step that adds the table module in OnBegin. Each OnExecute then copies that module's
 * load-finished flag, so the node stays unfinished until the tables are loaded.
 */
using UnityEngine;
using Ixberex;

namespace SydaTia.Game
{
    public class LoadTableNode : ExecuteNode
    {
        TableModule m_TableModule;

        public LoadTableNode()
        {
        }

        public override void OnBegin()
        {
            Log.i("ExecuteNode:" + GetType().Name);
			
			// The reference is kept so that OnExecute can poll this instance.
			m_TableModule = GameMgr.S.AddCom<TableModule>();
        }

        public override void OnExecute()
        {
            isFinish = m_TableModule.isTableLoadFinish;
        }
    }
}

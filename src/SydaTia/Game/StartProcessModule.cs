/*
 * Defines the startup sequence by appending four nodes to the inherited execute container:
 * environment setup, table loading, module initialization, then login.
 */
using UnityEngine;
using Ixberex;

namespace SydaTia.Game
{
    public class StartProcessModule : AbstractStartProcess
    {
        #region public method

        public StartProcessModule()
        {
        }
        #endregion

        #region protected method

        protected override void InitExechuteContainer()
        {
			Append(new InitEnvironmentNode());
            Append(new LoadTableNode());
            Append(new InitModuleNode());
            Append(new LoginNode());
        }
        #endregion
    }
}

/*
 * Login step that only logs its type name and marks itself finished on its first OnExecute call.
 */
using UnityEngine;
using Ixberex;

namespace SydaTia.Game
{
    public class LoginNode : ExecuteNode
    {
        public LoginNode()
        {
        }

        public override void OnExecute()
        {
            Log.i("ExecuteNode:" + GetType().Name);

            isFinish = true;
        }
    }
}

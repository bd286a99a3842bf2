/*
 * A singleton utility entry point whose one shown operation vibrates the device through Unity's
 * Handheld.Vibrate.
 */
using UnityEngine;
using System.Security.Cryptography;

namespace Ixberex
{
    /// <summary>
    /// 通用工具入口
    /// </summary>
    public class UtilityMgr : TSingleton<UtilityMgr>
    {
        public UtilityMgr()
        {
        }

        public void Vibrate()
        {
            Handheld.Vibrate();
        }

    }
}

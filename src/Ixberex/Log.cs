using UnityEngine;

namespace Ixberex
{
    /// <summary>
    /// Framework log: info, warning and error lines, all written through Debug.Log.
    /// </summary>
    public static class Log
    {
        public static void i(object msg)
        {
            Debug.Log(msg);
        }

        public static void w(object msg)
        {
            Debug.Log("[Warning] " + msg);
        }

        public static void e(object msg)
        {
            Debug.Log("[Error] " + msg);
        }
    }
}

using System.Collections.Generic;
using UnityEngine;

namespace Ixberex
{
    /// <summary>
    /// Loads assets through ResMgr. Loaders are taken with Allocate and given back with
    /// Recycle2Cache.
    /// </summary>
    public class ResLoader : ICacheType
    {
        private static Stack<ResLoader> s_Cache = new Stack<ResLoader>();

        private string m_Name;
        private bool m_InCache;

        public static ResLoader Allocate(string name = null)
        {
            ResLoader loader = s_Cache.Count > 0 ? s_Cache.Pop() : new ResLoader();
            loader.m_InCache = false;
            loader.m_Name = name;
            return loader;
        }

        /// <summary>
        /// "Resources/..." paths load from Resources (null when missing); bare names are assets
        /// looked up by ResMgr.
        /// </summary>
        public Object LoadSync(string name)
        {
            Object asset = TMonoSingleton<ResMgr>.S.LoadAsset(name);
            if (asset == null)
            {
                Log.w("ResLoader " + m_Name + " failed to load: " + name);
            }
            return asset;
        }

        public void Recycle2Cache()
        {
            if (m_InCache)
            {
                return;
            }
            m_InCache = true;
            m_Name = null;
            s_Cache.Push(this);
        }
    }
}

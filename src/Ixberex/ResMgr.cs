using System.Collections.Generic;
using UnityEngine;

namespace Ixberex
{
    /// <summary>
    /// Loads and keeps assets by name. A name starting with "Resources/" is a path in Resources;
    /// a bare name is a packed asset: a prefab or data file at the top of Resources, or else art,
    /// which comes as a texture.
    /// </summary>
    public class ResMgr : TMonoSingleton<ResMgr>
    {
        public const string RESOURCES_PREFIX = "Resources/";

        private Dictionary<string, Object> m_AssetMap;

        public void InitResMgr()
        {
            m_AssetMap = new Dictionary<string, Object>();
        }

        public Object LoadAsset(string name)
        {
            if (m_AssetMap == null)
            {
                InitResMgr();
            }

            Object asset;
            if (m_AssetMap.TryGetValue(name, out asset) && asset != null)
            {
                return asset;
            }

            if (name.StartsWith(RESOURCES_PREFIX))
            {
                asset = Resources.Load(name.Substring(RESOURCES_PREFIX.Length));
            }
            else
            {
                asset = Resources.Load(name);
                if (asset == null)
                {
                    asset = Resources.Load<Texture2D>(name);
                }
            }

            if (asset != null)
            {
                m_AssetMap[name] = asset;
            }
            return asset;
        }
    }
}

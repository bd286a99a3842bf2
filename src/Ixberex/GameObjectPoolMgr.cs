using System.Collections.Generic;
using UnityEngine;

namespace Ixberex
{
    /// <summary>
    /// Named pools of prefab copies. Allocate hands out an active copy (a cached one when there is
    /// one); Recycle deactivates it and keeps it for reuse, up to the pool's max count, and
    /// destroys the rest.
    /// </summary>
    public class GameObjectPoolMgr : TMonoSingleton<GameObjectPoolMgr>
    {
        private class Pool
        {
            public string name;
            public GameObject prefab;
            public int maxCount;
            public Stack<GameObject> cache = new Stack<GameObject>();
        }

        private Dictionary<string, Pool> m_PoolMap = new Dictionary<string, Pool>();
        private Dictionary<GameObject, Pool> m_AllocatedMap = new Dictionary<GameObject, Pool>();

        /// <summary>
        /// Creates initCount copies up front; at most maxCount recycled copies are kept.
        /// </summary>
        public void AddPool(string poolName, GameObject prefab, int maxCount, int initCount)
        {
            if (m_PoolMap.ContainsKey(poolName))
            {
                Log.w("Pool already added: " + poolName);
                return;
            }
            if (prefab == null)
            {
                Log.e("AddPool without prefab: " + poolName);
                return;
            }

            Pool pool = new Pool();
            pool.name = poolName;
            pool.prefab = prefab;
            pool.maxCount = maxCount;
            m_PoolMap.Add(poolName, pool);

            for (int i = 0; i < initCount; ++i)
            {
                GameObject go = Instantiate(prefab, transform);
                go.SetActive(false);
                pool.cache.Push(go);
            }
        }

        /// <summary>
        /// Null when no pool of that name was added.
        /// </summary>
        public GameObject Allocate(string poolName)
        {
            Pool pool;
            if (!m_PoolMap.TryGetValue(poolName, out pool))
            {
                Log.w("No pool named: " + poolName);
                return null;
            }

            GameObject go = null;
            while (go == null && pool.cache.Count > 0)
            {
                go = pool.cache.Pop();
            }
            if (go == null)
            {
                go = Instantiate(pool.prefab, transform);
            }
            go.SetActive(true);
            m_AllocatedMap[go] = pool;
            return go;
        }

        public void Recycle(GameObject go)
        {
            if (go == null)
            {
                return;
            }

            Pool pool;
            if (!m_AllocatedMap.TryGetValue(go, out pool))
            {
                Log.w("Recycle of an object not from a pool: " + go.name);
                Destroy(go);
                return;
            }
            m_AllocatedMap.Remove(go);

            if (pool.cache.Count >= pool.maxCount)
            {
                Destroy(go);
                return;
            }
            go.SetActive(false);
            go.transform.SetParent(transform);
            pool.cache.Push(go);
        }
    }
}

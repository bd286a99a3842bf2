/*
 * Registers UI prefabs as named pools in the shared GameObject pool manager and hands out and
 * takes back pooled instances. Init must run first, because it creates the loader that the pool
 * setup reads prefabs through. Each Spawn method asks the manager for one named pool. When it gets
 * null, it logs an error but still returns that null to the caller.
 */
using Ixberex;
using UnityEngine;
using SydaTia.Game;
using System;
using Random = UnityEngine.Random;

namespace SydaTia.Game
{
    public class UILoader : TSingleton<UILoader>
    {
        /// <summary>
        /// Init creates this under the name UIResLoader before InitGameObjectPools uses it.
        /// </summary>
        private ResLoader m_UIResLoader;

        public void Init()
        {
            m_UIResLoader = ResLoader.Allocate("UIResLoader");
            InitGameObjectPools();
        }

        #region GameObject Pool
        private void InitGameObjectPools()
        {
            // Prefabs load synchronously, so Init waits until all three are read. Each pool is
            // registered under its prefab's resource name, which the Spawn methods pass to
            // Allocate.
            TMonoSingleton<GameObjectPoolMgr>.S.AddPool("CoinRewardEffect", m_UIResLoader.LoadSync("CoinRewardEffect") as GameObject, 100, 20);
            TMonoSingleton<GameObjectPoolMgr>.S.AddPool("TobaccoObj", m_UIResLoader.LoadSync("TobaccoObj") as GameObject, 2, 1);
            TMonoSingleton<GameObjectPoolMgr>.S.AddPool("AddGansterEffect", m_UIResLoader.LoadSync("AddGansterEffect") as GameObject, 5, 1);
        }

        public GameObject SpawnWineObj()
        {
            GameObject wineObj = TMonoSingleton<GameObjectPoolMgr>.S.Allocate("WineObj");
            if (wineObj == null)
            {
                Log.e("SpawnCoinReward, wine obj is null");
            }
            return wineObj;
        }

        public GameObject SpawnToboccoObj()
        {
            GameObject tobaccoObj = TMonoSingleton<GameObjectPoolMgr>.S.Allocate("TobaccoObj");
            if (tobaccoObj == null)
            {
                Log.e("SpawnCoinReward, tobocco obj is null");
            }
            return tobaccoObj;
        }

        public GameObject SpawnCoinReward()
        {
            GameObject coinObj = TMonoSingleton<GameObjectPoolMgr>.S.Allocate("CoinRewardEffect");
            if(coinObj == null)
            {
                Log.e("SpawnCoinReward, coin effect is null");
            }
            return coinObj;
        }

        public GameObject SpawnAddGanster()
        {
            GameObject addPerson = TMonoSingleton<GameObjectPoolMgr>.S.Allocate("AddGansterEffect");
            if (addPerson == null)
            {
                Log.e("SpawnCoinReward, coin effect is null");
            }
            return addPerson;
        }

        public void RecycleObj(GameObject go)
        {
            TMonoSingleton<GameObjectPoolMgr>.S.Recycle(go);
        }
        #endregion
    }
}

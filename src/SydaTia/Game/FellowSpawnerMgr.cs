/*
 * Singleton that loads the man and woman fellow prefabs once in Init and instantiates them for
 * blocks. Init must run before any spawn call, since both spawn methods read the cached prefabs.
 * Blocks use it through BlockContent's protected spawn helpers.
 */
using System.Collections.Generic;
using UnityEngine;

using Object = UnityEngine.Object;
using Ixberex;

namespace SydaTia.Game
{
	public class FellowSpawnerMgr : TSingleton<FellowSpawnerMgr> 
	{
		private ResLoader m_FellowManLoader;
		private ResLoader m_FellowWomanLoader;

		private Object m_FellowManObj;
		private Object m_FellowWomanObj;

		public FellowSpawnerMgr()
        {
            
        }

		public void Init()
		{
			// Each prefab gets its own loader; when a load returns null, that loader is recycled
			// back to the cache.
			m_FellowManLoader = ResLoader.Allocate("FellowManLoader");
			m_FellowWomanLoader = ResLoader.Allocate("FellowWomanLoader");

			m_FellowManObj = m_FellowManLoader.LoadSync(Define.FELLOW_MAN_PREFAB);
			if(m_FellowManObj == null)
			{
				m_FellowManLoader.Recycle2Cache();
			}

			m_FellowWomanObj = m_FellowWomanLoader.LoadSync(Define.FELLOW_WOMAN_PREFAB);
			if (m_FellowWomanObj == null)
			{
				m_FellowWomanLoader.Recycle2Cache();
			}
		}

		/// <summary>
		/// Creates GetFellowCount() copies, so a count of 0 returns an empty list; each copy is
		/// activated before placement.
		/// </summary>
		public List<GameObject> SpawnFellows(BlockContent block, SexType sexType, Vector3 spawnPos, Transform parent)
		{
			List<GameObject> fellows = new List<GameObject>();
			int fellowCount = block.GetFellowCount();
            Object fellowObj = null;
            // Any sex other than Man uses the woman prefab.
            if(sexType == SexType.Man)
            {
                fellowObj = m_FellowManObj;
            }else{
                fellowObj = m_FellowWomanObj;
            }
			for (int i = 0; i < fellowCount; i++)
			{
                GameObject fellow = Object.Instantiate(fellowObj) as GameObject;
                fellow.SetActive(true);
				// Setting transform.parent keeps the world transform, so scale, rotation and
				// anchored position are reset afterwards to place the fellow in the parent's local
				// space.
				fellow.transform.parent = parent;
                RectTransform rt = fellow.GetComponent<RectTransform>();
                rt.localScale = new Vector3(1, 1, 1);
                rt.localEulerAngles = Vector3.zero;
                rt.anchoredPosition3D = spawnPos;

                fellows.Add(fellow);
			}
			return fellows;
		}

        public GameObject SpawnSingleFellow(BlockContent block, SexType sexType, Vector3 spawnPos, Transform parent)
        {
            Object fellowObj = null;

            if (sexType == SexType.Man)
            {
                fellowObj = m_FellowManObj;
            }else{
                fellowObj = m_FellowWomanObj;
            }
            
            // Same placement as SpawnFellows, but for one instance and without a SetActive call,
            // so the copy keeps the prefab's active state.
            GameObject fellow = Object.Instantiate(fellowObj) as GameObject;
            fellow.transform.parent = parent;
            RectTransform rt = fellow.GetComponent<RectTransform>();
            rt.localScale = new Vector3(1, 1, 1);
            rt.localEulerAngles = Vector3.zero;
            rt.anchoredPosition3D = spawnPos;
            return fellow;
        }

		public void RecycleFellow(GameObject go)
		{

		}
    }
}

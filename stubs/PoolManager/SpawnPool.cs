// Stand-in for PoolManager (PathologicalGames): a named pool of prefab copies, registered in PoolManager.Pools while
// it exists. Copies wait inactive under the pool's object; Spawn activates one (or makes a new one), Despawn returns it.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
	public class SpawnPool : MonoBehaviour
	{
		public string poolName = "";

		readonly List<PrefabPool> mPrefabPools = new List<PrefabPool>();

		void Awake()
		{
			PoolManager.Pools[poolName] = this;
		}

		void OnDestroy()
		{
			SpawnPool pool;
			if (PoolManager.Pools.TryGetValue(poolName, out pool) && pool == this)
			{
				PoolManager.Pools.Remove(poolName);
			}
		}

		public PrefabPool GetPrefabPool(Transform prefab)
		{
			return mPrefabPools.Find(p => p.prefab == prefab);
		}

		public void CreatePrefabPool(PrefabPool prefabPool)
		{
			mPrefabPools.Add(prefabPool);
			for (int i = prefabPool.despawned.Count + prefabPool.spawned.Count; i < prefabPool.preloadAmount; i++)
			{
				prefabPool.despawned.Add(MakeCopy(prefabPool));
			}
		}

		public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot)
		{
			PrefabPool prefabPool = GetPrefabPool(prefab);
			if (prefabPool == null)
			{
				prefabPool = new PrefabPool(prefab);
				CreatePrefabPool(prefabPool);
			}
			Transform inst;
			if (prefabPool.despawned.Count > 0)
			{
				inst = prefabPool.despawned[0];
				prefabPool.despawned.RemoveAt(0);
			}
			else
			{
				inst = MakeCopy(prefabPool);
			}
			prefabPool.spawned.Add(inst);
			inst.position = pos;
			inst.rotation = rot;
			inst.gameObject.SetActive(true);
			return inst;
		}

		public void Despawn(Transform instance)
		{
			PrefabPool prefabPool = mPrefabPools.Find(p => p.spawned.Contains(instance));
			if (prefabPool == null)
			{
				return;
			}
			prefabPool.spawned.Remove(instance);
			prefabPool.despawned.Add(instance);
			instance.gameObject.SetActive(false);
			instance.parent = transform;
		}

		Transform MakeCopy(PrefabPool prefabPool)
		{
			GameObject go = Instantiate(prefabPool.prefab.gameObject) as GameObject;
			go.name = prefabPool.prefab.name + (prefabPool.despawned.Count + prefabPool.spawned.Count + 1).ToString("000");
			go.SetActive(false);
			go.transform.parent = transform;
			return go.transform;
		}
	}
}

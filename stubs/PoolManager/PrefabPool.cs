// Stand-in for PoolManager (PathologicalGames): the copies of one prefab in a SpawnPool.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
	public class PrefabPool
	{
		public Transform prefab;
		public int preloadAmount = 1;
		public bool limitInstances;

		internal readonly List<Transform> spawned = new List<Transform>();
		internal readonly List<Transform> despawned = new List<Transform>();

		public PrefabPool(Transform prefab)
		{
			this.prefab = prefab;
		}
	}
}

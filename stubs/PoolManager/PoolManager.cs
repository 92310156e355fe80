// Stand-in for PoolManager (PathologicalGames): the named SpawnPools of the loaded scenes.
using System.Collections.Generic;

namespace PathologicalGames
{
	public static class PoolManager
	{
		public static readonly Dictionary<string, SpawnPool> Pools = new Dictionary<string, SpawnPool>();
	}
}

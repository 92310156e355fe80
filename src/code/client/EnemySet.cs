/*
 * Holds enemy prefabs and default spawn weights in arrays indexed by ID. It finds the first ID for
 * an enemy type and fills a shuffle bag with weighted IDs, from either the level's own weights or
 * these defaults. It spawns an enemy by ID through ActorSet and records on the instance which ID
 * it came from.
 */
using UnityEngine;

///  @class EnemySet
///  The enemy prefabs a level can spawn, indexed by EnemySet.ID, with their spawn weights.
///
[AddComponentMenu("GamePlay Systems/MatchZ/Actors/Enemy Set")]
public class EnemySet : ActorSet<ActorEnemy>
{
    public enum ID
    {
        Enemy01 = 0,
        Enemy02 = 1,
        Enemy03 = 2,
        Enemy04 = 3,
        Enemy05 = 4,
        Enemy06 = 5,
        Enemy07 = 6,
        Enemy08 = 7,

        COUNT,
        /// <summary>
        /// INVALID lies far outside every array, so HasPrefab rejects it.
        /// </summary>
        INVALID = int.MaxValue
    };

    [System.NonSerialized]
    public static string[]  msEnemySetIDNameList = System.Enum.GetNames(typeof(EnemySet.ID));

    public ActorEnemy[] maEnemyPrefab = new ActorEnemy[(int)ID.COUNT];
    public int[] maZombieTypeWeight = new int[(int)ID.COUNT];

    public override bool HasPrefab(int index)
    {
        // False for negative or out-of-range indexes, and for empty slots.
        return index >= 0 && index < maEnemyPrefab.Length && maEnemyPrefab[index] != null;
    }

    public bool FindEnemyTypeSetID(ActorEnemy.EnemyType enemyType, out ID desiredID)
    {
        // When two slots share a type, the lowest ID wins.
        for (int ii=0; ii<(int)ID.COUNT; ++ii)
        {
            if (HasPrefab(ii) && maEnemyPrefab[ii].mEnemyType == enemyType)
            {
                desiredID = (ID)ii;
                return (true);
            }
        }

        desiredID = ID.INVALID;
        return (false);
    }

    public void InitShuffleBagEnemyTypes(ref LbRNGShuffleBag<EnemySet.ID> bagEnemyTypes)
    {
        LevelData levelData = MonoSingleton<LevelData>.Instance;
        // When the level customizes zombie types, its weights replace this set's entirely.
        int[] weights = levelData.mbCustomizeZombieTypes ? levelData.maZombieTypeWeight : maZombieTypeWeight;

        bagEnemyTypes.Clear();
        // Stops at the shorter of COUNT and the weights array. IDs without a prefab or with weight
        // 0 or less never enter the bag. With weights {5,0,2} and all prefabs present, Enemy01
        // goes in with 5 and Enemy03 with 2.
        for (int ii=0; ii<(int)ID.COUNT && ii<weights.Length; ++ii)
        {
            if (HasPrefab(ii) && weights[ii] > 0)
            {
                bagEnemyTypes.Add((ID)ii, weights[ii]);
            }
        }
    }

    public Actor SpawnInstance(ID id, Vector3 pos)
    {
        if (!HasPrefab((int)id))
        {
            // An ID without a prefab, INVALID included, logs an error and yields null.
            LbUtil.Error("EnemySet '{0}' has no enemy for '{1}'", gameObject.name, id);
            return (null);
        }

        ActorEnemy enemy = SpawnInstanceOf(maEnemyPrefab[(int)id], pos);
        // Records the slot the enemy came from.
        enemy.mEnemySetID = id;
        return (enemy);
    }
}

/*
 * Holds hero prefabs by ID and finds the first ID whose prefab has a given hero type. It maps the
 * player's avatar to the Female or Male hero. It spawns a hero by ID through ActorSet.
 */
using UnityEngine;
using LansaLix.FileSystem;

///  @class HeroSet
///  The hero prefabs a level can spawn (one per avatar and the RalraFen hero), indexed by HeroSet.ID.
///
[AddComponentMenu("GamePlay Systems/MatchZ/Actors/Hero Set")]
public class HeroSet : ActorSet<ActorHero>
{
    public enum ID
    {
        Hero01 = 0,
        Hero02 = 1,
        Hero03 = 2,
        Hero04 = 3,

        COUNT,
        INVALID = int.MaxValue
    };

    [System.NonSerialized]
    public static string[]  msHeroSetIDNameList = System.Enum.GetNames(typeof(HeroSet.ID));

    public ActorHero[] maHeroPrefab = new ActorHero[(int)ID.COUNT];

    public override bool HasPrefab(int index)
    {
        return index >= 0 && index < maHeroPrefab.Length && maHeroPrefab[index] != null;
    }

    public ID FindHeroSetIDForHeroType(ActorHero.HeroType heroType)
    {
        for (int ii=0; ii<(int)ID.COUNT; ++ii)
        {
            // The lowest matching ID wins; INVALID comes back when none matches.
            if (HasPrefab(ii) && maHeroPrefab[ii].mHeroType == heroType)
            {
                return ((ID)ii);
            }
        }
        return (ID.INVALID);
    }

    public ID FindHeroSetIDForAvatarType(PlayerData.AvatarType avatarType)
    {
        // Any avatar other than Female maps to the Male hero.
        if (avatarType == PlayerData.AvatarType.Female)
        {
            return (FindHeroSetIDForHeroType(ActorHero.HeroType.Female));
        }
        return (FindHeroSetIDForHeroType(ActorHero.HeroType.Male));
    }

    public Actor SpawnInstance(ID id, Vector3 pos)
    {
        // INVALID and empty slots fail HasPrefab, so this logs and returns null before indexing
        // the array.
        if (!HasPrefab((int)id))
        {
            LbUtil.Error("HeroSet '{0}' has no hero for '{1}'", gameObject.name, id);
            return (null);
        }

        // Unlike EnemySet, nothing records the ID on the spawned hero.
        return (SpawnInstanceOf(maHeroPrefab[(int)id], pos));
    }
}

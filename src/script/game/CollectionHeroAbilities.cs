/*
 * Looks up hero ability prefabs by tool type in maAbilityPrefab, skipping empty slots. A null
 * array counts as empty for both HasPrefab and GetPrefab.
 */
using UnityEngine;

/*******************************************************************************
CollectionHeroAbilities
	The hero ability (player tool) prefabs a level can hand out, found by type.
*******************************************************************************/
[AddComponentMenu("GamePlay Systems/MatchZ/Actors/Hero Abilities")]
public class CollectionHeroAbilities : GameCollection
{
	public HeroAbility[] maAbilityPrefab;

	public override bool HasPrefab(int index)
	{
		return maAbilityPrefab != null && index >= 0 && index < maAbilityPrefab.Length && maAbilityPrefab[index] != null;
	}

	public HeroAbility GetPrefab(Game.ActorAbilityType abilityType)
	{
		// Returns the first prefab whose GetToolType matches; null when none does or the array is
		// null.
		for (int i = 0; maAbilityPrefab != null && i < maAbilityPrefab.Length; i++)
		{
			if (HasPrefab(i) && maAbilityPrefab[i].GetToolType() == abilityType)
			{
				return maAbilityPrefab[i];
			}
		}
		return null;
	}
}

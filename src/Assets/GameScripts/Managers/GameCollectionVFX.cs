/*
 * Plays particle effects on actors and tiles. It picks prefabs from designer-filled description
 * arrays and draws instances from two PathologicalGames pools, "ActorVFXPool" and "TileVFXPool".
 * InitForGame creates the prefab pools. The AttachVFX overloads choose a prefab by effect, tile
 * type, match type and group filter, then spawn it parented to the target and record it in one of
 * two managed arrays. Each frame Update returns instances that have stopped playing to their pool.
 * Detached effects sit on the board panel until they finish, and the init, restart and
 * zone-transition events despawn everything at once.
 */
using UnityEngine;

using System;
using System.Linq;

using PathologicalGames;

[AddComponentMenu("GamePlay Systems/MatchZ/Manager/GameCollectionVFX")]
public class GameCollectionVFX : MonoBehaviour, ILbEventListener
{
	/// <summary>
	/// Key for actor prefab lookup, compared against ActorVFXDesc.VfxType.
	/// </summary>
	public enum ActorEffect
	{
		UNCLASSIFIED,
		Damaged,
		Death,
		Spawn,
		Despawn
	}
	/// <summary>
	/// In a tile descriptor, UNCLASSIFIED acts as a wildcard that matches any requested group.
	/// </summary>
	public enum GroupFilter
	{
		UNCLASSIFIED,
		BasicTiles,
		ComboTiles,
		DropTiles,
		PowerUpTiles,
		CollectibleTiles,
		ProjectileTiles,
		GridTiles
	}
	/// <summary>
	/// Besides naming the effect, the value picks which tile list FindTileVFXPrefab searches:
	/// Matched uses the match list, Explosion and ExplosionEnemy the explosion list, Spawned and
	/// Despawned the spawn list, and anything else the general list.
	/// </summary>
	public enum TileEffect
	{
		UNCLASSIFIED,
		Matched,
		Combined,
		Explosion,
		ExplosionEnemy,
		Damaged,
		DamagedEnemy,
		Destroyed,
		DestroyedEnemy,
		Spawned,
		Despawned,
		DestroyedWhip,
		DestroyedMonkey,
		Attract
	}

	/// <summary>
	/// Searched in order and the first fitting entry wins, so entries for a specific ActorType must
	/// come before UNTYPED entries for the same effect.
	/// </summary>
	public ActorVFXDesc[] maVFXPrefabsActor;
	/// <summary>
	/// The four tile lists also follow first-match order, and all of them feed the single
	/// "TileVFXPool".
	/// </summary>
	public TileVFXDesc[] maVFXPrefabsTile;
	public TileVFXDesc[] maVFXPrefabsTileMatch;
	public TileVFXDesc[] maVFXPrefabsTileExplosion;
	public TileVFXDesc[] maVFXPrefabsTileSpawn;

	/// <summary>
	/// Live actor effect instances taken from the pool, walked by Update, DespawnAllVFX and
	/// DetachAllVFX.
	/// </summary>
	protected LbManagedArray<ParticleSystem> maVFXInstActor = new LbManagedArray<ParticleSystem>(30, false);
	/// <summary>
	/// Live tile effect instances, handled the same way as the actor list.
	/// </summary>
	protected LbManagedArray<ParticleSystem> maVFXInstTile = new LbManagedArray<ParticleSystem>(100, false);

	/// <summary>
	/// A missing pool only logs a warning, but later Spawn and Despawn calls still index that pool
	/// by name.
	/// </summary>
	public void InitForGame () 
	{
		// Setup the pooling for the VFX, so we can keep just one instance in game of each thing
		if(PoolManager.Pools.ContainsKey("ActorVFXPool"))
		{
			SetupActorVfxPrefabPoolFromList(maVFXPrefabsActor);
		}
		else
		{
			LbUtil.Warn("Expected PoolManager Component 'ActorVFXPool' not found.");
		}

		if(PoolManager.Pools.ContainsKey("TileVFXPool"))
		{
			// A prefab listed in more than one tile list gets its pool from the first list
			// processed here, because later lists find the pool already present and skip it.
			SetupTileVfxPrefabPoolFromList(maVFXPrefabsTile);
			SetupTileVfxPrefabPoolFromList(maVFXPrefabsTileMatch);
			SetupTileVfxPrefabPoolFromList(maVFXPrefabsTileExplosion);
			SetupTileVfxPrefabPoolFromList(maVFXPrefabsTileSpawn);
		}
		else
		{
			LbUtil.Warn("Expected PoolManager Component 'TileVFXPool' not found.");
		}
	}

	public void DeinitForGame () 
	{
	}

	/// <summary>
	/// Returns every tracked instance to its pool, including detached ones still playing on the
	/// board panel.
	/// </summary>
	public void DespawnAllVFX()
	{
		for(int i = maVFXInstActor.FirstItemIndex(); i > -1; i = maVFXInstActor.NextItemIndex(i))
		{
			ParticleSystem sys = maVFXInstActor[i];
			if(sys != null)
			{
				DespawnActorVFX(sys);
			}
		}
		// Cleared after the loop so the walk above is not disturbed.
		maVFXInstActor.RemoveAllItems();

		for(int i = maVFXInstTile.FirstItemIndex(); i > -1; i = maVFXInstTile.NextItemIndex(i))
		{
			ParticleSystem sys = maVFXInstTile[i];
			if(sys != null)
			{
				DespawnTileVFX(sys);
			}
		}
		maVFXInstTile.RemoveAllItems();
	}

	/// <summary>
	/// Awards not listed, None among them, give UNCLASSIFIED. For example, Award_Blast3x3 gives
	/// Explosion, Award_StrikeMonkey gives DestroyedMonkey and Award_EnemyHit gives DamagedEnemy.
	/// </summary>
	public TileEffect GetTileEffectForMatch(Game.MatchAward award)
	{
		TileEffect effect = TileEffect.UNCLASSIFIED; 

		switch(award)
		{
		// None:
		case Game.MatchAward.None:
			break;

		// Normal match, Award and number
		case Game.MatchAward.Award_3:
		case Game.MatchAward.Award_4:
		case Game.MatchAward.Award_5:
		case Game.MatchAward.Award_6:
		case Game.MatchAward.Award_7:
		case Game.MatchAward.Award_8:
		case Game.MatchAward.Award_9:
		case Game.MatchAward.Award_10:
			// Just as a normal normal match
			effect = TileEffect.Matched;
			break;

		// Normal explosion on match near other explosion
		case Game.MatchAward.Award_Blast1x1:
		case Game.MatchAward.Award_Blast3x3:
		case Game.MatchAward.Award_Blast5x5:
		case Game.MatchAward.Award_BlastRainbow:
			effect = TileEffect.Explosion;
			break;

		// Strike line bomb
		case Game.MatchAward.Award_StrikeWhip:
			effect = TileEffect.DestroyedWhip;
			break;

		// Strike cross bomb
		case Game.MatchAward.Award_StrikeMonkey:
			effect = TileEffect.DestroyedMonkey;
			break;

		// Normal explosion on match
		case Game.MatchAward.Award_Line:
		case Game.MatchAward.Award_LineLine:
		case Game.MatchAward.Award_Cross:
		case Game.MatchAward.Award_LineCross:
		case Game.MatchAward.Award_CrossCross:
		case Game.MatchAward.Award_Rainbow:
		case Game.MatchAward.Award_SuperRainbow:
		case Game.MatchAward.Award_LineRainbow:	
		case Game.MatchAward.Award_CrossRainbow:
			effect = TileEffect.Explosion;
			break;

		// Damaged enemy
		case Game.MatchAward.Award_EnemyHit:
			effect = TileEffect.DamagedEnemy;
			break;

		// Explosion on an enemy and it is destroyed
		case Game.MatchAward.Award_EnemyBlast3x3:
		case Game.MatchAward.Award_EnemyCross1x1:
			effect = TileEffect.ExplosionEnemy;
			break;
		}

		return effect;
	}

	/// <summary>
	/// Only these four effects count as explosive; Matched, DamagedEnemy and the rest give false.
	/// </summary>
	public bool IsEffectExplosive(TileEffect effect)
	{
		if(effect == TileEffect.Explosion || 
			effect == TileEffect.ExplosionEnemy || 
			effect == TileEffect.DestroyedWhip || 
			effect == TileEffect.DestroyedMonkey)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// For example, Award_StrikeWhip maps to DestroyedWhip and gives true, while Award_4 maps to
	/// Matched and gives false.
	/// </summary>
	public bool IsEffectExplosive(Game.MatchAward award)
	{
		TileEffect effect = GetTileEffectForMatch(award);
		return IsEffectExplosive(effect);
	}

	/// <summary>
	/// Spawns the given prefab directly with no descriptor lookup; a null prefab gives null.
	/// </summary>
	public ParticleSystem AttachVFX(Actor actor, ParticleSystem vfxPrefab)
	{
		return SpawnActorVFX(actor, vfxPrefab);
	}

	/// <summary>
	/// Gives null when no descriptor fits the effect and actor type.
	/// </summary>
	public ParticleSystem AttachVFX(Actor actor, ActorEffect effectDesired)
	{
		ParticleSystem vfxPrefab = FindActorVFXPrefab(actor, effectDesired);
		return SpawnActorVFX(actor, vfxPrefab);
	}

	/// <summary>
	/// Moves each effect parented to the actor onto the board panel so it outlives the actor.
	/// Looping effects are cleared and stopped, which makes isPlaying false so the next Update
	/// returns them to the pool. Non-looping effects play to their end first.
	/// </summary>
	public void DetachAllVFX(Actor actor)
	{
		for(int i = maVFXInstActor.FirstItemIndex(); i > -1; i = maVFXInstActor.NextItemIndex(i))
		{
			ParticleSystem sys = maVFXInstActor[i];
			if(sys != null && sys.transform.parent == actor.transform)
			{
				UnparentVFX(sys);
				if(sys.loop)
				{
					sys.Clear(true);
					sys.Stop(true);
				}
			}
		}
	}

	/// <summary>
	/// Vertical motion turns the effect a quarter turn about the Z axis; every other motion keeps
	/// identity rotation.
	/// </summary>
	public ParticleSystem AttachVFX(Tile tile, ParticleSystem vfxPrefab, Tile.MotionType motion = Tile.MotionType.Unspecified)
	{
		Quaternion rotation = Quaternion.identity;
		if(motion == Tile.MotionType.Vertical)
		{
			rotation = Quaternion.AngleAxis(90.0f, Vector3.forward);
		}
		return SpawnTileVFX(tile, vfxPrefab, rotation);
	}

	/// <summary>
	/// Picks a prefab by effect and tile kind, sets a rotation, and spawns it. It returns null for
	/// a null tile or a null general tile list.
	/// </summary>
	public ParticleSystem AttachVFX(Tile tile, TileEffect effectDesired)
	{
		if(maVFXPrefabsTile == null || tile == null)
		{
			return null;
		}
		
		// Used only to look at the neighbours of grid tiles.
		BoardManager boardMgr = GameControl.Board();
		Quaternion rotation = Quaternion.identity;
		ParticleSystem vfxPrefab = null;

		switch(effectDesired)
		{
		case (TileEffect.Attract):
		{
			vfxPrefab = FindTileVFXPrefab(TileEffect.Attract, tile.mTileType, Tile.MatchType.UNCLASSIFIED, tile.mVFXGroupFilter);
		}
		break;

		case (TileEffect.Matched):
		{
			// Just a normal raw match
			if(MatchTracker.IsPlayerMatchAward(tile.mMatchAwarded))
			{
				if(tile.IsBasicGameTile() || tile.IsCollectibleGameTile())
				{
					vfxPrefab = FindTileVFXPrefab(TileEffect.Matched, Tile.Type.UNTYPED, tile.mTileMatchType, tile.mVFXGroupFilter);
				}
				else if(tile.IsPropTile())
				{
					vfxPrefab = FindTileVFXPrefab(TileEffect.Matched, tile.mTileType, Tile.MatchType.UNCLASSIFIED, tile.mVFXGroupFilter);				
				}
				else if(tile.IsGridTile())
				{
					vfxPrefab = FindTileVFXPrefab(TileEffect.Matched, Tile.Type.UNTYPED, tile.mMatchTypeOfAward, tile.mVFXGroupFilter);				

					// See if this grid was adjacent
					Tile compareTile = boardMgr.GetMatchableTileAtGPos(tile.mGPos.mCol-1, tile.mGPos.mRow, false, false);
					if(compareTile != null && compareTile.IsMatched() && compareTile.mMatchAwarded != Game.MatchAward.Award_Adjacent)
					{
						rotation = Quaternion.AngleAxis(-90.0f, Vector3.forward);
					}
					else
					{
						compareTile = boardMgr.GetMatchableTileAtGPos(tile.mGPos.mCol+1, tile.mGPos.mRow, false, false);
						if(compareTile != null && compareTile.IsMatched() && compareTile.mMatchAwarded != Game.MatchAward.Award_Adjacent)
						{
							rotation = Quaternion.AngleAxis(90.0f, Vector3.forward);
						}
						else
						{
							compareTile = boardMgr.GetMatchableTileAtGPos(tile.mGPos.mCol, tile.mGPos.mRow-1, false, false);
							if(compareTile != null && compareTile.IsMatched() && compareTile.mMatchAwarded != Game.MatchAward.Award_Adjacent)
							{
								rotation = Quaternion.AngleAxis(180.0f, Vector3.forward);
							}
						}
					}
					
				}
			}
			else
			{
				// If it is a powerup, and the match was an adjacent to match then the powerup gets the treasure card vfx
				if(tile.IsPowerupTile())
				{
					// Treasure powerups look up their own tile type; other powerups use the
					// untyped entry for their group.
					if(tile.IsPowerupTileTreasure())
					{
						vfxPrefab = FindTileVFXPrefab(TileEffect.Matched, tile.mTileType, Tile.MatchType.UNCLASSIFIED, tile.mVFXGroupFilter);
					}
					else
					{
						vfxPrefab = FindTileVFXPrefab(TileEffect.Matched, Tile.Type.UNTYPED, Tile.MatchType.UNCLASSIFIED, tile.mVFXGroupFilter);
					}
				}
			}

			// Last resort with every key left as a wildcard. Only a match-list entry with UNTYPED
			// tile type, UNCLASSIFIED match type and UNCLASSIFIED group can satisfy it.
			if(vfxPrefab == null)
			{
				vfxPrefab = FindTileVFXPrefab(TileEffect.Matched, Tile.Type.UNTYPED, Tile.MatchType.UNCLASSIFIED, GroupFilter.UNCLASSIFIED);
			}
		}
		break;

		case (TileEffect.Explosion):
		{
			// Among combo tiles only the rainbow bomb gets a prefab here. Any other combo tile
			// keeps null, so nothing spawns; line and cross bombs have their own attach methods.
			if(tile.IsComboGameTile())
			{
				if(tile.mTileType == Tile.Type.ComboRainbowBomb)
				{
					vfxPrefab = FindTileVFXPrefab(TileEffect.Explosion, tile.mTileType, tile.GetMatchType(), GroupFilter.UNCLASSIFIED);
				}
			}
			else
			{
				// For now just use a generic explosion effect
				vfxPrefab = FindTileVFXPrefab(TileEffect.Explosion, Tile.Type.UNTYPED, Tile.MatchType.UNCLASSIFIED, GroupFilter.UNCLASSIFIED);
			}
		}
		break;

		case (TileEffect.Spawned):
		{
			vfxPrefab = FindTileVFXPrefab(TileEffect.Spawned, tile.mTileType, Tile.MatchType.UNCLASSIFIED, tile.mVFXGroupFilter);				
		}
		break;

		case (TileEffect.Despawned):
		{
			vfxPrefab = FindTileVFXPrefab(TileEffect.Despawned, tile.mTileType, Tile.MatchType.UNCLASSIFIED, tile.mVFXGroupFilter);				
		}
		break;

		// Effects without their own case are looked up with wildcard keys. ExplosionEnemy, for
		// example, still searches the explosion list, while Damaged searches the general list.
		default:
		{
			vfxPrefab = FindTileVFXPrefab(effectDesired, Tile.Type.UNTYPED, Tile.MatchType.UNCLASSIFIED, GroupFilter.UNCLASSIFIED);	
		}
		break;
		}

		// A null prefab reaches SpawnTileVFX, which spawns nothing and returns null.
		return SpawnTileVFX(tile, vfxPrefab, rotation);
	}

	/// <summary>
	/// Same detach rule as the actor overload, applied to effects parented to this tile.
	/// </summary>
	public void DetachAllVFX(Tile tile)
	{
		for(int i = maVFXInstTile.FirstItemIndex(); i > -1; i = maVFXInstTile.NextItemIndex(i))
		{
			ParticleSystem sys = maVFXInstTile[i];
			if(sys != null && sys.transform.parent == tile.transform)
			{
				UnparentVFX(sys);
				if(sys.loop)
				{
					sys.Clear(true);
					sys.Stop(true);
				}
			}
		}
	}

	/// <summary>
	/// Gives the prefab without spawning it, leaving the caller to place it.
	/// </summary>
	public ParticleSystem GetComboLineBombVFX()
	{
		return FindTileVFXPrefab(TileEffect.Explosion, Tile.Type.ComboLineBomb, Tile.MatchType.UNCLASSIFIED, GroupFilter.UNCLASSIFIED);
	}

	public void AttachComboLineBombVFX(Tile tile, Tile.MotionType motion)
	{
		ParticleSystem vfxPrefab = FindTileVFXPrefab(TileEffect.Explosion, Tile.Type.ComboLineBomb, Tile.MatchType.UNCLASSIFIED, GroupFilter.UNCLASSIFIED);
		if(vfxPrefab != null)
		{
			// Passes motion on so a vertical line bomb effect is turned a quarter turn.
			AttachVFX(tile, vfxPrefab, motion);
		}
	}

	public void AttachComboCrossBombVFX(Tile tile)
	{
		ParticleSystem vfxPrefab = FindTileVFXPrefab(TileEffect.Explosion, Tile.Type.ComboCrossBomb, Tile.MatchType.UNCLASSIFIED, GroupFilter.UNCLASSIFIED);
		if(vfxPrefab != null)
		{
			AttachVFX(tile, vfxPrefab);
		}
	}

	/// <summary>
	/// Returns the prefab it found, not the spawned instance.
	/// </summary>
	public ParticleSystem AttachParticleSystemByName(Actor actor, string name)
	{
		// Try to find a prefab with the name
		ParticleSystem vfxPrefab = FindActorVFXPrefab(name);
		if(vfxPrefab != null)
		{
			AttachVFX(actor, vfxPrefab);
		}

		return vfxPrefab;
	}

	/// <summary>
	/// effectType only chooses which tile list the name is searched in. As in the actor overload,
	/// the return value is the prefab.
	/// </summary>
	public ParticleSystem AttachParticleSystemByName(Tile tile, string name, TileEffect effectType = TileEffect.UNCLASSIFIED)
	{
		// Try to find a prefab with the name
		ParticleSystem vfxPrefab = FindTileVFXPrefab(name, effectType);
		if(vfxPrefab != null)
		{
			AttachVFX(tile, vfxPrefab);
		}
		
		return vfxPrefab;
	}
	
	// >>> ILbEventListener >>>
	public virtual bool NotifyEvent(LbEventID eventID, LbEventData data = null)
	{
		if(eventID == LbEventID.CtrlGotoInitPlay)
		{
			DespawnAllVFX();
		}
		else if(eventID == LbEventID.CtrlRestartPlay)
		{
			DespawnAllVFX();
		}
		else if(eventID == LbEventID.ZoneTransition)
		{	
			DespawnAllVFX();
		}
		
		return false;
	}
	// <<< ILbEventListener <<<

	// Use this for initialization
	void Start () 
	{
		// Register for important game events
		MonoSingleton<LbEventSys>.Instance.AddListener(this, LbEventID.CtrlGotoInitPlay);
		MonoSingleton<LbEventSys>.Instance.AddListener(this, LbEventID.CtrlRestartPlay);
		MonoSingleton<LbEventSys>.Instance.AddListener(this, LbEventID.ZoneTransition);
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Any instance no longer playing, whether finished or stopped by DetachAllVFX, goes back
		// to its pool and leaves the list.
		for(int i = maVFXInstActor.FirstItemIndex(); i > -1; i = maVFXInstActor.NextItemIndex(i))
		{
			ParticleSystem sys = maVFXInstActor[i];
			if(sys != null && !sys.isPlaying)
			{
				// Kill this instance and remove it from list
				DespawnActorVFX(sys);
				maVFXInstActor.RemoveItem(sys);
			}
		}

		for(int i = maVFXInstTile.FirstItemIndex(); i > -1; i = maVFXInstTile.NextItemIndex(i))
		{
			ParticleSystem sys = maVFXInstTile[i];
			if(sys != null && !sys.isPlaying)
			{
				// Kill this instance and remove it from list
				DespawnTileVFX(sys);
				maVFXInstTile.RemoveItem(sys);
			}
		}
	}

	/// <summary>
	/// Builds one preloaded pool per distinct actor prefab. The preload size is the largest
	/// PoolCount among this entry and every later entry that has any prefab. For example, distinct
	/// prefabs with counts 2, 5, 3 preload 5, 5 and 3.
	/// </summary>
	protected void SetupActorVfxPrefabPoolFromList(ActorVFXDesc[] vfxList)
	{
		for(int i = 0; i < vfxList.Length; i++)
		{
			if(vfxList[i] != null && vfxList[i].VfxPrefab != null)
			{
				Transform poolTransform = vfxList[i].VfxPrefab.transform;
				if(PoolManager.Pools["ActorVFXPool"].GetPrefabPool(poolTransform) == null)
				{
					// after checking to see if we have already setup this prefab
					// we should always sort through other vfx to see if they need a bigger pool
					int poolCount = vfxList[i].PoolCount;
					for(int j = i+1; j < vfxList.Length; j++)
					{
						if(vfxList[j] != null && vfxList[j].VfxPrefab != null)
						{
							poolCount = Mathf.Max(poolCount, vfxList[j].PoolCount);
						}
					}
					
					PrefabPool prefabPool = new PrefabPool(poolTransform);
					
					prefabPool.preloadAmount = poolCount;
					// With limitInstances off, the pool may grow past the preload when more are
					// spawned.
					prefabPool.limitInstances = false;

					PoolManager.Pools["ActorVFXPool"].CreatePrefabPool(prefabPool);
				}
			}
		}
	}
	
	/// <summary>
	/// Takes the first entry whose effect matches and whose ActorType is UNTYPED or equal to the
	/// actor's type. The prefab it returns can still be null if that entry has none.
	/// </summary>
	protected ParticleSystem FindActorVFXPrefab(Actor actor, ActorEffect effectDesired)
	{
		if (maVFXPrefabsActor == null)
		{
			return null;
		}

		// For now only a single vfx effect for an actor, but we can expand this later
		// if we ever want multiple vfx per actor

		ParticleSystem vfxPrefab = null;
		for(int i = 0; i < maVFXPrefabsActor.Length; i++)
		{
			if(maVFXPrefabsActor[i] != null && maVFXPrefabsActor[i].VfxType == effectDesired)
			{
				if(maVFXPrefabsActor[i].ActorType != Actor.Type.UNTYPED && maVFXPrefabsActor[i].ActorType != actor.type)
				{
					continue;
				}

				vfxPrefab = maVFXPrefabsActor[i].VfxPrefab;
				break;
			}
		}

		return vfxPrefab;
	}

	/// <summary>
	/// Needs an exact name match on the prefab asset and returns the first one found.
	/// </summary>
	protected ParticleSystem FindActorVFXPrefab(string vfxNameDesired)
	{
		if (maVFXPrefabsActor == null)
		{
			return null;
		}
		
		for(int i = 0; i < maVFXPrefabsActor.Length; i++)
		{
			if(maVFXPrefabsActor[i] != null && maVFXPrefabsActor[i].VfxPrefab != null && maVFXPrefabsActor[i].VfxPrefab.name == vfxNameDesired)
			{
				return maVFXPrefabsActor[i].VfxPrefab;
			}
		}
		
		return null;
	}
	
	
	/// <summary>
	/// Spawns at the origin with the prefab's local rotation; ParentVFX then places it under the
	/// actor.
	/// </summary>
	protected ParticleSystem SpawnActorVFX(Actor actor, ParticleSystem vfxPrefab)
	{
		if(vfxPrefab != null)
		{
			Transform vfxTransform = PoolManager.Pools["ActorVFXPool"].Spawn(vfxPrefab.transform, Vector3.zero, vfxPrefab.transform.localRotation);
			if(vfxTransform != null && vfxTransform.particleSystem != null)
			{
				ParentVFX(vfxPrefab, vfxTransform.particleSystem, actor.transform);
				maVFXInstActor.AddItem(vfxTransform.particleSystem);
			
				// Play the Particle System
				vfxTransform.particleSystem.time = 0.0f;
				vfxTransform.particleSystem.Play();

				return vfxTransform.particleSystem;
			}
		}		
		
		return null;
	}
	
	/// <summary>
	/// Clears and stops the effect and hands it back to the board panel before returning it to the
	/// actor pool.
	/// </summary>
	protected void DespawnActorVFX(ParticleSystem vfx)
	{
		if(vfx != null)
		{
			vfx.Clear();
			vfx.Stop();
			UnparentVFX(vfx);

			PoolManager.Pools["ActorVFXPool"].Despawn(vfx.transform);
		}
	}

	/// <summary>
	/// Preload size is the largest PoolCount among entries in this list holding the same prefab.
	/// For example, prefab A at index 0 with count 2 and at index 3 with count 6 preloads 6, and
	/// index 3 is skipped because its pool already exists.
	/// </summary>
	protected void SetupTileVfxPrefabPoolFromList(TileVFXDesc[] vfxList)
	{
		for(int i = 0; i < vfxList.Length; i++)
		{
			if(vfxList[i] != null && vfxList[i].VfxPrefab != null)
			{
				Transform poolTransform = vfxList[i].VfxPrefab.transform;
				if(PoolManager.Pools["TileVFXPool"].GetPrefabPool(poolTransform) == null)
				{
					// after checking to see if we have already setup this prefab
					// we should always sort through other vfx to see if they need a bigger pool
					int poolCount = vfxList[i].PoolCount;
					for(int j = i+1; j < vfxList.Length; j++)
					{
						if(vfxList[j] != null && vfxList[j].VfxPrefab == vfxList[i].VfxPrefab)
						{
							poolCount = Mathf.Max(poolCount, vfxList[j].PoolCount);
						}
					}

					PrefabPool prefabPool = new PrefabPool(poolTransform);
					
					prefabPool.preloadAmount = poolCount;
					prefabPool.limitInstances = false;
					
					PoolManager.Pools["TileVFXPool"].CreatePrefabPool(prefabPool);
				}
			}
		}
	}

	/// <summary>
	/// Returns the first entry in the chosen list that passes every filter below, or null.
	/// </summary>
	protected ParticleSystem FindTileVFXPrefab(TileEffect effectDesired, Tile.Type tileTypeDesired = Tile.Type.UNTYPED, Tile.MatchType matchTypeDesired = Tile.MatchType.UNCLASSIFIED, GroupFilter group = GroupFilter.UNCLASSIFIED)
	{
		ParticleSystem vfxPrefab = null;
		TileVFXDesc[] vfxList = null;

		switch(effectDesired)
		{
		case TileEffect.Matched:
			vfxList = maVFXPrefabsTileMatch;
			break;
		case TileEffect.Explosion:
		case TileEffect.ExplosionEnemy:
			vfxList = maVFXPrefabsTileExplosion;
			break;
		case TileEffect.Spawned:
		case TileEffect.Despawned:
			vfxList = maVFXPrefabsTileSpawn;
			break;

		default:
			vfxList = maVFXPrefabsTile;
			break;
		}

		if(vfxList != null)
		{
			for(int i = 0; i < vfxList.Length; i++)
			{
				if(vfxList[i] != null && vfxList[i].VfxPrefab != null && vfxList[i].VfxType == effectDesired)
				{
					// An entry's group and tile type are wildcards when UNCLASSIFIED or UNTYPED;
					// otherwise they must equal the request.
					if(vfxList[i].VfxGroupFilter != GroupFilter.UNCLASSIFIED && vfxList[i].VfxGroupFilter != group)
					{
						continue;
					}
					
					if(vfxList[i].TileType != Tile.Type.UNTYPED && vfxList[i].TileType != tileTypeDesired)
					{
						continue;
					}
					
					// Match type must be equal on both sides, so there is no one-sided wildcard. A
					// request for a specific match type skips entries marked UNCLASSIFIED, and an
					// UNCLASSIFIED request skips entries with a specific match type.
					if( (vfxList[i].MatchType != Tile.MatchType.UNCLASSIFIED || matchTypeDesired != Tile.MatchType.UNCLASSIFIED) && 
						matchTypeDesired != vfxList[i].MatchType)
					{
						continue;
					}
					
					vfxPrefab = vfxList[i].VfxPrefab;
					break;
				}
			}
		}

		return vfxPrefab;
	}

	// We will generally use "FindTileVFXPrefab(effectDesired, tileTypeDesired, matchTypeDesired, group)" for specific vfx,
	// and this general function for things like including particle systems on the tile prefabs at design time
	protected ParticleSystem FindTileVFXPrefab(string vfxNameDesired, TileEffect effectType = TileEffect.UNCLASSIFIED)
	{
		if(effectType == TileEffect.Matched)
		{
			if (maVFXPrefabsTileMatch != null)
			{
				for(int i = 0; i < maVFXPrefabsTileMatch.Length; i++)
				{
					if(maVFXPrefabsTileMatch[i] != null && maVFXPrefabsTileMatch[i].VfxPrefab != null && maVFXPrefabsTileMatch[i].VfxPrefab.name == vfxNameDesired)
					{
						return maVFXPrefabsTileMatch[i].VfxPrefab;
					}
				}
			}
		}
		else if(effectType == TileEffect.Explosion || effectType == TileEffect.ExplosionEnemy)
		{
			if (maVFXPrefabsTileExplosion != null)
			{
				for(int i = 0; i < maVFXPrefabsTileExplosion.Length; i++)
				{
					if(maVFXPrefabsTileExplosion[i] != null && maVFXPrefabsTileExplosion[i].VfxPrefab != null && maVFXPrefabsTileExplosion[i].VfxPrefab.name == vfxNameDesired)
					{
						return maVFXPrefabsTileExplosion[i].VfxPrefab;
					}
				}
			}
		}
		else if(effectType == TileEffect.Spawned || effectType == TileEffect.Despawned)
		{
			if (maVFXPrefabsTileSpawn != null)
			{
				for(int i = 0; i < maVFXPrefabsTileSpawn.Length; i++)
				{
					if(maVFXPrefabsTileSpawn[i] != null && maVFXPrefabsTileSpawn[i].VfxPrefab != null && maVFXPrefabsTileSpawn[i].VfxPrefab.name == vfxNameDesired)
					{
						return maVFXPrefabsTileSpawn[i].VfxPrefab;
					}
				}
			}
		}
		else
		{
			if (maVFXPrefabsTile != null)
			{
				for(int i = 0; i < maVFXPrefabsTile.Length; i++)
				{
					if(maVFXPrefabsTile[i] != null && maVFXPrefabsTile[i].VfxPrefab != null && maVFXPrefabsTile[i].VfxPrefab.name == vfxNameDesired)
					{
						return maVFXPrefabsTile[i].VfxPrefab;
					}
				}
			}
		}

		return null;
	}
	
	
	/// <summary>
	/// Unlike the actor version, this uses the caller's rotation in place of the prefab's rotation.
	/// </summary>
	protected ParticleSystem SpawnTileVFX(Tile tile, ParticleSystem vfxPrefab, Quaternion rotation)
	{
		if(tile != null && vfxPrefab != null)
		{
			Transform vfxTransform = PoolManager.Pools["TileVFXPool"].Spawn(vfxPrefab.transform, Vector3.zero, rotation);
			if(vfxTransform != null && vfxTransform.particleSystem != null)
			{
				ParentVFX(vfxPrefab, vfxTransform.particleSystem, tile.transform);
				maVFXInstTile.AddItem(vfxTransform.particleSystem);
			
				// Play the Particle System
				vfxTransform.particleSystem.time = 0.0f;
				vfxTransform.particleSystem.Play();

				return vfxTransform.particleSystem;
			}
		}		
		
		return null;
	}
	
	protected void DespawnTileVFX(ParticleSystem vfx)
	{
		if(vfx != null)
		{
			vfx.Clear();
			vfx.Stop();
			UnparentVFX(vfx);

			PoolManager.Pools["TileVFXPool"].Despawn(vfx.transform);
		}
	}

	/// <summary>
	/// Puts the instance under the parent and uses the prefab's own position as its local offset.
	/// Copying the prefab's scale resets any scale left over from earlier use of a pooled instance.
	/// </summary>
	protected void ParentVFX(ParticleSystem vfxPrefab, ParticleSystem vfx, Transform parent)
	{
		vfx.transform.parent = parent.transform;
		vfx.transform.position = parent.transform.position;
		vfx.transform.localPosition = vfxPrefab.transform.position;
		vfx.transform.localScale = vfxPrefab.transform.localScale;
	}

	/// <summary>
	/// Depends on the UIController singleton's BoardPanel being present at despawn and detach time.
	/// </summary>
	protected void UnparentVFX(ParticleSystem vfx)
	{
		// Put it back on the board panel until we eventually go back to pool
		vfx.transform.parent = MonoSingleton<UIController>.Instance.BoardPanel.transform;
	}
}

/// <summary>
/// Editable in the Inspector. ActorType UNTYPED matches any actor, and PoolCount sets the preload
/// size in InitForGame.
/// </summary>
[System.Serializable]
public class ActorVFXDesc
{
	public ParticleSystem VfxPrefab;
	public GameCollectionVFX.ActorEffect VfxType;
	public Actor.Type ActorType;
	public Tile.MatchType MatchType;
	public int PoolCount;
}

/// <summary>
/// Editable in the Inspector. VfxType, VfxGroupFilter, TileType and MatchType are the filters
/// FindTileVFXPrefab checks, and PoolCount sets the preload size.
/// </summary>
[System.Serializable]
public class TileVFXDesc
{
	public ParticleSystem VfxPrefab;
	public GameCollectionVFX.TileEffect VfxType;
	public GameCollectionVFX.GroupFilter VfxGroupFilter;
	public Tile.Type TileType;
	public Tile.MatchType MatchType;
	public int PoolCount;
}

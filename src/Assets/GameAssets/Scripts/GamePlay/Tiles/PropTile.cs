using UnityEngine;
using System;


///-----------------------------------------------------------------------------------------------------------------
/// <summary>
/// Specialized tile that sits on top of normal tiles to create special behaviors.
/// </summary>
///-----------------------------------------------------------------------------------------------------------------
[AddComponentMenu("GamePlay Systems/MatchZ/Tiles/Prop Tile")]
public class PropTile : GameTile 
{
    ///-----------------------------------------------------------------------------------------------------------------
    public override Tile DespawnTile()
    {
        // If we don't have existing respawn specs but we have a valid tile change type to respawn... 
        Tile newTile = null;
        if (RespawnTileIDIsValid() == false)
		{
	        if (IsSlatePropTile() == true)
	        {
                Tile.Type tileTypeNew = mTileType + mTileTypeChangeAmount;
	        	if (Tile.IsTypeSlate(tileTypeNew) == true)
	        	{
		        	MonoSingleton<LevelData>.Instance.GetTileSet().FindTileSetID(tileTypeNew, Tile.MatchType.UNCLASSIFIED, out mRespawnTileID);
	        	}
	        	// Else, mark owner gridtile if we are exhuming the tile. 
	        	else if (mParentGridTile != null)
	        	{
	        		mParentGridTile.OnGridTileExcavated();
	        	}
	        }
	        else if (IsBarrierPropTile() == true)
	        {
	            Tile.Type tileTypeNew = mTileType + mTileTypeChangeAmount;
	        	if (Tile.IsTypeBarrier(tileTypeNew) == true)
	        	{
		        	MonoSingleton<LevelData>.Instance.GetTileSet().FindTileSetID(tileTypeNew, mTileMatchType, out mRespawnTileID);
	        	}
	        }
		}    	
		
        // Remove tile from board play.
        PutOutOfPlay(true);
    	
		// Respawn tile if valid.
    	if (RespawnTileIDIsValid() == true)
    	{ 
    		newTile = RespawnTile();
    	}
        
    	// Release tile to system pool
    	GameControl.Board().ReleasePooledPropTile(this);
    	
    	// Return any new tile.
    	return newTile;
    }

	//-----------------------------------------------------------------------------------
    public override bool IsColumnBlocker()
    {
        if (IsBarrierPropTile() == true)
        {
            return true;
        }

        if (IsLocked() == true)
        {
            return true;
        }

        return base.IsColumnBlocker();
    }
    //-----------------------------------------------------------------------------------
	public override bool IsDestroyed()
	{
        if (this.IsMatched() == true)
        {
            Tile.Type tileTypeNew = mTileType + mTileTypeChangeAmount;

            // Slates are not destroyed if they are respawning slates.
            if (IsSlatePropTile() == true)
            {
            	if (Tile.IsTypeSlate(tileTypeNew) == false)
                {
		            return true;
                }            	
            }
            // Barriers are not destroyed if they are respawning barriers.
            else if (IsBarrierPropTile() == true)
            {
            	if (Tile.IsTypeBarrier(tileTypeNew) == false)
            	{
		            return true;
	            }
            }
            else 
            {
	            return true;
	        }
                
        }
        return false;
	}
    //-----------------------------------------------------------------------------------
    public override bool IsDraggable()
    {
        return false;
    }

	//-----------------------------------------------------------------------------------
    public override bool CanFall()
    {
        return false;
    }

    //-----------------------------------------------------------------------------------
    public override string ToString()
    {
        return string.Format("PropTile[{0}, {1}]", mGPos.mCol, mGPos.mRow);
    }

	/// <summary>
	/// Called when this tile has been matched.
	/// </summary>
	public override void OnTileMatched(GameCollectionVFX.TileEffect effect = GameCollectionVFX.TileEffect.Matched)
	{
        if (IsBarrierPropTile() == true)
        {
            MonoSingleton<AppConfig>.Instance.AudioSystem.Play("DirtClear");
        }
		else if (IsSlatePropTile() == true)
		{
			MonoSingleton<AppConfig>.Instance.AudioSystem.Play("DirtClear");
		}
		else if (IsLockPropTile() == true)
		{
			MonoSingleton<AppConfig>.Instance.AudioSystem.Play("PropDestroyed");
		}
		else if (IsPowerupTileTreasure(false) == true)
		{
			if (IsPowerupTileTreasure(true) == true)
			{
				MonoSingleton<AppConfig>.Instance.AudioSystem.Play("ButtonStartPlay");
			}
			else
			{
				MonoSingleton<AppConfig>.Instance.AudioSystem.Play("TreasureCollected");
			}
		}
		else if (IsPowerupTile() == true)
		{
			MonoSingleton<AppConfig>.Instance.AudioSystem.Play("TreasureCollected");
		}
		
		base.OnTileMatched(effect);
	}
    //-----------------------------------------------------------------------------------
    public override void OnTileRevealed()
    {
        // If this tile is a treasure type, play the treasure reveal sound.
		if (IsPowerupTileTreasure(false) == true)
		{
		    MonoSingleton<AppConfig>.Instance.AudioSystem.Play("TreasureAppear");
		}
		
		// Register revealed event.
    	GameEventSys.evtTile.Broadcast(LbEventID.TileRevealedProp, this);
   }

	//-----------------------------------------------------------------------------------
    public override void OnTileAttract()
    {
        // If this tile is a treasure type, play the treasure appear sound and vfx.
		if (IsPowerupTileTreasure(false) == true)
		{
            MonoSingleton<AppConfig>.Instance.AudioSystem.Play("TreasureAppear");
            GameControl.GameVFX().AttachVFX(this, GameCollectionVFX.TileEffect.Attract);
		}
    }

	//-----------------------------------------------------------------------------------
	public override void Awake()
	{
		base.Awake();
	}
}

/*
 * Extension methods on LevelData that load a Tiled (TMX) map into the level's primary grid zone.
 * AddTMXMapTiles reads layer 0 and turns each tile index into a grid tile set ID through
 * maTMXTileNames. AddTMXMapObjects reads layer 1, converts each object's pixel position to a grid
 * cell and, through TMXObjectTypeToStarterType, records what that cell starts with. Both write
 * into lvlData.maGridZonePrimary at the index from mBoardDescPrimary.GPosToIndex, so the board
 * description and zone array must exist before either is called. Feature-word objects are stored
 * as string hashes, which GetFeatureWordTextID later turns back into text IDs.
 */
using UnityEngine;

public static class LevelDataExtensions
{
	#region TMX Map support

	/** Translates tile index in TMX map to our internal terminologies. */
	public static string[] maTMXTileNames = new string[] {
		"NULL",
		"GridBottom",
		"GridCornerInnerBottomLeft",
		"GridCornerInnerBottomRight",
		"GridCornerInnerTopLeft",
		"GridCornerInnerTopRight",
		"GridCornerOuterBottomLeft",
		"GridCornerOuterBottomRight",
		"GridCornerOuterTopLeft",
		"GridCornerOuterTopRight",
		"GridLeft",
		"GridPath",
		"GridRight",
		"GridTop",
		"GridWall",
		"GridEmpty"
	};
	
	/** Translates feature word indexes (stored by Tiled map editor's "Type" property) to text ids that should refer to the localized "Bonus Word" strings. */
	public static string[] msFeatureWordTXTIDs = new string[] {
		"TXTID_BONUS_WORD_1_1",
		"TXTID_BONUS_WORD_1_2",
		"TXTID_BONUS_WORD_1_3",
		"TXTID_BONUS_WORD_2_1",
		"TXTID_BONUS_WORD_2_2",
		"TXTID_BONUS_WORD_2_3",
		"TXTID_BONUS_WORD_3_1",
		"TXTID_BONUS_WORD_3_2",
		"TXTID_BONUS_WORD_3_3",
	};
	
	
	/// User defined feature type for teleporter objects including their collaborative pair portal node. 
	/// TMX/Tiled (open-source map editor) definition requires that we can have only X and Y coords for any object, so we are employing this format to specify the pairing object
	/// for teleporting. For example
	/// 
	///		[44:6] TELEPORTER Name='Teleporter:LinkedWith(55:8)'
	///		[55:8] TELEPORTER Name='Teleporter:LinkedWith(44:6)'
	public static char[] separatorTeleporter = new char[]{':',',','(',')'};
	

	/// <summary>
	/// Matches the object's "type" property exactly and case-sensitively. The five powerup
	/// spellings all collapse to SpecificPowerup, and the caller re-reads the raw type string to
	/// choose which powerup. Any other string logs a warning and returns Empty, which
	/// AddTMXMapObjects has no case for, so that object is ignored.
	/// </summary>
	public static GridTile.StarterType TMXObjectTypeToStarterType(this LevelData lvlData, string type)
	{
		if (type == "HeroSpawner")
		{
			return GridTile.StarterType.HeroSpawner;
		}
		else if (type == "EnemySpawner")
		{
			return GridTile.StarterType.EnemySpawner;
		}
		else if (type == "Powerup" || type == "Powerup1" || type == "Powerup2" || type == "Powerup3" || type == "Powerup4")
		{
			return GridTile.StarterType.SpecificPowerup;
		}
		else if (type == "FeatureWordHorizontal")
		{
			return GridTile.StarterType.VirtualPowerupWordHorizontal;
		}
		else if (type == "FeatureWordVertical")
		{
			return GridTile.StarterType.VirtualPowerupWordVertical;
		}
		else if (type == "Teleporter")
		{
			return GridTile.StarterType.Teleporter;
		}
		else if (type == "BonusSpawner")
		{
			return GridTile.StarterType.BonusSpawner;
		}

		LbUtil.Warn("LoadLevelTMXMap(): Unrecognized TMX object (Type='{0}').  Typo?", type);
		return GridTile.StarterType.Empty;
	}


	/// <summary>
	/// Column x and row y go straight to GPosToIndex, so the map's width and height must fit the
	/// board. The layer's tile index selects a name from maTMXTileNames, where index 0 is the
	/// "NULL" entry. The tile set then resolves that name to an ID, written directly through the
	/// out parameter. Tile indexes outside the table leave the cell untouched. Always returns true.
	/// </summary>
	public static bool AddTMXMapTiles(this LevelData lvlData, TMXJson.TMXMap map)
	{
		TileSet tileSet = lvlData.GetTileSet();
		//
		// Process first map layer for tile patterns/backgrounds
		//
		TMXJson.TMXLayer layer = map.Layers[ 0 ];
		for (int x = 0; x < map.Width; x++)
		{
			for (int y = 0; y < map.Height; y++)
			{
				int thisTileIndex = layer.GetTileIndex(x,y);
				if (LbUtil.INRANGE(thisTileIndex, 0, maTMXTileNames.Length))
				{
					int tileIndex = lvlData.mBoardDescPrimary.GPosToIndex(x,y);
					
					if (tileSet.FindGridTileNameSetID(maTMXTileNames[thisTileIndex], out lvlData.maGridZonePrimary[tileIndex].mGridTileID))
					{
					}
				}
			}
		}

		return true;
	}

	/** Process one or more map layers for additional map properties (usually for gameplay effects). */
	public static bool AddTMXMapObjects(this LevelData lvlData, TMXJson.TMXMap map)
	{
		// Total map size in pixels. Multiplying a pixel coordinate by the tile count and dividing
		// by this equals integer division by the tile size.
		int mapTotalWidth = map.Width * map.TileWidth;
		int mapTotalHeight = map.Height * map.TileHeight;
		// Subtracted from each object's Y before conversion. For example, with 32-pixel tiles and
		// 10 rows, Y=80 gives (80-16)*10/320 = 2, and Y=40 gives 24*10/320 = 0.
		int halfTileSize = map.TileHeight / 2;

		EnemySet enemySet = lvlData.GetEnemySet();
		object tObj;

		//
		// Process Map Layers for Objects
		//
		TMXJson.TMXLayer layer = map.Layers[ 1 ];
		// Objects with no "type" property are skipped. A missing "x" or "y" leaves that coordinate
		// at 0.
		for (int i = 0; i < layer.Objects.Count; i++)
		{
			TMXJson.TMXObject obj = layer.Objects[i];
			if (obj.Properties.TryGetValue("type", out tObj))
			{
				string type = tObj.ToString();

				int gridX = 0;		// Tile Editor X,Y is  always the lower-left corner of the tile
				if (obj.Properties.TryGetValue("x", out tObj))
				{
					// Pixel X to column: with 10 columns of 32 pixels, X=70 gives 700/320 = 2. The
					// clamp includes msMaxColumns itself as an allowed value.
					gridX = System.Convert.ToInt32(tObj) * map.Width / mapTotalWidth;
					gridX = Mathf.Clamp(gridX, 0, LevelData.msMaxColumns);
				}

				int gridY = 0;		// Tile Editor X,Y is always the lower-left corner of the tile
				if (obj.Properties.TryGetValue("y", out tObj))
				{
					gridY = (System.Convert.ToInt32(tObj) - halfTileSize) * map.Height / mapTotalHeight;
					gridY = Mathf.Clamp(gridY, 0, LevelData.msMaxRows);
				}

				int gridIndex = lvlData.mBoardDescPrimary.GPosToIndex(gridX, gridY);

				// An Empty result matches no case below, so the cell keeps whatever it had.
				GridTile.StarterType starterType = TMXObjectTypeToStarterType(lvlData, type);
				switch (starterType)
				{
				case GridTile.StarterType.HeroSpawner:
					lvlData.maGridZonePrimary[gridIndex].mStartsWith = starterType;
					break;
					
				case GridTile.StarterType.EnemySpawner:
					// The spawner is marked only when the object has a "name". Names other than
					// the four listed still mark it but leave mStarterEnemyID unchanged. "Money"
					// selects the Costly enemy type.
					if (obj.Properties.TryGetValue("name", out tObj))
					{
						string starterName = tObj.ToString();
						lvlData.maGridZonePrimary[gridIndex].mStartsWith = GridTile.StarterType.EnemySpawner;
						if (starterName == "Cloud")
						{
							enemySet.FindEnemyTypeSetID(ActorEnemy.EnemyType.Cloud,out lvlData.maGridZonePrimary[gridIndex].mStarterEnemyID);
						}
						else if (starterName == "Lock")
						{
							enemySet.FindEnemyTypeSetID(ActorEnemy.EnemyType.Lock,out lvlData.maGridZonePrimary[gridIndex].mStarterEnemyID);
						}
						else if (starterName == "Money")
						{
							enemySet.FindEnemyTypeSetID(ActorEnemy.EnemyType.Costly,out lvlData.maGridZonePrimary[gridIndex].mStarterEnemyID);
						}
						else if (starterName == "Glasses")
						{
							enemySet.FindEnemyTypeSetID(ActorEnemy.EnemyType.Glasses,out lvlData.maGridZonePrimary[gridIndex].mStarterEnemyID);
						}
					}
				break;
				
				case GridTile.StarterType.BonusSpawner:
					lvlData.maGridZonePrimary[gridIndex].mStartsWith = starterType;
					break;
					
				case GridTile.StarterType.SpecificPowerup:
					lvlData.maGridZonePrimary[gridIndex].mStartsWith = GridTile.StarterType.SpecificPowerup;
					// Set first so Powerup01 remains the default if no branch below matches.
					lvlData.maGridZonePrimary[gridIndex].mStarterGameTileID = TileSet.ID.Powerup01;
					if (type == "Powerup" || type == "Powerup1")
					{
						lvlData.maGridZonePrimary[gridIndex].mStarterGameTileID = TileSet.ID.Powerup01;
					}
					else if (type == "Powerup2")
					{
						lvlData.maGridZonePrimary[gridIndex].mStarterGameTileID = TileSet.ID.Powerup02;
					}
					else if (type == "Powerup3")
					{
						lvlData.maGridZonePrimary[gridIndex].mStarterGameTileID = TileSet.ID.Powerup03;
					}
					else if (type == "Powerup4")
					{
						lvlData.maGridZonePrimary[gridIndex].mStarterGameTileID = TileSet.ID.Powerup04;
					}
					break;
					
				case GridTile.StarterType.VirtualPowerupWordHorizontal:
					lvlData.maGridZonePrimary[gridIndex].mStartsWith = starterType;
					if (obj.Properties.TryGetValue("name", out tObj))
					{
						// Only the name's hash is kept. GetFeatureWordTextID recovers the ID by
						// hashing each msFeatureWordTXTIDs entry, so the name must equal one of
						// those IDs exactly to map back.
						lvlData.maGridZonePrimary[gridIndex].mStartsWithHashCode = tObj.ToString().GetHashCode();
					}
					break;
					
				case GridTile.StarterType.VirtualPowerupWordVertical:
					lvlData.maGridZonePrimary[gridIndex].mStartsWith = starterType;
					if (obj.Properties.TryGetValue("name", out tObj))
					{
						lvlData.maGridZonePrimary[gridIndex].mStartsWithHashCode = tObj.ToString().GetHashCode();
					}
					break;

				case GridTile.StarterType.Teleporter:
					if (obj.Properties.TryGetValue("name", out tObj))
					{
						string starterName = tObj.ToString();
						if (starterName.Contains("LinkedWith"))
						{
							// With separatorTeleporter and empty entries removed,
							// "Teleporter:LinkedWith(55:8)" splits into Teleporter, LinkedWith, 55
							// and 8. The last two become the linked cell's X and Y. Trailing
							// non-numeric text makes Convert.ToInt32 throw.
							string[] values = starterName.Split(separatorTeleporter, System.StringSplitOptions.RemoveEmptyEntries);
							if (values.Length >= 3)
							{
								// The starter type is set only after a link is parsed, so a
								// teleporter with no usable link leaves the cell as it was.
								lvlData.maGridZonePrimary[gridIndex].mStartsWith = starterType;

								lvlData.maGridZonePrimary[gridIndex].mLinkedWithGridTile.Set(System.Convert.ToInt32(values[values.Length - 2]),System.Convert.ToInt32(values[values.Length - 1]));
							}
						}
					}
					break;
				}
			}
		}

		return true;
	}
	#endregion


	/// <summary>
	/// Returns the first entry whose hash equals textIDHash; when two entries share a hash, the
	/// earlier one wins. With no match it returns the first entry, so the result is never null.
	/// </summary>
	public static string GetFeatureWordTextID(this LevelData lvlData, int textIDHash)
	{
		for (int i = 0; i < msFeatureWordTXTIDs.Length; i++)
		{
			if (textIDHash == msFeatureWordTXTIDs[i].GetHashCode())
			{
				return msFeatureWordTXTIDs[i];
			}
		}
		return msFeatureWordTXTIDs[0];
	}

}

/*
 * Holds one level's design settings as a Unity singleton component: goals and limits, tile and
 * enemy weights, starter tools, spawn waves, and a board description plus grid tiles for a primary
 * zone and two sub-zones. LoadLevelAsset fills an instance from a "LevelNNN.bytes" table fetched
 * through LbResource. It then calls LoadLevelTMXMap, which wipes the grids and takes board size,
 * tiles and objects from "LevelNNNMap.json". It resets scrolling and runs ValidateLevelData to
 * clamp fields into range. Dimension, scrolling and indexing helpers work on the zone in
 * mZoneIDSelected unless given a zone. The wave getters fall back to level-wide spawn values for
 * wave 0.
 */
using UnityEngine;
using System;

using LbPersistentDataTable = LbSerializableUnifiedTable;


[AddComponentMenu("GamePlay Systems/MatchZ/Manager/Level Data")]
public class LevelData : MonoSingleton<LevelData>
{
	[LbSerializedData] public float mVersionInternal;
	[LbSerializedData] public float mVersionDesign;

	/// <summary>
	/// The tile, enemy, hero and tool set getters all go through this prefab's mGameBoard. It must
	/// be assigned before they run, and before ValidateLevelData when mbCustomizeBasicTiles is
	/// false, since that path calls GetTileSet.
	/// </summary>
	public GameControl gameControlPrefab;
    /// <summary>
    /// These indexes are passed unchanged to the game board's set lookups by GetTileSet,
    /// GetEnemySet, GetHeroSet and GetPlayerToolSet.
    /// </summary>
    [LbSerializedData] public int mIndexedTileSet;
	[LbSerializedData] public int mIndexedEnemySet;
	[LbSerializedData] public int mIndexedSurvivorSet;
	[LbSerializedData] public int mIndexedToolSet;

	/// <summary>
	/// msMaxShippingLevels is the wrap length for LevelAssetNumberForCurrentProgression.
	/// msMaxLevels is the upper clamp for level in ValidateLevelData.
	/// </summary>
	public static int msMaxShippingLevels = 3;
	public static int msMaxLevels = 5;
    /// <summary>
    /// LoadLevelTMXMap overwrites this with the requested level number, and validation then clamps
    /// it to 1..msMaxLevels.
    /// </summary>
    [LbSerializedData] public int level;
	[LbSerializedData] public string title;

	[LbSerializedData] public Game.Flow     mPlayMode; // overlaps with scene names
	[LbSerializedData] public Game.Flow     mGameFlow; // differs from scenes names - manages operational flow within a play mode
	[LbSerializedDataReadOnly] public Game.Mechanics mMode;    // play mode in-game; overrides and modifies custom game settings

    [LbSerializedData] public Game.Mechanics mGameMechanics;     // rules of game - exempt from Mode
    [LbSerializedData] public int mGoalDropTiles;            // Type.MarkTile, Type.DropTile 
	[LbSerializedData] public int mSpawnDropTileAfterXMatches;
	[LbSerializedData] public float mDropTileActionTime;              // seconds before DropTile and SinTile destroy - specific to game mode
	/// <summary>
	/// Sized by TileSet.msCountBasicTiles; validation raises any negative entry to 0.
	/// </summary>
	[LbSerializedData] public int[] maBasicTileCollection = new int[TileSet.msCountBasicTiles];
	[LbSerializedData] public bool mbPlacedCollectibleOnly;
	[LbSerializedData] public int mKeyTileCollection;
	[LbSerializedData] public int mProjectileCollection;
	
	[LbSerializedData] public Game.LimitType mLimitType;      // none, counter go down, counter go up, counter go up and down
	[LbSerializedData] public float mTimeLimitSecs;
	[LbSerializedData] public int mMoveLimit;
	
	/// <summary>
	/// Tested as bit flags by IsGameGoalType, so one level may carry several goal types at once.
	/// </summary>
	[LbSerializedData] public Game.GoalType mGoalType;       // none, score, item-collect, item-hit/kill enemies
	/// <summary>
	/// ValidateLevelData keeps these ordered: min is at least 0, good at least min, great at least
	/// good.
	/// </summary>
	[LbSerializedData] public int mGoalMinScore;                    // ReqScore - goal: basic - minimal
	[LbSerializedData] public int mGoalGoodScore;                   // ReqScore - goal: standard - good
	[LbSerializedData] public int mGoalGreatScore;                  // ReqScore - goal: hard     - great
	[LbSerializedData] public int mGoalMinKills;                    // ReqKills - Type.SpawnBossZombie

	[LbSerializedData] public int mGoalMinLoot;

    [LbSerializedData] public bool mbCustomizeBasicTiles = false;
    /// <summary>
    /// When mbCustomizeBasicTiles is set, validation caps the running total at 100. Otherwise it
    /// rewrites the entries as an even split over the tiles the tile set has sprites for.
    /// </summary>
    [LbSerializedData] public int[] maBasicTileWeight = new int[TileSet.msCountBasicTiles];
    [LbSerializedData] public int[] maPowerupTileWeight = new int[TileSet.msCountPowerupTiles];

	// tools - specials
	[LbSerializedData] public int mSpecialChanceScore = 0;  // sitReward
	/// <summary>
	/// Both chances are clamped to 0..100 in validation, and a tool chance of 0 also resets
	/// mSpecialsToolDrop to Unspecified.
	/// </summary>
	[LbSerializedData] public int mSpecialChanceTool = 0;   // chPowerups
	[LbSerializedData] public Game.ActorAbilityType mSpecialsToolDrop = Game.ActorAbilityType.Unspecified;  // listPowerups
	
	// starter player tools
	[LbSerializedData] public Game.ActorAbilityType[] maStarterTool   = new Game.ActorAbilityType[LevelData.msMaxPlayerTools];
	/// <summary>
	/// Parallel to maStarterTool by index; each count is clamped to 0..99 during validation.
	/// </summary>
	[LbSerializedData] public int[]      maStarterToolCount = new int[LevelData.msMaxPlayerTools];
	
	
	//
	// Board & Zones
	//
	
	// select a zone to edit
	public BoardZone.ZoneID mZoneIDSelected = BoardZone.ZoneID.PrimaryZone;
	
	// two lists; these could be any as long as we mark them as ZoneIDs
    [LbSerializedDataReadOnly] public BoardDesc       mBoardDescPrimary = new BoardDesc();
    /// <summary>
    /// The primary grid is allocated for msMaxColumns * msMaxRows entries, 900 with the values
    /// below. It is indexed as column + stride * row. Slots start null, and ResetAllGridElements
    /// skips null slots.
    /// </summary>
    [LbSerializedDataReadOnly] public GridTileDesc[]  maGridZonePrimary = new GridTileDesc[msMaxColumns * msMaxRows];
	
	[LbSerializedData] public int mZoneCount;

    [LbSerializedDataReadOnly] public BoardDesc       mBoardDescSubZone01 = new BoardDesc();
	/// <summary>
	/// The sub-zone grids hold one slot here. GetZoneGridDesc returns null for any computed index
	/// at or past the array length, so a larger sub-zone board needs a larger array.
	/// </summary>
	[LbSerializedDataReadOnly] public GridTileDesc[]  maGridZoneSubZone01 = new GridTileDesc[1];

    [LbSerializedDataReadOnly] public BoardDesc       mBoardDescSubZone02 = new BoardDesc();
	[LbSerializedDataReadOnly] public GridTileDesc[]  maGridZoneSubZone02 = new GridTileDesc[1];	


	//
	// Survivors
	//	
	[LbSerializedData] public bool mbAllowSurvivorDragging;


	//
	// Enemy input
	//
    [LbSerializedData] public bool mbCustomizeZombieTypes;           // if true, to use maZombieTypeWeight; if false, to use values from EnemySet.maZombieTypeWeight
    /// <summary>
    /// Summed by SumZombieTypeWeights. Its running total is capped at 100 only while
    /// mbCustomizeZombieTypes is set, and the GroundHazards mechanic forces that flag on.
    /// </summary>
    [LbSerializedData] public int[] maZombieTypeWeight = new int[32];
	[LbSerializedData] public bool mbFilterEnemyRandomness;
	/// <summary>
	/// Validation clamps this to 0..msMaxEnemies, after GroundHazards has raised it to
	/// msMaxEnemies.
	/// </summary>
	[LbSerializedData] public int mMaxZombiesPerZone;
	
	
	//
	// Enemy Timing and Frequency
	//
	
	// additional control settings
	[LbSerializedData] public Game.SpawnRate mSpawnMethod;
	
	// single wave or full wave settings
	[LbSerializedData] public float mSpawnTimer;
	/// <summary>
	/// These level-wide values are what the wave getters return for wave 0 or any wave outside
	/// 1..msMaxWaves.
	/// </summary>
	[LbSerializedData] public int mCountPerSpawnMin;
	[LbSerializedData] public int mCountPerSpawnMax;
	[LbSerializedData] public int mIncCountPerSpawnAfterXSpawns;
	
	// for wave-control spawns
	[LbSerializedData] public int mNumberWaves;

    /// <summary>
    /// Wave N is stored at index N-1. The wave getters read maSpawnWaves[wave-1] directly for waves
    /// 1..msMaxWaves.
    /// </summary>
    [LbSerializedData] public SpawnWaveDesc[] maSpawnWaves = new SpawnWaveDesc[msMaxWaves];
	
	/// <summary>
	/// msMaxColumns and msMaxRows bound the primary zone, while the on-screen limits bound the
	/// other zones and the scroll window. With both at 30 and ValidateBoardDesc keeping the primary
	/// zone at 30 or fewer, a validated board never exceeds the window, so scrolling stays at 0.
	/// </summary>
	public static int msMaxColumns = 30;
	public static int msMaxRows = 30;
	public static int msMaxColumnsOnScreen = 30;
	public static int msMaxRowsOnScreen = 30;
	public static int msMaxZones = 4;
	public static int msMaxWaves = 5;
	public static int msMaxEnemies = 12;
	public static int msMaxPlayerTools = 4;

	/// <summary>
	/// Names of Game.SpawnerID in declaration order, built once when the class is initialised.
	/// </summary>
	[System.NonSerialized]
	public static string[] msSpawnerIDNames = Enum.GetNames(typeof(Game.SpawnerID));

	public static int msBaseMinScore = 10000;
	
	/// <summary>
	/// Upper cap applied to mGoalMinLoot by ValidateLevelData; no lower bound is applied.
	/// </summary>
	public static int msMaxTreasuresAllowed = 12;

	[LbSerializedData] public bool mbHasTutorial = false;
	[LbSerializedData] public string mTutorialStringId1;
	[LbSerializedData] public string mTutorialStringId2;
	[LbSerializedDataReadOnly] public string mTutorialImagePath1;
	[LbSerializedDataReadOnly] public string mTutorialImagePath2;
	
	[LbSerializedData] public int mLevelRGB;
	[LbSerializedData] public int mLevelTextRGB;
	
	// scroll order - unselectable by level editor due to alignment/redraw problems
	private int _scrollPosColumn;
    private int _scrollPosRow;
    public int ScrollPosColumn
    {
        get
        {
            // The getter writes 0 back to the field whenever the selected zone fits on screen. A
            // stale offset is dropped after switching zones or shrinking the board.
            if (Columns() > msMaxColumnsOnScreen)
            {
                return _scrollPosColumn;
            }

            _scrollPosColumn = 0;
			return _scrollPosColumn;
        }
        set
        {
            if (Columns() > msMaxColumnsOnScreen)
            {
                // The offset can be at most the number of off-screen columns. For example, 40
                // columns with 30 on screen allow 0..10, and 10 shows columns 10 through 39.
                _scrollPosColumn = Mathf.Clamp(value, 0, Columns() - msMaxColumnsOnScreen);
            }
            else
            {
                _scrollPosColumn = 0;
            }
        }
    }

    /// <summary>
    /// Same rules as ScrollPosColumn, applied to rows with msMaxRowsOnScreen.
    /// </summary>
    public int ScrollPosRow
    {
        get
        {
            if (Rows() > msMaxRowsOnScreen)
            {
                return _scrollPosRow;
            }

            _scrollPosRow = 0;
			return _scrollPosRow;
        }
        set
        {
            if (Rows() > msMaxRowsOnScreen)
            {
                _scrollPosRow = Mathf.Clamp(value, 0, Rows() - msMaxRowsOnScreen);
            }
            else
            {
                _scrollPosRow = 0;
            }
        }
    }

	public string FacebookEpicTreasureOpenGraphId 
	{ 
		get 
		{
			return string.Empty;
	    }
  	}

	private int _currentLevelProgression = 0;
    /// <summary>
    /// The getter promotes any value below 1 to 1 and stores it, so progression is 1-based even if
    /// set to 0 or a negative value.
    /// </summary>
    public int CurrentLevelProgression
    {
        get
        {
			// until we have unlimited levels to play, we need to repeat 
			// existing ones through our current level assets.
			if (_currentLevelProgression < 1)
			{
				_currentLevelProgression = 1;
			}			
            return _currentLevelProgression;
        }
    	set { _currentLevelProgression = value; }
    }

	/// <summary>
	/// Maps an unbounded progression onto asset numbers 1..msMaxShippingLevels. With 3 shipping
	/// levels, progression 2 stays 2, 4 gives 1, 5 gives 2, and 6 gives 0, which is replaced by 3.
	/// </summary>
	public int LevelAssetNumberForCurrentProgression
	{
		get
		{
			int levelAssetNumber = CurrentLevelProgression;
			if (CurrentLevelProgression > msMaxShippingLevels)
			{
				levelAssetNumber = CurrentLevelProgression % msMaxShippingLevels;
				if (levelAssetNumber == 0)
				{
					levelAssetNumber = msMaxShippingLevels;
				}
			}
			return levelAssetNumber;
		}
	}
	
    public static int editorLevelToLoad { get; set; }    
	public static int editorAckAssetSave { get; set; }
	
	//
	// Control
	//
	
	public static string dataSubPath {
		// Same folder name as GetLevelAssetSubPath; GetLevelAssetFullPathAndFileName builds its
		// path from this one.
		get { return "LevelData"; }
	}
	
	//
	// Platform-Specific Loaders
	//
	
	
	public static bool LoadSceneTitlescreen()
	{
		bool bLoaded = false;
		
		// Takes the first scene AppConfig lists for the TitleScreen type; returns false without
		// loading when that list is null or empty.
		string[] scenes = MonoSingleton<AppConfig>.Instance.GetSceneNamesOfType(Game.SceneType.TitleScreen);
		if (scenes != null && scenes.Length > 0)
		{
			Application.LoadLevel(scenes[0]);
			bLoaded = true;
		}
		
		return bLoaded;
	}
	
	public static bool LoadSceneForLevel(int level)
	{
		bool bLoaded = false;
		
		// The level argument does not affect which scene loads: the first Chapter_01 scene is used
		// for every level.
		string[] scenes = MonoSingleton<AppConfig>.Instance.GetSceneNamesOfType(Game.SceneType.Chapter_01);
		if (scenes != null && scenes.Length > 0)
		{
			Application.LoadLevel(scenes[0]);
			bLoaded = true;
		}
		
		return bLoaded;
	}


	/* ultimately this could be overwritten at installation or possibly the OS default path instead */
	public static string GetRootLevelAssetPath()
	{
		// Joins Application.dataPath with the "LevelData" sub-folder.
		return string.Format("{0}/{1}", Application.dataPath, GetLevelAssetSubPath());
	}


	public static string GetLevelAssetSubPath()
	{
		return "LevelData";
	}


	public static string GetLevelMapFileName(int level)
	{
		// D3 pads to at least three digits: level 7 gives "Level007Map.json" and level 1234 gives
		// "Level1234Map.json".
		return string.Format("Level{0:D3}Map.json", level);
	}
	
	
	public static string GetLevelMapSubPathAndFileName(int level)
	{
		// For level 7 this yields "LevelData/Level007Map.json", the relative name LoadLevelTMXMap
		// hands to LbResource.LoadTMXMap.
		return string.Format("{0}/{1}", GetLevelAssetSubPath(), GetLevelMapFileName(level));
	}
	
	
	public static string GetLevelAssetFileName(int level)
	{
		// Level 7 gives "Level007.bytes", the table asset LoadLevelAsset reads.
		return string.Format("Level{0:D3}.bytes", level);
	}
	
	
	public static string GetLevelAssetSubPathAndFileName(int level)
	{
		return string.Format("{0}/{1}", GetLevelAssetSubPath(), GetLevelAssetFileName(level));
	}


	public static string GetLevelAssetFullPathAndFileName(int level)
	{
		// For level 7 this is Application.dataPath followed by
		// "/Resources/LevelData/Level007.bytes".
		return string.Format("{0}/Resources/{1}/{2}", Application.dataPath, LevelData.dataSubPath, GetLevelAssetFileName(level));
	}
	
	
	public static bool LevelAssetExists(int level)
	{
		// Reports every level number as present; no file lookup is made here.
		return true;
	}


	public static bool LoadLevelAsset(int levelToLoad, LevelData lvlData)
	{
		LbUtil.Log("LevelData:  Loading Asset '{0}'", GetLevelAssetFileName(levelToLoad));
		LbCodeTimer.Begin("LevelData::LoadLevelAsset");						
		
		// generic platform load via a valid string path
		string filename = LevelData.GetLevelAssetSubPathAndFileName(levelToLoad);

		// The relative name, e.g. "LevelData/Level007.bytes", is looked up as AssetData with
		// LoadIfNotFound.
		LbPersistentDataTable table = LbResource.GetPersistentDataTable(filename, LbResource.Type.AssetData, LbResource.Options.LoadIfNotFound);
		// A missing table stops here with false, before any field of lvlData is changed.
		if (table == null)
		{
			return false;
		}
				
		// persistent table was loaded:  demarshall to an Json-style object
		LbResource.UnmarshallData(table, lvlData);
		
		// do not save persistent object on cached object
		LbResource.RemovePersistentDataTable(filename);
		
		// TMX has been integrated
		bool mapLoaded = LoadLevelTMXMap(levelToLoad, lvlData);
		
		// initial scroll positions set to the top left
		lvlData.ScrollPosColumn = 0;
		lvlData.ScrollPosRow    = 0;
		
		// Validation runs after the map has set the board size, so map dimensions outside 3..30
		// are replaced with 9 here. It runs even when the map failed to load.
		ValidateLevelData(lvlData);
		
		LbCodeTimer.EndLogResult("LevelData::LoadLevelAsset");
		// The result reflects only the map load. A found table with a missing map returns false
		// although its fields were already copied into lvlData.
		return mapLoaded;
	}
	
	
	//
	// TMX Methods
	//
	
	public static bool LoadLevelTMXMap(int levelToLoad, LevelData lvlData)
	{
		// Loads the map into lvlData; the board size, tiles and objects all come from the TMX
		// data.
		LbUtil.Log("LevelData:  Loading Map '{0}'", GetLevelMapFileName(levelToLoad));

		// hard wipe current map layout
		lvlData.ResetAllGridElements();
		
		string filename = LevelData.GetLevelMapSubPathAndFileName(levelToLoad);
		TMXJson.TMXMap tmxMap = LbResource.LoadTMXMap(filename, LbResource.Type.AssetData);
		if (tmxMap == null)
		{
			return false;
		}
		
		// comes from ID which is set from ordinal value of loaded asset
        lvlData.level = levelToLoad;
		
		// copy over board dimensions
		lvlData.mBoardDescPrimary.mColumns  = tmxMap.Width;
		// With stride equal to width, BoardGPosToIndex gives column + width * row. On a 9-wide
		// board, column 2 row 3 maps to index 29.
		lvlData.mBoardDescPrimary.mHorzStride = tmxMap.Width; // (temporary - since we're not sub-zoning yet
		lvlData.mBoardDescPrimary.mRows     = tmxMap.Height;
		
		// add all tile data
		LevelDataExtensions.AddTMXMapTiles(lvlData, tmxMap);
		
		// add all object data
		LevelDataExtensions.AddTMXMapObjects(lvlData, tmxMap);
		
		return true;
	}
	
	//
	// Editor - Checkin Commit
	//

	public static void SaveLevelAsset(LevelData data)
	{
		// Only raises the editorAckAssetSave flag; nothing is written to disk here.
		editorAckAssetSave = 1;
	}
			

	public void InitForGame()
	{
	}
	

	/// <summary>
	/// Initialises the enemy set and then the hero set chosen by mIndexedEnemySet and
	/// mIndexedSurvivorSet.
	/// </summary>
	public void InitForLevel()
	{
		LbCodeTimer.Begin("LevelData::InitForLevel");
		
		GetEnemySet().InitForLevel();
		
		GetHeroSet().InitForLevel();
		
		LbCodeTimer.EndLogResult("LevelData::InitForLevel");
	}
	

	public TileSet GetTileSet() 
	{ 
		// Resolved through the prefab on every call; validation calls it twice per basic tile when
		// recomputing weights.
		return gameControlPrefab.mGameBoard.GetTileSet(mIndexedTileSet);
	}
	

	public EnemySet GetEnemySet() 
	{ 
		return gameControlPrefab.mGameBoard.GetEnemySet(mIndexedEnemySet);
	}
	

	public HeroSet GetHeroSet() 
	{ 
		return gameControlPrefab.mGameBoard.GetHeroSet(mIndexedSurvivorSet);
	}
	

	public CollectionHeroAbilities GetPlayerToolSet() 
	{ 
		return gameControlPrefab.mGameBoard.GetPlayerToolSet(mIndexedToolSet);
	}
	
	/// <summary>
	/// Clamps the stored size into 3..max without writing it back. A zone whose descriptor says 0
	/// columns is reported as 3.
	/// </summary>
	public void GetBoardDimensions(BoardZone.ZoneID zoneID, ref int columns, ref int rows)
	{
		columns 	= Mathf.Clamp(Columns(zoneID), 3, ColumnsMax(zoneID));
		rows 		= Mathf.Clamp(Rows(zoneID), 3, RowsMax(zoneID));
	}
	
	/// <summary>
	/// Reads the singleton Instance, not this object. Rejects goals outside 0..(size minus
	/// on-screen limit) on either axis, and rejects a goal equal to the current scroll position
	/// because it would not move.
	/// </summary>
	public bool ScrollingGoalIsValid(int ColumnGoal, int RowGoal)
	{
		if (!LbUtil.INRANGE(ColumnGoal,0,MonoSingleton<LevelData>.Instance.Columns() - LevelData.msMaxColumnsOnScreen))
		{
			return false;
		}

		if (!LbUtil.INRANGE(RowGoal,0,MonoSingleton<LevelData>.Instance.Rows() - LevelData.msMaxRowsOnScreen))
		{
			return false;
		}

		if (ColumnGoal == MonoSingleton<LevelData>.Instance.ScrollPosColumn && RowGoal == MonoSingleton<LevelData>.Instance.ScrollPosRow)
		{
			return false;
		}

		return true;
	}
		
	
	public int Columns(BoardZone.ZoneID zoneID) 
	{
		BoardDesc boardDesc = GetZoneBoardDesc(zoneID);
		return boardDesc.mColumns;
	}
	
	
	/// <summary>
	/// Uses the zone in mZoneIDSelected; scrolling and visibility are measured against this value.
	/// </summary>
	public int Columns()
	{
		BoardDesc boardDesc = GetZoneBoardDesc(mZoneIDSelected);
		return boardDesc.mColumns;
	}
	
	/// <summary>
	/// Reads the backing field directly, so it skips the reset to 0 that the ScrollPosColumn getter
	/// performs.
	/// </summary>
	public int ColumnVisibleFirst()
	{
		return _scrollPosColumn;
	}
		
	
	/// <summary>
	/// With 40 columns and scroll 5 the last visible column is 34. A 9-column board that fits on
	/// screen gives 8.
	/// </summary>
	public int ColumnVisibleLast()
	{
		if (Columns() > msMaxColumnsOnScreen)
		{
			return (_scrollPosColumn + msMaxColumnsOnScreen) - 1;	
		}
		
		return Columns()-1;
	}
	
	
	/* The max number of columns including off-screen expansion for solo zones. */
	public static int ColumnsMax(BoardZone.ZoneID zoneID)
	{
		// Only PrimaryZone may use the larger msMaxColumns; every other zone ID is held to the
		// on-screen width.
		switch (zoneID)
		{
		case BoardZone.ZoneID.PrimaryZone:
			return LevelData.msMaxColumns;
			
		default:
			return LevelData.msMaxColumnsOnScreen;
		}
	}
	
	
	public int Rows(BoardZone.ZoneID zoneID) 
	{
		BoardDesc boardDesc = GetZoneBoardDesc(zoneID);
		return boardDesc.mRows;
	}
	
	public int Rows()
	{
		BoardDesc boardDesc = GetZoneBoardDesc(mZoneIDSelected);
		return boardDesc.mRows;
	}
	
	public int RowVisibleFirst()
	{
		return _scrollPosRow;
	}
		
	
	public int RowVisibleLast()
	{
		if (Rows() > msMaxRowsOnScreen)
		{
			return (_scrollPosRow + msMaxRowsOnScreen) - 1;	
		}
		
		return Rows()-1;
	}
	
	
	/* The max number of rows including off-screen expansion for solo zones. */
	public static int RowsMax(BoardZone.ZoneID zoneID)
	{
		switch (zoneID)
		{
		case BoardZone.ZoneID.PrimaryZone:
			return LevelData.msMaxRows;
			
		default:
			return LevelData.msMaxRowsOnScreen;
		}
	}
	
	
	/// <summary>
	/// Tests the position against the visible window of the selected zone, using the raw scroll
	/// fields and the computed last column and row.
	/// </summary>
	public bool IsGPosVisible( GridPos gpos )
	{
		return gpos.InRange(_scrollPosColumn,ColumnVisibleLast(),_scrollPosRow,RowVisibleLast());
	}

	
	/// <summary>
	/// Row-major index in the selected zone, using the zone's stride. No bounds are checked here;
	/// GetZoneGridDesc does that before indexing.
	/// </summary>
	public int BoardGPosToIndex(int column, int row)
	{
		BoardDesc boardDesc = GetZoneBoardDesc(mZoneIDSelected);

		// Mathmatical Equation: Full-Column + ( Partial-Row-Column )
		return column + (boardDesc.Stride() * row);
	}


	/// <summary>
	/// Uses the selected zone, not any zone the GridPos may refer to.
	/// </summary>
	public int BoardGPosToIndex(GridPos gpos)
	{
		return BoardGPosToIndex(gpos.mCol, gpos.mRow);
	}
	

	/// <summary>
	/// Same formula against the given zone's stride, e.g. stride 9, column 2, row 3 gives 29.
	/// </summary>
	public int BoardGPosToIndex(BoardZone.ZoneID zoneID, int column, int row)
	{
		BoardDesc boardDesc = GetZoneBoardDesc(zoneID);

		// Mathmatical Equation: Full-Column + ( Partial-Row-Column )
		return column + (boardDesc.Stride() * row);
	}
	

	/// <summary>
	/// Any zone ID other than the three listed falls back to the primary board.
	/// </summary>
	public BoardDesc GetZoneBoardDesc(BoardZone.ZoneID zoneID)
	{
		switch (zoneID)
		{
		case BoardZone.ZoneID.PrimaryZone:
			return mBoardDescPrimary;
			
		case BoardZone.ZoneID.SubZone01:
			return mBoardDescSubZone01;
			
		case BoardZone.ZoneID.SubZone02:
			return mBoardDescSubZone02;
		}
		
		return mBoardDescPrimary;
	}
	

	public GridTileDesc[] GetZoneGridDescArray(BoardZone.ZoneID zoneID)
	{
		switch (zoneID)
		{
		case BoardZone.ZoneID.PrimaryZone:
			return maGridZonePrimary;
			
		case BoardZone.ZoneID.SubZone01:
			return maGridZoneSubZone01;
			
		case BoardZone.ZoneID.SubZone02:
			return maGridZoneSubZone02;
		}
		
		return maGridZonePrimary;
	}
	

	/// <summary>
	/// Returns null when the cell is outside the zone's columns or rows, the zone's array is null,
	/// or the computed index is past the array end. A one-slot sub-zone array only yields its cell
	/// at index 0.
	/// </summary>
	public GridTileDesc GetZoneGridDesc(BoardZone.ZoneID zoneID, int xLoc, int yLoc)
	{
		if (LbUtil.INRANGE(xLoc, 0, Columns(zoneID)-1) && LbUtil.INRANGE(yLoc, 0, Rows(zoneID)-1))
		{
			GridTileDesc[] gridTileDescArray = GetZoneGridDescArray(zoneID);
			if (gridTileDescArray != null)
			{
				int index = BoardGPosToIndex(zoneID, xLoc, yLoc);
				if (index < gridTileDescArray.Length)
				{
					return gridTileDescArray[index];
				}
			}
		}
		
		return null;
	}
	

	/// <summary>
	/// On a miss the out value is Playable and the result is false, so callers that ignore the
	/// result treat the cell as playable.
	/// </summary>
	public bool GetGridTileBehaviorType(BoardZone.ZoneID zoneID, int xLoc, int yLoc, out GridTile.BehaviorType behaviorType)
	{
		GridTileDesc gridTileDesc = GetZoneGridDesc(zoneID, xLoc, yLoc);
		if (gridTileDesc != null)
		{
			behaviorType = gridTileDesc.mBehavior;
			return true;
		}
			
		// currently fails silent as playable - would need a preCache means to more rapidly handle break codes on failure.
		behaviorType = GridTile.BehaviorType.Playable;
		
		return false;
	}


	/// <summary>
	/// Reports no starter hazard for any cell.
	/// </summary>
	public bool GetGridTileStarterHazard(BoardZone.ZoneID zoneID, int col, int row, out Tile.Type hazardType)
	{
		hazardType = Tile.Type.UNTYPED;
		return false;
	}
	
	
	/// <summary>
	/// The lookup maps list position i to PropBarrier_1 + i, so these names must stay in the enum's
	/// order starting at PropBarrier_1.
	/// </summary>
	[System.NonSerialized]
	public static string[] msBarrierTileTypeNames = 
	{
		Tile.Type.PropBarrier_1.ToString(),
		Tile.Type.PropBarrier_2.ToString(),
		Tile.Type.PropBarrier_3.ToString()
	};
	
	public bool GetBarrierTileTypeFromHashcode(int hashCode, out Tile.Type barrierType)
	{
		int index = LbUtil.FindIndexFromHashCodeInList(hashCode, msBarrierTileTypeNames);
		// A negative index means the hash matched none of the barrier names; the out value is then
		// PropBarrier_1 and the result false.
		if (index > -1)
		{
			barrierType = (Tile.Type)((int)Tile.Type.PropBarrier_1 + index);
			return true;
		}
		
		// failed silent
		barrierType = Tile.Type.PropBarrier_1;
		return false;
	}

	
	/// <summary>
	/// Exact equality, unlike IsGameGoalType, so only a single mechanic can match.
	/// </summary>
	public bool UsingGameMechanics(Game.Mechanics type)
	{
		return mGameMechanics == type;
	}
	
	
	public bool IsGameGoalType(Game.GoalType type)
	{
		// True when the two values share any bit. A combined argument passes if mGoalType holds at
		// least one of its flags.
		return ( ( mGoalType & type ) > 0 );
	}
	
	
	public bool IsGameGoalTypeNone()
	{
		return mGoalType == Game.GoalType.None;
	}
	
		
	public bool IsGameLimitType(Game.LimitType type)
	{
		return mLimitType == type; 
	}
	
	
	public int SumBasicTileWeights()
	{
		int sumWeights = 0;
		for (int i = 0; i < maBasicTileWeight.Length; i++)
		{
			sumWeights += maBasicTileWeight[i];
		}
		return sumWeights;
	}


	public int SumZombieTypeWeights()
	{
		int sumWeights = 0;
		for (int i = 0; i < maZombieTypeWeight.Length; i++)
		{
			sumWeights += maZombieTypeWeight[i];
		}
		return sumWeights;
	}


	// sum the weights for a weighted list
	public int SumWeightedList(int[] weightedList)
	{
		int sumWeights = 0;
		if (weightedList != null)
		{
			for (int i = 0; i < weightedList.Length; i++)
			{
				sumWeights += weightedList[i];
			}
		}
		return sumWeights;
	}
	
	
	/// <summary>
	/// Waves 1..msMaxWaves read that wave's entry, wave 2 using maSpawnWaves[1]. Wave 0, the
	/// default, and any value outside the range return the level-wide mSpawnTimer. The next three
	/// getters follow the same pattern.
	/// </summary>
	public float GetSpawnTimer(int wave = 0)
	{
		if (LbUtil.INRANGE(wave,1,msMaxWaves))
		{
			return maSpawnWaves[wave-1].mSpawnTimer;
		}
		return mSpawnTimer;
	}
	
	
	public int GetMinCountPerSpawn(int wave = 0)
	{
		if (LbUtil.INRANGE(wave,1,msMaxWaves))
		{
			return maSpawnWaves[wave-1].mCountPerSpawnMin;
		}
		return mCountPerSpawnMin;
	}
	
	
	public int GetMaxCountPerSpawn(int wave = 0)
	{
		if (LbUtil.INRANGE(wave,1,msMaxWaves))
		{
			return maSpawnWaves[wave-1].mCountPerSpawnMax;
		}
		return mCountPerSpawnMax;
	}
	
	
	public int GetIncCountPerSpawnAfterXSpawns(int wave = 0)
	{
		if (LbUtil.INRANGE(wave,1,msMaxWaves))
		{
			return maSpawnWaves[wave-1].mIncCountPerSpawnAfterXSpawns;
		}
		return mIncCountPerSpawnAfterXSpawns;
	}

	/// <summary>
	/// Unlike the getters above, out-of-range waves return 0 here rather than a level-wide value;
	/// GetSpawnTimerWaveCooldown does the same.
	/// </summary>
	public int GetWaveCountTotal(int wave)
	{
		if (LbUtil.INRANGE(wave,1,msMaxWaves))
		{
			return maSpawnWaves[wave-1].mWaveCountTotal;
		}
		return 0;
	}
	
	
	public float GetSpawnTimerWaveCooldown(int wave)
	{
		if (LbUtil.INRANGE(wave,1,msMaxWaves))
		{
			return maSpawnWaves[wave-1].mSpawnTimerWaveCooldown;
		}
		return 0.0f;
	}


	/// <summary>
	/// Wave IDs outside Wave_01..msMaxWaves, as with the level-wide spawning case, count every
	/// spawner as active.
	/// </summary>
	public bool IsSpawnerActiveForWave(Game.SpawnerID spawnerID, Game.SpawnWaveID waveID = default(Game.SpawnWaveID))
	{
		if (LbUtil.INRANGE((int)waveID,(int)Game.SpawnWaveID.Wave_01,LevelData.msMaxWaves))
		{
			// All bits of spawnerID must be set in the wave's mask. A spawnerID combining two
			// flags passes only if both are active.
			return ((maSpawnWaves[(int)waveID-1].mActiveSpawnerIDs & spawnerID) == spawnerID);
		}

		return true;
	}	
	
	
	//
	// Methods - Require, Validate, Clamp and Zero-Defaults
	//	
	
	public void ResetAllGridElements()
	{
		if (maGridZonePrimary != null)
		{
			for (int i = 0; i < maGridZonePrimary.Length; i++)
			{
				if (maGridZonePrimary[i] != null)
				{
					maGridZonePrimary[i].SetDefaults();
				}
			}
		}
		
		if (maGridZoneSubZone01 != null)
		{
			for (int i = 0; i < maGridZoneSubZone01.Length; i++)
			{
				if (maGridZoneSubZone01[i] != null)
				{
					maGridZoneSubZone01[i].SetDefaults();
				}
			}
		}
		
		if (maGridZoneSubZone02 != null)
		{
			for (int i = 0; i < maGridZoneSubZone02.Length; i++)
			{
				if (maGridZoneSubZone02[i] != null)
				{
					maGridZoneSubZone02[i].SetDefaults();
				}
			}
		}		
	}
	
    /**
     * weightedList cannot exceed 100%
     */
    public void ValidateWeightedList(ref int[] weightedList)
	{
        if (weightedList != null)
		{
	        // runningTotal adds the original values, so once it passes 100 every later entry is
	        // cut to what remains. For example, [50,40,30,20] becomes [50,40,10,0].
	        int priorTotal = 0;
	        int runningTotal = 0;
	        for (int i = 0; i < weightedList.Length; i++)
	        {
	            runningTotal += weightedList[i];
	            if (runningTotal > 100)
	            {
	                weightedList[i] = 100 - priorTotal;
	            }
	            priorTotal += weightedList[i];
	        }
		}
	}

	
	/// <summary>
	/// An out-of-range size is replaced with 9, not clamped to the nearest bound. For example, 40
	/// columns or 2 rows both become 9.
	/// </summary>
	public void ValidateBoardDesc(BoardZone.ZoneID zoneID, ref BoardDesc desc)
	{
		if (!LbUtil.INRANGE(desc.mColumns,3,ColumnsMax(zoneID)))
		{
			desc.mColumns = 9;
		}
		
		if (!LbUtil.INRANGE(desc.mRows,3,RowsMax(zoneID)))
		{
			desc.mRows = 9;
		}
	}


	// special routines for arrays
	
	public void ValidateGridTileDescArray(ref GridTileDesc[] gridDescArray)
	{
		// Grid validation here consists only of removing duplicate waypoints.
		ValidateWaypoints(ref gridDescArray);
	}


	public void ValidateWaypoints(ref GridTileDesc[] gridDescArray)
	{
		int countOfBehavior;
		for (int i = 0; i < GridTile.msCountWaypointTypes; i++)
		{
			// Waypoint types are taken as msCountWaypointTypes consecutive BehaviorType values
			// starting at msWaypointFirst.
			GridTile.BehaviorType waypointRef = (GridTile.BehaviorType)((byte)GridTile.msWaypointFirst + i);
			
			// count all matches
			countOfBehavior = 0;
			for (int j = 0; j < gridDescArray.Length; j++)
			{
				if (gridDescArray[j] != null && gridDescArray[j].mBehavior == waypointRef)
				{
					// additional waypoints of the same kind will be unset to walkable tile
					if (++countOfBehavior > 1)
					{
						gridDescArray[j].mBehavior = GridTile.BehaviorType.Walkable;
					}
				}
			}
		}
	}
	
	
	/// <summary>
	/// Steps run in order, and GroundHazards settings come first because later steps depend on
	/// them. Raising mMaxZombiesPerZone and forcing custom zombie types there lets the later
	/// zombie-weight cap and enemy clamp apply.
	/// </summary>
	public static void ValidateLevelData(LevelData data)
	{
		if (data == null)
		{
			return;
		}

		data.level = Mathf.Clamp(data.level,1,LevelData.msMaxLevels);
		
		//
		//	Game Goals, Play Modes
		//
		
		if (data.mGameMechanics == Game.Mechanics.GroundHazards)
		{
			if (data.mMaxZombiesPerZone < LevelData.msMaxEnemies) { data.mMaxZombiesPerZone = LevelData.msMaxEnemies; }
			if (!data.mbCustomizeZombieTypes) { data.mbCustomizeZombieTypes = true; }
		}
	
		// The time limit is held at 10 seconds or more and the move limit at 1 or more, whatever
		// limit type the level uses.
		data.mTimeLimitSecs = Mathf.Max(data.mTimeLimitSecs, 10.0f);
		data.mMoveLimit = Mathf.Max(data.mMoveLimit, 1);
		data.mGoalMinScore = Mathf.Max(data.mGoalMinScore, 0);						// Type.ReqScore
		// Each score goal is raised to the one before it. Min -5, good 100, great 50 becomes 0,
		// 100, 100.
		data.mGoalGoodScore = Mathf.Max(data.mGoalMinScore, data.mGoalGoodScore);	// Type.ReqScore
		data.mGoalGreatScore = Mathf.Max(data.mGoalGoodScore, data.mGoalGreatScore);	// Type.ReqScore
		data.mGoalMinKills = Mathf.Max(data.mGoalMinKills, 1);						// Type.ReqKills
		data.mGoalMinLoot = Mathf.Min(data.mGoalMinLoot, LevelData.msMaxTreasuresAllowed);
		data.mGoalDropTiles = Mathf.Max(data.mGoalDropTiles, 1);
		data.mSpawnDropTileAfterXMatches = Mathf.Max(data.mSpawnDropTileAfterXMatches, 1);
		data.mDropTileActionTime = Mathf.Max(data.mDropTileActionTime, 0.0f);
		

		//
		//	powerups
		//
		
		// maBasicTileCollection - set-up by custom editor
		if (data.maBasicTileCollection != null)
		{
			for (int i = 0; i < data.maBasicTileCollection.Length; i++)
			{
				data.maBasicTileCollection[i] = Mathf.Max (data.maBasicTileCollection[i], 0);
			}
		}		

		// maBasicTileWeight
		//
		if (data.maBasicTileWeight != null)
		{			
			// Custom weights are only capped. Otherwise the weights are rebuilt from which basic
			// tiles the tile set has a sprite name for.
			if (data.mbCustomizeBasicTiles)
			{
				data.ValidateWeightedList(ref data.maBasicTileWeight);
			}
			else if (data.GetTileSet() != null)
			{
				// re-calc based on enabled TileIDs for the editor tileset
				TileSet.ID tileID = TileSet.ID.INVALID;
				int sumTilesValid = 0;
				for (int i = 0; i < TileSet.msCountBasicTiles; ++i)
				{
					tileID = (TileSet.ID)((int)TileSet.BasicTileIDFirst+i);
					if (data.GetTileSet().GetSpriteName(tileID) != null)
					{
						++sumTilesValid;
					}
				}
				
				// Integer division spreads 100 over the valid tiles. 5 valid tiles give 20 each, 3
				// give 33 each for a total of 99, and 0 gives 0 to every tile.
				int weightPerTile = (sumTilesValid > 0) ? (100 / sumTilesValid) : 0;
				
				for (int i = 0; i < TileSet.msCountBasicTiles; ++i)
				{
					tileID = (TileSet.ID)((int)TileSet.BasicTileIDFirst+i);
					if (data.GetTileSet().GetSpriteName(tileID) != null)
					{
						data.maBasicTileWeight[i] = weightPerTile;
					}
					else
					{
						data.maBasicTileWeight[i] = 0;
					}
				}
			}
		}
		
		// maPowerupTileWeight
		//
		// limited from 0 to 100 total
		data.ValidateWeightedList(ref data.maPowerupTileWeight);
		
		// Special Tools
		data.mSpecialChanceScore = Mathf.Clamp(data.mSpecialChanceScore,0,100);
		data.mSpecialChanceTool = Mathf.Clamp(data.mSpecialChanceTool,0,100);
		// A zero tool chance clears the drop type before the range clamp below.
		if (data.mSpecialChanceTool == 0)
		{
			data.mSpecialsToolDrop = Game.ActorAbilityType.Unspecified;
		}
		// Clamps the enum's integer value between Unspecified and Sack; the same bounds are used
		// for starter tools.
		data.mSpecialsToolDrop = (Game.ActorAbilityType)Mathf.Clamp((int)data.mSpecialsToolDrop,(int)Game.ActorAbilityType.Unspecified,(int)Game.ActorAbilityType.Sack);
				
		// Starter Tools
		if (data.maStarterTool != null)
		{
			for (int i = 0; i < data.maStarterTool.Length; ++i)
			{
				data.maStarterTool[i] = (Game.ActorAbilityType)Mathf.Clamp((int)data.maStarterTool[i],(int)Game.ActorAbilityType.Unspecified,(int)Game.ActorAbilityType.Sack);
			}
		}	
		if (data.maStarterToolCount != null)
		{
			for (int i = 0; i < data.maStarterToolCount.Length; ++i)
			{
				data.maStarterToolCount[i] = Mathf.Clamp(data.maStarterToolCount[i],0,99);
			}
		}
		
		
		//
		//	Zone Settings
		//
		
		data.mZoneIDSelected = (BoardZone.ZoneID)Mathf.Clamp((int)data.mZoneIDSelected,(int)BoardZone.ZoneID.PrimaryZone,(int)BoardZone.ZoneID.SubZone02);
		
		// Majors
		data.ValidateBoardDesc( BoardZone.ZoneID.PrimaryZone, ref data.mBoardDescPrimary);
		// Each zone has its size fixed first and then its waypoint duplicates removed, primary
		// zone before both sub-zones.
		data.ValidateGridTileDescArray(ref data.maGridZonePrimary);
		
		// Minors (SubZones)
		data.ValidateBoardDesc( BoardZone.ZoneID.SubZone01, ref data.mBoardDescSubZone01);
		data.ValidateGridTileDescArray(ref data.maGridZoneSubZone01);

		data.ValidateBoardDesc( BoardZone.ZoneID.SubZone02, ref data.mBoardDescSubZone02);
		data.ValidateGridTileDescArray(ref data.maGridZoneSubZone02);		
		
		
		//
		//	Enemy management
		//
		
		// maZombieTypeWeight - limited from 0 to 100 total
		if (data.mbCustomizeZombieTypes)
		{
			// Zombie weights are left as they are when the level uses the enemy set's weights.
			data.ValidateWeightedList(ref data.maZombieTypeWeight);
		}
	
		// mMaxZombiesPerZone
		// Set-up by custom editor
		data.mMaxZombiesPerZone = Mathf.Clamp(data.mMaxZombiesPerZone, 0, LevelData.msMaxEnemies);
		
		
		//
		//	Spawn Waves
		//

		// mSpawnTimer
		data.mSpawnTimer = Mathf.Max(data.mSpawnTimer,0.0f);
		
		// mZombieCountPer
		data.mCountPerSpawnMin = Mathf.Max(data.mCountPerSpawnMin,1);
		// Level-wide counts are each held at 1 or more; the level-wide timer above may be 0.
		data.mCountPerSpawnMax = Mathf.Max(data.mCountPerSpawnMax,1);
		
		// mNumberWaves
		data.mNumberWaves = Mathf.Clamp(data.mNumberWaves,(int)Game.SpawnWaveID.Wave_01,LevelData.msMaxWaves);

		// Each wave entry is bounded by both msMaxWaves and the array length, and null entries are
		// skipped. Per-wave timers are held at 1 second or more, unlike the level-wide timer.
		if (data.maSpawnWaves != null)
		{
			for (int i = 0; i < LevelData.msMaxWaves && i < data.maSpawnWaves.Length; ++i)
			{
				if (data.maSpawnWaves[i] != null)
				{
					data.maSpawnWaves[i].mWaveCountTotal = Mathf.Max(data.maSpawnWaves[i].mWaveCountTotal,1);				// mWaveCountTotal
					data.maSpawnWaves[i].mSpawnTimer = Mathf.Max(data.maSpawnWaves[i].mSpawnTimer,1.0f);					// mSpawnTimer
					data.maSpawnWaves[i].mCountPerSpawnMin = Mathf.Max(data.maSpawnWaves[i].mCountPerSpawnMin,1);			// mCountPerSpawnMin
					data.maSpawnWaves[i].mCountPerSpawnMax = Mathf.Max(data.maSpawnWaves[i].mCountPerSpawnMax,1);			// mCountPerSpawnMax
					data.maSpawnWaves[i].mSpawnTimerWaveCooldown = Mathf.Max(data.maSpawnWaves[i].mSpawnTimerWaveCooldown,0.0f);	// mSpawnTimerWaveCooldown
				}
			}
		}
	}
	
	public void OnInitPlayValidateLevelData()
	{

 	}	

	//
	// MonoBehaviour Methods
	//
	
    private void Start()
    {
        InitForGame();
    }

    private void Update()
    {
    }
	
}

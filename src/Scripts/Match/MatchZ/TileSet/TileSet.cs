/*
 * Keeps, per tile ID, the atlas sprite name, the encoded Tile.Type and the Tile.MatchType, and
 * uses these three parallel arrays to restyle Tile objects, map between IDs and grid underlay or
 * overlay kinds, and fill the level's weighted shuffle bags. Every per-ID array is sized by
 * ID.COUNT and indexed by the ID's integer value. Lookups such as FindTileSetID scan a fixed ID
 * range in ascending order and return the first hit, so the lowest matching ID wins. The
 * shuffle-bag builders pair each basic ID with the same position in the LevelData singleton's
 * weight arrays.
 */
using UnityEngine;

///  @class TileSet
///  A TileSet defines a collection of usable Tile Sprite resources,
///  and allows a list of all tile types (all sprites?) to be manipulated by the game
///
[AddComponentMenu("GamePlay Systems/MatchZ/Tiles/Tile Set")]
public class TileSet : GameCollection
{
    //--------------------------------------------------------------------------
    public enum ID
    {
		// XXX WARNING: Tile Sets are saved as data by Levels, do NOT ever change the definitions of these enums without
		//  being sure to check every Level's data to ensure they are not using an affected TileSet in a level.
		//
		// XXX Recommended to do "append only" to this enum when or if we needed additional Tiles.
		
		//---  START GAME TILES (Basic [0-7] Combo[8-23]  Propz[24-71]  Collected[72-87]  Powerup[88-103]   [YYY/ZZZ]: YYY single player addr subtract, ZZZ In Multiplayer mode) --- //
        Basic01 = 0,    // gem 01 (Orb & Crystal)
        Basic02 = 1,    // gem 02 (Orb & Crystal)
        Basic03 = 2,    // gem 03 (Orb & Crystal)
        Basic04 = 3,    // gem 04 (Orb & Crystal)
        Basic05 = 4,    // gem 05 (Orb & Crystal)
        Basic06 = 5,    // gem 06 (Orb & Crystal)
        Basic07 = 6,    // gem 07 (Orb & Crystal)
        Basic08 = 7,    // gem 08 (Orb & Crystal)

        Combo01 = 8,    // gem 01 (Orb & Crystal)
        Combo02 = 9,    // gem 02 (Orb & Crystal)
        Combo03 = 10,   // gem 03 (Orb & Crystal)
        Combo04 = 11,   // gem 04 (Orb & Crystal)
        Combo05 = 12,   // gem 05 (Orb & Crystal)
        Combo06 = 13,   // gem 06 (Orb & Crystal)
        Combo07 = 14,   // gem 07 (Orb & Crystal)
        Combo08 = 15,   // gem 08 (Orb & Crystal)
        Combo09 = 16,   // gem 01b (Orb & Crystal)
        Combo10 = 17,   // gem 02b (Orb & Crystal)
        Combo11 = 18,   // gem 03b (Orb & Crystal)
        Combo12 = 19,   // gem 04b (Orb & Crystal)
        Combo13 = 20,   // gem 05b (Orb & Crystal)
        Combo14 = 21,   // gem 06b (Orb & Crystal)
        Combo15 = 22,   // gem 07b (Orb & Crystal)
        Combo16 = 23,   // gem 08b (Orb & Crystal)

        Prop01 = 24,
        Prop02 = 25,
        Prop03 = 26,
        Prop04 = 27,
        Prop05 = 28,
        Prop06 = 29,
        Prop07 = 30,
        Prop08 = 31,
        Prop09 = 32,
        Prop10 = 33,
        Prop11 = 34,
        Prop12 = 35,
        Prop13 = 36,
        Prop14 = 37,
        Prop15 = 38,
        Prop16 = 39,
        Prop17 = 40,
        Prop18 = 41,
        Prop19 = 42,
        Prop20 = 43,
        Prop21 = 44,
        Prop22 = 45,
        Prop23 = 46,
        Prop24 = 47,
        Prop25 = 48,
        Prop26 = 49,
        Prop27 = 50,
        Prop28 = 51,
        Prop29 = 52,
        Prop30 = 53,
        Prop31 = 54,
        Prop32 = 55,
        Prop33 = 56,
        Prop34 = 57,
        Prop35 = 58,
        Prop36 = 59,
        Prop37 = 60,
        Prop38 = 61,
        Prop39 = 62,
        Prop40 = 63,
        Prop41 = 64,
        Prop42 = 65,
        Prop43 = 66,
        Prop44 = 67,
        Prop45 = 68,
        Prop46 = 69,
        Prop47 = 70,
        Prop48 = 71,

        Collected01 = 72,   // [88/40]
        Collected02 = 73,   // [89/41]
        Collected03 = 74,   // [90/42]
        Collected04 = 75,   // [91/43]
        Collected05 = 76,   // [92/44]
        Collected06 = 77,   // [93/45]
        Collected07 = 78,   // [94/46]
        Collected08 = 79,   // [95/47]
        Collected09 = 80,   // [96/48] (Orb & Crystal)
        Collected10 = 81,   // [97/49] (Orb & Crystal)
        Collected11 = 82,   // [98/50] (Orb & Crystal)
        Collected12 = 83,   // [99/51] (Orb & Crystal)
        Collected13 = 84,   // [100/52] (Orb & Crystal)
        Collected14 = 85,   // [101/53] (Orb & Crystal)
        Collected15 = 86,   // [102/54] (Orb & Crystal)
        Collected16 = 87,   // [103/55] (Orb & Crystal)

        Powerup01 =  88,
        Powerup02 = 89,
        Powerup03 = 90,
        Powerup04 = 91,
        Powerup05 = 92,
        Powerup06 = 93,
        Powerup07 = 94,
        Powerup08 = 95,
        Powerup09 = 96,
        Powerup10 = 97,
        Powerup11 = 98,
        Powerup12 = 99,
        Powerup13 = 100,
        Powerup14 = 101,
        Powerup15 = 102,
        Powerup16 = 103,
		//---  END GAME TILES  [0-103] --- //

		//------- START SYSTEM|MENU TILES (104-119) --- //
        GridTile01 = 104,
        GridTile02 = 105,
        GridTile03 = 106,
        GridTile04 = 107,
        GridTile05 = 108,
        GridTile06 = 109,
        GridTile07 = 110,
        GridTile08 = 111,
        GridTile09 = 112,
        GridTile10 = 113,
        GridTile11 = 114,
        GridTile12 = 115,
        GridTile13 = 116,
        GridTile14 = 117,
        GridTile15 = 118,
        GridTile16 = 119,
		//---  END SYSTEM|MENU TILES  [104-119] --- //

        // - total count -
        COUNT,
        /// <summary>
        /// COUNT comes right after GridTile16, so it equals 120 and sizes every per-ID array.
        /// INVALID is int.MaxValue, which lies outside every INRANGE check below, so lookups that
        /// receive it fall through to their default results.
        /// </summary>
        INVALID = int.MaxValue
    };

    /// <summary>
    /// Inclusive first/last bounds of each category, used by the range checks and loops below; the
    /// ranges are contiguous and do not overlap: 0-7, 8-23, 24-71, 72-87, 88-103 and, for grid
    /// tiles, 104-119.
    /// </summary>
    public static ID BasicTileIDFirst   = ID.Basic01;
    public static ID BasicTileIDLast    = ID.Basic08;
    public static ID ComboTileIDFirst   = ID.Combo01;
    public static ID ComboTileIDLast    = ID.Combo16;
    public static ID PropTileIDFirst    = ID.Prop01;
    public static ID PropTileIDLast     = ID.Prop48;
    public static ID CollectTileIDFirst = ID.Collected01;
    public static ID CollectTileIDLast  = ID.Collected16;
    public static ID PowerupTileIDFirst = ID.Powerup01;
    public static ID PowerupTileIDLast  = ID.Powerup16;

    /// <summary>
    /// Static initialisers run in textual order, so these aliases must stay below the fields they
    /// copy; moved above them, they would read the default value Basic01 (0).
    /// </summary>
    public static ID GameTileFirst      = BasicTileIDFirst;
    public static ID GameTileLast       = PowerupTileIDLast;

    public static ID GridTileIDFirst    = ID.GridTile01;
    public static ID GridTileIDLast     = ID.GridTile16;

    //--------------------------------------------------------------------------
    public static int msCountBasicTiles =   (1 + BasicTileIDLast - BasicTileIDFirst);
    /// <summary>
    /// Inclusive counts computed once at type initialisation, e.g. basic 1 + 7 - 0 = 8, combo 1 +
    /// 23 - 8 = 16, prop 1 + 71 - 24 = 48; later reassigning the first/last fields does not update
    /// them.
    /// </summary>
    public static int msCountComboTiles =   (1 + ComboTileIDLast - ComboTileIDFirst);
    public static int msCountCollectTiles =   (1 + CollectTileIDLast - CollectTileIDFirst);
    public static int msCountPowerupTiles =   (1 + PowerupTileIDLast - PowerupTileIDFirst);
    public static int msCountPropTiles =   (1 + PropTileIDLast - PropTileIDFirst);

    //--------------------------------------------------------------------------
    [System.NonSerialized]   // .NET uses public static which Unity Editor does not serialize with auto string array entry
    public static string[]  msTileTypeNameList = System.Enum.GetNames(typeof(Tile.Type));
    [System.NonSerialized]   // .NET uses public static which Unity Editor does not serialize with auto string array entry
    public static string[]  msTileSetIDNameList = System.Enum.GetNames(typeof(TileSet.ID));

    //--------------------------------------------------------------------------
    // define these as you would normally have within TileAtlas and pick them here once,
    // otherwise we have to define them within each of our LevelData Prefabs and busy work
    public float            defaultGridWidth    { get { return 24.0f; } }
    /// <summary>
    /// Both sizes are fixed constants rather than stored fields, so every user of this set gets 24
    /// x 24 regardless of prefab data.
    /// </summary>
    public float            defaultGridHeight   { get { return 24.0f; } }

    //--------------------------------------------------------------------------
    public UIAtlas tileAtlasPrefab;
    /// <summary>
    /// Sprite name per ID; a null or empty entry marks the ID as having no sprite, which
    /// ChangeTileToType rejects and GetSpriteName reports as null.
    /// </summary>
    public string[] tileAtlasName = new string[(int)ID.COUNT];
    /// <summary>
    /// Holds an encoded Tile.Type per ID rather than the enum value; GetTileType and the Find
    /// methods decode it through msTileTypeNameList each time.
    /// </summary>
    public int[] tileTypeHashcode = new int[(int)ID.COUNT];   // see Tile.Type
    public Tile.MatchType[] tileMatchType = new Tile.MatchType[(int)ID.COUNT];   // see Tile.MatchType

    //--------------------------------------------------------------------------
    public bool ChangeTileToType(Tile tile, TileSet.ID tilesetID, bool bChangeName = true)
    {
        // Only negative IDs are stopped here; IDs at or above COUNT, such as INVALID, pass
        // through, but GetTileType then returns UNTYPED, so the UNTYPED check returns before
        // tileAtlasName is indexed out of range.
        if (0 > (int)tilesetID)
        {
            LbUtil.Warn("Attempting to change a tile to ID='{0}' which is invalid.  Out of sync LevelData?", tilesetID);
            return (false);
        }

        // These three fields are written before the checks below, so a false return still leaves
        // the tile holding the new ID together with whatever type and match type were looked up
        // (e.g. UNTYPED).
        tile.mTileSetID = tilesetID;
        tile.mTileType = GetTileType(tilesetID);
        tile.mTileMatchType = GetMatchType(tilesetID);

        if (Tile.Type.UNTYPED == tile.mTileType)
        {
            LbUtil.Warn("Attempting to change a tile to '{0}' which is UNTYPED (check '{1}.prefab'), ignoring", tilesetID, gameObject.name);
            return (false);
        }

        // Indexing is safe here because reaching this point means GetTileType found the ID within
        // 0..COUNT-1.
        if (string.IsNullOrEmpty(tileAtlasName[(int)tilesetID]))
        {
            LbUtil.Warn("Attempting to change a tile to '{0}' which currently has an invalid sprite name (check '{1}.prefab'), ignoring", tilesetID, gameObject.name);
            return (false);
        }

        // GridTileDepth is the default; every ID from 0 to 119 falls into one of the two ranges
        // below, so the default survives only for a grid tile of type GridPlayable.
        Game.SpriteDepth spriteDepth = Game.SpriteDepth.GridTileDepth;
        // The depth is chosen by asking the tile for its classification after its type fields were
        // set above. Within props the order decides the result: underlay wins over overlay, lock
        // props get their own depth inside overlay, and tool overlay is tested last.
        if (LbUtil.INRANGE((int)tilesetID, (int)GameTileFirst, (int)GameTileLast))
        {
            if (tile.IsPropTile())
            {
                if (tile.IsUnderlayTile())
                {
                    spriteDepth = Game.SpriteDepth.UnderlayDepth;
                }
                else if (tile.IsOverlayTile())
                {
                    if (tile.IsLockPropTile())
                    {
                        spriteDepth = Game.SpriteDepth.LockTileDepth;
                    }
                    else
                    {
                        spriteDepth = Game.SpriteDepth.OverlayDepth;
                    }
                }
                else if (tile.IsOverlayToolTile())
                {
                    spriteDepth = Game.SpriteDepth.PlayerToolDepth;
                }
                else
                {
                    spriteDepth = Game.SpriteDepth.PropTileDepth;
                }
            }
            else if (tile.IsDropTile())
            {
                if (tile.IsUnderlayTile())
                {
                    spriteDepth = Game.SpriteDepth.UnderlayDepth;
                }
                else
                {
                    spriteDepth = Game.SpriteDepth.GameTileDepth;
                }
            }
            else
            {
                spriteDepth = Game.SpriteDepth.GameTileDepth;
            }
        }
        else if (LbUtil.INRANGE((int)tilesetID, (int)GridTileIDFirst, (int)GridTileIDLast))
        {
            // Grid-range IDs sit either at the base grid depth (playable cells) or at the mid grid
            // depth (every other grid type).
            if (Tile.Type.GridPlayable == tile.mTileType)
            {
                spriteDepth = Game.SpriteDepth.GridTileDepth;
            }
            else
            {
                spriteDepth = Game.SpriteDepth.GridTileMidDepth;
            }
        }
        // Runs only after all three validations pass, passing the atlas, name and computed depth
        // together; bChangeName is forwarded untouched.
        tile.SetSpriteImage(tileAtlasPrefab, tileAtlasName[(int)tilesetID], spriteDepth, bChangeName);

        // After the sprite is set, respawn and play state are reset and OnChangedType is raised
        // last, so the notification comes only after the tile is fully restyled.
        tile.ResetRespawnTileID();
        tile.ResetPlayProperties();
        tile.OnChangedType();

        return (true);
    }

    //--------------------------------------------------------------------------
    public Tile.Type GetTileType(TileSet.ID queryID)
    {
        Tile.Type   tileType = Tile.Type.UNTYPED;
        // Accepts 0..119 (COUNT - 1); any other value, including INVALID or a negative, yields
        // UNTYPED without touching the array.
        if (LbUtil.INRANGE((int)queryID, (int)TileSet.ID.Basic01, (int)TileSet.ID.COUNT-1))
        {
            tileType = (Tile.Type)LbUtil.FindIndexFromHashCodeInList(tileTypeHashcode[(int)queryID], msTileTypeNameList);
        }
        return (tileType);
    }

    //--------------------------------------------------------------------------
    public Tile.MatchType  GetMatchType(TileSet.ID queryID)
    {
        // Same 0..119 guard as GetTileType; out-of-range IDs give UNCLASSIFIED instead of an index
        // exception.
        return (LbUtil.INRANGE((int)queryID, (int)TileSet.ID.Basic01, (int)TileSet.ID.COUNT-1) ? tileMatchType[(int)queryID] : Tile.MatchType.UNCLASSIFIED);
    }

    //--------------------------------------------------------------------------
    public bool Matches(Tile.MatchType typeA, Tile.MatchType typeB)
    {
        // Equality alone is not enough: two equal match types still return false unless
        // Tile.IsTypeDirectlyMatchable accepts both.
        if (Tile.IsTypeDirectlyMatchable(typeA) && Tile.IsTypeDirectlyMatchable(typeB))
        {
            return (typeA == typeB);
        }
        return (false);
    }

    //--------------------------------------------------------------------------
    public bool MatchesLockKey(Tile.Type typeA, Tile.Type typeB)
    {
        return (false);
    }

    //--------------------------------------------------------------------------
    public bool FindGridTileTypeSetID(Tile.Type typeFind, out ID desiredID)
    {
        // Scans only grid IDs 104..119 in ascending order; if two entries decode to the same type,
        // the lower ID is returned.
        for (int ii=(int)(GridTileIDFirst); ii<=(int)(GridTileIDLast); ++ii)
        {
            Tile.Type   theType = (Tile.Type)LbUtil.FindIndexFromHashCodeInList(tileTypeHashcode[ii], msTileTypeNameList);
            if (typeFind == theType)
            {
                desiredID = (ID)ii;
                return (true);
            }
        }   // end foreach()

        desiredID = TileSet.ID.INVALID;
        return (false);
    }

    //--------------------------------------------------------------------------
    public bool FindGridTileNameSetID(string spriteNameFind, out ID desiredID)
    {
        for (int ii=(int)(GridTileIDFirst); ii<=(int)(GridTileIDLast); ++ii)
        {
            // Plain string equality, so a null argument matches the first grid entry whose name is
            // null, while an empty argument matches only an entry that is exactly empty.
            if (tileAtlasName[ii] == spriteNameFind)
            {
                desiredID = (ID)ii;
                return (true);
            }
        }   // end foreach()

        desiredID = ID.INVALID;
        return (false);
    }

    //--------------------------------------------------------------------------
    public bool FindTileSetID(Tile.Type typeFind, Tile.MatchType matchTypeFind, out ID desiredID)
    {
        // Scans game IDs 0..103 only, so grid tiles are never returned; both the decoded type and
        // the stored match type must agree, and the lowest matching ID wins.
        for (int ii=(int)(GameTileFirst); ii<=(int)(GameTileLast); ++ii)
        {
            Tile.Type   theType = (Tile.Type)LbUtil.FindIndexFromHashCodeInList(tileTypeHashcode[ii], msTileTypeNameList);
            if (typeFind == theType && matchTypeFind == tileMatchType[ii])
            {
                desiredID = (ID)ii;
                return (true);
            }
        }   // end foreach()

        desiredID = ID.INVALID;
        return (false);
    }

    //--------------------------------------------------------------------------
    public ID UnderlayTileSetIDFromDesc(GridTileDesc gridDesc)
    {
        ID      tilesetID = ID.INVALID;
        // The checks run in priority order: a slate underlay of 1, 2 or 3 HP takes precedence over
        // a drop-tile spawner. Any other description keeps INVALID, and a failed FindTileSetID
        // also writes INVALID.
        if (GridTile.UnderlayType.SlateHP1 == gridDesc.mUnderlay)
        {
            FindTileSetID(Tile.Type.PropSlate_1, Tile.MatchType.UNCLASSIFIED, out tilesetID);
        }
        else if (GridTile.UnderlayType.SlateHP2 == gridDesc.mUnderlay)
        {
            FindTileSetID(Tile.Type.PropSlate_2, Tile.MatchType.UNCLASSIFIED, out tilesetID);
        }
        else if (GridTile.UnderlayType.SlateHP3 == gridDesc.mUnderlay)
        {
            FindTileSetID(Tile.Type.PropSlate_3, Tile.MatchType.UNCLASSIFIED, out tilesetID);
        }
        else if (GridTile.StarterType.DropTileSpawner == gridDesc.mStartsWith)
        {
            // A spawner cell gets a landing-zone underlay only when the current level uses ground
            // hazards or falling treasure; otherwise the result stays INVALID.
            if ((MonoSingleton<LevelData>.Instance.UsingGameMechanics(Game.Mechanics.GroundHazards)) ||
                (MonoSingleton<LevelData>.Instance.UsingGameMechanics(Game.Mechanics.FallingTreasure)))
            {
                FindTileSetID(Tile.Type.PropLandingZone, Tile.MatchType.UNCLASSIFIED, out tilesetID);
            }
        }

        return (tilesetID);
    }

    //--------------------------------------------------------------------------
    public GridTile.UnderlayType UnderlayTypeFromTileType(Tile.Type tileType)
    {
        // Reverses only the three slate mappings; PropLandingZone and every other type map to
        // NoUnderlay, so this is not a full inverse of UnderlayTileSetIDFromDesc.
        if (Tile.Type.PropSlate_1 == tileType)
        {
            return (GridTile.UnderlayType.SlateHP1);
        }
        if (Tile.Type.PropSlate_2 == tileType)
        {
            return (GridTile.UnderlayType.SlateHP2);
        }
        if (Tile.Type.PropSlate_3 == tileType)
        {
            return (GridTile.UnderlayType.SlateHP3);
        }

        return (GridTile.UnderlayType.NoUnderlay);
    }

    //--------------------------------------------------------------------------
    public ID OverlayTileSetIDFromDesc(GridTileDesc gridDesc)
    {
        ID      tilesetID = ID.INVALID;
        // Handles eight overlay kinds, each resolved with match type UNCLASSIFIED; any other
        // value, such as NoOverlay, skips the switch and returns INVALID.
        switch (gridDesc.mOverlay)
        {
            case GridTile.OverlayType.Chains:
                FindTileSetID(Tile.Type.PropChains, Tile.MatchType.UNCLASSIFIED, out tilesetID);
                break;
            case GridTile.OverlayType.LockExit:
                FindTileSetID(Tile.Type.PropLockExit, Tile.MatchType.UNCLASSIFIED, out tilesetID);
                break;
            case GridTile.OverlayType.LockSubZone1:
                FindTileSetID(Tile.Type.PropLockSubZone1, Tile.MatchType.UNCLASSIFIED, out tilesetID);
                break;
            case GridTile.OverlayType.LockSubZone2:
                FindTileSetID(Tile.Type.PropLockSubZone2, Tile.MatchType.UNCLASSIFIED, out tilesetID);
                break;
            case GridTile.OverlayType.LockGate_A:
                FindTileSetID(Tile.Type.PropLockGate_A, Tile.MatchType.UNCLASSIFIED, out tilesetID);
                break;
            case GridTile.OverlayType.LockGate_B:
                FindTileSetID(Tile.Type.PropLockGate_B, Tile.MatchType.UNCLASSIFIED, out tilesetID);
                break;
            case GridTile.OverlayType.LockGate_C:
                FindTileSetID(Tile.Type.PropLockGate_C, Tile.MatchType.UNCLASSIFIED, out tilesetID);
                break;
            case GridTile.OverlayType.LockGate_D:
                FindTileSetID(Tile.Type.PropLockGate_D, Tile.MatchType.UNCLASSIFIED, out tilesetID);
                break;
        }

        return (tilesetID);
    }

    //--------------------------------------------------------------------------
    public GridTile.OverlayType OverlayTypeFromTileType(Tile.Type tileType)
    {
        // The inverse of OverlayTileSetIDFromDesc for the same eight prop types; any other tile
        // type gives NoOverlay.
        switch (tileType)
        {
            case Tile.Type.PropChains:
                return (GridTile.OverlayType.Chains);
            case Tile.Type.PropLockExit:
                return (GridTile.OverlayType.LockExit);
            case Tile.Type.PropLockSubZone1:
                return (GridTile.OverlayType.LockSubZone1);
            case Tile.Type.PropLockSubZone2:
                return (GridTile.OverlayType.LockSubZone2);
            case Tile.Type.PropLockGate_A:
                return (GridTile.OverlayType.LockGate_A);
            case Tile.Type.PropLockGate_B:
                return (GridTile.OverlayType.LockGate_B);
            case Tile.Type.PropLockGate_C:
                return (GridTile.OverlayType.LockGate_C);
            case Tile.Type.PropLockGate_D:
                return (GridTile.OverlayType.LockGate_D);
        }

        return (GridTile.OverlayType.NoOverlay);
    }

    //--------------------------------------------------------------------------
    public override void ApplySpriteAtlasInUseToSprite(UISprite sprite)
    {
        // A null sprite is ignored, and the atlas is assigned only when it differs, so a sprite
        // already using this atlas is left untouched.
        if ((null != sprite) && (sprite.atlas != tileAtlasPrefab))
        {
            sprite.atlas = tileAtlasPrefab;
        }
    }

    //--------------------------------------------------------------------------
    public string GetSpriteName(ID ID)
    {
        // Normalises an empty name to null so callers test one value. There is no range check, so
        // the ID must be within 0..119; the int overload below performs that check first.
        if (string.IsNullOrEmpty(tileAtlasName[(int)ID]))
        {
            return (null);
        }
        return (tileAtlasName[(int)ID]);
    }

    public override string GetSpriteName(int index)
    {
        // Range-checks the raw index against 0..119 before casting, returning null for anything
        // else instead of throwing.
        if (LbUtil.INRANGE(index, (int)TileSet.ID.Basic01, (int)TileSet.ID.COUNT-1))
        {
            TileSet.ID  theID = (TileSet.ID)index;
            return (GetSpriteName(theID));
        }
        return (null);
    }

    public override string IDToString(int index)
    {
        // Same 0..119 guard; inside it, the enum member name is returned, e.g. 24 gives "Prop01".
        if (LbUtil.INRANGE(index, (int)TileSet.ID.Basic01, (int)TileSet.ID.COUNT-1))
        {
            TileSet.ID  theID = (TileSet.ID)index;
            return (theID.ToString());
        }
        return (null);
    }

    //--------------------------------------------------------------------------
    public void InitShuffleBagBasicTile(ref LbRNGShuffleBag<TileSet.ID> bagBasicTile)
    {
        // Rebuilds the bag from scratch. Slot ii pairs Basic01 + ii with maBasicTileWeight[ii], so
        // the weight array needs at least eight entries. Unlike the special, collect and barricade
        // builders, weights of zero or less are still passed to Add here; only IDs without a
        // sprite are skipped.
        bagBasicTile.Clear();
        ID  desiredTileSetID = ID.INVALID;
        for (int ii=0; ii<msCountBasicTiles; ++ii)
        {
            desiredTileSetID = (ID)((int)BasicTileIDFirst + ii);
            if (GetSpriteName(desiredTileSetID) != null)
            {
                bagBasicTile.Add(desiredTileSetID, MonoSingleton<LevelData>.Instance.maBasicTileWeight[ii]);
            }
        }
    }

    //--------------------------------------------------------------------------
    public void InitShuffleBagSpecialTile(ref LbRNGShuffleBag<TileSet.ID> bagSpecialTileScore, Tile.Type desiredType)
    {
        // A non-special type returns before Clear, so the bag keeps whatever it held from an
        // earlier fill.
        if (!Tile.IsTypeSpecial(desiredType))
        {
            return;
        }

        bagSpecialTileScore.Clear();
        ID  desiredSpecialID;
        for (int ii=0; ii<msCountBasicTiles; ++ii)
        {
            // Each basic slot with positive weight contributes the tile of desiredType that shares
            // its match type, weighted 1. For example, if Basic03's match type is X, the lowest
            // game ID of desiredType with match type X is added; a slot with no such tile adds
            // nothing.
            if (MonoSingleton<LevelData>.Instance.maBasicTileWeight[ii] <= 0)
            {
                continue;   // do not spawn special tile type when weight is 0, primarily used for edge cases like wrap
            }

            if (FindTileSetID(desiredType, GetMatchType((ID)((int)BasicTileIDFirst + ii)), out desiredSpecialID))
            {
                bagSpecialTileScore.Add(desiredSpecialID, 1);
            }
        }
    }

    //--------------------------------------------------------------------------
    public void InitShuffleBagCollectTile(ref LbRNGShuffleBag<TileSet.ID> bagCollectTile, Tile.Type desiredType)
    {
        if (!Tile.IsTypeCollectible(desiredType))
        {
            return;
        }

        bagCollectTile.Clear();
        ID  desiredCollectID;

        // first add all basic tile collectibles
        for (int ii=0; ii<msCountBasicTiles; ++ii)
        {
            if (MonoSingleton<LevelData>.Instance.maBasicTileWeight[ii] <= 0)
            {
                continue;   // do not spawn collectible where basic weight is 0, primarily used for edge cases like wrap
            }

            // The same per-basic-colour lookup as the special bag, including the skip of
            // zero-weight slots and the fixed weight of 1.
            if (FindTileSetID(desiredType, GetMatchType((ID)((int)BasicTileIDFirst + ii)), out desiredCollectID))
            {
                bagCollectTile.Add(desiredCollectID, 1);
            }
        }

        // then add unique matchable collectibles normal added to rng
        if (FindTileSetID(desiredType, Tile.MatchType.Matches_Adjacent, out desiredCollectID))
        {
            // Adds the collectible of desiredType whose match type is Matches_Adjacent, again
            // weighted 1, if the set defines one.
            bagCollectTile.Add(desiredCollectID, 1);
        }
    }

    //--------------------------------------------------------------------------
    public void InitShuffleBagPowerupTile(ref LbRNGShuffleBag<TileSet.ID> bagPowerupTile)
    {
        bagPowerupTile.Clear();
        ID  desiredTileSetID = TileSet.ID.Powerup01;
        // Weights come from maPowerupTileWeight[ii] for Powerup01 + ii, so a non-empty array must
        // have an entry for every powerup ID that has a sprite; a null or empty array skips the
        // loop entirely.
        if (null != MonoSingleton<LevelData>.Instance.maPowerupTileWeight)
        {
            if (0 < MonoSingleton<LevelData>.Instance.maPowerupTileWeight.Length)
            {
                for (int ii=0; ii<msCountPowerupTiles; ++ii)
                {
                    desiredTileSetID = (ID)((int)PowerupTileIDFirst + ii);
                    if (GetSpriteName(desiredTileSetID) != null)
                    {
                        bagPowerupTile.Add(desiredTileSetID, MonoSingleton<LevelData>.Instance.maPowerupTileWeight[ii]);
                    }
                }
            }
        }

        // Fallback so the bag is never left empty: when nothing was added, whether from missing
        // weights or missing sprites, Powerup01 goes in with weight 1 whether or not it has a
        // sprite.
        if (0 == bagPowerupTile.Count)
        {
            bagPowerupTile.Add(TileSet.ID.Powerup01, 1);
        }
    }

    //--------------------------------------------------------------------------
    public void InitShuffleBagPropTileBarricade(ref LbRNGShuffleBag<TileSet.ID> bagPropTileBarricade, Tile.Type desiredType)
    {
        bagPropTileBarricade.Clear();
        ID      desiredTileSetID;
        // decided to allow a prop only spawn on basic TileSetIDs (ids are not guaranteed in order)
        for (int ii=0; ii<msCountBasicTiles; ++ii)
        {
            if (MonoSingleton<LevelData>.Instance.maBasicTileWeight[ii] <= 0)
            {
                continue;   // do not spawn barricade prop where basic weight is 0, primarily used for edge cases like wrap
            }

            if (FindTileSetID(desiredType, GetMatchType((ID)((int)BasicTileIDFirst + ii)), out desiredTileSetID))
            {
                // Unlike the special and collect bags, each barricade prop inherits its basic
                // colour's weight instead of 1, so a colour weighted 5 makes its barricade five
                // times as likely as one weighted 1.
                bagPropTileBarricade.Add(desiredTileSetID, MonoSingleton<LevelData>.Instance.maBasicTileWeight[ii]);
            }
        }
    }

    //--------------------------------------------------------------------------
    public static string[] BuildSubStringList(TileSet tileSet, ID indexFirst, ID indexLast, string suffix = null)
    {
        // A null set yields a one-element placeholder array rather than null, so callers can
        // always display the result.
        if (null == tileSet)
        {
            string[]    noTileSetGridTileStr = {"No TileSet Data"};
            return (noTileSetGridTileStr);
        }

        // Inclusive count, e.g. GridTile01..GridTile16 gives 1 + 119 - 104 = 16 entries; first
        // equal to last gives one entry.
        int         countStr = 1 + ((int)indexLast - (int)indexFirst);
        string[]    gridTileStr = new string[countStr];
        for (int ii=0; ii<countStr; ++ii)
        {
            if (string.IsNullOrEmpty(suffix))
            {
                gridTileStr[ii] = tileSet.tileAtlasName[(int)indexFirst+ii];
            }
            else
            {
                // Appends a one-based, two-digit position, e.g. name "stone", suffix "G" and ii 0
                // give "stone (G01)"; a null or empty suffix leaves the raw atlas name instead.
                gridTileStr[ii] = string.Format("{0} ({1}{2:D2})", tileSet.tileAtlasName[(int)indexFirst+ii], suffix, ii+1);
            }
        }
        return (gridTileStr);
    }
}   // end class TileSet

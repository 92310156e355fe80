/// <summary>
/// Describes one board grid tile: its behavior, underlay, overlay and starting content, plus
/// starter details that are set at runtime. Custom serialization writes and reads exactly five
/// fields by name, so the key strings in GetObjectData and the serialization constructor must stay
/// in step, and every other field keeps its default after loading. SetDefaults prepares a fresh
/// description, Copy mirrors the same five fields, and StartsWithTreasure also consults the level's
/// tile set.
/// </summary>
[System.Serializable]
public class GridTileDesc : System.Runtime.Serialization.ISerializable
{
    public TileSet.ID mGridTileID;

    public GridTile.BehaviorType mBehavior;
    public GridTile.UnderlayType mUnderlay;
    public GridTile.OverlayType mOverlay;
    public GridTile.StarterType mStartsWith;
    public int mStartsWithHashCode;

                        //---TELL THE MSERIALIZEDLEVEL CLASS THAT THE FOLLOWING VARIABLES CAN CHANGE...
    [System.NonSerialized] public TileSet.ID mStarterGameTileID;   //if we start with a game tile...
    [System.NonSerialized] public TileSet.ID mDroppedPowerupTileID;    //tile that was dropped by a spark
    [System.NonSerialized] public EnemySet.ID mStarterEnemyID;    //if we start with a enemy...
    [System.NonSerialized] public int mStarterEnemyHealth;
    [System.NonSerialized] public int mStarterEnemyActionPoints;
    [System.NonSerialized] public HeroSet.ID mStarterHeroID;   //for hero starting place...
    [System.NonSerialized] public GridPos mLinkedWithGridTile;  //if we're starting with a grid tile as part of level start...
    //--- constructor
    public GridTileDesc()
    {
    }
    //--- constructor
    public GridTileDesc(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
    {
        // Each enum is read back as a byte and cast to its type, under the same key names that
        // GetObjectData adds.
        mBehavior = (GridTile.BehaviorType)info.GetByte("mBehavior");
        mUnderlay = (GridTile.UnderlayType)info.GetByte("mUnderlay");
        mOverlay = (GridTile.OverlayType)info.GetByte("mOverlay");
        mStartsWith = (GridTile.StarterType)info.GetByte("mStartsWith");
        mStartsWithHashCode = info.GetInt32("mStartsWithHashCode");
    }
    //--- constructor
    public GridTileDesc(GridTileDesc other)
    {
        // Only the five layout fields are copied, so the new object's non-serialized starter
        // fields keep their defaults.
        Copy(other);
    }
    //--- special serialization for custom/manual serialization...
    public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
    {
        info.AddValue("mBehavior", mBehavior);
        info.AddValue("mUnderlay", mUnderlay);
        info.AddValue("mOverlay", mOverlay);
        info.AddValue("mStartsWith", mStartsWith);
        info.AddValue("mStartsWithHashCode", mStartsWithHashCode);
    }
    //---
    public void SetDefaults()
    {
        mGridTileID = TileSet.ID.GridTile01;
        mBehavior = GridTile.BehaviorType.Edge;
        mUnderlay = GridTile.UnderlayType.NoUnderlay;
        mOverlay = GridTile.OverlayType.NoOverlay;
        mStartsWith = GridTile.StarterType.Empty;
        mStartsWithHashCode = 0;

        // Starter IDs become INVALID rather than zero, while starter enemy health, action points
        // and the linked grid position are left as they are.
        mStarterGameTileID = TileSet.ID.INVALID;
        mDroppedPowerupTileID = TileSet.ID.INVALID;
        mStarterEnemyID = EnemySet.ID.INVALID;
        mStarterHeroID = HeroSet.ID.INVALID;
    }
    //---
    public void Copy(GridTileDesc other)
    {
        mBehavior = other.mBehavior;
        mUnderlay = other.mUnderlay;
        mOverlay = other.mOverlay;
        mStartsWith = other.mStartsWith;
        mStartsWithHashCode = other.mStartsWithHashCode;
    }

    public bool HasUnderlaySlate()
    {
        // A slate underlay at any of its three hit-point levels counts.
        return mUnderlay == GridTile.UnderlayType.SlateHP1 ||
               mUnderlay == GridTile.UnderlayType.SlateHP2 ||
               mUnderlay == GridTile.UnderlayType.SlateHP3;

    }

    public bool IsEmpty()
    {
       return mStartsWith == GridTile.StarterType.Empty;
    }
    public bool IsChained()
    {
        return mOverlay == GridTile.OverlayType.Chains;
    }

    public bool StartsWithTreasure()
    {
        // True only when the tile starts with a specific powerup, a tile set exists, and
        // mStarterGameTileID maps to a treasure powerup type; with no tile set the result is
        // false.
        if(mStartsWith == GridTile.StarterType.SpecificPowerup)
        {
            TileSet tileSet = MonoSingleton<LevelData>.Instance.GetTileSet();
            if(tileSet != null)
            {
                Tile.Type tileType = tileSet.GetTileType(mStarterGameTileID);
                if (Tile.IsTypePowerupTreasure(tileType))
                {
                    return true;
                }
            }
        }
        return false;
    }
}

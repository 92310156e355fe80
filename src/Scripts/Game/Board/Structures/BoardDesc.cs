/// <summary>
/// Holds a board's column and row counts and its horizontal stride, and serializes them through
/// ISerializable by field name. GPosToIndex turns a column and row into a flat index. Data lacking
/// a stride falls back to the on-screen column maximum.
/// </summary>
[System.Serializable]
public class BoardDesc : System.Runtime.Serialization.ISerializable
{
    public int mColumns;
    public int mRows;
    public int mHorzStride;
    //--- constructor
    public BoardDesc()
    {
    }
    //--- constructor
    public BoardDesc(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
    {
        // Columns and rows are required. Either one missing throws out of the constructor, while a
        // missing stride is handled below.
        mColumns = info.GetInt32("mColumns");
        mRows = info.GetInt32("mRows");
        try
        {
            mHorzStride = info.GetInt32("mHorzStride");
        }
        catch (System.Runtime.Serialization.SerializationException)
        {
            mHorzStride = LevelData.msMaxColumnsOnScreen;
        }
    }
    //--- special serialization for custom/manual serialization...
    public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
    {
        info.AddValue("mColumns", mColumns);
        info.AddValue("mRows", mRows);
        info.AddValue("mHorzStride", mHorzStride);
    }
    //--
    public void SetDefaults()
    {
        // This fills the screen, and the stride equals the column count, so rows pack with no
        // gaps.
        mColumns = LevelData.msMaxColumnsOnScreen;
        mRows = LevelData.msMaxRowsOnScreen;
        mHorzStride = LevelData.msMaxColumnsOnScreen;
    }
    //---
    public int Stride()
    {
        if (mHorzStride == 0)           //extra safe... shouldn't really be possible to have a stride of zero...
        {
            // The zero stride is repaired in the field itself, so later direct reads also see a
            // nonzero value.
            mHorzStride = LevelData.msMaxColumnsOnScreen;
        }
        return mHorzStride;
    }
    //---
    public int GPosToIndex(int column, int row)
    {
        // The index is row-major with mHorzStride as the row length. For example, stride 8, column
        // 2 and row 3 give 26. The field is read directly rather than through Stride(), and no
        // bounds are checked.
        return column + (mHorzStride * row);
    }
}

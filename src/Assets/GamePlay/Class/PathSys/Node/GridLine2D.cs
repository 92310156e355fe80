/*
 * Walks the grid cells on a straight line between two cells with an integer-only Bresenham-style
 * stepper. GridPos is a column/row pair where -1 in either component marks it invalid. Call First
 * with the start and end cells to set up the step state and get the start cell back. Then call
 * Next repeatedly: each call returns the following cell, and the call after the end cell has been
 * returned gives an invalid position.
 */
using UnityEngine;

public struct GridPos
{
    public const int mcInvalidCol = -1;
    public const int mcInvalidRow = -1;

    public int       mCol;
    public int       mRow;

    public GridPos( int col, int row )
    {
        mCol = col;
        mRow = row;
    }

    public void Set(int col, int row)
    {
        mCol = col;
        mRow = row;
    }

    /// <summary>
    /// A position counts as invalid if either component equals -1, so a half-invalidated pair also
    /// fails this check.
    /// </summary>
    public bool  IsValid() { return (mCol != mcInvalidCol && mRow != mcInvalidRow); }
    public void  Invalidate() { mCol = mcInvalidCol; mRow = mcInvalidRow; }

    public bool  Equals( GridPos other ) { return ( mCol == other.mCol && mRow == other.mRow );  }
    public bool  Equals( int checkCol, int checkRow ) { return ( mCol == checkCol && mRow == checkRow );  }

    public bool InRange( int colMin, int colMax, int rowMin, int rowMax )
    {
        if (!LbUtil.INRANGE( mCol, colMin, colMax ))
            return false;

        if (!LbUtil.INRANGE( mRow, rowMin, rowMax ))
            return false;

        return true;
    }

    public int ManhattanDistance( GridPos otherGPos )
    {
        return (Mathf.Abs( this.mCol - otherGPos.mCol ) + Mathf.Abs( this.mRow - otherGPos.mRow ));
    }

    public override string ToString()
    {
        return string.Format("[{0}, {1}]", mCol, mRow);
    }

}

public class GridLine2D
{
    protected GridPos mCurrent;
    protected GridPos mEnd;

    /// <summary>
    /// dX and dY hold the absolute column and row distances, and incX and incY hold the step
    /// direction on each axis (+1 or -1).
    /// </summary>
    protected int dX;
    protected int incX;
    
    protected int dY;
    protected int incY;
    
    /// <summary>
    /// c is twice the major-axis distance and M is twice the minor-axis distance. D is the running
    /// error that decides when the minor axis also steps.
    /// </summary>
    protected int c;
    protected int M;
    
    protected int D;

    public GridLine2D ()
    {
        mCurrent.Invalidate();
        mEnd.Invalidate();
    }
    
    public GridPos First( GridPos start, GridPos end )
    {
        mCurrent = start;
        mEnd     = end;
      
        dX = end.mCol - start.mCol;
        incX = 1;
        if( dX < 0 )
        {
          incX = -1;  dX = -dX;
        }
      
        dY = end.mRow - start.mRow;
        incY = 1;
        if( dY < 0 )
        {
          incY = -1;
          dY = -dY;
        }
      
        D = 0;
      
        // The axis with the larger distance becomes the major axis and advances on every step.
        // When dX equals dY, the row branch is chosen, which gives a pure diagonal.
        if (dY < dX)
        {
          c = 2 * dX;
          M = 2 * dY;
        }
        else
        {
          c = 2 * dY;
          M = 2 * dX;
        }

        return mCurrent;
    }

    public GridPos Next()
    {  
        // Reaching the end does not return it again; it invalidates the position, so the end cell
        // is returned exactly once, by the previous call. If start equals end, the first Next
        // already returns invalid.
        if (mCurrent.Equals( mEnd ))
        {
            mCurrent.Invalidate();
            return mCurrent;
        }
        
        if (dY < dX)
        {
            mCurrent.mCol += incX;
            D     += M;
            // Example: start (0,0), end (4,1) gives dX=4, dY=1, c=8 and M=2. D runs 2, 4, then 6,
            // which is greater than 4, so the row steps and D becomes -2, then 0. The cells are
            // (0,0),(1,0),(2,0),(3,1),(4,1).
            if (D > dX)
            {
                mCurrent.mRow += incY;
                D   -= c;
            }
        }
        else
        {
            mCurrent.mRow += incY;
            D     += M;
            if (D > dY)
            {
                mCurrent.mCol += incX;
                D    -= c;
            }
        }
        return mCurrent;
    }
};

using System;
using System.Collections;
using System.Collections.Generic;

// A fixed array of slots. Removing an item empties its slot in place; iteration skips empty slots.
// An allocating array owns one T per slot and copies added items into the first invalid one.
// The grid form (columns, rows) reads col + columns*row, and null outside the grid.
public class LbManagedArray<T> : IEnumerable<T> where T : class
{
	protected T[]	mList;
	protected int	mCount;
	protected bool	mAllocated;
	protected int	mColumns;
	protected int	mRows;
	protected int	mCursor = -1;

	public LbManagedArray() : this( 64, false )
	{
	}

	public LbManagedArray( int capacity ) : this( capacity, false )
	{
	}

	public LbManagedArray( int capacity, bool allocateItems )
	{
		mList = new T[capacity];
		mAllocated = allocateItems;
		if( mAllocated )
		{
			for( int i = 0; i < capacity; ++i )
			{
				mList[i] = Activator.CreateInstance<T>();
			}
		}
	}

	public LbManagedArray( int columns, int rows ) : this( columns * rows, false )
	{
		mColumns = columns;
		mRows = rows;
	}

	public int Count
	{
		get { return( mCount ); }
		protected set { mCount = value; }
	}

	public int Length
	{
		get { return( mList.Length ); }
	}

	public T this[int index]
	{
		get { return( mList[index] ); }
		set
		{
			bool wasValid = IsItemValid( mList[index] );
			mList[index] = value;
			mCount += ( IsItemValid( value ) ? 1 : 0 ) - ( wasValid ? 1 : 0 );
		}
	}

	public void SetColumns( int columns )
	{
		mColumns = columns;
	}

	public void SetRows( int rows )
	{
		mRows = rows;
	}

	public T GetItem( int col, int row )
	{
		if( col < 0 || col >= mColumns || row < 0 || row >= mRows || col + mColumns * row >= mList.Length )
		{
			return( null );
		}
		return( mList[col + mColumns * row] );
	}

	// The slot the item went to, or -1 when the array is full.
	public int AddItem( T item )
	{
		for( int i = 0; i < mList.Length; ++i )
		{
			if( !IsItemValid( mList[i] ) )
			{
				if( mAllocated )
				{
					CopyItem( ref item, ref mList[i] );
				}
				else
				{
					mList[i] = item;
				}
				ValidateItem( ref mList[i] );
				++mCount;
				return( i );
			}
		}
		return( -1 );
	}

	// The slot the item was removed from, or -1.
	public int RemoveItem( T item )
	{
		int index = FindItemIndex( item );
		if( index > -1 )
		{
			ClearSlot( index );
			--mCount;
		}
		return( index );
	}

	public void RemoveAllItems()
	{
		for( int i = 0; i < mList.Length; ++i )
		{
			ClearSlot( i );
		}
		mCount = 0;
		mCursor = -1;
	}

	public bool FindItem( T item )
	{
		return( FindItemIndex( item ) > -1 );
	}

	public int FirstItemIndex()
	{
		return( NextItemIndex( -1 ) );
	}

	// The next filled slot after index, or -1.
	public int NextItemIndex( int index )
	{
		for( int i = index + 1; i < mList.Length; ++i )
		{
			if( IsItemValid( mList[i] ) )
			{
				return( i );
			}
		}
		return( -1 );
	}

	public T FirstItem()
	{
		mCursor = FirstItemIndex();
		return( mCursor > -1 ? mList[mCursor] : null );
	}

	public T NextItem()
	{
		mCursor = mCursor > -1 ? NextItemIndex( mCursor ) : -1;
		return( mCursor > -1 ? mList[mCursor] : null );
	}

	public IEnumerator<T> GetEnumerator()
	{
		for( int i = FirstItemIndex(); i > -1; i = NextItemIndex( i ) )
		{
			yield return mList[i];
		}
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return( GetEnumerator() );
	}

	public virtual void ValidateItem( ref T item )
	{
	}

	public virtual void InvalidateItem( ref T item )
	{
	}

	public virtual bool IsItemValid( T item )
	{
		return( item != null );
	}

	public virtual void CopyItem( ref T itemSource, ref T itemDestination )
	{
		itemDestination = itemSource;
	}

	int FindItemIndex( T item )
	{
		for( int i = 0; i < mList.Length; ++i )
		{
			if( IsItemValid( mList[i] ) && mList[i] == item )
			{
				return( i );
			}
		}
		return( -1 );
	}

	void ClearSlot( int index )
	{
		if( mAllocated )
		{
			InvalidateItem( ref mList[index] );
		}
		else
		{
			mList[index] = null;
		}
	}
}

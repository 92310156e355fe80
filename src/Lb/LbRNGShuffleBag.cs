using System;
using System.Collections.Generic;
using UnityEngine;

// A weighted shuffle bag: an item added with weight w is dealt w times per round, in random order;
// the bag refills when every entry has been dealt. An empty bag deals default(T).
// As an LbRNG, Next deals the next item as an int (the range is not used).
public class LbRNGShuffleBag<T> : LbRNG
{
	List<T>	mItems;
	int		mRemaining;

	public LbRNGShuffleBag( int capacity )
	{
		mItems = new List<T>( capacity );
	}

	// Entries in the bag, one per unit of weight.
	public int Count
	{
		get { return( mItems.Count ); }
	}

	public void Add( T item, int weight = 1 )
	{
		for( int i = 0; i < weight; ++i )
		{
			mItems.Add( item );
			Swap( mItems.Count - 1, mRemaining );
			++mRemaining;
		}
	}

	public void Clear()
	{
		mItems.Clear();
		mRemaining = 0;
	}

	public T NextItem()
	{
		if( mItems.Count == 0 )
		{
			return( default(T) );
		}
		if( mRemaining == 0 )
		{
			mRemaining = mItems.Count;
		}
		Swap( UnityEngine.Random.Range( 0, mRemaining ), mRemaining - 1 );
		--mRemaining;
		return( mItems[mRemaining] );
	}

	public override int Next( int range )
	{
		return( Convert.ToInt32( NextItem() ) );
	}

	void Swap( int a, int b )
	{
		T item = mItems[a];
		mItems[a] = mItems[b];
		mItems[b] = item;
	}
}

using System;
using System.Collections.Generic;

// A pool of objects made by a factory. It starts with initialCount objects; when empty it makes growBy more
// (0: none) up to maxCount in all (0: no limit); Retrieve gives default(T) when nothing is left.
public class ObjectPool<T>
{
	Func<T>		mFactory;
	int			mGrowBy;
	int			mMaxCount;
	List<T>		mAll = new List<T>();
	Stack<T>	mFree = new Stack<T>();

	public ObjectPool( Func<T> factory, uint initialCount, int growBy = 1, int maxCount = 0 )
	{
		mFactory = factory;
		mGrowBy = growBy;
		mMaxCount = maxCount;
		Grow( (int)initialCount );
	}

	// Every object the pool has made, in use or not.
	public List<T> ToList
	{
		get { return( new List<T>( mAll ) ); }
	}

	public T Retrieve()
	{
		if( mFree.Count == 0 )
		{
			Grow( mGrowBy );
		}
		return( mFree.Count > 0 ? mFree.Pop() : default(T) );
	}

	public void Release( T item )
	{
		if( !mFree.Contains( item ) )
		{
			mFree.Push( item );
		}
	}

	void Grow( int count )
	{
		for( int i = 0; i < count && ( mMaxCount == 0 || mAll.Count < mMaxCount ); ++i )
		{
			T item = mFactory();
			mAll.Add( item );
			mFree.Push( item );
		}
	}
}

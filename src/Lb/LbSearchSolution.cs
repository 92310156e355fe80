using System.Collections.Generic;

// A found path as a stack: Peek() is the next node to walk to; the start node is not on it.
public class LbSearchSolution<T>
{
	public Stack<T> mStack;

	public LbSearchSolution()
	{
		mStack = new Stack<T>();
	}

	public LbSearchSolution( int capacity )
	{
		mStack = new Stack<T>( capacity );
	}

	public int Count
	{
		get { return( mStack.Count ); }
	}

	public T Peek()
	{
		return( mStack.Peek() );
	}

	public T Pop()
	{
		return( mStack.Pop() );
	}

	public void Clear()
	{
		mStack.Clear();
	}
}

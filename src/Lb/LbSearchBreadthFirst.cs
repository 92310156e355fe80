/*
 * Explores from start in order of edge count, recording which node first reached each one. At goal
 * it walks those links back, pushing each step so the first step ends on top. The queue and map
 * are cleared on each call.
 */
using System.Collections.Generic;

// Breadth-first search: the path found has the fewest edges.
public class LbSearchBreadthFirst<T> : LbSearchBase<T> where T : LbGraphNode
{
	private Queue<T> mOpen;
	private Dictionary<T, T> mCameFrom;

	public LbSearchBreadthFirst( int maxNodes )
	{
		mOpen = new Queue<T>( maxNodes );
		mCameFrom = new Dictionary<T, T>( maxNodes );
	}

	public override bool FindPath( T start, T goal, ref LbSearchSolution<T> solution )
	{
		if( start == null || goal == null ) {
			return( false );
		}

		mOpen.Clear();
		mCameFrom.Clear();
		mOpen.Enqueue( start );
		mCameFrom[start] = null;

		while( mOpen.Count > 0 ) {
			T node = mOpen.Dequeue();
			if( node == goal ) {
				solution.Clear();
				// When start is goal nothing is pushed, so the path is empty and the result is
				// true.
				for( T step = goal; step != start; step = mCameFrom[step] ) {
					solution.mStack.Push( step );
				}
				return( true );
			}

			foreach( LbGraphNode neighbour in node.mNeighbours ) {
				T next = neighbour as T;
				if( next != null && !mCameFrom.ContainsKey( next ) ) {
					mCameFrom[next] = node;
					mOpen.Enqueue( next );
				}
			}
		}

		return( false );
	}
}

// A path search over the nodes' neighbour lists. FindPath writes the solution only when it finds a path.
public abstract class LbSearchBase<T> where T : LbGraphNode
{
	public abstract bool FindPath( T start, T goal, ref LbSearchSolution<T> solution );
}

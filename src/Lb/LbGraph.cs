// Builds a path graph: the edges are kept in the nodes' neighbour lists.
public class LbGraph
{
	public LbGraph() {}

	public void AddNode( LbGraphNode node )
	{
		node.mNeighbours.Clear();
	}

	public void AddDirectedEdge( LbGraphNode from, LbGraphNode to )
	{
		from.mNeighbours.Add( to );
	}

	public void AddUndirectedEdge( LbGraphNode a, LbGraphNode b )
	{
		AddDirectedEdge( a, b );
		AddDirectedEdge( b, a );
	}
}

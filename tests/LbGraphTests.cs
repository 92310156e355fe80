/*
 * Builds 5x5 grids of pooled graph nodes from text maps, where '.' is walkable, and checks
 * breadth-first search over them, reusing the same node objects across two maps. A second test
 * checks the node tracker's cycling over indexed slots.
 */
using UnityEngine;
using Xunit;

public class LbGraphTests
{
	const int Cols = 5, Rows = 5;

	// Adds the walkable cells ('.') and links each to its walkable right and lower neighbour, as BoardZone does.
	static void Build(LbGraphNode[,] nodes, string[] map)
	{
		LbGraph graph = new LbGraph();
		for (int r = 0; r < Rows; r++)
			for (int c = 0; c < Cols; c++)
				if (map[r][c] == '.')
					graph.AddNode(nodes[c, r]);
		// Each walkable cell links only right and down, so every adjacent pair is joined once.
		for (int r = 0; r < Rows; r++)
			for (int c = 0; c < Cols; c++)
			{
				if (map[r][c] != '.')
					continue;
				if (c + 1 < Cols && map[r][c + 1] == '.')
					graph.AddUndirectedEdge(nodes[c, r], nodes[c + 1, r]);
				if (r + 1 < Rows && map[r + 1][c] == '.')
					graph.AddUndirectedEdge(nodes[c, r], nodes[c, r + 1]);
			}
	}

	[Fact]
	public void BreadthFirstFindsShortestPathAroundWallAndNoneToWalledOffNode()
	{
		Engine.Reset();
		LbGraphNode[,] nodes = new LbGraphNode[Cols, Rows];
		for (int r = 0; r < Rows; r++)
			for (int c = 0; c < Cols; c++)
				nodes[c, r] = new GameObject(string.Format("gridloc_{0}_{1}", c, r)).AddComponent<LbGraphNode>();

		Build(nodes, new[] { "..#..", "..#..", "..#..", "....#", "....." });
		LbSearchBreadthFirst<LbGraphNode> search = new LbSearchBreadthFirst<LbGraphNode>(Cols * Rows);
		LbSearchSolution<LbGraphNode> path = new LbSearchSolution<LbGraphNode>(200);

		Assert.True(search.FindPath(nodes[0, 0], nodes[4, 0], ref path));
		// The shortest route runs down column 1 to row 3, across to column 3 and up to (4,0): 10
		// steps, counted without the start node.
		Assert.Equal(10, path.Count);

		// The same (pooled) nodes again, with the gap in the wall closed: the old edges are gone.
		Build(nodes, new[] { "..#..", "..#..", "..#..", "..#.#", "..#.." });
		Assert.False(search.FindPath(nodes[0, 0], nodes[4, 0], ref path));
		// The failed search leaves the earlier 10-node path in place, which the loop then walks.
		Assert.Equal(10, path.Count);

		LbGraphNode step = nodes[0, 0];
		while (path.Count > 0)
		{
			LbGraphNode next = path.Pop();
			// Each popped node is one grid step from the previous, read from the single digits in
			// its name, which holds since Cols and Rows are under 10.
			Assert.Equal(1, Mathf.Abs(next.name[8] - step.name[8]) + Mathf.Abs(next.name[10] - step.name[10]));
			step = next;
		}
		Assert.Same(nodes[4, 0], step);
	}

	[Fact]
	public void NodeTrackerTurnsOverItsTrackedSlotsAndSkipsNodesThatAreOff()
	{
		Engine.Reset();
		PathNodeTracker<PathNode> tracker = new PathNodeTracker<PathNode>();
		PathNode a = new GameObject("a").AddComponent<PathNode>(), b = new GameObject("b").AddComponent<PathNode>(), c = new GameObject("c").AddComponent<PathNode>();
		tracker.TrackNodeAtIndex(a, 2);
		tracker.TrackNodeAtIndex(b, 5);
		tracker.TrackNodeAtIndex(c, 7);

		// Slots are visited in index order 2, 5, 7 and wrap back to a; afterwards the current node
		// is b, the one after the last returned.
		Assert.Equal(new[] { a, b, c, a }, new[] { tracker.NextNode(), tracker.NextNode(), tracker.NextNode(), tracker.NextNode() });
		Assert.Same(b, tracker.CurrentNode());
		Assert.Same(b, tracker.NextAfter(a));
		Assert.Same(a, tracker.NextAfter(c));

		// Untracking returns the slot index and switches the node off.
		Assert.Equal(5, tracker.UntrackNode(b));
		Assert.False(b.IsNodeOn());
		c.NodeOn(false);
		// With b untracked and c switched off, the next node wraps straight to a.
		Assert.Same(a, tracker.NextNode());
	}
}

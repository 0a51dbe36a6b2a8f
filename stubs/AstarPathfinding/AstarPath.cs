// Stand-in for the A* Pathfinding Project's (2.x) AstarPath: holds the grids, builds their nodes (Scan),
// maps world positions to nodes, and runs the grid search that Seeker asks for.
using System;
using System.Collections.Generic;
using UnityEngine;
using AstarClasses;

public class AstarPath : MonoBehaviour
{
	public static AstarPath active;

	public AstarClasses.Grid[] grids = new AstarClasses.Grid[0];

	void Awake()
	{
		active = this;
	}

	// (Re)builds every grid's nodes; a cell is walkable unless the grid's walkableCheck says no.
	public void Scan()
	{
		active = this;
		for (int g = 0; g < grids.Length; g++)
		{
			AstarClasses.Grid grid = grids[g];
			grid.nodes = new Node[grid.width, grid.depth];
			for (int x = 0; x < grid.width; x++)
				for (int z = 0; z < grid.depth; z++)
				{
					Node node = new Node();
					node.pos = new Int3(x, g, z);
					node.vectorPos = grid.offset + new Vector3(x * grid.nodeSize, 0f, z * grid.nodeSize);
					node.walkable = grid.walkableCheck == null || grid.walkableCheck(node.vectorPos);
					grid.nodes[x, z] = node;
				}
		}
	}

	// The address of the cell of grid 'grid' that holds a world position (height ignored); (-1, -1, -1) off the grid.
	public static Int3 ToLocal(Vector3 position, int grid)
	{
		AstarClasses.Grid g = active.grids[grid];
		int x = (int)Math.Round((position.x - g.offset.x) / g.nodeSize);
		int z = (int)Math.Round((position.z - g.offset.z) / g.nodeSize);
		if (g.nodes == null || x < 0 || z < 0 || x >= g.width || z >= g.depth)
			return new Int3(-1, -1, -1);
		return new Int3(x, grid, z);
	}

	public static Node GetNode(Int3 pos)
	{
		return active.grids[pos.y].nodes[pos.x, pos.z];
	}

	// The cells around a node (the eight next to it, plus 'extra' more rings).
	public Node[] GetSurroundingNodes(Node node, int extra)
	{
		AstarClasses.Grid grid = grids[node.pos.y];
		int reach = 1 + extra;
		List<Node> around = new List<Node>();
		for (int x = node.pos.x - reach; x <= node.pos.x + reach; x++)
			for (int z = node.pos.z - reach; z <= node.pos.z + reach; z++)
				if (x >= 0 && z >= 0 && x < grid.width && z < grid.depth && (x != node.pos.x || z != node.pos.z))
					around.Add(grid.nodes[x, z]);
		return around.ToArray();
	}

	// The search reads each neighbour's walkable flag as it goes, so there are no stored links to refresh.
	public void RecalcNeighbours(Node node)
	{
	}

	// A* over the four cells next to each cell (the dungeon moves in straight steps, one tile each).
	// The start cell may itself be closed (the mover stands on it); the end cell must be walkable.
	// Returns the cell centres from start to end, an empty array when no path gets there,
	// or null when start or end lies off the grid.
	public Vector3[] FindPath(Vector3 start, Vector3 end, int gridIndex)
	{
		if (gridIndex < 0 || gridIndex >= grids.Length)
			return null;
		Int3 from = ToLocal(start, gridIndex);
		Int3 to = ToLocal(end, gridIndex);
		if (from == new Int3(-1, -1, -1) || to == new Int3(-1, -1, -1))
			return null;
		AstarClasses.Grid grid = grids[gridIndex];
		Node goal = grid.nodes[to.x, to.z];
		if (!goal.walkable && from != to)
			return new Vector3[0];

		int[,] cost = new int[grid.width, grid.depth];
		Node[,] cameFrom = new Node[grid.width, grid.depth];
		for (int x = 0; x < grid.width; x++)
			for (int z = 0; z < grid.depth; z++)
				cost[x, z] = int.MaxValue;
		PriorityQueue<Node, (int, int, int)> open = new PriorityQueue<Node, (int, int, int)>();
		int order = 0;
		cost[from.x, from.z] = 0;
		open.Enqueue(grid.nodes[from.x, from.z], (Distance(from, to), Distance(from, to), order++));
		int[] stepX = { 1, -1, 0, 0 };
		int[] stepZ = { 0, 0, 1, -1 };
		while (open.Count > 0)
		{
			Node current = open.Dequeue();
			if (current == goal)
			{
				List<Vector3> points = new List<Vector3>();
				for (Node n = goal; n != null; n = cameFrom[n.pos.x, n.pos.z])
					points.Add(n.vectorPos);
				points.Reverse();
				return points.ToArray();
			}
			int here = cost[current.pos.x, current.pos.z];
			for (int i = 0; i < 4; i++)
			{
				int x = current.pos.x + stepX[i], z = current.pos.z + stepZ[i];
				if (x < 0 || z < 0 || x >= grid.width || z >= grid.depth)
					continue;
				Node next = grid.nodes[x, z];
				if (!next.walkable || here + 1 >= cost[x, z])
					continue;
				cost[x, z] = here + 1;
				cameFrom[x, z] = current;
				int h = Distance(next.pos, to);
				open.Enqueue(next, (here + 1 + h, h, order++));
			}
		}
		return new Vector3[0];
	}

	static int Distance(Int3 a, Int3 b)
	{
		return Math.Abs(a.x - b.x) + Math.Abs(a.z - b.z);
	}
}

// Stand-in for the A* Pathfinding Project's (2.x) AstarClasses: Int3 (a node's address: x, grid index, z),
// Node (one cell of a grid) and Grid (a flat grid of square cells whose geometry the host sets per level).
using System;
using UnityEngine;

namespace AstarClasses
{
	public struct Int3
	{
		public int x, y, z;

		public Int3(int x, int y, int z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static bool operator ==(Int3 a, Int3 b)
		{
			return a.x == b.x && a.y == b.y && a.z == b.z;
		}

		public static bool operator !=(Int3 a, Int3 b)
		{
			return !(a == b);
		}
	}

	public class Node
	{
		public bool walkable = true;
		public Int3 pos;            // x, grid index, z
		public Vector3 vectorPos;   // world position of the cell's centre
	}

	// Cell (x, z) has its centre at offset + (x * nodeSize, 0, z * nodeSize).
	// walkableCheck stands in for the scan's collision test: AstarPath.Scan() asks it for every cell
	// centre (no check: every cell is walkable). The code then opens and closes cells with Node.walkable.
	public class Grid
	{
		public int width;
		public int depth;
		public float nodeSize = 10f;
		public Vector3 offset;
		public Func<Vector3, bool> walkableCheck;

		public Node[,] nodes;       // [x, z], built by AstarPath.Scan()
	}
}

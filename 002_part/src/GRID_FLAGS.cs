using UnityEngine;

	/// <summary>
	/// Grid IDs for DungeonMaster.EnableNodeAtPosition. An obstacle such as a closed door is set
	/// on the grids the entities block (4: player, enemy and flying), as the dungeon does for
	/// closed doors at start.
	/// </summary>
	public enum GRID_FLAGS
	{
		GRID_OBST = 4,
	}

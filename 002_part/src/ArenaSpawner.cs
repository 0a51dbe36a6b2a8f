/*
 * Hands out spawn tiles for up to two groups per wave. GetSpawnTile follows a fixed order of
 * tileList indices for each group size and takes the first one not yet marked in tileUsed. The
 * tiles are split into an upper side and a lower side of indices. rangedGroup records which group
 * last took the upper side, so the other group is steered to the lower side. ResetSpawnTiles
 * clears both pieces of state between waves.
 */
using System;
using UnityEngine;

#pragma warning disable 219

[Serializable()]
public class ArenaSpawner : MonoBehaviour {
	public Transform[] tileList;
	public Vector3 spawnRotation;
	
	/// <summary>
	/// Flags for taken tiles. They are created on the first request with tileList's length and are
	/// cleared only by ResetSpawnTiles.
	/// </summary>
	private bool[] tileUsed;
	/// <summary>
	/// -1 means no group has used the upper side yet; any other value is the groupID that last used
	/// it.
	/// </summary>
	private int rangedGroup;
	
	public ArenaSpawner()
	{
        rangedGroup = -1;
    }
	
	public virtual void OnDrawGizmos ()
	{
		// Draws a half-transparent green, flat 4×4 box at the spawner in the editor.
		Color gizmoColor = Color.green;
		gizmoColor.a = 0.5f;
		Gizmos.color = gizmoColor;
		Gizmos.DrawWireCube(transform.position, new Vector3(4, 0.1f, 4));
	}
	
	public virtual void Awake ()
	{
	}
	
	/// <summary>
	/// Back to the spawner's state at the start for the next wave (ArenaMaster.NextWave): every tile free (the flags are
	/// made again on the next request) and no group on the ranged side.
	/// </summary>
	public virtual void ResetSpawnTiles ()
	{
		tileUsed = null;
		rangedGroup = -1;
	}
	
	public virtual Transform GetSpawnTile (bool ranged, int groupID, int groupSize)
	{
		// The flags are sized from tileList on first use, so tileList must be filled before the
		// first request.
		if(tileUsed == null || tileUsed.Length == 0)
		{
			tileUsed = new bool[tileList.Length];
		}
		
		int tileSpot = -1;
		// A ranged group 1 takes the upper side, and any other group takes it unless group 1 is
		// already there. Example: a ranged group 1 sets rangedGroup to 1, which sends group 2 to
		// the lower side. A melee group 1 goes low, and group 2 then goes high and sets
		// rangedGroup to 2.
		if((groupID == 1 && ranged != false) || (groupID != 1 && rangedGroup != 1))
		{
			rangedGroup = groupID;
			// In the ten-tile layout, the upper side uses indices 5 to 9. Each chain yields the
			// first free index in its order, so groupSize calls give distinct tiles; for example,
			// size 3 gives 5, then 8, then 9.
			if(tileList.Length == 10)
			{
				if(groupSize == 1)
				{
					tileSpot = 5;
				}
				else if(groupSize == 2)
				{
					tileSpot = tileUsed[6] ? 7 : 6;
				}
				else if(groupSize == 3)
				{
					int tempSpot = tileUsed[5] ? (tileUsed[8] ? 9 : 8) : 5;
					tileSpot = tempSpot;
				}
				else if(groupSize == 4)
				{
					int tempSpot = tileUsed[6] ? (tileUsed[7] ? (tileUsed[8] ? 9 : 8) : 7) : 6;
					tileSpot = tempSpot;
				}
				else if(groupSize == 5)
				{
					int tempSpot = tileUsed[5] ? (tileUsed[6] ? (tileUsed[7] ? (tileUsed[8] ? 9 : 8) : 7) : 6) : 5;
					tileSpot = tempSpot;
				}
			}
			else
			{
				// Other layouts use indices 3, 6, 7 and 8 here, so tileList needs at least nine
				// entries. A group of five has no chain on this side.
				if(groupSize == 1)
				{
					tileSpot = 8;
				}
				else if(groupSize == 2)
				{
					tileSpot = tileUsed[7] ? 6 : 7;
				}
				else if(groupSize == 3)
				{
					int tempSpot = tileUsed[8] ? (tileUsed[7] ? 6 : 7) : 8;
					tileSpot = tempSpot;
				}
				else if(groupSize == 4)
				{
					int tempSpot = tileUsed[8] ? (tileUsed[7] ? (tileUsed[6] ? 3 : 6) : 7) : 8;
					tileSpot = tempSpot;
				}
			}
		}
		else
		{
			// In the ten-tile layout, the lower side uses indices 0 to 4.
			if(tileList.Length == 10)
			{
				if(groupSize == 1)
				{
					tileSpot = 0;
				}
				else if(groupSize == 2)
				{
					tileSpot = tileUsed[1] ? 2 : 1;
				}
				else if(groupSize == 3)
				{
					int tempSpot = tileUsed[0] ? (tileUsed[3] ? 4 : 3) : 0;
					tileSpot = tempSpot;
				}
				else if(groupSize == 4)
				{
					int tempSpot = tileUsed[1] ? (tileUsed[2] ? (tileUsed[3] ? 4 : 3) : 2) : 1;
					tileSpot = tempSpot;
				}
				else if(groupSize == 5)
				{
					int tempSpot = tileUsed[0] ? (tileUsed[1] ? (tileUsed[2] ? (tileUsed[3] ? 4 : 3) : 2) : 1) : 0;
					tileSpot = tempSpot;
				}
			}
			else
			{
				// In other layouts, the lower side uses indices 0, 1, 2, 4 and 5.
				if(groupSize == 1)
				{
					tileSpot = 0;
				}
				else if(groupSize == 2)
				{
					tileSpot = tileUsed[1] ? 2 : 1;
				}
				else if(groupSize == 3)
				{
					if(tileUsed[0])
					{
						if(tileUsed[1])
						{
							tileSpot = 2;
						}
						else
						{
							tileSpot = 1;
						}
					}
					else
					{
						tileSpot = 0;
					}
				}
				else if(groupSize == 4)
				{
					int tempSpot = tileUsed[1] ? (tileUsed[2] ? (tileUsed[4] ? 5 : 4) : 2) : 1;
					tileSpot = tempSpot;
				}
				else if(groupSize == 5)
				{
					int tempSpot = tileUsed[0] ? (tileUsed[1] ? (tileUsed[2] ? (tileUsed[4] ? 5 : 4) : 2) : 1) : 0;
					tileSpot = tempSpot;
				}
			}
		}
		
		// A group size with no chain leaves tileSpot at -1, and null is returned.
		if(tileSpot >= 0)
		{
			tileUsed[tileSpot] = true;
			Debug.Log(("Index = " + tileSpot) + ", tile = " + tileList[tileSpot]);
			return tileList[tileSpot];
		}
		
		return null;
	}
}

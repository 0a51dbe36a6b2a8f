using UnityEngine;

/// <summary>
/// The dungeon of the levels with Aegon's ghost. ESDungeonSaver saves the ghost's health and the
/// tile it possesses from here and loads them back here; Dungeon's load code then calls
/// LoadGhostsnStuff through its acDungeon reference.
/// </summary>
[System.Serializable]
public class ACDungeon : Dungeon
{
	public GameObject gAegonGhost;
	public int gGhostHealth;
	public TileInfo gGhostPossessedTile;

	public override void Awake()
	{
		// Set before the base Awake, which runs the load.
		acDungeon = this;
		base.Awake();
	}

	/// <summary>
	/// Puts the ghost back in the tile it possessed when ESDungeonSaver has loaded one, with the
	/// health it had: out of the board, its object inactive, before the
	/// Dungeon links the entities. Without a loaded tile the ghost keeps its scene state. The tile
	/// is used, not its occupant, because entities take their tiles only after the load.
	/// </summary>
	public virtual void LoadGhostsnStuff(SaveMessage saveMessage)
	{
		if (gGhostPossessedTile)
		{
			GhostInfo ghostInfo = gAegonGhost.GetComponent(typeof(GhostInfo)) as GhostInfo;
			EntityInfo ghostEntity = gAegonGhost.GetComponent(typeof(EntityInfo)) as EntityInfo;
			ghostInfo.gPossessTransform = gGhostPossessedTile.transform;
			ghostEntity.curHealth = gGhostHealth;
			gAegonGhost.transform.position = gGhostPossessedTile.transform.position;
			gAegonGhost.SetActive(false);
		}
	}
}

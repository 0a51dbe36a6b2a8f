using UnityEngine;

/// <summary>
/// A ghost enemy. It can possess a tile (gPossessTransform): it sinks into it and leaves the board,
/// its object inactive, so its own saver no longer hears the save; the dungeon (ACDungeon, through
/// ESDungeonSaver) keeps its health and the tile, and puts it back in the tile on a load.
/// </summary>
[System.Serializable]
public class GhostInfo : MonoBehaviour
{
	public Transform gPossessTransform;

	public virtual void Possess(Transform tile)
	{
		EntityInfo entityInfo = GetComponent(typeof(EntityInfo)) as EntityInfo;
		ACDungeon acDungeon = GameObject.Find("Dungeon").GetComponent(typeof(ACDungeon)) as ACDungeon;
		gPossessTransform = tile;
		acDungeon.gGhostHealth = entityInfo.curHealth;
		Debug.Log(gameObject.name + " possesses " + tile.name);
		// Leaves the board (its turn, its tile) as a fallen enemy does.
		if (entityInfo.gDM && gameObject.activeSelf)
			entityInfo.gDM.CleanEntityFromLists(transform);
		transform.position = tile.position;
		gameObject.SetActive(false);
	}
}

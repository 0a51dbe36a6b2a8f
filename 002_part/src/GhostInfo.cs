using UnityEngine;

/// <summary>
/// A ghost enemy. While it possesses a tile (gPossessTransform) its object is inactive, so its own
/// saver no longer hears the save; the dungeon (ACDungeon, through ESDungeonSaver) keeps its health
/// and the tile, and puts it back in the tile on a load.
/// </summary>
[System.Serializable]
public class GhostInfo : MonoBehaviour
{
	public Transform gPossessTransform;
}

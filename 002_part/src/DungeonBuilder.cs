using UnityEngine;

/// <summary>
/// Sits on the dungeon object. gSaveIndex is the level's number for saving: "SaveLevel", the
/// "DTSQ_" file and the level's entry in totalSecrets.
/// </summary>
[System.Serializable]
public class DungeonBuilder : MonoBehaviour
{
	public int gSaveIndex;
}

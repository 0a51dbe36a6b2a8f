using UnityEngine;

/// <summary>
/// Marks a ghost enemy. gPossessTransform is what it possesses; ESDungeonSaver saves its tile.
/// </summary>
[System.Serializable]
public class GhostInfo : MonoBehaviour
{
	public Transform gPossessTransform;
}

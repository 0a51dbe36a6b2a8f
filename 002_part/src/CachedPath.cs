using UnityEngine;

/// <summary>
/// One tile an entity might move to or act on, with the path found to it (EntityInfo.gPathCache
/// and gTargetCache).
/// </summary>
[System.Serializable]
public class CachedPath
{
	public Transform pathTransform;
	public Vector3 pathTarget;
	public Vector3[] pathPoints;
	public bool pathValid;
	public bool pathBlocked;
	public bool pathOutOfRange;
}

using UnityEngine;

/// <summary>
/// A pyramid that can be used once; ESPyramidSaver keeps bUsed.
/// </summary>
[System.Serializable]
public class PyramidInfo : MonoBehaviour
{
	public bool bUsed;
}

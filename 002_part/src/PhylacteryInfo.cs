using UnityEngine;

/// <summary>
/// The relic enemy that covers several tiles (gTileArray) and draws on generators
/// (bGeneratorUsed, one flag per generator). ESPhylacterySaver saves curHealth and the flags.
/// </summary>
[System.Serializable]
public class PhylacteryInfo : MonoBehaviour
{
	public int curHealth;
	public bool[] bGeneratorUsed;
	public Transform[] gTileArray;
}

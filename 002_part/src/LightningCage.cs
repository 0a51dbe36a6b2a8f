using UnityEngine;

/// <summary>
/// A lightning cage: whether it is on and which phase it is in. ESCagesSaver keeps both.
/// </summary>
[System.Serializable]
public class LightningCage : MonoBehaviour
{
	public bool bCageActive;
	public int gCagePhase;
}

using UnityEngine;

/// <summary>
/// The area part of an attack. aoeDamageModifier is a percentage of the main hit's damage and
/// aoeSuccessChance the percent chance to hit each entity in the area.
/// </summary>
[System.Serializable]
public class AoEStats
{
	public int attackArea;
	public int attackWidth;
	public int aoeDamageModifier;
	public int aoeSuccessChance;
	public bool aoeAppliesStatus;
	public GameObject aoeIndicatorTile;
}

using UnityEngine;

/// <summary>
/// The base stats of an entity (EntityInfo.stats).
/// </summary>
[System.Serializable]
public class entityStats
{
	public string entityName;
	public int entityNameID;
	public int portraitIndex;
	public int healthMax;
	public int strength;
	public int defense;
	public int movement;
	public bool magicUser;
}

/*
 * Saves and restores a player object's progress and combat state through ES2, using tagged values
 * that live in one save file. EasySave and EasyLoad both refresh the object name and the
 * PlayerInfo and EntityInfo references first. Each then picks the file from the message's iIndex
 * and uses the same tag for each field. Any field added to one method therefore needs the same tag
 * in the other, or it will not round-trip.
 */
using UnityEngine;

[System.Serializable]
public class ESPlayerSaver : MonoBehaviour
{
	public string objectName;
	public PlayerInfo playerInfo;
	public EntityInfo entityInfo;
	public virtual void Awake()
	{
		// Caches the name and components early, though save and load fetch them again anyway.
		InitInfos();
	}

	public virtual void InitInfos()
	{
		objectName = gameObject.name;
		playerInfo = GetComponent(typeof(PlayerInfo)) as PlayerInfo;
		entityInfo = GetComponent(typeof(EntityInfo)) as EntityInfo;
	}

	public virtual void EasySave(SaveMessage saveMessage)
	{
		// Fetching again picks up a rename or a component added after Awake; if either component
		// is missing, the field reads below throw.
		InitInfos();
		string fileName = null;
		// An iIndex of 0 picks a per-level file, so iLevelNum 3 gives DTSQ_3.txt; 1 picks the
		// autosave file, and any other value, including negatives, picks the user file.
		if (saveMessage.iIndex == 0)
		{
			fileName = "DTSQ_" + saveMessage.iLevelNum + ".txt";
		}
		else if (saveMessage.iIndex == 1)
		{
			fileName = "AutoEasySave.txt";
		}
		else
		{
			fileName = "UserEasySave.txt";
		}
		Debug.Log("Saving Player: XP " + playerInfo.gCurrentXP + " Health: " + entityInfo.curHealth);
		// Each tag is "Entity" plus the object name plus the field name, so an object named Hero
		// stores XP under EntityHerogCurrentXP; two objects with the same name write to the same
		// tags.
		ES2.Save(playerInfo.gCurrentXP, fileName + "?tag=Entity" + objectName + "gCurrentXP");
		ES2.Save(playerInfo.gCurrentLevel, fileName + "?tag=Entity" + objectName + "gCurrentLevel");
		ES2.Save(playerInfo.gEquippedWeaponID, fileName + "?tag=Entity" + objectName + "gEquippedWeaponID");
		ES2.Save(playerInfo.gEquippedArmorID, fileName + "?tag=Entity" + objectName + "gEquippedArmorID");
		// activeInHierarchy is false when a parent is inactive, even if this object is itself
		// active; on load the saved value goes to SetActive on this object alone.
		ES2.Save(gameObject.activeInHierarchy, fileName + "?tag=Entity" + objectName + "IsActive");
		ES2.Save(transform, fileName + "?tag=Entity" + objectName + "tTransform");
		ES2.Save(entityInfo.gGridPos, fileName + "?tag=Entity" + objectName + "gGridPos");
		ES2.Save(entityInfo.curMovement, fileName + "?tag=Entity" + objectName + "curMovement");
		ES2.Save(entityInfo.curHealth, fileName + "?tag=Entity" + objectName + "curHealth");
		ES2.Save(entityInfo.bHasAttacked, fileName + "?tag=Entity" + objectName + "bHasAttacked");
		ES2.Save(entityInfo.gStatusType, fileName + "?tag=Entity" + objectName + "gStatusType");
		ES2.Save(entityInfo.gStatusInfo, fileName + "?tag=Entity" + objectName + "gStatusInfo");
	}

	public virtual void EasyLoad(SaveMessage saveMessage)
	{
		InitInfos();
		string fileName = null;
		if (saveMessage.iIndex == 0)
		{
			fileName = "DTSQ_" + saveMessage.iLevelNum + ".txt";
		}
		else if (saveMessage.iIndex == 1)
		{
			fileName = "AutoEasySave.txt";
		}
		else
		{
			fileName = "UserEasySave.txt";
		}
		// Loads curHealth one extra time just for this log line, with no existence check first.
		Debug.Log("Loading data for: " + fileName + ", " + gameObject.name + ", health " + ES2.Load<int>(fileName + "?tag=Entity" + objectName + "curHealth"));
		playerInfo.gCurrentXP = ES2.Load<int>(fileName + "?tag=Entity" + objectName + "gCurrentXP");
		playerInfo.gCurrentLevel = ES2.Load<int>(fileName + "?tag=Entity" + objectName + "gCurrentLevel");
		playerInfo.gEquippedWeaponID = ES2.Load<int>(fileName + "?tag=Entity" + objectName + "gEquippedWeaponID");
		playerInfo.gEquippedArmorID = ES2.Load<int>(fileName + "?tag=Entity" + objectName + "gEquippedArmorID");
		gameObject.SetActive(ES2.Load<bool>(fileName + "?tag=Entity" + objectName + "IsActive"));
		// This overload writes the stored values into the existing transform instead of returning
		// a new one.
		ES2.Load<Transform>(fileName + "?tag=Entity" + objectName + "tTransform", transform);
		entityInfo.gGridPos = ES2.Load<Vector2>(fileName + "?tag=Entity" + objectName + "gGridPos");
		entityInfo.curMovement = ES2.Load<int>(fileName + "?tag=Entity" + objectName + "curMovement");
		entityInfo.curHealth = ES2.Load<int>(fileName + "?tag=Entity" + objectName + "curHealth");
		entityInfo.bHasAttacked = ES2.Load<bool>(fileName + "?tag=Entity" + objectName + "bHasAttacked");
		// Both status arrays are assigned whole, replacing whatever arrays the component held
		// before.
		entityInfo.gStatusType = ES2.LoadArray<int>(fileName + "?tag=Entity" + objectName + "gStatusType");
		entityInfo.gStatusInfo = ES2.LoadArray<Vector3>(fileName + "?tag=Entity" + objectName + "gStatusInfo");
	}

}

/*
 * Saves and restores one enemy's state through the ES2 save calls, keying every value by save
 * slot, object name and field name. InitInfos gathers the object's name and its EntityInfo,
 * EnemyBehavior and GhostInfo components, and both EasySave and EasyLoad call it first. EasySave
 * writes activity, transform, grid and combat stats, AI state and target lists. EasyLoad reads
 * them back in the same order and uses the IsActive key to tell whether this enemy was saved at
 * all. Keys depend only on the object name, so two enemies with the same name would read and write
 * the same entries.
 */
using UnityEngine;
using System;

[Serializable]
public class ESEnemySaver : ESSaverBase
{
	/// <summary>
	/// Part of every storage key, so renaming the GameObject between save and load makes its saved
	/// data unreachable.
	/// </summary>
	public string objectName;
	/// <summary>
	/// GetComponent fills these and gives null when the component is missing. EasySave reads
	/// entityInfo and enemyBehavior with no null check.
	/// </summary>
	public EntityInfo entityInfo;
	public EnemyBehavior enemyBehavior;
	public GhostInfo ghostInfo;
	
	/// <summary>
	/// Caches the name and components as soon as the object wakes.
	/// </summary>
	public override void Awake()
	{
		InitInfos();
	}

	/// <summary>
	/// Refreshes the cached name and component references from the current GameObject.
	/// </summary>
	public override void InitInfos()
	{
		objectName = this.gameObject.name;
		entityInfo = this.gameObject.GetComponent(typeof(EntityInfo)) as EntityInfo;
		enemyBehavior = this.gameObject.GetComponent(typeof(EnemyBehavior)) as EnemyBehavior;
		ghostInfo = this.gameObject.GetComponent(typeof(GhostInfo)) as GhostInfo;
	}
	
	/// <summary>
	/// Writes each field under the key file name + "?tag=Entity" + object name + field name. For
	/// example, slot 0, level 3 and object "Orc" store health under
	/// "DTSQ_3.txt?tag=EntityOrccurHealth".
	/// </summary>
	public override void EasySave(SaveMessage saveMessage)
	{
		InitInfos();
		
		// Slot 0 gets a per-level file, slot 1 an auto-save file, and every other index shares the
		// user save file. EasyLoad repeats this mapping, and the two must stay identical.
		string sFileName = null;
		if (saveMessage.iIndex == 0)
		{
			sFileName = (("DTSQ_" + saveMessage.iLevelNum) + ".txt");
		}
		else if (saveMessage.iIndex == 1)
		{
			sFileName = "AutoEasySave.txt";
		}
		else
		{
			sFileName = "UserEasySave.txt";
		}
		Debug.Log(("saving: " + objectName));
		// Written first and always, because EasyLoad treats this key as the sign that the enemy
		// exists in the save.
		ES2.Save(this.gameObject.activeInHierarchy, (((sFileName + "?tag=Entity") + objectName) + "IsActive"));
		ES2.Save(this.transform, (((sFileName + "?tag=Entity") + objectName) + "tTransform"));
		ES2.Save(entityInfo.gGridPos, (((sFileName + "?tag=Entity") + objectName) + "gGridPos"));
		ES2.Save(entityInfo.curMovement, (((sFileName + "?tag=Entity") + objectName) + "curMovement"));
		ES2.Save(entityInfo.curHealth, (((sFileName + "?tag=Entity") + objectName) + "curHealth"));
		ES2.Save(entityInfo.bHasAttacked, (((sFileName + "?tag=Entity") + objectName) + "bHasAttacked"));
		ES2.Save(entityInfo.gStatusType, (((sFileName + "?tag=Entity") + objectName) + "gStatusType"));
		ES2.Save(entityInfo.gStatusInfo, (((sFileName + "?tag=Entity") + objectName) + "gStatusInfo"));
		// The enum is stored as its integer value, so reordering EnemyStates would change what old
		// saves load into.
		int stateValue = (int)enemyBehavior.gCurrentState;
		ES2.Save(stateValue, (((sFileName + "?tag=Entity") + objectName) + "gCurrentState"));
		ES2.Save(enemyBehavior.gPatrolPoint, (((sFileName + "?tag=Entity") + objectName) + "gPatrolPoint"));
		// Saves only the leading run of non-null entries and stops at the first null. For [A, B,
		// null, C], A and B are saved and the count is 2, so C is lost.
		int index = 0;
		for (; index < enemyBehavior.gSeenPastList.Length; index++)
		{
			if (enemyBehavior.gSeenPastList[index])
			{
				ES2.Save(enemyBehavior.gSeenPastList[index], ((((sFileName + "?tag=Entity") + objectName) + "gSeenPastList") + index));
			}
			else
			{
				break;
			}
		}
		// After the loop, index holds how many entries were written. EasyLoad reads this count to
		// know how many indexed keys to fetch.
		ES2.Save(index, (((sFileName + "?tag=Entity") + objectName) + "gSeenPastListCount"));
		index = 0;
		for (; index < enemyBehavior.gTargetList.Length; index++)
		{
			if (enemyBehavior.gTargetList[index])
			{
				ES2.Save(enemyBehavior.gTargetList[index], ((((sFileName + "?tag=Entity") + objectName) + "gTargetList") + index));
			}
			else
			{
				break;
			}
		}
		ES2.Save(index, (((sFileName + "?tag=Entity") + objectName) + "gTargetListCount"));
		index = 0;
		for (; index < enemyBehavior.gSeenCurrentList.Length; index++)
		{
			if (enemyBehavior.gSeenCurrentList[index])
			{
				ES2.Save(enemyBehavior.gSeenCurrentList[index], ((((sFileName + "?tag=Entity") + objectName) + "gSeenCurrentList") + index));
			}
			else
			{
				break;
			}
		}
		ES2.Save(index, (((sFileName + "?tag=Entity") + objectName) + "gSeenCurrentListCount"));
		// A target is written only when it is set, so a null target leaves no key behind and any
		// older value under that key stays in the file.
		if (enemyBehavior.gTarget)
		{
			ES2.Save(enemyBehavior.gTarget, (((sFileName + "?tag=Entity") + objectName) + "gTarget"));
		}
		if (enemyBehavior.gPrevTarget)
		{
			ES2.Save(enemyBehavior.gPrevTarget, (((sFileName + "?tag=Entity") + objectName) + "gPrevTarget"));
		}
		ES2.Save(enemyBehavior.bEnemyVisible, (((sFileName + "?tag=Entity") + objectName) + "bEnemyVisible"));
		// Like the targets above, the taunt target is saved only when present, while the duration
		// below is always saved.
		if (enemyBehavior.gTauntTarget)
		{
			ES2.Save(enemyBehavior.gTauntTarget, (((sFileName + "?tag=Entity") + objectName) + "gTauntTarget"));
		}
		ES2.Save(enemyBehavior.gTauntDuration, (((sFileName + "?tag=Entity") + objectName) + "gTauntDuration"));
	}
	
	/// <summary>
	/// Returns false without changing anything but the cached references when this enemy has no
	/// IsActive key. Otherwise it restores every field whose key exists and returns true. A missing
	/// key leaves that field at its current value.
	/// </summary>
	public override bool EasyLoad(SaveMessage saveMessage)
	{
		InitInfos();
		
		string sFileName = null;
		if (saveMessage.iIndex == 0)
		{
			sFileName = (("DTSQ_" + saveMessage.iLevelNum) + ".txt");
		}
		else if (saveMessage.iIndex == 1)
		{
			sFileName = "AutoEasySave.txt";
		}
		else
		{
			sFileName = "UserEasySave.txt";
		}
		if (ES2.Exists((((sFileName + "?tag=Entity") + objectName) + "IsActive")) == false)
		{
			return false;
		}
		// Activation is applied before the other fields, so an enemy saved as inactive is switched
		// off but still has its data restored.
		this.gameObject.SetActive(ES2.Load<bool>((((sFileName + "?tag=Entity") + objectName) + "IsActive")));
		if (ES2.Exists((((sFileName + "?tag=Entity") + objectName) + "tTransform")))
		{
			// Loads into the existing transform rather than creating a new one.
			ES2.Load<Transform>((((sFileName + "?tag=Entity") + objectName) + "tTransform"), this.transform);
		}
		if (ES2.Exists((((sFileName + "?tag=Entity") + objectName) + "gGridPos")))
		{
			entityInfo.gGridPos = ES2.Load<Vector2>((((sFileName + "?tag=Entity") + objectName) + "gGridPos"));
		}
		if (ES2.Exists((((sFileName + "?tag=Entity") + objectName) + "curMovement")))
		{
			entityInfo.curMovement = ES2.Load<int>((((sFileName + "?tag=Entity") + objectName) + "curMovement"));
		}
		if (ES2.Exists((((sFileName + "?tag=Entity") + objectName) + "curHealth")))
		{
			entityInfo.curHealth = ES2.Load<int>((((sFileName + "?tag=Entity") + objectName) + "curHealth"));
		}
		if (ES2.Exists((((sFileName + "?tag=Entity") + objectName) + "bHasAttacked")))
		{
			entityInfo.bHasAttacked = ES2.Load<bool>((((sFileName + "?tag=Entity") + objectName) + "bHasAttacked"));
		}
		if (ES2.Exists((((sFileName + "?tag=Entity") + objectName) + "gStatusType")))
		{
			entityInfo.gStatusType = ES2.LoadArray<int>((((sFileName + "?tag=Entity") + objectName) + "gStatusType"));
		}
		if (ES2.Exists((((sFileName + "?tag=Entity") + objectName) + "gStatusInfo")))
		{
			entityInfo.gStatusInfo = ES2.LoadArray<Vector3>((((sFileName + "?tag=Entity") + objectName) + "gStatusInfo"));
		}
		if (ES2.Exists((((sFileName + "?tag=Entity") + objectName) + "gCurrentState")))
		{
			int stateValue = ES2.Load<int>((((sFileName + "?tag=Entity") + objectName) + "gCurrentState"));
			// Converts the stored integer back to the enum; see the matching save step.
			enemyBehavior.gCurrentState = (EnemyStates)stateValue;
		}
		if (ES2.Exists((((sFileName + "?tag=Entity") + objectName) + "gPatrolPoint")))
		{
			enemyBehavior.gPatrolPoint = ES2.Load<int>((((sFileName + "?tag=Entity") + objectName) + "gPatrolPoint"));
		}
		Transform loadedTransform = null;
		// One buffer is reused for all three lists, so it has to be emptied between them.
		var tempArray = new UnityScript.Lang.Array();
		int count;
		int i;
		// Rebuilds the array from exactly count indexed keys. The restored array therefore has no
		// trailing nulls, even if the original had them.
		if (ES2.Exists((((sFileName + "?tag=Entity") + objectName) + "gSeenPastListCount")))
		{
			count = ES2.Load<int>((((sFileName + "?tag=Entity") + objectName) + "gSeenPastListCount"));
			for (i = 0; i < count; i++)
			{
				loadedTransform = ES2.Load<Transform>(((((sFileName + "?tag=Entity") + objectName) + "gSeenPastList") + i));
				tempArray.Add(loadedTransform);
			}
			enemyBehavior.gSeenPastList = (Transform[])tempArray.ToBuiltin(typeof(Transform));
		}
		// Without this Clear, gTargetList would start with the entries just loaded for
		// gSeenPastList.
		tempArray.Clear();
		if (ES2.Exists((((sFileName + "?tag=Entity") + objectName) + "gTargetListCount")))
		{
			count = ES2.Load<int>((((sFileName + "?tag=Entity") + objectName) + "gTargetListCount"));
			for (i = 0; i < count; i++)
			{
				loadedTransform = ES2.Load<Transform>(((((sFileName + "?tag=Entity") + objectName) + "gTargetList") + i));
				tempArray.Add(loadedTransform);
			}
			enemyBehavior.gTargetList = (Transform[])tempArray.ToBuiltin(typeof(Transform));
		}
		tempArray.Clear();
		if (ES2.Exists((((sFileName + "?tag=Entity") + objectName) + "gSeenCurrentListCount")))
		{
			count = ES2.Load<int>((((sFileName + "?tag=Entity") + objectName) + "gSeenCurrentListCount"));
			for (i = 0; i < count; i++)
			{
				loadedTransform = ES2.Load<Transform>(((((sFileName + "?tag=Entity") + objectName) + "gSeenCurrentList") + i));
				tempArray.Add(loadedTransform);
			}
			enemyBehavior.gSeenCurrentList = (Transform[])tempArray.ToBuiltin(typeof(Transform));
		}
		// If no gTarget key exists, the current gTarget stays as it is and is not cleared to null.
		// The same holds for gPrevTarget and gTauntTarget.
		if (ES2.Exists((((sFileName + "?tag=Entity") + objectName) + "gTarget")))
		{
			loadedTransform = ES2.Load<Transform>((((sFileName + "?tag=Entity") + objectName) + "gTarget"));
			enemyBehavior.gTarget = loadedTransform;
		}
		if (ES2.Exists((((sFileName + "?tag=Entity") + objectName) + "gPrevTarget")))
		{
			loadedTransform = ES2.Load<Transform>((((sFileName + "?tag=Entity") + objectName) + "gPrevTarget"));
			enemyBehavior.gPrevTarget = loadedTransform;
		}
		if (ES2.Exists((((sFileName + "?tag=Entity") + objectName) + "bEnemyVisible")))
		{
			enemyBehavior.bEnemyVisible = ES2.Load<bool>((((sFileName + "?tag=Entity") + objectName) + "bEnemyVisible"));
		}
		if (ES2.Exists((((sFileName + "?tag=Entity") + objectName) + "gTauntTarget")))
		{
			loadedTransform = ES2.Load<Transform>((((sFileName + "?tag=Entity") + objectName) + "gTauntTarget"));
			enemyBehavior.gTauntTarget = loadedTransform;
		}
		if (ES2.Exists((((sFileName + "?tag=Entity") + objectName) + "gTauntDuration")))
		{
			enemyBehavior.gTauntDuration = ES2.Load<int>((((sFileName + "?tag=Entity") + objectName) + "gTauntDuration"));
		}
		
		// Reached whenever the IsActive key existed, however many of the other fields were
		// present.
		return true;
	}
	
}

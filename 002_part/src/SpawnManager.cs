/*
 * Collects entities through AddSpawnedEntity. FinalizeSpawn then moves each one under the
 * "Monsters" child and enables it through the dungeon master. Awake must run first to find the DM
 * and the parent, and entities registered after a FinalizeSpawn call are not enabled by that call.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;
using Boo.Lang.Runtime;

[Serializable()]
public class SpawnManager : MonoBehaviour {
	/// <summary>
	/// Created in the constructor, so AddSpawnedEntity works even before Awake.
	/// </summary>
	public UnityScript.Lang.Array spawnList;
	public DungeonMaster gDM;
	public Dungeon gDungeon;
	public Transform gSpawnParent;
	
	public SpawnManager()
	{
        spawnList = new UnityScript.Lang.Array();
    }
	
	public virtual void Awake ()
	{
		GameObject objDungeon = GameObject.Find("Dungeon");
		gDM = (DungeonMaster)objDungeon.GetComponent(typeof(DungeonMaster));
		gDungeon = (Dungeon)objDungeon.GetComponent(typeof(Dungeon));
		
		gSpawnParent = transform.Find("Monsters");
	}
	
	public virtual void FinalizeSpawn ()
	{
		Debug.LogWarning(("SpawnManager " + this) + " starting!");
		Transform spawningEntity = null;
		
		// bInitialSetup stays true only while the listed entities are being enabled.
		gDM.bInitialSetup = true;
		
		for(int i = 0; i < spawnList.length; i += 1)
		{
			object spawnObj = spawnList[i];
			if(!(spawnObj is Transform))
			{
				// Entries that are not Transforms are converted through the Boo runtime before the
				// cast.
				spawnObj = RuntimeServices.Coerce(spawnObj, typeof(Transform));
			}
			spawningEntity = (Transform)spawnObj;
			spawningEntity.parent = gSpawnParent;
			
			gDM.EnableEntity(spawningEntity);
		}
		
		gDM.bInitialSetup = false;
	}
	
	public virtual void AddSpawnedEntity (Transform entity)
	{
		spawnList.Push(entity);
	}
}

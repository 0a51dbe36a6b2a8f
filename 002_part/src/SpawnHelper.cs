/*
 * On Awake, registers its own transform with the SpawnManager on the "Spawners" object, so that a
 * later FinalizeSpawn enables it.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;
using Boo.Lang.Runtime;

[Serializable()]
public class SpawnHelper : MonoBehaviour {
	public virtual void Awake ()
	{
		GameObject objSpawnM = GameObject.Find("Spawners");
		SpawnManager gSpawnM = (SpawnManager)objSpawnM.GetComponent(typeof(SpawnManager));
		
		gSpawnM.AddSpawnedEntity(transform);
	}
}

/*
 * Spawns one copy of each listed prefab at this object's position with no rotation.
 */
using System;
using UnityEngine;

[Serializable]
public partial class ParticleInstantiate : MonoBehaviour
{
	public Transform[] prefabList;
	
	public virtual void  TriggerStartEmit ()
	{
		foreach (Transform trans in prefabList)
			Instantiate (trans, transform.position, Quaternion.identity);
	}
	
	public virtual void  Main ()
	{
	}
}

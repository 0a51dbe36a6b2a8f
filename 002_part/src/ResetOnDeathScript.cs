/*
 * At start, turns on the reset-on-death flag of the DungeonMaster on the assigned dungeon object.
 */
using UnityEngine;

[System.Serializable]
public class ResetOnDeathScript : MonoBehaviour {
	public GameObject dungeon;
	
	public virtual void Start () {
		DungeonMaster thisDM = (DungeonMaster)dungeon.GetComponent(typeof(DungeonMaster));
		thisDM.bResetOnDeath = true;
	}
	
	public virtual void Main () {
	}
}

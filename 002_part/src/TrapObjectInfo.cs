using UnityEngine;

[System.Serializable]
public class TrapObjectInfo : ObjectInfo {
	public attackStats trapAttack;
	public Transform targetObj;
	[HideInInspector]
	public PlayerPrefsScript playerPrefsScript;

    public virtual void Awake () {
		audio.volume = PlayerPrefsScript.soundVol;
    }
	
    public virtual void Start () {
		// If no object named Dungeon exists, gDM stays unset and ApplyDamage does nothing.
		GameObject dungeonmaster = GameObject.Find ("Dungeon");
		if (dungeonmaster) {
			gDM = dungeonmaster.GetComponent (typeof(DungeonMaster)) as DungeonMaster;
		}
		
    }
	
	//then signal DM to apply damage to whatever was hit by this projectile
    public virtual void ApplyDamage () {
		if (gDM) {
			gDM.FinalizeTrapAttack (gameObject.transform, targetObj);
		}
		
    }
}

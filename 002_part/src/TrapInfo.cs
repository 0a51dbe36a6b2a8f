/*
 * Trap that a non-enemy entity springs: it spawns a trap object aimed at that entity, optionally
 * overrides the spawned object's attack stats, then spends one reset. Disarming deactivates the
 * trap at once and records it in gDM's dead list.
 */
using UnityEngine;

[System.Serializable]
public class TrapInfo : DynamicInfo {
	public int numTrapResets;
	public GameObject gTrapObject;
	public attackStats overwriteTrapAttack;
	GameObject gCurrentProjectile;
    public virtual void OnDrawGizmos () {
        Color c = Color.red;
        c.a = 0.5f;
        Gizmos.color = c;
        Gizmos.DrawWireCube (transform.position, new Vector3 (4, 0.1f, 4));
    }
	
    public virtual void DisarmTrap () {
		gDM.sDeadList.Push ("Trap" + gameObject.name);
		gameObject.SetActiveRecursively (false);
    }
	
    public virtual void SpringTrap (Transform targetObj) {
		// A null target or a target without EntityInfo is ignored, and so are enemies, so only
		// non-enemy entities set the trap off.
		if (!targetObj) {
			return ;
		}
		
		EntityInfo entInfo = targetObj.GetComponent (typeof(EntityInfo)) as EntityInfo;
		if (!entInfo || entInfo.IsEnemy) {
			return ;
		}
		
		gDM.ClearSelection ();
		GameObject gProj = null;
		TrapObjectInfo projInfo = null;
		gProj = Object.Instantiate (gTrapObject, transform.position, gTrapObject.transform.rotation) as GameObject;
		projInfo = gProj.GetComponent (typeof(TrapObjectInfo)) as TrapObjectInfo;
		projInfo.targetObj = targetObj;
		// Damage is overridden only when both min and max are nonzero, so a zero in either keeps
		// the trap object's own damage range.
		if (overwriteTrapAttack.damageMin != 0 && overwriteTrapAttack.damageMax != 0) {
			projInfo.trapAttack.damageMin = overwriteTrapAttack.damageMin;
			projInfo.trapAttack.damageMax = overwriteTrapAttack.damageMax;
		}
		
		if (overwriteTrapAttack.statusEffect.statusType != statusEffects.NONE) {
			projInfo.trapAttack.statusEffect = overwriteTrapAttack.statusEffect;
		}
		
		if (!string.IsNullOrEmpty (overwriteTrapAttack.attackName) && overwriteTrapAttack.attackName != string.Empty) {
			projInfo.trapAttack.attackName = overwriteTrapAttack.attackName;
		}
		
		// The decrement happens before the test. With numTrapResets at 1, the first spring leaves
		// 0 and the trap stays active, and the second leaves -1 and deactivates it. N resets
		// therefore give N+1 springs.
		if (--numTrapResets < 0) {
			gDM.sDeactivatedThisTurnList.Push ("Trap" + gameObject.name);
			gameObject.SetActiveRecursively (false);
		}
		
    }
}

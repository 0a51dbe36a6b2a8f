/*
 * Adds up the XPValue of every enemy EntityInfo under this object into xpAmount and logs it as the
 * level's maximum XP. It also logs each child player's name, current XP and equipped weapon and
 * armor IDs, and ExecuteInEditMode makes Start run in the editor as well.
 */
using System;
using UnityEngine;
 
[ExecuteInEditMode]
[System.Serializable]
public class CalcLevelXP : MonoBehaviour {
	private bool xpCalculated = false;
	
	public int xpAmount = 0;
	
	public virtual void  Start (){
		if (!xpCalculated)
		{
			// Reset before summing so that running Start again does not add onto an earlier total.
			xpAmount = 0;
			Component[] gEntityInfo = GetComponentsInChildren(typeof(EntityInfo));
			foreach(EntityInfo lvlEntity in gEntityInfo)
				if (lvlEntity.IsEnemy) xpAmount += lvlEntity.XPValue;
				
			Component[] players = GetComponentsInChildren(typeof(PlayerInfo));
			
			foreach(PlayerInfo player in players)
			{
				EntityInfo playerInfo = player.GetComponent(typeof(EntityInfo)) as EntityInfo;
				Debug.LogWarning(playerInfo.stats.entityName + " has " + player.gCurrentXP + "xp. WeaponID = "+ player.gEquippedWeaponID + ", ArmorID = " + player.gEquippedArmorID);
			}
			Debug.LogWarning("This level contains a maximum xp value of " + xpAmount);
		}
	}
}

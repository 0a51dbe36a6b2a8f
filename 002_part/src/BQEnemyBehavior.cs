/*
 * Chooses this enemy's move each turn. Once the linked consort is at half health or less, it uses
 * attack 2 on the consort's tile. Otherwise it wails with attack 1 when at least two non-enemy
 * entities stand in that attack's area, follows a taunt while one lasts, or falls back to path
 * scanning.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;
using Boo.Lang.Runtime;

[Serializable()]
public class BQEnemyBehavior : EnemyBehavior {
	public ConsortInfo gConsort;
	
	public override void MakeMoveFromList (Transform[] targetList)
	{
		bHasTarget = false;
		targetList = CleanTargets(targetList);
		gTargetList = targetList;
		nTargetIndex = 0;
		
		// Halving uses integer division: with 51 max health, this triggers at 25 or below.
		if(gConsort.getHealth() <= (gConsort.getHealthMax()/2))
		{
			StartKiss();
		}
		else
		{
			int gWailTargets = GetWailTargets();
			Debug.Log(("Wail Count = " + gWailTargets));
			if(gWailTargets >= 2)
			{
				gEntityInfo.setCurrentAttackIndex(1);
				animation.Play("Scream");
			}
			else if(gTauntTarget && gTauntDuration > 0)
			{
				// Each taunted turn uses one point of duration, and the taunt target is dropped
				// when the duration reaches zero.
				gTauntDuration--;
				gTarget = gTauntTarget;
				if(gTauntDuration <= 0)
				{
					gTauntDuration = 0;
					gTauntTarget = null;
				}
				MoveToTarget();
			}
			else
			{
				gTarget = null;
				gPath = null;
				ScanPossiblePath();
			}
		}
	}
	
	public override int GetWailTargets ()
	{
		DungeonMaster gDM = (gEntityInfo.getDM());
		int gWailTargets = 0;
		// Attack 1 is selected only so the DM can compute its area, and index 0 is restored at the
		// end.
		gEntityInfo.setCurrentAttackIndex(1);
		bool aoeSuccess = gDM.GetSpecialAttackArea(gEntityInfo);
		if(aoeSuccess)
		{
			Transform[] tileList = (Transform[])gDM.GetAoETiles().ToBuiltin(typeof(Transform));
			EntityInfo gEI = null;
			
			for(int i = 0; i < tileList.Length; i += 1)
			{
				TileInfo gTI = (TileInfo)tileList[i].GetComponent(typeof(TileInfo));
				if(gTI)
				{
					Transform gE = gTI.getEntity();
					if(gE)
					{
						gEI = (EntityInfo)gE.GetComponent(typeof(EntityInfo));
						// Counts only entities whose IsEnemy is false.
						if(gEI && !gEI.IsEnemy) gWailTargets += 1;
					}
				}
			}
		}
		gEntityInfo.setCurrentAttackIndex(0);
		return gWailTargets;
	}
	
	public override void StartKiss ()
	{
		gEntityInfo.setCurrentAttackIndex(2);
		gEntityInfo.gDM.MakeSelection(gConsort.GetTile());
		gEntityInfo.MakeAttack(gConsort.transform, gConsort.GetTile(), 1);
	}
}

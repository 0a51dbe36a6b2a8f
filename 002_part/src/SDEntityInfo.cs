/*
 * EntityInfo for a large enemy that covers 12 grid tiles, with gGridPosArray and gTileArray
 * holding its per-tile positions and tiles. setPosition builds all 12 positions from one grid
 * position and the enemy's facing through GetGridPosAtIndex, releasing old tiles and claiming new
 * ones, and index 6 becomes its main gGridPos and gTile. Damage never takes it below 1 health: the
 * killing blow instead starts the "Skeleton Dragon Death" event and queues EndLevel. Stun and
 * knockback are ignored. OnObjectSelected targets the covered tile with the shortest valid cached
 * path, and SetAirborne and SetLanded release its tiles and toggle pathfinding nodes.
 */
using System;
using UnityEngine;
 
[System.Serializable]
public class SDEntityInfo : EntityInfo {
	
	public Vector2[] gGridPosArray;
	public Transform[] gTileArray;
	public int gDamageTaken;
	
	
	public SDEntityInfo ()
	{
		
	}
	

	public override  void  Awake (){
		// Both arrays are sized 12 to match indices 0–11 in GetGridPosAtIndex, and they are
		// created before base.Awake runs.
		gGridPosArray = new Vector2[12];
		gTileArray = new Transform[12];
		gDamageTaken = 0;
		base.Awake();
	}
	
	public override  void  TakeDamage ( int damage ,   bool playImpact  ){
			// Keeps the raw running total, including damage beyond the remaining health.
			gDamageTaken += damage;
			base.TakeDamage(damage, playImpact);
			// Health below 1 is pinned at 1, so the enemy stays at 1 health. The death event
			// starts instead, and the queue waits 1 s before EndLevel.
			if (curHealth < 1)
			{
			curHealth = 1;
			GameObject tempDeath = GameObject.Find("Skeleton Dragon Death");
			gDM.myGUI.BeginEvent(tempDeath);
			float delayTime = 1f;
			gDM.AddEventToQueue(gDM.gameObject, "SetQueueTimer", delayTime);
			gDM.AddEventToQueue(gDM.gameObject, "EndLevel", null);
			}
	}
	
	public override  void  AddStatusEffect ( StatusEffect  effect ,   EntityInfo  sourceScript  )
	{
		statusEffects statEffect = effect.statusType;
		switch (statEffect)
		{
			// Stun and knockback are dropped; every other effect goes to the base class.
			case statusEffects.STUN:
			return;
			case statusEffects.KNOCKBACK:
			return;
			default:
			base.AddStatusEffect(effect, sourceScript);
			break;
		}
		
		
		
	}
	
	
	public override  void  setPosition( Vector2  gridPos )
	{
		Transform tempTile = null;
		SDEnemyBehavior tempScript = (SDEnemyBehavior)GetComponent(typeof(SDEnemyBehavior));
		TileInfo tempInfo= null;
		
		Vector2 newGridPos = gridPos;
		// For each index, the loop releases the old tile, stores the new position, claims the new
		// tile and then computes the next index's position; index 0 uses the passed gridPos
		// itself.
		for(int i=0;i<gGridPosArray.Length;i++)
		{
			if (gDM)
			{
				tempTile = gDM.getTileAtPosition(gGridPosArray[i]);
				if (tempTile)
				{
					gTileArray[i] = null;
					tempInfo= tempTile.GetComponent(typeof(TileInfo)) as TileInfo;
					// An old tile is released only if it is not among gTileArray[0..i-1], the
					// tiles already claimed in this pass, so moving by one tile does not clear a
					// tile an earlier index just took.
					if (Array.IndexOf(gTileArray, tempTile, 0, i) < 0)
						tempInfo.setEntity(null);
				}
			}
			

			
			gGridPosArray[i] = newGridPos;
			// Prevent a dead or airborne enemy from occupying any tiles
			bool bValid = true;
			// && binds tighter than ||, so tiles are not claimed when health is 0 or less or the
			// behavior reports airborne; the positions are still stored.
			if (GetComponent(typeof(EntityInfo)) as EntityInfo && (GetComponent(typeof(EntityInfo)) as EntityInfo).getHealth() <= 0 || tempScript.bAirborne)
			{
				bValid = false;
			}
			if (gDM)
			{
				if (bValid)
				{
					tempTile = gDM.getTileAtPosition(gGridPosArray[i]);
					if (tempTile)
					{
						gTileArray[i] = tempTile;
						tempInfo= tempTile.GetComponent(typeof(TileInfo)) as TileInfo;
						tempInfo.setEntity(transform);
					}
				}
			}
			// On the last pass i + 1 is 12, for which GetGridPosAtIndex returns gridPos unchanged,
			// and the value goes unused.
			newGridPos = GetGridPosAtIndex(gridPos, i+1);
			
		}
		// Index 6 serves as the entity's main position and tile.
		gGridPos = gGridPosArray[6];
		
		gTile = gDM.getTileAtPosition(gGridPos);
		
		// The behavior's target tile list is rebuilt after every move.
		tempScript.CreateTargetTileList();
		
	}
	
	// The positions are laid out around the tile one step in front of the tile the enemy rests on.
	// This calculates the position at the given index and returns it
	public virtual Vector2  GetGridPosAtIndex ( Vector2  gridPos ,   int  index  )
	{
		// Index 12 or more returns gridPos as is; index 0 matches no case and returns gridPos
		// rounded.
		if (index >= 12)
			return gridPos;
		
		Transform tParentTile = gDM.getTileAtPosition(gridPos);
		// The anchor is the tile 10 world units ahead of gridPos's tile, converted to grid
		// coordinates with x = -z/10 and y = x/10.
		Vector3 tVec = 10f*transform.forward;
		Vector3 offsetPos = new Vector3(tParentTile.position.x + tVec.x, 
			0, 
			tParentTile.position.z + tVec.z);
		
		Vector2 tMyGridPos = new Vector2((int)Mathf.Round(-offsetPos.z / 10), 
			(int)Mathf.Round(offsetPos.x / 10));
		
		// Example: tile at world (30, 0, -50) facing +x, so right is (0, 0, -1). The anchor is
		// grid (5, 4), combinedVarX is 1 and combinedVarY is -1. Index 6 gives (5, 5), index 1
		// gives (4, 3) and index 9 gives (5, 2).
		float combinedVarX = transform.forward.x + transform.right.x;
		float combinedVarY = transform.forward.z + transform.right.z;
		
		
		// A nonzero rounded forward.x means the boss faces along world x; otherwise it faces along
		// z and the axes swap.
		int intVarX = (int)Mathf.Round(transform.forward.x);
		if (intVarX != 0)
		{
			switch (index)
			{
				case 1:
					gridPos.x = tMyGridPos.x + combinedVarY;
					gridPos.y = tMyGridPos.y - combinedVarX;
					break;
				case 2:
					gridPos.x = tMyGridPos.x - combinedVarY;
					gridPos.y = tMyGridPos.y - combinedVarX;
					break;
				case 3:
					gridPos.x = tMyGridPos.x;
					gridPos.y = tMyGridPos.y;
					break;
				case 4:
					gridPos.x = tMyGridPos.x + combinedVarY;
					gridPos.y = tMyGridPos.y;
					break;
				case 5:
					gridPos.x = tMyGridPos.x - combinedVarY;
					gridPos.y = tMyGridPos.y;
					break;
				case 6:
					gridPos.x = tMyGridPos.x;
					gridPos.y = tMyGridPos.y + combinedVarX;
					break;
				case 7:
					gridPos.x = tMyGridPos.x + combinedVarY;
					gridPos.y = tMyGridPos.y + combinedVarX;
					break;
				case 8:
					gridPos.x = tMyGridPos.x - combinedVarY;
					gridPos.y = tMyGridPos.y + combinedVarX;
					break;
				case 9:
					gridPos.x = tMyGridPos.x;
					gridPos.y = tMyGridPos.y - combinedVarX * 2;
					break;
				case 10:
					gridPos.x = tMyGridPos.x + combinedVarY;
					gridPos.y = tMyGridPos.y - combinedVarX * 2;
					break;
				case 11:
					gridPos.x = tMyGridPos.x - combinedVarY;
					gridPos.y = tMyGridPos.y - combinedVarX * 2;
					break;
			}
		}
		else
		{
			switch (index)
			{
				case 1:
					gridPos.x = tMyGridPos.x + combinedVarX;
					gridPos.y = tMyGridPos.y - combinedVarY;
					break;
				case 2:
					gridPos.x = tMyGridPos.x + combinedVarX;
					gridPos.y = tMyGridPos.y + combinedVarY;
					break;
				case 3:
					gridPos.x = tMyGridPos.x;
					gridPos.y = tMyGridPos.y;
					break;
				case 4:
					gridPos.x = tMyGridPos.x;
					gridPos.y = tMyGridPos.y - combinedVarY;
					break;
				case 5:
					gridPos.x = tMyGridPos.x;
					gridPos.y = tMyGridPos.y + combinedVarY;
					break;
				case 6:
					gridPos.x = tMyGridPos.x - combinedVarX;
					gridPos.y = tMyGridPos.y;
					break;
				case 7:
					gridPos.x = tMyGridPos.x - combinedVarX;
					gridPos.y = tMyGridPos.y - combinedVarY;
					break;
				case 8:
					gridPos.x = tMyGridPos.x - combinedVarX;
					gridPos.y = tMyGridPos.y + combinedVarY;
					break;
				case 9:
					gridPos.x = tMyGridPos.x + combinedVarX * 2;
					gridPos.y = tMyGridPos.y;
					break;
				case 10:
					gridPos.x = tMyGridPos.x + combinedVarX * 2;
					gridPos.y = tMyGridPos.y - combinedVarY;
					break;
				case 11:
					gridPos.x = tMyGridPos.x + combinedVarX * 2;
					gridPos.y = tMyGridPos.y + combinedVarY;
					break;
			}
		}
		
		// The sums can be fractional for diagonal facings, so the result is rounded to whole tile
		// coordinates.
		return new Vector2 ((int)Mathf.Round (gridPos.x), (int)Mathf.Round (gridPos.y));
	}
	
	
	public override bool  OnObjectSelected ( bool  selectTarget  )
	{
		if (gDM != null)
		{
			// The entity returned by GetEntity supplies the target cache that is searched.
			Transform tParentTile = gDM.GetEntity();
			// Get parent entity
			EntityInfo tParEntity = (tParentTile) ? (EntityInfo)tParentTile.GetComponent(typeof(EntityInfo)) : null;
		
			// We have a parent entity, let's get target tile
			if (tParEntity)
			{
				Transform tTargetTile = null;
				CachedPath[] tTargetData = (CachedPath[])tParEntity.gTargetCache.ToBuiltin(typeof(CachedPath));
				int i=0;
				int j=0;
				CachedPath tMinCachePointsPath = null;
				for(i=0;i<tTargetData.Length;i++)
				{
					// Considers only valid, unblocked, in-range cached paths that end on one of
					// this enemy's tiles. The first match is kept, and a later one replaces it
					// only when both have path points and the later one has fewer.
					if (tTargetData[i].pathValid && !tTargetData[i].pathBlocked && !tTargetData[i].pathOutOfRange)
					{
						for(j=0;j<gTileArray.Length;j++)
						{
							if (gTileArray[j] == tTargetData[i].pathTransform)
							{	
								if (tMinCachePointsPath == null ||
									((tTargetData[i].pathPoints != null) && ((tMinCachePointsPath.pathPoints != null) &&
									(tTargetData[i].pathPoints.Length < tMinCachePointsPath.pathPoints.Length))))
								{
									tMinCachePointsPath = tTargetData[i];
								}
								// A path ends on at most one of these tiles, so the inner scan can
								// stop.
								break;
							}
						}
					}
				}
				
				// If no covered tile is reachable, the main tile at gGridPos is used.
				if (tMinCachePointsPath == null)
					tTargetTile = gDM.getTileAtPosition(gGridPos);
				else
					tTargetTile = tMinCachePointsPath.pathTransform;

				if (tTargetTile != null)
				{
					TileInfo tTargetTileInfo = tTargetTile.GetComponent(typeof(TileInfo)) as TileInfo;
					if (tTargetTileInfo && tTargetTileInfo.gInitiallyVisible)	// cannot target non-visible tiles
						return gDM.SelectTile(tTargetTile, transform);
				}
			}
		}
		// Returns false when there is no DungeonMaster or acting entity, or the chosen tile is
		// missing or not initially visible.
		return false;
	}
	
	/// <summary>
	/// Finalizes attack index 3 against every player, then sets the attack index back to 0.
	/// </summary>
	public virtual void  WindBlast (){
		Transform[] tParEntities = gDM.GetPlayerList();
		setCurrentAttackIndex(3);
		int i =0;
		for(i=0;i<tParEntities.Length;i++)
		{
			gDM.FinalizeAttack(tParEntities[i]);
		}
		setCurrentAttackIndex(0);
	}
	
	public virtual void SetAirborne()
	{
		Transform tempTile = null;
		TileInfo tempInfo = null;
		
		// Moves on to the next entity, then frees all 12 tiles and calls EnableNodeAtPosition with
		// true on the non-water ones before hiding the enemy.
		gDM.cycleEntity(true);
		for(int i=0;i<gGridPosArray.Length;i++)
		{
			if (gDM)
			{
				tempTile = gDM.getTileAtPosition(gGridPosArray[i]);
				if (tempTile)
				{
					tempInfo = tempTile.GetComponent(typeof(TileInfo)) as TileInfo;
					tempInfo.setEntity(null);
					if (!tempInfo.bWater)
						gDM.EnableNodeAtPosition(tempTile.position, true, 5, null);
				}
			}
		}
		SDEnemyBehavior tempScript = (SDEnemyBehavior)GetComponent(typeof(SDEnemyBehavior));
		tempScript.SetVisibility(false);
	}
	
	public virtual void SetLanded()
	{
		Transform tempTile = null;
		TileInfo tempInfo= null;
		for(int i=0;i<gGridPosArray.Length;i++)
		{
			if (gDM)
			{
				tempTile = gDM.getTileAtPosition(gGridPosArray[i]);
				if (tempTile)
				{
					tempInfo= tempTile.GetComponent(typeof(TileInfo)) as TileInfo;
					// Water tiles are skipped here as in SetAirborne. Tiles are not re-claimed
					// here; setPosition claims them again once the enemy is no longer airborne.
					if (!tempInfo.bWater)
						gDM.EnableNodeAtPosition(tempTile.position, false, 4, null);
						
				}
			}
		}
	}
}

/*
 * Works out where the entity in play can attack and carries out its chosen move or action on the
 * dungeon grid. The shared fields gSelection, gOther and gPath drive most of it: the AoE and
 * ranged searches read them to build tile lists, and FinalizePath reads them to pick one action.
 * TakePath starts the move. FinalizePath then attacks, loots a chest, opens a door or interacts.
 * Chest and door actions are queued with AddEventToQueue, and each handler calls
 * NextEventFromQueue to continue the queue. EnableNodeAtPosition and CheckNodeAtPosition set and
 * read walkability on the A* grids, where ids 4 and 5 stand for groups of grids.
 */
using UnityEngine;
using System.Collections;
using UnityScript.Lang;

public partial class DungeonMaster : MonoBehaviour 
{
	//searches for a special Area of Effect
	public virtual bool GetSpecialAttackArea(EntityInfo thisEntity) 
	{
		// Without a current attack this returns before ClearAoETiles, so any earlier AoE tiles
		// stay in place.
		if(thisEntity.getCurrentAttack() == null)
			return false;
		int b;
		AttackShapes attackShape = thisEntity.getCurrentAttack().attackShape;
		// The y component of getRange is the maximum range; elsewhere x is used as the minimum.
		int maxRange = (int)thisEntity.getRange().y;
		Array tileList = new Array();
		int i;
		int movementValue = thisEntity.GetAttackArea();
		// World positions map to grid positions as (-z/10, x/10), so a path node at x=30, z=-20
		// gives (2, 3); startTile is the tile under the last node of gPath, or null with no path.
		Transform startTile = (gPath != null) ? getTileAtPosition(new Vector2(-gPath[gPath.Length - 1].z / 10, gPath[gPath.Length - 1].x / 10)) : null;
		Transform checkTile = null;
		Transform otherTile = null;
		Vector2 checkPosition;
		Vector2 newPosition;
		TileInfo tileInfo = null;
		EntityInfo otherEntityInfo = (gOther) ? gOther.GetComponent(typeof(EntityInfo)) as EntityInfo : null;
		Transform foregroundTile = null;
		bool removeSelection = false;
		
		//steal current selection
		if(!gSelection && otherEntityInfo)
		{
			// With nothing selected, the target entity stands in as gSelection so the shape code
			// can use it; removeSelection makes both exits put gSelection back to null.
			removeSelection = true;
			gSelection = otherEntityInfo.transform;		
		}
		// Clearing comes before the HasAttacked check, so an entity that has already attacked
		// returns false with empty AoE arrays.
		ClearAoETiles();
		
		if(thisEntity.HasAttacked())
		{
			if(removeSelection)
				gSelection = null;
			return false;
		}
		
		switch(attackShape)
		{
			case AttackShapes.AoE:
				// The area is centred on the selection when the target is hostile to the attacker
				// (or the attack heals), the attack reaches past one tile and the area is
				// positive.
				bool targeting = ((otherEntityInfo && (otherEntityInfo.IsEnemy || thisEntity.IsEnemy || thisEntity.getCurrentAttack().healing)) &&
								   maxRange > 1 && movementValue > 0);
				if(targeting)
					foregroundTile = gSelection;
				//for melee AoE, need to check if path is only 1 space when no gOther exists
				else if(!gOther && startTile && gPath.Length == 1 && movementValue > 0 && !thisEntity.HasAttacked())
				{
					// A one-node path means the entity stays put; only a range-0 or healing attack
					// then centres the area on the entity itself.
					if(maxRange == 0 || thisEntity.getCurrentAttack().healing)
						foregroundTile = thisEntity.transform;
				}
				
				if(foregroundTile)
				{
					// Each pass adds one ring around the centre, so an area of 2 collects the
					// rings at distance 1 and then at distance 2.
					for(i = 1;i <= movementValue;i++)
					{
						tileList = CreateTileListForRanged(i, foregroundTile, true);
						gAoEArray = gAoEArray.Concat(tileList);	
					}
				}
			break;
			case AttackShapes.Blast:
			case AttackShapes.Cleave:
				// A direction needs two distinct tiles: either a path of two or more nodes, or a
				// path end that differs from the selection.
				if(startTile && (gPath.Length > 1 || startTile != gSelection) && movementValue > 0 && otherEntityInfo)
				{
					// When the selection is not the path end, the line runs from the path end
					// toward the selection; otherwise it runs from the previous path node toward
					// the last one.
					if(startTile != gSelection)
					{
						otherTile = startTile;
						startTile = gSelection;
					}
					else
					{
						otherTile = getTileAtPosition(new Vector2(-gPath[gPath.Length - 2].z / 10, gPath[gPath.Length - 2].x / 10));
					}
					
					// Equal world x on both tiles means the line runs along world z, so each step
					// changes only the second component of checkPosition.
					if(otherTile.position.x == startTile.position.x)		//ON THE X AXIS
					{
						tileInfo = otherTile.GetComponent(typeof(TileInfo)) as TileInfo;
						checkPosition = tileInfo.getPosition();
						// Stepping starts from otherTile and moves toward startTile, so an area of
						// 2 visits the two grid positions after otherTile along that line.
						for(i = 0;i < movementValue;i++)
						{
							if(otherTile.position.z > startTile.position.z)
								checkPosition = new Vector2(checkPosition.x, checkPosition.y + 1);
							else
								checkPosition = new Vector2(checkPosition.x, checkPosition.y - 1);
							newPosition = new Vector2(checkPosition.y, checkPosition.x); 		//checkPosition.y
							// The components are swapped before the lookup, the same swap
							// IsValidAttackPosition applies to its source tile.
							checkTile = TestTileAtPosition(newPosition, gSelection, true);
							// The centre tile is skipped when it is startTile, but side tiles are
							// added without that test.
							if(checkTile && checkTile != startTile)
								gAoEArray.Push(checkTile);
							
							//support lengths more than 1
							for(b = 1;b <= (thisEntity.GetBlastWidth() - 1) / 2;b++)
							{
								// The loop runs b from 1 to (GetBlastWidth()-1)/2, so width 3 adds
								// one tile on each side, width 1 adds none, and width 4 also adds
								// one each side because of integer division.
								newPosition = new Vector2(checkPosition.y, checkPosition.x - b); 		//checkPosition.y
								checkTile = TestTileAtPosition(newPosition, gSelection, true);
								if(checkTile)
									gAoEArray.Push(checkTile);
								
								newPosition = new Vector2(checkPosition.y, checkPosition.x + b); 		//checkPosition.y
								checkTile = TestTileAtPosition(newPosition, gSelection, true);
								if(checkTile)
									gAoEArray.Push(checkTile);
							}
						}
					}
					else if(otherTile.position.z == startTile.position.z)	//ON THE Z AXIS
					{
						// Mirrors the branch above for lines running along world x, stepping the
						// first component of checkPosition instead.
						tileInfo = otherTile.GetComponent(typeof(TileInfo)) as TileInfo;
						checkPosition = tileInfo.getPosition();
						for(i = 0;i < movementValue;i++)
						{
							if(otherTile.position.x > startTile.position.x)
								checkPosition = new Vector2(checkPosition.x - 1, checkPosition.y);
							else
								checkPosition = new Vector2(checkPosition.x + 1, checkPosition.y);
							newPosition = new Vector2(checkPosition.y, checkPosition.x); 		//checkPosition.x
							checkTile = TestTileAtPosition(newPosition, gSelection, true);
							if(checkTile && checkTile != startTile)
								gAoEArray.Push(checkTile);
							
							//support lengths more than 1
							for(b = 1;b <= (thisEntity.GetBlastWidth() - 1) / 2;b++)
							{
								newPosition = new Vector2(checkPosition.y - b, checkPosition.x); 		//checkPosition.x
								checkTile = TestTileAtPosition(newPosition, gSelection, true);
								if(checkTile)
									gAoEArray.Push(checkTile);
								
								newPosition = new Vector2(checkPosition.y + b, checkPosition.x); 		//checkPosition.x
								checkTile = TestTileAtPosition(newPosition, gSelection, true);
								if(checkTile)
									gAoEArray.Push(checkTile);
							}
						}
					}
				}
			break;
		}
		
		//reset gSelection
		if(removeSelection)
			gSelection = null;
				
		// True only when at least one tile went into gAoEArray.
		return (gAoEArray.length > 0);
	}
	
	public virtual Array GetAoETiles() {
		// Returns the array held in this object; ClearAoETiles empties it in place, so a caller
		// holding it sees it emptied.
		return gAoEArray;		
	}
	
	public virtual Array GetAoETargets() {
		return gAoETargetArray;
	}
	
	public virtual void ClearAoETiles() {
		// Both arrays are emptied in place rather than replaced.
		gAoEArray.Clear();
		gAoETargetArray.Clear();
	}
	
	//check if path to target is valid and set it
	public virtual bool CheckForRangedAttack(EntityInfo thisEntity, DynamicInfo targetDynamic) 
	{
		// An entity with EscortBehavior never gets a ranged path.
		EscortBehavior thisEscort = (thisEntity) ? thisEntity.GetComponent(typeof(EscortBehavior)) as EscortBehavior : null;
		if(thisEscort)
			return false;
		EntityInfo targetEntity = (targetDynamic) ? targetDynamic.GetComponent(typeof(EntityInfo)) as EntityInfo : null;
		DestructableInfo destructableInfo = (targetDynamic) ? targetDynamic.GetComponent(typeof(DestructableInfo)) as DestructableInfo : null;
		int maxRange = (int)thisEntity.getRange().y;
		int minRange = (int)thisEntity.getRange().x;
		Array tileList = new Array();
		Array combinedArray = new Array();
		int i;
		AttackShapes attackShape = thisEntity.getCurrentAttack().attackShape;
		
		// Accepts an entity target when the pair is hostile or the attack heals, and a
		// destructable only for a non-enemy attacker using a non-healing attack.
		if((targetEntity && (targetEntity.IsEnemy || thisEntity.IsEnemy || thisEntity.getCurrentAttack().healing)) ||
			(destructableInfo && !thisEntity.IsEnemy && !thisEntity.getCurrentAttack().healing))
		{
			//need to test for AoE attack here as well...
			if(maxRange > 1 || attackShape == AttackShapes.Blast)
			{
				// As in GetSpecialAttackArea, the target briefly stands in as gSelection and is
				// reset before the result is used.
				bool removeSelection = false;
				if(!gSelection)
				{
					removeSelection = true;
					gSelection = targetDynamic.transform;
				}
				
				if(attackShape == AttackShapes.Blast) {
					// Blast builds one tile list around the selection, sized by GetBlastRange
					// rather than by the range limits.
					int setRange = GetBlastRange(thisEntity, gSelection);
					combinedArray = CreateTileListForBlast(setRange, gSelection);
				}
				else if(attackShape == AttackShapes.Charge) {
					// Rings are concatenated from the farthest to the nearest, so range (2, 4)
					// lists the rings at 4, 3 and then 2; if the minimum exceeds the maximum the
					// list stays empty.
					for(i = maxRange;i >= minRange;i--)
					{
						tileList = CreateTileListForCharge(i, gSelection);
						combinedArray = combinedArray.Concat(tileList);		
					}
				}
				else {
					for(i = maxRange;i >= minRange;i--)
					{
						tileList = CreateTileListForRanged(i, gSelection, false);
						combinedArray = combinedArray.Concat(tileList);		
					}
				}
				
				if(removeSelection)
					gSelection = null;
					
				if(combinedArray.length > 0)
				{
					// The entity picks its own path from the candidate tiles; true is returned
					// only when there was at least one.
					thisEntity.SelectRangedPathFromList((Transform[])combinedArray.ToBuiltin(typeof(Transform)) );
					combinedArray = null;
					tileList= null;
					return true;
				}	
			}
		}
		combinedArray = null;
		tileList = null;
		return false;
	}
	
	public virtual int GetBlastRange(EntityInfo thisEntity, Transform targetTransform) 
	{
		//do the adjustment if it's a melee blast that can't reach the target...
		int thisAttackArea = thisEntity.GetAttackArea();
		if(thisEntity.getCurrentAttack().meleeBlast)
		{
			// For a melee blast, a is the tiles from the target to the entity and b its movement;
			// with a=5, b=3 and an area of 2, 5-3 <= 2 so the area drops to 1, otherwise it is
			// unchanged.
			int a = GetTileDistance(targetTransform.position, getTileAtPosition(thisEntity.getPosition()).transform.position);
			int b = thisEntity.getMovement();
			if(a - b <= thisAttackArea)
				thisAttackArea = 1;
		}
		return (thisAttackArea);
	}
	
	public virtual void EnableNodeAtPosition(Vector3 nodePos, bool enable, int gridID, EntityInfo entityInfo)
	{
		// Forwards with forceToggle false, so the water rule applies.
		EnableNodeAtPosition(nodePos, enable, gridID, entityInfo, false);
	}
	
	//disable or enable nodes at specific positions
	public virtual void EnableNodeAtPosition(Vector3 nodePos, bool enable, int gridID, EntityInfo entityInfo, bool forceToggle)
	{
		//make sure entity is alive -- otherwise enabling nodes messes with living enemies
		if(entityInfo && entityInfo.getHealth() <= 0 && !enable)
			return;
		switch(gridID)
		{
			// Grid 5 expands to grids 1, 0, 3 and 2 in turn.
			case 5:				// all grids
				EnableNodeAtPosition(nodePos, enable, 1, entityInfo, forceToggle);
				EnableNodeAtPosition(nodePos, enable, 0, entityInfo, forceToggle);
				EnableNodeAtPosition(nodePos, enable, 3, entityInfo, forceToggle);
				EnableNodeAtPosition(nodePos, enable, 2, entityInfo, forceToggle);
				break;
			case 4:
				// Grid 4 expands to grids 1, 0 and 3, leaving out grid 2.
				EnableNodeAtPosition(nodePos, enable, 1, entityInfo, forceToggle);
				EnableNodeAtPosition(nodePos, enable, 0, entityInfo, forceToggle);
				EnableNodeAtPosition(nodePos, enable, 3, entityInfo, forceToggle);
				break;
			default:
				//be ready for y \ z swap!
				nodePos = new Vector3(nodePos.x, 0, nodePos.z);
				
				// After y is flattened, the world position is rounded to grid coordinates with the
				// same (-z/10, x/10) mapping used for path nodes.
				TileInfo curTileInfo = GetTileInfoAtPosition(new Vector2(System.Convert.ToInt32(Mathf.Round(-nodePos.z / 10)),
													System.Convert.ToInt32(Mathf.Round(nodePos.x / 10))));
				//can't turn on water!
				if(enable && !forceToggle)
				{
					// On grids 1 and 0, a water tile that is not raised stays blocked unless
					// forceToggle is set.
					if(gridID == 1 || gridID == 0)
					{
						if(curTileInfo && curTileInfo.bWater && !curTileInfo.bWaterRaised)
							return;		
					}
				}
				
				AstarClasses.Node nodeInArray = null;
				AstarClasses.Node[] nodeAround = null;
				AstarPath pathfinder = GetComponent(typeof(AstarPath)) as AstarPath;
				// A grid id past the last scanned grid is ignored.
				if(gridID >= AstarPath.active.grids.Length)
					return;
				AstarClasses.Int3 nodeID = AstarPath.ToLocal(nodePos, gridID);
				// (-1, -1, -1) marks a position outside the grid, which leaves nodeInArray null
				// and changes nothing.
				if(nodeID != new AstarClasses.Int3(-1, -1, -1)) 
					nodeInArray = AstarPath.GetNode(nodeID);
	
				if(nodeInArray != null)
				{					
					//get surrounding nodes
					nodeAround = pathfinder.GetSurroundingNodes(nodeInArray, 0);
					// After the node's walkable flag changes, each surrounding node recomputes its
					// neighbours so paths see the change.
					nodeInArray.walkable = enable;
					for(int j = 0;j < nodeAround.Length;j++)
						pathfinder.RecalcNeighbours(nodeAround[j]);
				}
			break;	
		}
	}
	
	public virtual bool CheckNodeAtPosition(Vector3 nodePos, int gridID) {
		// Here grid 5 covers grids 1, 0 and 2 and grid 4 covers 1 and 0; a group is walkable only
		// when every grid in it is.
		switch(gridID)
		{
			case 5:			// all grids
				return CheckNodeAtPosition(nodePos, 1) && CheckNodeAtPosition(nodePos, 0) && CheckNodeAtPosition(nodePos, 2);
			case 4:
				return CheckNodeAtPosition(nodePos, 1) && CheckNodeAtPosition(nodePos, 0);
			default:
				AstarClasses.Node nodeInArray = null;
				AstarClasses.Int3 nodeID = AstarPath.ToLocal(nodePos, gridID);
				if(nodeID != new AstarClasses.Int3(-1, -1, -1)) 
					nodeInArray = AstarPath.GetNode(nodeID);
				// A position outside the grid counts as not walkable.
				return (nodeInArray != null) ? nodeInArray.walkable : false;
		}
	}
	
	public virtual void MakeSelection(Transform thisTile) {
		// Only stores the tile; nothing is checked or redrawn.
		gSelection = thisTile;	
	}
	
	public virtual void SetOther(Transform other) {
		gOther = other;
	}
	
	//scans for grid updates
	public virtual void ScanPath() {
		AstarPath pathfinder = GetComponent(typeof(AstarPath)) as AstarPath;
		// Rescans the grids of the AstarPath component on this object.
		pathfinder.Scan();
	}
	
	//put player on path, waits till path is done, then decides on an action
	public virtual void TakePath() 
	{
		EntityInfo entityInfo = gEntity.GetComponent(typeof(EntityInfo)) as EntityInfo;
		EntityInfo otherEntity = (gOther) ? gOther.GetComponent(typeof(EntityInfo)) as EntityInfo : null;
		TrapInfo otherTrap = (gOther) ? gOther.GetComponent(typeof(TrapInfo)) as TrapInfo : null;

		// Checks run in order and the first match plays an error, shows its message and clears the
		// selection: stunned on the player turn, already attacked with an entity or trap as
		// target, healing an enemy, or a blocked or out-of-range path on the player turn; only if
		// none match does the entity move along gPlayerPath.
		if(bPlayerTurn && entityInfo.IsStunned())
		{
			PlayErrorSound();
			myGUI.AddMessage(DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.FILE_TEXT, 88));			
			ClearSelection();
		}
		else if((otherEntity || otherTrap) && entityInfo.HasAttacked()) {
			PlayErrorSound();
			myGUI.AddMessage(DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.FILE_TEXT, 89));			
			ClearSelection();
		}
		//can't heal enemies!
		else if(otherEntity && otherEntity.IsEnemy && entityInfo.getCurrentAttack().healing)
		{
			PlayErrorSound();
			myGUI.AddMessage(DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.FILE_TEXT, 91));			
			ClearSelection();
		}
		//player turn invalid path calls
		else if(bPlayerTurn && (bPathBlocked || bPathOutOfRange))
		{
			PlayErrorSound();
			myGUI.AddMessage(DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.FILE_TEXT, 92));			
			ClearSelection();
		}
		else
		{
			//call the player's movement module
	   		entityInfo.TakePath(gPlayerPath);
		}
		
		//load the dungeon component after player has taken a move
		if(!gDungeon)
			gDungeon = GetComponent(typeof(Dungeon)) as Dungeon;
	}
	
	//sets player Actions\Movement to indicate if game has moved on or not
	//it also calls animations that the entity will play
	public virtual void FinalizePath() 
	{
		EntityInfo entityInfo = gEntity.GetComponent(typeof(EntityInfo)) as EntityInfo;
		EscortBehavior escortBehavior = gEntity.GetComponent(typeof(EscortBehavior)) as EscortBehavior;
		// Stays true unless a branch below starts an action that still needs the selection.
		bool clearSelection = true;
		int targetDistance;
		UnityEngine.Transform startTile;
		
		//if the entity has the escort script, the player must die to end the game even if haven't moved... go directly to EndTurn
		if(escortBehavior)
		{
			// An escorted entity skips all target handling and ends its turn directly.
			EscortEndTurn(entityInfo);
			return;
		}
		
		//if we have selected a valid target we're done...
		if(gOther) 
		{
			ChestInfo otherChest = gOther.GetComponent(typeof(ChestInfo)) as ChestInfo;
			DoorInfo otherDoor = gOther.GetComponent(typeof(DoorInfo)) as DoorInfo;
			InteractiveStaticInfo otherInteractive = gOther.GetComponent(typeof(InteractiveStaticInfo)) as InteractiveStaticInfo;
			DestructableInfo destructableInfo = gOther.GetComponent(typeof(DestructableInfo)) as DestructableInfo;
			TrapInfo trapInfo = gOther.GetComponent(typeof(TrapInfo)) as TrapInfo;
			
			// With a selection the distance is measured from its flattened position, otherwise
			// from gOther, always to the tile the entity now stands on.
			if(gSelection)
				targetDistance = GetTileDistance(new UnityEngine.Vector3(gSelection.transform.position.x, 0, gSelection.transform.position.z), getTileAtPosition(entityInfo.getPosition()).transform.position);
			else
				targetDistance = GetTileDistance(gOther.transform.position, getTileAtPosition(entityInfo.getPosition()).transform.position);
			
			startTile = getTileAtPosition(entityInfo.getPosition());
			Vector2 attackRange = entityInfo.getRange();
			AttackShapes attackShape = entityInfo.getCurrentAttack().attackShape;
			// For Blast the valid range becomes 1 up to the attack area instead of the entity's
			// range.
			if(attackShape == AttackShapes.Blast)
				attackRange = new Vector2(1, entityInfo.GetAttackArea());
			
			// Actions are tried in priority order: attack, then chest, door, interactive object or
			// trap when adjacent, then destructable.
			if(IsValidAttackPosition(gSelection, entityInfo, targetDistance, attackShape, attackRange, startTile))
			{
				// Input is blocked both in the GUI and in this object before the attack starts.
				myGUI.BlockInput(true);
				gBlockInput = true;
				gAoECounter = 0;
				entityInfo.MakeAttack(gOther, gSelection, targetDistance);	//YOU MUST FINALIZE THE PATH FIRST BEFORE CALLING THIS!!!
				clearSelection = false;
			}
			else if(otherChest && targetDistance == 1)
			{
				// The chest event is queued only if LootChest accepts; otherwise the selection is
				// cleared.
				if(otherChest.LootChest())
				{
					AddEventToQueue(gameObject, "LootChestEvent", otherChest);
					clearSelection = false;	
				}
			}
			else if(otherDoor && targetDistance == 1)
			{
				// keyID 0 means no key is needed; the door branch leaves clearSelection true, so
				// the selection is cleared now as well as by OpenDoorEvent.
				if(otherDoor.keyID == 0 || myGUI.gInventory.HasDoorKey(otherDoor.keyID) != null)
					AddEventToQueue(gameObject, "OpenDoorEvent", otherDoor);
			}
			else if(otherInteractive && targetDistance == 1)
				otherInteractive.OpenObject(myGUI);
			else if(trapInfo && targetDistance == 1)
			{
				attackStats thisAttack = entityInfo.getCurrentAttack();
				// Only an attack whose status effect is DISARM can act on a trap, going through
				// MakeAttack like any other attack.
				if(thisAttack != null && thisAttack.statusEffect != null && thisAttack.statusEffect.statusType == statusEffects.DISARM)
				{
					myGUI.BlockInput(true);
					gBlockInput = true;
					entityInfo.MakeAttack(gOther, gSelection, targetDistance);
					clearSelection = false;
				}
				else
				{
					myGUI.AddMessage(DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.FILE_ERRORS, 247));
				}
			}
			else if(destructableInfo && IsValidDestructableTarget(destructableInfo, entityInfo, targetDistance, attackShape, attackRange))
			{
				myGUI.BlockInput(true);
				gBlockInput = true;
				entityInfo.MakeAttack(gOther, gSelection, targetDistance);
				clearSelection = false;
			}
		}
		
		//if still no action taken, clear the path...
		if(clearSelection) 
			ClearSelection(true);
	}
	
	public virtual void LootChestEvent(ChestInfo otherChest) {
		// Sets a soft input block and moves straight on to the next queued event without waiting
		// for the animation.
		otherChest.gameObject.animation.Play("OpenE");
		gBlockInput = true;	//soft block input until chest popup is ready		
		NextEventFromQueue();
	}
	
	public virtual IEnumerator OpenDoorEvent(DoorInfo otherDoor) {
		// Using the entity's own height keeps the turn level.
		Vector3 lookPos = new Vector3(otherDoor.transform.position.x, gEntity.position.y, otherDoor.transform.position.z);
		Vector3 doorDirection = otherDoor.transform.position - gEntity.position;
		doorDirection.y = 0;
		float lookAngle = Vector3.Angle(gEntity.forward, doorDirection);
		// Turns of 15 degrees or more take 0.5 seconds with input blocked; smaller ones take 0.1
		// seconds without blocking.
		if(lookAngle >= 15) {
			iTween.LookTo(gEntity.gameObject, lookPos, 0.5f);
			SetBlockInput(true);
			yield return new WaitForSeconds(0.5f);	
		}
		else {
			iTween.LookTo(gEntity.gameObject, lookPos, 0.1f);
			yield return new WaitForSeconds(0.1f);
		}
		
		// The door opens only after the turn, then enemy sight and fog of war are rechecked
		// because the opening can change what is visible.
		otherDoor.OpenDoor(true);
		CheckEnemySight(true);
		CheckFogOfWar();
		SetBlockInput(false);
		ClearSelection();
		NextEventFromQueue();
	}
	
	public virtual bool IsValidAttackPosition(Transform targetTransform, EntityInfo sourceEntity, int targetDistance, AttackShapes attackShape, Vector2 attackRange, Transform sourceTile)
	{
		if(!targetTransform)
			return false;
		// A null target or one without an entity or destructable (even through its tile) gives
		// false.
		EntityInfo targetInfo = targetTransform.GetComponent(typeof(EntityInfo)) as EntityInfo;
		DestructableInfo destructableInfo = targetTransform.GetComponent(typeof(DestructableInfo)) as DestructableInfo;
		EnemyBehavior targetBehavior = targetTransform.GetComponent(typeof(EnemyBehavior)) as EnemyBehavior;
		
		//if there's no target - no attack
		if(!targetInfo && !destructableInfo) {
			// When the target is a tile, the object standing on it becomes the real target.
			TileInfo tileInfo = targetTransform.GetComponent(typeof(TileInfo)) as TileInfo;
			if(tileInfo) {
				Transform aOBJ = tileInfo.GetTileObject();
				if(aOBJ) {
					targetInfo = aOBJ.GetComponent(typeof(EntityInfo)) as EntityInfo;
					destructableInfo = aOBJ.GetComponent(typeof(DestructableInfo)) as DestructableInfo;
					targetBehavior = aOBJ.GetComponent(typeof(EnemyBehavior)) as EnemyBehavior;
				}
			}
		}
		// Also false when the attacker has already attacked or the target is an enemy that cannot
		// be seen.
		if((!targetInfo && !destructableInfo) || !sourceEntity || sourceEntity.HasAttacked() || (targetBehavior && !targetBehavior.bEnemyVisible))
			return false;
		
		//start adjusting the attack shrinking / growing only what we need to (so we don't overwrite info in the enemy's component)
		if(!sourceTile)
			sourceTile = getTileAtPosition(sourceEntity.getPosition());
		// Distance is at least 1, so a distance of 0 is treated as adjacent.
		if(targetDistance < 1)
			targetDistance = 1;
		TileInfo sourceInfo = sourceTile.GetComponent(typeof(TileInfo)) as TileInfo;
		Vector2 newPosition = new Vector2(sourceInfo.getPosition().y, sourceInfo.getPosition().x);
		AttackShapes thisAttackShape;
		
		//check for special attack movements like HealSelf
		if(sourceEntity.getCurrentAttack().healing)
		{
			// Players may only heal non-enemy entities, and enemies may only heal enemies.
			if(!sourceEntity.IsEnemy && ((targetInfo && targetInfo.IsEnemy) || destructableInfo))
				return false;
			else if(sourceEntity.IsEnemy && (!targetInfo || !targetInfo.IsEnemy))
				return false;
			
			// Range limits are inclusive; an adjacent target needs no line-of-fire test.
			if((attackRange.x <= targetDistance && attackRange.y >= targetDistance) && 
				(targetDistance == 1 || TestTileAtPosition(newPosition, targetTransform, false)))
				return true;
			return false;
		}
		
		//for disarm \ no attack
		attackStats sourceAttack = sourceEntity.getCurrentAttack();
		// DISARM attacks are rejected here, which is why FinalizePath handles traps separately;
		// after this, players may target only enemies or destructables, and enemies only non-enemy
		// entities.
		if(sourceAttack != null && sourceAttack.statusEffect != null && sourceAttack.statusEffect.statusType == statusEffects.DISARM)
			return false;
		
		//enemies can attack the player or a summon...
		if((!sourceEntity.IsEnemy && ((targetInfo && !targetInfo.IsEnemy) || (!targetInfo && !destructableInfo))) ||
			(sourceEntity.IsEnemy && (!targetInfo || targetInfo.IsEnemy)))
			return false;
		
		//charge attacks have to have a LoF to the target from source obviously
		thisAttackShape = attackShape;
		// Charge needs a charge line to the target and Blast a straight path; other shapes go to
		// the range test.
		switch(thisAttackShape)
		{
			case AttackShapes.Charge:
				if(!TestTileForCharge(sourceTile, targetTransform))
					return false;
			break;
			case AttackShapes.Blast:
				if(!CheckForStraightPath(sourceTile, targetTransform))
					return false;
			break;
		}

		//track down LoF...?
		if((attackRange.x <= targetDistance && attackRange.y >= targetDistance) && 
			(targetDistance == 1 || TestTileAtPosition(newPosition, targetTransform, false)))
			return true;
		return false;
	}
	
	public virtual bool IsValidDestructableTarget(DestructableInfo targetDestructable, EntityInfo sourceEntity, int targetDistance, AttackShapes attackShape, Vector2 attackRange)
	{
		// Only a player using a non-healing attack that has not yet attacked can hit a
		// destructable.
		if(!targetDestructable || !sourceEntity || sourceEntity.HasAttacked())
			return false;
		
		if(sourceEntity.getCurrentAttack().healing)
			return false;
		
		if(sourceEntity.IsEnemy)
			return false;
		
		//charge attacks have to have a LoF to the target from source obviously
		AttackShapes thisAttackShape = attackShape;
		switch(thisAttackShape)
		{
			case AttackShapes.Charge:
				// The shape and line-of-fire tests use gSelection, not targetDestructable, so the
				// selection must be set before calling.
				if(!TestTileForCharge(getTileAtPosition(sourceEntity.getPosition()).transform, gSelection))
					return false;
			break;
			case AttackShapes.Blast:
				if(!CheckForStraightPath(getTileAtPosition(sourceEntity.getPosition()).transform, gSelection))
					return false;
			break;
		}

		//track down LoF...?
		if((attackRange.x <= targetDistance && attackRange.y >= targetDistance) && 
			(targetDistance == 1 || TestTileAtPosition(sourceEntity.getPosition(), gSelection, false)))
			return true;
		return false;
	}
	
	public virtual void ClearSelection() {	
		ClearSelection(false);
	}
	
	public virtual void ClearSelection(bool resetCursor)
	{
		// Drops both the selection and the target and erases the drawn path; the cursor moves back
		// only on request and when an entity is in play.
		gSelection = null;
		gOther = null;
		drawMovePath(null);
		if(resetCursor && gEntity) {
			SetCursorPosition(gEntity.position);	//Inefficient	
		}
	}
	
	public virtual void LootChest(ChestInfo otherChest) 
	{
		UnityEngine.Debug.Log("Looting chest = " + otherChest);
		Transform startTile = null;
		// The popup opens even when the chest has no tile; only the tile clean-up depends on it.
		myGUI.ToggleLootPopup(otherChest);
		startTile = otherChest.GetTile();
		if(startTile)
		{
			TileInfo tileInfo = startTile.GetComponent(typeof(TileInfo)) as TileInfo;
			//make sure tile is open for business
			tileInfo.setEntity(null);
			// The chest tile is emptied and made walkable on every grid, since the chest stops
			// blocking once it is gone.
			EnableNodeAtPosition(startTile.position, true, 5, null);	//5 == all grids
			otherChest.gameObject.SetActive(false);
			// The name is recorded in sDeadList with a "Chest" prefix.
			sDeadList.Push("Chest" + otherChest.gameObject.name);
		}
		ClearSelection(true);
		gBlockInput = false;
		NextEventFromQueue();
	}
	
	//loot an interactive object
	public virtual void LootInteractive() 
	{
		// Needs gOther to be set and to carry InteractiveStaticInfo.
		InteractiveStaticInfo interactive = gOther.GetComponent(typeof(InteractiveStaticInfo)) as InteractiveStaticInfo;
		myGUI.ToggleInteractivePopup(interactive);
		ClearSelection();
		gBlockInput = false;
	}

	//check players FoW to see if we should update view
	public virtual void CheckFogOfWar() 
	{
		// Every transform in gPlayerList must carry EntityInfo; each player re-runs its own
		// fog-of-war check.
		for(int i = 0; i < gPlayerList.length; i++) {
			Transform thisPlayer = (Transform)gPlayerList[i];
			EntityInfo entityInfo = thisPlayer.GetComponent(typeof(EntityInfo)) as EntityInfo;
			entityInfo.FogOfWarCheck();
		}
	}
		
	public virtual void SetBlockInput(bool setIt) {
		// Sets only this object's flag; unlike FinalizePath it leaves the GUI's own input block
		// unchanged.
		gBlockInput = setIt;	
	}
}

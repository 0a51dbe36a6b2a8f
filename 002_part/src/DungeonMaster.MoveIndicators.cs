using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;
using System.Collections;

// This script serves as the root node for all game play moves - Player then Enemy turn logic
public partial class DungeonMaster : MonoBehaviour
{
	/// <summary>
	///	Draws the move path.
	/// </summary>
	/// <param name='thisPath'>
	///	This path.
	/// </param>
	/// <param name='pathBlocked'>
	///	Path blocked.
	/// </param>
	public virtual void drawMovePath(Vector3[] thisPath, bool pathBlocked)
	{
		//	Set flags - Blocked on creation always means
		//	PathOutOfRange is false
		this.bPathBlocked = pathBlocked;
		// The out-of-range flag is reset here and set again below only if the range checks fail.
		this.bPathOutOfRange = false;
		
		// Path tiles are pooled and returned, while AoE indicators are instantiated, so those are
		// destroyed.
		ClearMovePath();
		
		//Clean up the Layer before we draw objects.
		foreach(Transform obj in this.AoELayer.transform)
		{
			UnityEngine.Object.Destroy(obj.gameObject);
		}

		// With no entity both layers stay cleared, and gPath and gPlayerPath are left unchanged.
		if (!this.gEntity)
			return;

		int pathInt = 0;
		
		//	objects we will use to help draw and compile.
		Transform destinationTile = null;
		TileInfo tilePos = null;
		EntityInfo thisEntityInfo = (EntityInfo)this.gEntity.GetComponent("EntityInfo");
		EnemyBehavior enemyBehavior = (EnemyBehavior)this.gEntity.GetComponent("EnemyBehavior");
		EscortBehavior escortBehavior = (EscortBehavior)this.gEntity.GetComponent("EscortBehavior");
		EntityInfo tOtherEntityInfo = (this.gOther) ? (EntityInfo)this.gOther.GetComponent("EntityInfo") : null;
		DoorInfo tdoorInfo = (this.gOther) ? (DoorInfo)this.gOther.GetComponent("DoorInfo") : null;
		//	Set default behavior to NONE.
		int index = this.gPathIndexNone;
		AttackShapes attackShape;
		GameObject aoeIndicator = null;
		CachedMoveTile destinationTileInfo = null;
		int MovementThreshold;
		int MovementMaxThreshold = thisEntityInfo.getMovement();
		
		this.gPath = thisPath;
		if (this.gPath == null || this.gPath.Length == 0)
		{
			// An empty path becomes the entity's own tile so later indexing always has at least
			// one element.
			this.gPath = new Vector3[] { ((DynamicInfo)this.gEntity.GetComponent("DynamicInfo")).GetTile().position };
		}
		
		MovementThreshold = 0;

		Vector2 Range2D = thisEntityInfo.getRange();

		if (this.gOther)
		{
			
			DynamicInfo tDynamicInfo = (DynamicInfo)this.gOther.GetComponent("DynamicInfo");
			TrapInfo tTrapInfo = (TrapInfo)this.gOther.GetComponent("TrapInfo");
			EntityInfo tEntityInfo = (EntityInfo)this.gOther.GetComponent("EntityInfo");
			DestructableInfo tDestructableInfo = (DestructableInfo)this.gOther.GetComponent("DestructableInfo");
			
			tilePos = (TileInfo)this.gSelection.GetComponent("TileInfo");
			Transform tempTileObj = (tilePos) ? tilePos.GetTileObject() : null;
			
			//if the target isn't a trap && is the selected tile's object, mark the tile with an indicator as well.
			if (tDynamicInfo && !tTrapInfo && tempTileObj && tempTileObj == this.gOther)
			{
				Vector3 temp = new Vector3(this.gSelection.position.x,0, this.gSelection.position.z);
				// A non-trap object on the selected tile also gets a marker on that tile.
				EnableNodeAtPosition(temp, false, 4, tEntityInfo);
			}
			
			
			//	Standard Enemy pursuit.
			destinationTile = this.gSelection;
			// Pursuit applies to non-escorts, or to enemies, when the target is an entity or a
			// destructible.
			if ((!escortBehavior || enemyBehavior) && (tOtherEntityInfo || tDestructableInfo))
			{
				////	set to default length given the state of paths.
				index = this.gPathIndexNone;

				attackShape = thisEntityInfo.getCurrentAttack().attackShape;
				
				// For melee range (Range2D.y == 1) the unit attacks from the tile before the
				// target, so the second-to-last path index is used; otherwise the last index.
				// Example: a 5-point melee path gives index 3. gPath always has at least one
				// element here, so a 1-point path gives index 0.
				int pathDistance = (Range2D.y == 1 && this.gPath.Length >= 2) ? this.gPath.Length-2 : this.gPath.Length-1;

				int pathDistanceToTest = this.GetTileDistance(new Vector3(this.gSelection.position.x, 0, this.gSelection.position.z), this.gPath[pathDistance]);

				//	Check for a valid path
				if (!bFreeMove && (MovementMaxThreshold < pathDistance || !IsValidAttackPosition(this.gSelection, thisEntityInfo, pathDistanceToTest, attackShape, Range2D, this.getTileAtPosition(new Vector2(-this.gPath[pathDistance].z / 10, this.gPath[pathDistance].x / 10)))))
				{
						//Healing does not need to be adjacent
						if (!tDestructableInfo && !thisEntityInfo.IsEnemy && !tOtherEntityInfo.IsEnemy && thisEntityInfo.getCurrentAttack().healing  && this.gOther != this.gEscort)
						{
							// A healer clicking an out-of-range ally selects that ally instead of
							// drawing a path.
							this.StartCoroutine(setEntity(this.gOther, false));
							return;
						}
					//if the escort is selected, deselect when another location is clicked.
					if (this.gOther == this.gEscort && !enemyBehavior)
					{
						this.ClearSelection();
						return;
					}
					
					
					//	Area outside current move range
					this.bPathOutOfRange = true;
					index = this.gPathIndexStandalone;
				}
				else 
				if (Range2D.y > 1)
				{
					index = this.gPathIndexStandalone;
				}
				else
				{
					index = this.gPathIndexStandalone;
					// Melee in range gets one extra step, because the last path point is the
					// target's own tile and is not a move.
					MovementThreshold = 1;
				}
			}
			else
			{
				if (tdoorInfo && tdoorInfo.keyID != 0 && myGUI.gInventory.HasDoorKey(tdoorInfo.keyID) == null)
				{
					index = this.gPathIndexStandalone;
				}
				else
				{
					index = this.gPathIndexStandalone;
				}

				// Traps and doors sit on the destination tile, so the path may reach one tile past
				// the movement limit, as with melee.
				MovementThreshold = (tTrapInfo || tdoorInfo) ? 1 : 0;
			}
			
			//	Check for a valid
			if (index >= 0)
			{
				destinationTileInfo = this.GetTileFromPool(index);
				if (destinationTileInfo != null)
				{
					destinationTileInfo.tileObject.transform.position = new Vector3(destinationTile.position.x, this.PathTile[index].transform.position.y, destinationTile.position.z);
					destinationTileInfo.tileObject.transform.rotation = destinationTile.rotation;
					destinationTileInfo.tileObject.transform.parent = this.PathLayer;
					destinationTileInfo.tileObject.active = true;
					destinationTileInfo.tileObject.name = "PathTile_" + pathInt;
					destinationTileInfo.inUse = true;
				}
			}
		}
		//getcache of valid movement positions for the current entity - remove active characters.
		this.CreateMoveTileCache();
		
		// The special attack area is not drawn while the sphere ability GUI is open.
		if (!myGUI.SphereAbilityGUIActive() && this.GetSpecialAttackArea(thisEntityInfo))
		{
			//Gather the special attack area
			Transform indicatorObject = null;
			GameObject indicatorTile = null;
			pathInt = 0;
			while (pathInt<this.gAoEArray.length)
			{
				indicatorObject = (Transform)this.gAoEArray[pathInt];
				// World to grid: grid x = -z / 10, grid y = x / 10, so each tile spans 10 world
				// units. Example: world (30, 0, -50) maps to grid (5, 3).
				destinationTile = this.getTileAtPosition(new Vector2(-indicatorObject.position.z / 10,indicatorObject.position.x / 10));
				if (destinationTile){
					indicatorTile = thisEntityInfo.getCurrentAttack().aoeStats.aoeIndicatorTile;
					aoeIndicator = UnityEngine.Object.Instantiate(indicatorTile, new Vector3(destinationTile.position.x,indicatorTile.transform.position.y,destinationTile.position.z), destinationTile.rotation) as GameObject;
					aoeIndicator.transform.parent = this.AoELayer;
					aoeIndicator.name = "PathTile_" + pathInt;
				}
				pathInt++;
			}
		}

		//	Create Path to target (if it exists)
		Array PathList = new Array();
		if (this.gPath != null)
		{
			float attackRange = Range2D.y;
			
			pathInt = 0;
			while (pathInt<this.gPath.Length)
			{
				destinationTile = this.getTileAtPosition(new Vector2(-this.gPath[pathInt].z / 10,this.gPath[pathInt].x / 10));
				if (destinationTile)
				{
					PathList.Push(new Vector3(destinationTile.position.x, 0, destinationTile.position.z));
					
					// A two-point path with identical points, or a blocked player path, stops
					// after the first tile. Only the start tile is drawn.
					if ((this.gPath.Length == 2 && (this.gPath[0] == this.gPath[1])) || (pathBlocked && !thisEntityInfo.IsEnemy && !escortBehavior))
					{
						break;
					}
					// The check runs after the push, so PathList holds pathInt + 1 points when it
					// fires. Example: movement 4 and MovementThreshold 1 break at pathInt 6, with
					// 7 points pushed. Players fall back to the start tile alone; enemies keep
					// indices 0..MovementMaxThreshold.
					if (pathInt > MovementMaxThreshold+MovementThreshold && !bFreeMove)
					{
						if (!thisEntityInfo.IsEnemy || !enemyBehavior)
						{
							Vector3 temp = (Vector3)PathList[0];
							PathList.Clear();
							PathList.Push(temp);
						}
						else
						{
							//remove excess from the path(s).
							for (int indicatorInt = PathList.length -1; indicatorInt > MovementMaxThreshold; --indicatorInt)
								PathList.RemoveAt(indicatorInt);
						}

						this.bPathOutOfRange = true;
						break;
					}
				}
				pathInt++;
			}
			//	Clean up unwanted cursor off the target
			Vector3 tilePosition;
			if (this.gOther)
			{
				Vector3 otherpos = new Vector3(this.gSelection.position.x, 0, this.gSelection.position.z);
				// Drop the target's own tile from the drawn path so the path marker does not sit
				// under the target.
				tilePosition = (Vector3)PathList[PathList.length -1];
				if (otherpos == tilePosition)
					PathList.RemoveAt(PathList.length -1);
			}
			
			//...yellow only pathways fail to test properly in "length == 2" above.
			if (PathList.length == 1)
			{
				if (!enemyBehavior || enemyBehavior.bEnemyVisible)
				{
					//	only one spot, don't draw a path to it.
					tilePosition = (Vector3)PathList[0];
					
					//	Create the destination holder
					index = this.gPathIndexStandalone;
					
					destinationTileInfo = this.GetTileFromPool(index);
					if (destinationTileInfo != null)
					{
						destinationTileInfo.tileObject.transform.position = new Vector3(tilePosition.x, this.PathTile[index].transform.position.y, tilePosition.z);
						destinationTileInfo.tileObject.transform.rotation = destinationTile.rotation;
						destinationTileInfo.tileObject.transform.parent = this.PathLayer;
						destinationTileInfo.tileObject.active = true;
						destinationTileInfo.tileObject.name = "PathTile_" + pathInt;
						destinationTileInfo.inUse = true;
					}
				}
			}
			else
			{
				//	multiple spots, start drawing the visual path.
				Vector3 tilePositionPlus;
				Vector3 tilePositionMinus;
				Vector3 storedEuler;
				pathInt = 0;
				while (pathInt<PathList.length)
				{
					//	Draw Objects
					
					//	store the eulerAngles
					storedEuler = new Vector3(90, 0, 0);
					
					//	Start - Index 2
					tilePosition = (Vector3)PathList[pathInt];
					if (pathInt == 0)
					{
						tilePositionPlus = (Vector3)PathList[pathInt+1];
						// The start piece faces the next tile: 0 for +x, 180 for -x, 270 for +z,
						// 90 for -z.
						storedEuler.y = (tilePosition.x != tilePositionPlus.x) ? ((tilePosition.x > tilePositionPlus.x) ?	180	:	0) : ( (tilePosition.z > tilePositionPlus.z) ?	90	:	270);
						index = this.gPathIndexStart;
					}
					else
					if (pathInt == PathList.length-1)
					{
						tilePositionMinus = (Vector3)PathList[pathInt-1];
						// The end piece uses a different angle set from the start piece and is
						// keyed on the previous tile.
						storedEuler.y = (tilePosition.x != tilePositionMinus.x) ? ((tilePosition.x > tilePositionMinus.x) ?	270	:	90 ) : ( (tilePosition.z > tilePositionMinus.z) ?	180	:	0);
						index = this.gPathIndexEnd;
					}
					else
					{
						tilePositionMinus = (Vector3)PathList[pathInt-1];
						tilePositionPlus = (Vector3)PathList[pathInt+1];
						//
						//	If Corner, test for flip status - XXX :::: O
						//									XX :::: X
						//										X :::: O
						//
						//	Index 4 - Regular Corner
						if (tilePositionMinus.x != tilePositionPlus.x && tilePositionMinus.z != tilePositionPlus.z)
						{
							//	X ::::	XO
							//			X

							if (tilePositionMinus.z > tilePosition.z)
							{
								index = ((tilePositionPlus.x > tilePosition.x) ? this.gPathIndexCornerFlip : this.gPathIndexCorner);
								storedEuler.y = 90;
							}
							else if (tilePositionMinus.z < tilePosition.z)
							{
								index = ((tilePositionPlus.x > tilePosition.x) ? this.gPathIndexCorner : this.gPathIndexCornerFlip);
								storedEuler.y = 270;
							}
							else if (tilePositionMinus.x > tilePosition.x)
							{
								index = ((tilePositionPlus.z > tilePosition.z) ? this.gPathIndexCorner : this.gPathIndexCornerFlip);
								storedEuler.y = 180;
							}
							else
							{
								index = ((tilePositionPlus.z > tilePosition.z) ? this.gPathIndexCornerFlip : this.gPathIndexCorner);
								storedEuler.y = 0;
							}
							
							// The flipped corner piece is also tilted to x = 270.
							if (index == this.gPathIndexCornerFlip)
							storedEuler.x = 270;
						}
						else
						{
							//	Index 3	Regular
							storedEuler.y = (tilePosition.x != tilePositionMinus.x) ? ((tilePosition.x >= tilePositionMinus.x) ?	0	:	180) : ( (tilePosition.z >= tilePositionMinus.z) ?	270	:	90);
							index = this.gPathIndexStraight;
						}
					}
					destinationTileInfo = this.GetTileFromPool(index);
					if (destinationTileInfo != null)
					{
						destinationTileInfo.tileObject.transform.position = new Vector3(tilePosition.x, this.PathTile[index].transform.position.y, tilePosition.z);
						destinationTileInfo.tileObject.transform.eulerAngles = storedEuler;
						destinationTileInfo.tileObject.transform.parent = this.PathLayer;
						destinationTileInfo.tileObject.active = true;
						destinationTileInfo.tileObject.name = "PathTile_" + pathInt;
						destinationTileInfo.inUse = true;
					}
					pathInt++;
				}
			}
			// This only runs when a path was passed in. The single-tile fallback built for a null
			// or empty path never becomes gPlayerPath.
			if (thisPath != null)
			{
				//	Fill the player's new path.
				Array newPath = new Array(this.gPath);
				
				//	clean off the ending indication if exists (gOther finds place, not spot);
				if (this.gOther)
				{
					// The target's tile is dropped so the unit stops next to it rather than on it.
					// gSelection is used when present, gOther only as a fallback.
					Vector3 otherPosition = (!this.gSelection) ? new Vector3(this.gOther.position.x, 0, this.gOther.position.z) :  new Vector3(this.gSelection.position.x, 0, this.gSelection.position.z);
					if (otherPosition == (Vector3)newPath[newPath.length -1]) newPath.RemoveAt(newPath.length -1);
				}
				
				//trim the path to the movement range
				
				if (!bFreeMove)
				for (int i = newPath.length-1;i > MovementMaxThreshold && i >= 0;--i)
					newPath.RemoveAt(i);
				
				//	Test for path triggering
				if (this.bPlayerTurn)
					newPath = this.TestPathForTriggers(newPath);
				
				this.gPlayerPath = (Vector3[])newPath.ToBuiltin(typeof(Vector3));
				//	Take the path now if it's not the player's turn or the entity is an enemy
				if (!bPlayerTurn ||  enemyBehavior)
				this.TakePath();
				newPath = null;
			}
		}
		//	Close our list (on no matter the result)
		PathList =  null;

	}
		
	/// <summary>
	///	Clears the move path.
	/// </summary>
	public virtual void ClearMovePath()
	{
		foreach(Transform obj in this.PathLayer.transform)
		{
			this.ReturnTileToPool(obj.gameObject);
		}
	}

	/// <summary>
	///	Draws the move indicator tiles.
	/// </summary>
	public virtual void DrawMoveIndicatorTiles()
	{
		foreach(Transform obj in	this.IndicatorLayer.transform)
		{
			this.ReturnTileToPool(obj.gameObject);
		}

		EntityInfo thisEntityInfo = null;
		// Indicators are only drawn on the player's turn. Otherwise the layer is just cleared.
		if (bPlayerTurn && this.gEntity)
			thisEntityInfo = (EntityInfo)this.gEntity.GetComponent("EntityInfo");
		
		CachedMoveTile tile = null;
		
		int movecache = this.gPathIndexMove;


		if (thisEntityInfo)
		{
			
			//draw the movement tiles..

			int i;
			CachedPath[] temparray = (CachedPath[])thisEntityInfo.gPathCache.ToBuiltin(typeof(CachedPath));

			for (i = 0; i < temparray.Length; i++)
			{
				if (temparray[i].pathValid && !temparray[i].pathBlocked && !temparray[i].pathOutOfRange)
				{
					Transform thisTempTile = getTileAtPosition(new Vector2(-temparray[i].pathTarget.z / 10,temparray[i].pathTarget.x / 10));
					if (thisTempTile)
					{
						TileInfo thisTileInfo = (TileInfo)thisTempTile.GetComponent("TileInfo");
						
						//check if tile has a trap we can see
						movecache = gPathIndexMove;
						if (TestTileForDetectedTraps(thisTileInfo))
						{
							movecache = gPathIndexTrap;
							// If no trap marker exists in PathTile, the enemy marker is used
							// instead.
							if (movecache >= PathTile.Length)
								movecache = gPathIndexEnemy;
						}
						
						
						tile = GetTileFromPool(movecache);

						if (tile != null)
						{
							tile.tileObject.transform.position = new Vector3(thisTempTile.position.x, this.PathTile[movecache].transform.position.y, thisTempTile.position.z);
							tile.tileObject.transform.rotation = thisTempTile.rotation;
							tile.tileObject.transform.parent = this.IndicatorLayer;
							tile.tileObject.active = true;
							tile.tileObject.name = "PathTile_" + i;
							tile.inUse = true;
						}
					}
				}
			}
			
			//draw the attack tiles..
			temparray = (CachedPath[])thisEntityInfo.gTargetCache.ToBuiltin(typeof(CachedPath));
			for (i = 0; i < temparray.Length; i++)
			{
				if (temparray[i].pathValid && !temparray[i].pathBlocked && !temparray[i].pathOutOfRange)
				{
					Transform thisTempTile = getTileAtPosition(new Vector2(-temparray[i].pathTarget.z / 10,temparray[i].pathTarget.x / 10));
					if (thisTempTile)
					{
						TileInfo thisTileInfo = (TileInfo)thisTempTile.GetComponent("TileInfo");
						Transform tempTileObj = thisTileInfo.GetTileObject();
						EntityInfo tempEntityInfo = (tempTileObj) ? (EntityInfo)tempTileObj.GetComponent("EntityInfo") : null;
						DestructableInfo tempDestInfo = (tempTileObj) ? (DestructableInfo)tempTileObj.GetComponent("DestructableInfo") : null;
						
						movecache = gPathIndexMove;
						
						
						// Enemies and destructibles share the enemy marker, other entities get the
						// friendly marker, and empty tiles get the move marker.
						if ((tempEntityInfo && tempEntityInfo.IsEnemy) || tempDestInfo)
							movecache = gPathIndexEnemy;
						else if (tempEntityInfo)
							movecache = gPathIndexFriendly;
						
						tile = GetTileFromPool(movecache);

						if (tile != null)
						{
							tile.tileObject.transform.position = new Vector3(thisTempTile.position.x, this.PathTile[movecache].transform.position.y, thisTempTile.position.z);
							tile.tileObject.transform.rotation = thisTempTile.rotation;
							tile.tileObject.transform.parent = this.IndicatorLayer;
							tile.tileObject.active = true;
							tile.tileObject.name = "PathTile_" + i;
							tile.inUse = true;
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Tests the tile for detected traps.
	/// </summary>
	/// <param name='tileInfo'>
	/// Tile info.
	/// </param>
	public virtual bool TestTileForDetectedTraps(TileInfo tileInfo)
	{
		if (this.gEntity)
		{
			int tileDistance = GetTileDistance(tileInfo.transform.position, gEntity.position);
			PlayerInfo playerInfo = (PlayerInfo)gEntity.GetComponent("PlayerInfo");
			// Only entities with PlayerInfo and bDetectsTraps see traps, and only within 3 tiles.
			// For enemies or a missing gEntity this always returns false.
			return tileInfo.getTrap() && tileDistance <= 3 && playerInfo && playerInfo.bDetectsTraps;
		}
		else
		{
			return false;
		}
	}
	
	//called from any move path that have 1..n positions as path to destination
	//Note: TestPathForTriggers removes any position after a trigger from the path.
	
	public virtual Array TestPathForTriggers(Array inArray)
	{
		int i;
		int indexToRemove = -1;
		
		//	Start at 1 (2nd element), skipping the last element
		for (i = 1; i < inArray.length-1; i++)
		{
			
			//	convert the Vector3 to a grid Vector2
			Vector3 thisVector3 = (Vector3)inArray[i];
			Vector2 tempGrid = new Vector2(-thisVector3.z / 10,thisVector3.x / 10);
			Transform thisTransform = this.getTileAtPosition(tempGrid);
			if (thisTransform)
			{
				TileInfo thisTileInfo = (TileInfo)thisTransform.GetComponent("TileInfo");
				if (thisTileInfo && (thisTileInfo.getTrap() || thisTileInfo.getTrigger()))
				{
					indexToRemove = i;
					break;
				}
				
			}
		}
		
		//	remove indexes from our path - must remove from 'top down'
		if (indexToRemove >= 0)
		{
			// Removing from the end keeps lower indices valid. Example: 6 points with a trap at
			// index 2 keep indices 0..2, so the unit stops on the trap.
			for (i = inArray.length -1; i > indexToRemove && i >= 0;--i)
				inArray.RemoveAt(i);
		}
		
		//	return the modded array
		return inArray;
		
	}
	/// <summary>
	/// Escorts the end turn.
	/// </summary>
	/// <param name='entityInfo'>
	/// Entity info.
	/// </param>
	public virtual void EscortEndTurn(EntityInfo entityInfo)
	{
		entityInfo.EndTurn();
		StartCoroutine(EndTurn());
	}
	
	/// <summary>
	/// Updates the player status effects.
	/// </summary>
	public virtual void UpdatePlayerStatusEffects()
	{
		for (int i = 0;i < this.gPlayerList.length;++i)
		{
			Transform playerTrans = (Transform)this.gPlayerList[i];
			EntityInfo gPlayerInfo = (EntityInfo)playerTrans.GetComponent("EntityInfo");
			if (gPlayerInfo.HasStatusEffect())
			{
				StartCoroutine(setEntity(playerTrans,true));
				StartCoroutine(this.FinalizeStatusAttack(gPlayerInfo));
			}
		}

	}
	/// <summary>
	/// Targets the exists.
	/// </summary>
	/// <returns>
	/// The exists.
	/// </returns>
	public virtual bool TargetExists()
	{
		// gOther takes precedence. gCursorTarget is only consulted when no gOther is set.
		bool exists = this.gOther != null;
		if (!exists)
		{
			exists = this.gCursorTarget != null;
		}
		return exists;
	}
	
//
//=================================================>
//
//			Path Creation & Test Methods
//
//=================================================>
//
	/// <summary>
	/// Creates the tile list for move.
	/// </summary>
	/// <returns>
	/// The tile list for move.
	/// </returns>
	/// <param name='rangeToTest'>
	/// Range to test.
	/// </param>
	/// <param name='sourceObj'>
	/// Source object.
	/// </param>
	public virtual Array CreateTileListForMove(int rangeToTest, Transform sourceObj)
	{
		Array thisArray = new Array();			//	return array list of all tiles that are move valid

		//Movement Range
		Transform testTile = null;
		TileInfo testTileInfo = null;
		Vector2 tempV2 = new Vector2();
		float entityMovement = rangeToTest;
		//	tile locations
		Vector2 tilePosition = new Vector2(-sourceObj.position.z / 10, sourceObj.position.x / 10);
		int i;
		// This walks only the diamond ring at exactly Manhattan distance rangeToTest, not the
		// filled area. Example: range 2 around (0,0) visits (0,-2), (-2,0), (0,2), (2,0), (-1,-1),
		// (-1,1), (1,1), (1,-1). Range 0 returns an empty list.
		for (i = 0; i < entityMovement; ++i)
		{
			tempV2 = new Vector2(tilePosition.x - i, tilePosition.y - (entityMovement - i));

			testTile = this.getTileAtPosition(tempV2);
			if (testTile && this.TestTileForMove(testTile))
				thisArray.Push(testTile);

			tempV2 = new Vector2(tilePosition.x - (entityMovement - i), tilePosition.y + i);

			testTile = this.getTileAtPosition(tempV2);
			if (testTile && this.TestTileForMove(testTile))
				thisArray.Push(testTile);

			tempV2 = new Vector2(tilePosition.x + i, tilePosition.y + (entityMovement - i));
			testTile = this.getTileAtPosition(tempV2);
			if (testTile && this.TestTileForMove(testTile))
				thisArray.Push(testTile);

			tempV2 = new Vector2(tilePosition.x + (entityMovement - i), tilePosition.y - i);
			testTile = this.getTileAtPosition(tempV2);
			if (testTile && this.TestTileForMove(testTile))
				thisArray.Push(testTile);
		}
		return thisArray;
	}

	/// <summary>
	/// Creates the tile list for traps.
	/// </summary>
	/// <returns>
	/// The tile list for traps.
	/// </returns>
	/// <param name='rangeToTest'>
	/// Range to test.
	/// </param>
	/// <param name='sourceObj'>
	/// Source object.
	/// </param>
	public virtual Array CreateTileListForTraps(int rangeToTest, Transform sourceObj)
	{
		Array thisArray = new Array();			//	return array list of all tiles that hold detected traps

		//Movement Range
		Transform testTile = null;
		TileInfo testTileInfo = null;
		Vector2 tempV2 = new Vector2();
		float entityMovement = rangeToTest;
		//	tile locations
		Vector2 tilePosition = new Vector2(-sourceObj.position.z / 10, sourceObj.position.x / 10);
		
		
		// This uses the same ring walk as CreateTileListForMove, keeping only tiles with a trap
		// this entity detects.
		for (int i = 0; i < entityMovement; ++i)
		{
			tempV2 = new Vector2(tilePosition.x - i, tilePosition.y - (entityMovement - i));
			
			testTile = this.getTileAtPosition(tempV2);
			testTileInfo = (testTile) ? (TileInfo)testTile.GetComponent("TileInfo") : null;
			if (testTileInfo && TestTileForDetectedTraps(testTileInfo))
				thisArray.Push(testTile);

			tempV2 = new Vector2(tilePosition.x - (entityMovement - i), tilePosition.y + i);
			
			testTile = this.getTileAtPosition(tempV2);
			testTileInfo = (testTile) ? (TileInfo)testTile.GetComponent("TileInfo") : null;
			if (testTileInfo && TestTileForDetectedTraps(testTileInfo))
				thisArray.Push(testTile);

			tempV2 = new Vector2(tilePosition.x + i, tilePosition.y + (entityMovement - i));
			testTile = this.getTileAtPosition(tempV2);
			testTileInfo = (testTile) ? (TileInfo)testTile.GetComponent("TileInfo") : null;
			if (testTileInfo && TestTileForDetectedTraps(testTileInfo))
				thisArray.Push(testTile);

			tempV2 = new Vector2(tilePosition.x + (entityMovement - i), tilePosition.y - i);
			testTile = this.getTileAtPosition(tempV2);
			testTileInfo = (testTile) ? (TileInfo)testTile.GetComponent("TileInfo") : null;
			if (testTileInfo && TestTileForDetectedTraps(testTileInfo))
				thisArray.Push(testTile);
		}
		
		return thisArray;
	}

	//called on a transform that has a tileinfo component. Tests a given tiles viability for Movement use
	/// <summary>
	/// Tests the tile for move.
	/// </summary>
	/// <returns>
	/// The tile for move.
	/// </returns>
	/// <param name='testTile'>
	/// Test tile.
	/// </param>
	public virtual bool TestTileForMove(Transform testTile)
	{
		//	FIRST CHECK - Tile exists
		TileInfo thisTileInfo = (TileInfo)testTile.GetComponent("TileInfo");
		Transform thisEntity = (thisTileInfo) ? thisTileInfo.getEntity() : null;
		SecretDoorInfo sdi = (thisEntity != null) ? (SecretDoorInfo)thisEntity.GetComponent("SecretDoorInfo") : null;
		EnemyBehavior enemyBehavior = (thisEntity != null) ? (EnemyBehavior)thisEntity.GetComponent("EnemyBehavior") : null;
		// A tile is rejected for water unless raised, for a detected trap, for not being
		// selectable, for a visible active enemy, or for an entity with SecretDoorInfo. Hidden
		// enemies do not block, so their presence is not revealed.
		return ((thisTileInfo && (!thisTileInfo.bWater || thisTileInfo.bWaterRaised) && !TestTileForDetectedTraps(thisTileInfo) && this.gDungeon.positionSelectable(testTile, false)) && (!thisEntity || !thisEntity.gameObject.active || !enemyBehavior || !enemyBehavior.bEnemyVisible) && !(sdi)) ? true : false;
	}
	
	/// <summary>
	/// Creates the tile list for interact.
	/// </summary>
	/// <returns>
	/// The tile list for interact.
	/// </returns>
	/// <param name='rangeToTest'>
	/// Range to test.
	/// </param>
	/// <param name='sourceObj'>
	/// Source object.
	/// </param>
	public virtual Array CreateTileListForInteract(int rangeToTest, Transform sourceObj)
	{
		Array thisArray = new Array();			//	return array list of all tiles that are valid adjacent tiles

		//Movement Range
		Transform testTile = null;
		TileInfo testTileInfo = null;
		Vector2 tempV2 = new Vector2();
		float entityMovement = rangeToTest;
		//	tile locations
		Vector2 tilePosition = new Vector2(-sourceObj.position.z / 10, sourceObj.position.x / 10);
		
		
		Transform newTile = null;
		
		// This uses the same ring walk. A missing tile reaches TestTileForInteract as null and
		// yields null, so the loop needs no check of its own.
		for (int i = 0; i < entityMovement; ++i)
		{
			tempV2 = new Vector2(tilePosition.x - i, tilePosition.y - (entityMovement - i));

			//Tiles
			testTile = this.getTileAtPosition(tempV2);
			
			newTile = this.TestTileForInteract(testTile);
			if (newTile)
				thisArray.Push(newTile);
				
			//	Second set of TestTile
			
			tempV2 = new Vector2(tilePosition.x - (entityMovement - i), tilePosition.y + i);

			//Tiles
			testTile = this.getTileAtPosition(tempV2);
			
			newTile = this.TestTileForInteract(testTile);
			if (newTile)
				thisArray.Push(newTile);

			//	Third set of TestTile
			
			tempV2 = new Vector2(tilePosition.x + i, tilePosition.y + (entityMovement - i));

			//Tiles
			testTile = this.getTileAtPosition(tempV2);
			
			newTile = this.TestTileForInteract(testTile);
			if (newTile)
				thisArray.Push(newTile);
			//	Fourth set of TestTile
		
			tempV2 = new Vector2(tilePosition.x + (entityMovement - i), tilePosition.y - i);

			//Tiles
			testTile = this.getTileAtPosition(tempV2);
			
			newTile = this.TestTileForInteract(testTile);
			if (newTile)
				thisArray.Push(newTile);
			
		}
		return thisArray;
	}
	
	/// <summary>
	/// Tests the tile for interact.
	/// </summary>
	/// <returns>
	/// The tile for interact.
	/// </returns>
	/// <param name='testTile'>
	/// Test tile.
	/// </param>
	public virtual Transform TestTileForInteract(Transform testTile)
	{
		Transform thisTile;
		if (testTile)
		{
			TileInfo thisTileInfo = (TileInfo)testTile.GetComponent("TileInfo");
			Transform thisEntity = (thisTileInfo) ? thisTileInfo.getEntity() : null;
			EnemyBehavior enemyBehavior = (thisEntity) ? (EnemyBehavior)thisEntity.GetComponent(typeof(EnemyBehavior)) : null;
			Transform tileObj = (thisTileInfo) ? thisTileInfo.GetTileObject() : null;
			SecretDoorInfo secretDoorInfo = (tileObj) ? (SecretDoorInfo)tileObj.GetComponent("SecretDoorInfo") : null;

			// A tile must hold an object to be interactive. Secret doors and enemies that are not
			// visible are left out.
			if (this.gDungeon.positionSelectable(testTile, false) && tileObj && !secretDoorInfo )
			{
				if ((!enemyBehavior || enemyBehavior.bEnemyVisible))
				{
					thisTile = testTile;	
				}
				else
				{
					thisTile = null;
				}
			}
			else
			{
				thisTile = null;
			}
		}
		else
		{
			thisTile = null;
		}
		return thisTile;
	}
}

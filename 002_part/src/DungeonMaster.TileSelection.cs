/*
 * Works out where each player and the escort should stand behind a leader on a grid of 10-unit
 * tiles, and handles tile clicks during play. CreatePlayerTileList snaps the active entity's
 * facing to a grid direction and gives the leader's tile to the first slot. It then fills each
 * later slot by searching rows behind the leader, and GetEscortTile carries on that search for the
 * escort. IsTileTaken also reads gPlayerTileList, so slots must be filled in index order for them
 * not to collide. SelectTile handles a click on the entity's own tile, on the current selection,
 * or on another tile, using IsSmartSelect and TargetValid to choose between targeting, starting
 * setEntity and requesting a path.
 */
using UnityEngine;

public partial class DungeonMaster : MonoBehaviour
{
	/// <summary>
	/// Rebuilds gPlayerTileList from scratch in index order and sets gEscortTile when an escort
	/// exists.
	/// </summary>
	public virtual void CreatePlayerTileList ()
	{
		int i;
		// Clearing first matters: IsTileTaken treats any tile already in the list as occupied, so
		// stale tiles would block the search below. Slots with no player stay null.
		for(i=0;i<gPlayerTileList.Length;i++)
			gPlayerTileList[i] = null;
		if(!gEntity)
			return;
		
		// The leader is the first player whose entity is not hidden; its tile anchors every offset
		// below.
		Transform leaderTile = null;
		for(i=0;i<gPlayerInfoList.Length;i++)
			if(gPlayerInfoList[i] && !gPlayerInfoList[i].bEntityHidden)
			{
				leaderTile = gPlayerInfoList[i].GetTile();
				break;
			}
		
		// Adding 10 times the vector and then dividing by 10 leaves just the x and z of
		// gEntity.forward, in tile units.
		var v = 10 * gEntity.forward;
		var v3 = new Vector3(leaderTile.position.x + v.x,0,leaderTile.position.z + v.z);
		var forwardVector = new Vector2((v3.x - leaderTile.position.x) / 10, (v3.z - leaderTile.position.z) / 10);

		Debug.Log("ForwardVector BEFORE: " + forwardVector);
        // Snaps x to -1, 0 or 1: values beyond ±0.5 become ±1 and smaller ones become 0. Values
        // already exactly -1, 0 or 1 are left as they are.
        if (forwardVector.x != -1 && forwardVector.x != 1 && forwardVector.x != 0)
			if(forwardVector.x < -0.5f)
				forwardVector.x = -1;
			else if(forwardVector.x < 0.0f)
				forwardVector.x = 0;
			else if(forwardVector.x > 0.5f)
				forwardVector.x = 1;
			else if(forwardVector.x > 0.0f)
				forwardVector.x = 0;

        // A sideways facing keeps y at 0. Otherwise y becomes the sign of z, with 0 counting as
        // +1. Example: forward (0.3, -0.95) snaps to (0, -1), and (0.7, 0.7) snaps to (1, 0).
        if (forwardVector.x == 1 || forwardVector.x == -1)
            forwardVector.y = 0;
		else if(forwardVector.y < 0.0f)
			forwardVector.y = -1;
		else
			forwardVector.y = 1;
        var backVector = new Vector2(-forwardVector.x, -forwardVector.y);

		v = 10 * gEntity.right;
		v3 = new Vector3(leaderTile.position.x + v.x,0,leaderTile.position.z + v.z);
		var rightVector = new Vector2((v3.x - leaderTile.position.x) / 10, (v3.z - leaderTile.position.z) / 10);


		Debug.Log("RightVector BEFORE: " + rightVector);
		// Right is a 90-degree turn of the snapped forward: (1,0)→(0,-1), (-1,0)→(0,1),
		// (0,1)→(-1,0), and anything else, i.e. (0,-1), →(1,0).
		if(forwardVector == new Vector2(1,0))
			rightVector = new Vector2(0,-1);
		else if(forwardVector == new Vector2(-1,0))
			rightVector = new Vector2(0,1);
		else if(forwardVector == new Vector2(0,1))
			rightVector = new Vector2(-1,0);
		else
			rightVector = new Vector2(1,0);
		var leftVector = new Vector2(-rightVector.x, -rightVector.y);

		var prefersRight = true;
		// World to grid conversion used throughout: grid = (-round(z/10), round(x/10)). This
		// probes the tile diagonally ahead-right of the leader. Example: a leader at x=30, z=-20
		// facing (0,1) has right (-1,0), which gives world (20, -10) and grid (1, 2).
		var testGridPos = new Vector2(-(int)Mathf.Round((leaderTile.position.z + forwardVector.y * 10 + rightVector.y * 10) / 10), (int)Mathf.Round((leaderTile.position.x + forwardVector.x * 10 + rightVector.x * 10) / 10));
		var testTile = getTileAtPosition(testGridPos);
		// The side flips to left only when ahead-right has no tile but ahead-left does. With
		// neither present, prefersRight stays true.
		if (!testTile)
		{
			testGridPos = new Vector2(-(int)Mathf.Round((leaderTile.position.z + forwardVector.y * 10 + leftVector.y * 10) / 10), (int)Mathf.Round((leaderTile.position.x + forwardVector.x * 10 + leftVector.x * 10) / 10));
			testTile = getTileAtPosition(testGridPos);
			if (testTile)
				prefersRight = false;
		}

        Debug.Log("forwardVector = " + forwardVector + ", rightVector = " + rightVector + ", backVector: " + backVector + ", leftVector: " + leftVector + ", prefersRight = " + prefersRight);

		// tilesBack carries over from one player to the next, so each follower searches no nearer
		// than the row where the previous one stopped. Its final value also sets where the escort
		// search begins.
		var bLeaderSelected = false;
		var tilesBack = 0;
		var firstTileWithTilesBack = 0;
		var maxBack = 5;
		// The first non-null slot gets the leader tile directly. Every later slot runs the search,
		// and because IsTileTaken sees the leader tile in the list, no follower lands on it.
		for (i=0;i<gPlayerInfoList.Length;i++)
			if(gPlayerInfoList[i])
				if(!bLeaderSelected)
				{
					gPlayerTileList[i] = leaderTile;
					bLeaderSelected = true;
				}
				else
				{
					// Remembering the starting row lets the straight-back probe be skipped on a
					// row the previous follower already used, so followers fill sideways before
					// moving further back.
					firstTileWithTilesBack = tilesBack;
					testTile = null;
					// Index 2 is pushed one row back before its search. Trace on open ground with
					// slot 0 as leader: slot 1 starts at row 0, skips straight back (the leader's
					// own tile) and takes the preferred side. Slot 2 starts at row 1 and takes the
					// tile directly behind. Slot 3 stays on row 1 and takes its preferred side.
					if (i == 2)
						tilesBack++;
					
					// The search gives up after row 4, and the slot is then left null.
					while (!testTile && tilesBack < maxBack)
					{
                        Debug.LogWarning("tilesBack: " + tilesBack + ", leaderTile: " + leaderTile);
						// Probe order on each row: straight back, preferred side, other side, then
						// the two tiles beside the leader. A tile that is found but taken falls
						// through to the next probe.
						if (tilesBack > firstTileWithTilesBack)
						{
							testGridPos = new Vector2(-(int)Mathf.Round((leaderTile.position.z + backVector.y * tilesBack * 10) / 10), (int)Mathf.Round((leaderTile.position.x + backVector.x * tilesBack * 10) / 10));
                            Debug.Log("testGridPos = " + testGridPos + ", LT.z:" + leaderTile.position.z + ", " + Mathf.Round((leaderTile.position.z + backVector.y * tilesBack * 10) / 10));
							testTile = getTileAtPosition(testGridPos);
                            if (testTile)
                                Debug.Log("testTile = " + testTile + ", " + IsTileTaken(testTile));
						}
						if (!testTile || IsTileTaken(testTile))
						{
                            testGridPos = new Vector2(-(int)Mathf.Round((leaderTile.position.z + backVector.y * tilesBack * 10 + (prefersRight ? rightVector : leftVector).y * 10) / 10), (int)Mathf.Round((leaderTile.position.x + backVector.x * tilesBack * 10 + (prefersRight ? rightVector : leftVector).x * 10) / 10));
                            Debug.Log("testGridPos = " + testGridPos);
							testTile = getTileAtPosition(testGridPos);
						}
						if (!testTile || IsTileTaken(testTile))
						{
                            testGridPos = new Vector2(-(int)Mathf.Round((leaderTile.position.z + backVector.y * tilesBack * 10 + (prefersRight ? leftVector : rightVector).y * 10) / 10), (int)Mathf.Round((leaderTile.position.x + backVector.x * tilesBack * 10 + (prefersRight ? leftVector : rightVector).x * 10) / 10));
                            Debug.Log("testGridPos = " + testGridPos);
							testTile = getTileAtPosition(testGridPos);
						}
						if (!testTile || IsTileTaken(testTile))
						{
							testGridPos = new Vector2(-(int)Mathf.Round((leaderTile.position.z + (prefersRight ? rightVector : leftVector).y * 10) / 10), (int)Mathf.Round((leaderTile.position.x + (prefersRight ? rightVector : leftVector).x * 10) / 10));
                            Debug.Log("testGridPos = " + testGridPos);
							testTile = getTileAtPosition(testGridPos);
                            if (testTile)
                                Debug.Log("testTile = " + testTile + ", " + IsTileTaken(testTile));
						}
						if (!testTile || IsTileTaken(testTile))
						{
                            testGridPos = new Vector2(-(int)Mathf.Round((leaderTile.position.z + (prefersRight ? leftVector : rightVector).y * 10) / 10), (int)Mathf.Round((leaderTile.position.x + (prefersRight ? leftVector : rightVector).x * 10) / 10));
                            Debug.Log("testGridPos = " + testGridPos);
							testTile = getTileAtPosition(testGridPos);
                            if (testTile)
                                Debug.Log("testTile = " + testTile + ", " + IsTileTaken(testTile));
						}
						// Nothing usable was found on this row, so the search moves one row
						// further back.
						if (!testTile || IsTileTaken(testTile))
						{
							testTile = null;
							tilesBack++;
						}
					}
                    Debug.Log("Player " + i + " tile = " + testTile);
					gPlayerTileList[i] = testTile;
				}
		// The escort search starts one row past where the followers stopped, and runs only when
		// some slot received the leader tile.
		if(gEscort)
		{
			if(bLeaderSelected)
				gEscortTile = GetEscortTile(leaderTile, tilesBack+1, backVector, rightVector, leftVector, prefersRight);
		}
	}
	
	/// <summary>
	/// Runs the same row-by-row search as the followers, minus the fallback beside the leader:
	/// straight back, preferred side, other side, then one row further per failure. Because
	/// tilesBack never drops below initialTilesBack, the straight-back probe runs on every row.
	/// Returns null once rows up to 4 are exhausted, including when tilesBack already starts at 5
	/// or more.
	/// </summary>
	public virtual Transform GetEscortTile (Transform leaderTile, int tilesBack, Vector2 backVector, Vector2 rightVector, Vector2 leftVector, bool prefersRight)
	{
		Transform foundTile = null;
		var initialTilesBack = tilesBack;
		var maxTilesBack = 5;
        var testGridPos = new Vector2(0, 0);
		while (!foundTile && tilesBack < maxTilesBack)
		{
			if (tilesBack >= initialTilesBack)
			{
				testGridPos = new Vector2(-(int)Mathf.Round((leaderTile.position.z + backVector.y * tilesBack * 10) / 10), (int)Mathf.Round((leaderTile.position.x + backVector.x * tilesBack * 10) / 10));
				foundTile = getTileAtPosition(testGridPos);
			}
			if (!foundTile || IsTileTaken(foundTile))
			{
				testGridPos = new Vector2(-(int)Mathf.Round((leaderTile.position.z + backVector.y * tilesBack * 10 + (prefersRight ? rightVector : leftVector).y * 10) / 10), (int)Mathf.Round((leaderTile.position.x + backVector.x * tilesBack * 10 + (prefersRight ? rightVector : leftVector).x * 10) / 10));
				foundTile = getTileAtPosition(testGridPos);
			}
			if (!foundTile || IsTileTaken(foundTile))
			{
				testGridPos = new Vector2(-(int)Mathf.Round((leaderTile.position.z + backVector.y * tilesBack * 10 + (prefersRight ? leftVector : rightVector).y * 10) / 10), (int)Mathf.Round((leaderTile.position.x + backVector.x * tilesBack * 10 + (prefersRight ? leftVector : rightVector).x * 10) / 10));
				foundTile = getTileAtPosition(testGridPos);
			}
			if (!foundTile || IsTileTaken(foundTile))
			{
				foundTile = null;
				tilesBack++;
			}
		}
		return foundTile;
	}
	
	/// <summary>
	/// A tile counts as taken when the dungeon reports it not selectable, it is unraised water, an
	/// entity stands on it, it holds an active destructable, or it already appears in
	/// gPlayerTileList. Callers check the tile for null before calling.
	/// </summary>
	public virtual bool IsTileTaken (Transform testTile)
	{
		var targetTileInfo = testTile.GetComponent(typeof(TileInfo)) as TileInfo;
		if(!gDungeon.positionSelectable(testTile,true) || (targetTileInfo && targetTileInfo.bWater && !targetTileInfo.bWaterRaised) || (targetTileInfo && targetTileInfo.getEntity()) || (targetTileInfo && targetTileInfo.gDestructable && targetTileInfo.gDestructable.gameObject.active))
		{
            Debug.Log("Tile is taken: " + gDungeon.positionSelectable(testTile, true) + ", tileInfo: " + targetTileInfo + (targetTileInfo ? ", isWater: " + targetTileInfo.bWater + ", Raised:" + targetTileInfo.bWaterRaised + ", Entity?" + targetTileInfo.getEntity() + ", Destructable?" + targetTileInfo.gDestructable : ""));
			return true;
		}
		else
			for (var i = 0; i < gPlayerTileList.Length; i++)
				if (testTile == gPlayerTileList[i])
					return true;
		return false;
	}
	
	/// <summary>
	/// Handles a click on thisTile, with targetObj as the object clicked on it, if any. Returns
	/// true when the click was consumed and false when it was rejected or no branch applied. The
	/// three main branches are the active entity's own tile, the tile already in gSelection, and
	/// any other tile.
	/// </summary>
	public virtual bool SelectTile (Transform thisTile,Transform targetObj)
	{	
		if(!gEntity)
		{
			myGUI.SetAttackEnabled(false,null,null,null,false);
			return false;
		}

		var sourceInfo = gEntity.GetComponent(typeof(EntityInfo)) as EntityInfo;
		var sourcePlayerInfo = gEntity.GetComponent(typeof(PlayerInfo)) as PlayerInfo;
		
		EntityInfo targetInfo = null;
		
		if(!sourceInfo)
		{
			myGUI.SetAttackEnabled(false,null,null,null,false);
			return false;
		}
		
		var j = 0;
		var bValid = targetObj != null;
		
		CachedPath tempPathObj = null;
		// During a normal player turn, a bare tile click must match a path-cache entry whose path
		// is valid, unblocked and in range. Clicks on an object skip this check.
		if (bPlayerTurn && !bFreeMove)
		{
			if (!bValid)
			{
				for (j = 0; j < sourceInfo.gPathCache.length; j++)
				{
					tempPathObj = (CachedPath)sourceInfo.gPathCache[j];
					if (tempPathObj.pathTransform == thisTile)
					{
						if (tempPathObj.pathValid && !tempPathObj.pathBlocked && !tempPathObj.pathOutOfRange)
							bValid = true;

                        // The loop stops at the first cache entry for the tile, so a later entry
                        // for the same tile cannot validate it.
                        break;
					}
				}
			}
			if (!bValid)
				return false;
		}
		
		myGUI.SetAttackEnabled(false,null,null,null,false);
		
		
		// While a tutorial event is running or waiting for a selection, only the awaited object or
		// tile gets through. Picking an awaited object narrows the wait to that one and sends
		// ATTACKTARGET to the event.
		if(myGUI.GetCurrentEvent() && bPlayerTurn)
		{
			if (myGUI.GetCurrentEvent().WaitingForAttack())
				bTutorialAttack = true;
			if(waitForSelectionTarget || waitForSelectionTarget2 ||myGUI.GetCurrentEvent().EventRunning())
			{
				if(targetObj && (targetObj == waitForSelectionTarget || targetObj == waitForSelectionTarget2))
				{
					waitForSelectionTarget = targetObj;
					waitForSelectionTarget2 = null;
					myGUI.GetCurrentEvent().ProcessInput(ActionEvent.EventCodes.ATTACKTARGET);
				}
				else if (thisTile && thisTile == waitForSelectionTarget)
					myGUI.GetCurrentEvent().ProcessInput(ActionEvent.EventCodes.ATTACKTARGET);
				else
					return false;
			}
		}

		if(!targetObj)
			cameraScript.ToggleEnemyHealthBars(false);

			
		if(sourceInfo.GetTile() == thisTile)
		{
			// An enemy defends itself with its last attack when it can and is not already
			// defending. Otherwise selection moves on through cycleEntity.
			if(sourceInfo.IsEnemy)
			{
				if(sourceInfo.bCanDefend && !sourceInfo.HasDefendStatus())
				{
					sourceInfo.setCurrentAttackIndex(sourceInfo.getNumAttacks()-1);
					sourceInfo.MakeAttack(sourceInfo.transform,thisTile,0);
				}
				else
				{
					cycleEntity(true);
				}
				return true;
			}
			else
			{
				var attRange = (int)sourceInfo.getRange().y;
				var maxRange = sourceInfo.GetAttackArea();
				// An area attack centred on the user (range 0, positive area) fires at once on the
				// first click.
				if(maxRange > 0 && attRange == 0 && !sourceInfo.HasAttacked())
				{
					gAoECounter = 0;
					sourceInfo.MakeAttack(gEntity,thisTile,0);
					ClearSelection();
					return true;
				}
				else if((sourceInfo.getCurrentAttackShape() != AttackShapes.Self && !sourceInfo.getCurrentAttack().healing) || sourceInfo.HasAttacked())
				{
					ClearSelection();
					if (sourcePlayerInfo)
					{
						PlayPlayerSelectSound(sourcePlayerInfo);
						sourcePlayerInfo.gPreviousSelection = null;
					}
					return true;
				}
				else
				{
					var attack = sourceInfo.getCurrentAttack();
					var effect = attack.statusEffect.statusType;
					switch (effect)
					{
						// A cure that deals no damage is refused with a message when the user has
						// no status effect to remove.
						case (statusEffects.CURE):
							if (!sourceInfo.HasStatusEffect() && sourceInfo.getCurrentAttack().damageMax <= 0)
							{
								ClearSelection();
								myGUI.AddMessage(DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.INFO, 245));
								return true;
							}
							break;
					}
					if (IsSmartSelect(sourceInfo, sourceInfo))
					{
						ClearSelection();
						return true;
					}
					else
					{
						// Self-targeting takes two clicks. The first sets gOther to the entity and
						// enables the attack button; the second finds gOther already equal to
						// gEntity and makes the attack.
						if(gOther == gEntity)
						{
							sourceInfo.MakeAttack(gEntity,thisTile,0);
							return true;
						}
						ClearSelection();
						gOther = gEntity;
						
						myGUI.SetAttackEnabled(true,sourceInfo.getCurrentAttack(),sourceInfo,sourceInfo,true);
						cachedTile = thisTile;
						cachedTargetObj = targetObj;
						return true;
					}
				}
			}
		}
		else if(thisTile == gSelection)
		{
			// A second click on the selected tile commits the action. A cure aimed at an ally with
			// no status effect is refused, and a range-0 attacker clicking an entity only clears
			// the selection. A door needing a key the inventory lacks is refused with a message;
			// otherwise TakePath runs.
			var targetEntity = gOther?gOther.GetComponent(typeof(EntityInfo)) as EntityInfo:null;
			if (bPlayerTurn && targetEntity && !targetEntity.IsEnemy)
			{
				var attack = sourceInfo.getCurrentAttack();
				var effect = attack.statusEffect.statusType;
				switch (effect)
				{
					case (statusEffects.CURE):
						if (!targetEntity.HasStatusEffect())
						{
							PlayErrorSound();
							myGUI.AddMessage(DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.INFO, 245));
							return true;
						}
						break;
				}
			}
			var keyDoor = (gOther)?(gOther.GetComponent(typeof(DoorInfo)) as DoorInfo):null;
			if(targetEntity && sourceInfo.getRange().y == 0)
				ClearSelection (true);
			else if(keyDoor && keyDoor.keyID != 0 && (myGUI.gInventory.HasDoorKey(keyDoor.keyID) == null))
			{
				PlayErrorSound();
				myGUI.AddMessage(DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.INFO, 246));
				ClearSelection(true);
			}
			else
				TakePath();
			return true;
		}
		else
		{
			// Any other tile goes ahead only when the dungeon reports it selectable; otherwise the
			// method falls through to false.
			var thisObject = thisTile.GetComponent(typeof(ObjectInfo)) as ObjectInfo;
			var thisPos = thisObject.getPosition();
			if(!gDungeon)
				gDungeon = GetComponent(typeof(Dungeon)) as Dungeon;
			if (gDungeon.positionSelectable(thisTile, false))
			{
				gOther = null;
				DestructableInfo targetDestructable = null;
				DynamicInfo targetDynamicInfo = null;
				if(targetObj && targetObj.gameObject.activeSelf && gEntity != targetObj)
				{
					targetInfo = targetObj.GetComponent(typeof(EntityInfo)) as EntityInfo;
					targetDestructable = targetObj.GetComponent(typeof(DestructableInfo)) as DestructableInfo;
					targetDynamicInfo = targetObj.GetComponent(typeof(DynamicInfo)) as DynamicInfo;
					// An ally that IsSmartSelect flags becomes the subject of setEntity instead of
					// a target. For the escort, the click is rejected.
					if(targetObj != gEscort && IsSmartSelect(sourceInfo, targetInfo))
					{
						StartCoroutine( setEntity( targetObj, false ) );
						return true;
					}
					else if (targetObj == gEscort && IsSmartSelect(sourceInfo, targetInfo))
						return false;

					var enemyBehavior = targetObj.GetComponent(typeof(EnemyBehavior)) as EnemyBehavior;
					// An enemy that is not visible is treated as an empty tile: its entity and
					// dynamic info are dropped and gOther stays null.
					if (enemyBehavior && !enemyBehavior.bEnemyVisible)
					{
						targetInfo = null;
						targetDynamicInfo = null;
					}
					else
					{
						cachedTile = thisTile;
						cachedTargetObj = targetObj;
						gOther = targetObj;
						if (bPlayerTurn)
						{
							var targetable = false;

	                        // The attack button is enabled only if the tile has a valid,
	                        // unblocked, in-range entry in the target cache.
	                        for (j = 0; j < sourceInfo.gTargetCache.length; j++)
							{
								tempPathObj = (CachedPath)sourceInfo.gTargetCache[j];
								if (tempPathObj.pathTransform == thisTile)
								{
									if(tempPathObj.pathValid && !tempPathObj.pathBlocked && !tempPathObj.pathOutOfRange)
										targetable = true;
									break;
								}
							}
							myGUI.SetAttackEnabled(true,sourceInfo.getCurrentAttack(),sourceInfo,targetInfo,targetable);
						}
						if(enemyBehavior)
							cameraScript.ToggleEnemyHealthBars(true);
						else
							cameraScript.ToggleEnemyHealthBars(false);
					}
				}
				MakeSelection(thisTile);
				if (sourcePlayerInfo)
					sourcePlayerInfo.gPreviousSelection = (!gOther) ? gSelection : gOther;
				var isValidTarget = TargetValid(sourceInfo, targetInfo, false);
				// A destructable counts as a target even when TargetValid rejects the entity info.
				if(!isValidTarget)
					isValidTarget = targetDestructable != null;
				// A path is requested only for a valid target when CheckForRangedAttack returns
				// false. Both positions are flattened to y=0.
				if(gEntity && isValidTarget && !CheckForRangedAttack(sourceInfo, targetDynamicInfo))
				{
					var seeker = gEntity.GetComponent(typeof(Seeker)) as Seeker;
					if(seeker)
					{
						var v = gEntity.transform.position;
						var startPos = new Vector3(v.x,0,v.z);
						v = gSelection.transform.position;
						var finalPos = new Vector3(v.x,0,v.z);
						if(gOther)
							EnableNodeAtPosition(finalPos,true,4,gOther.GetComponent(typeof(EntityInfo)) as EntityInfo,true);
                        // seeker.grid picks 3 for flying entities, 0 for enemies and 1 for
                        // everything else.
                        seeker.grid = sourceInfo.IsFlying ? 3 : sourceInfo.IsEnemy ? 0 : 1;
						seeker.StartPath(startPos,finalPos);
					}
				}
				else if(!isValidTarget)
					drawMovePath(null);
                return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns false for any of these: a destructable with an enemy source, a destructable with a
	/// healing player source, healing aimed at an enemy, a damaging attack on the source's own
	/// side, a target IsSmartSelect flags, or a source that has attacked. Otherwise it returns
	/// true, including when there is neither a target nor a destructable.
	/// </summary>
	public virtual bool CheckTargetValidity(EntityInfo sourceInfo, EntityInfo targetInfo, DestructableInfo destructable, bool isHealing, bool hasAttacked)
	{
		if ((destructable && sourceInfo.IsEnemy) ||
			(destructable && !sourceInfo.IsEnemy && isHealing) ||
			(targetInfo && isHealing && targetInfo.IsEnemy) ||
			(targetInfo && !isHealing && sourceInfo.IsEnemy == targetInfo.IsEnemy) ||
			IsSmartSelect(sourceInfo, targetInfo) ||
			hasAttacked)
			return false;
		return true;
	}

    /// <summary>
    /// True means the clicked ally should not receive the current attack; SelectTile then calls
    /// setEntity on it or rejects the click. Off the player turn, or for a null or enemy target,
    /// the result is always false.
    /// </summary>
    public virtual bool IsSmartSelect(EntityInfo sourceEntity, EntityInfo targetEntity)
    {
		if (!bPlayerTurn || !targetEntity || targetEntity.IsEnemy)
			return false;
		else if (!sourceEntity.getCurrentAttack().healing || sourceEntity.HasAttacked())
			return true;
		else if (sourceEntity.getCurrentAttackShape() == AttackShapes.Self)
			return (sourceEntity == targetEntity) ? false : true;

		// Otherwise a heal is pointless when the target already has the shield, has no status to
		// cure, or is at full health. Example: a heal on an ally at 10 of 10 health returns true.
		var effect = sourceEntity.getCurrentAttack().statusEffect.statusType;
		switch (effect)
		{
			case (statusEffects.SHIELD):
				if (targetEntity.HasEffect(sourceEntity.getCurrentAttack().statusEffect))
					return true;
				break;
			case (statusEffects.CURE):
				if (!targetEntity.HasStatusEffect())
					return true;
				break;
			default:
				if (targetEntity.getHealth() >= targetEntity.getHealthMax())
					return true;
				break;
		}
		return false;
    }

    /// <summary>
    /// Decides whether the current attack can hit targetInfo. An escort source may only pick
    /// non-enemy targets. With aoeDrawCheck false, a null target counts as valid, which is how
    /// plain moves pass.
    /// </summary>
    public virtual bool TargetValid (EntityInfo sourceInfo, EntityInfo targetInfo, bool aoeDrawCheck)
    {
		var escort = (sourceInfo) ? sourceInfo.GetComponent(typeof(EscortBehavior)) as EscortBehavior : null;
		if (escort)
			return (targetInfo && (!targetInfo.IsEnemy)) ? true : false;

		var attack = sourceInfo.getCurrentAttack();
		var shape = sourceInfo.getCurrentAttackShape();
		var attRange = (int)sourceInfo.getRange().y;
		var healing = attack.healing;

		if (!aoeDrawCheck && !targetInfo)
			return true;

		// Self attacks take no target, and AoE attacks take no target at range 0 but need one at
		// longer range. Other shapes need a target. Every case requires the source not to have
		// attacked, and healing never goes to an enemy. Example: a range-2 AoE heal on an ally
		// returns true, and on an enemy returns false.
		switch (shape)
		{
			case AttackShapes.Self:
				if (!targetInfo && !sourceInfo.HasAttacked())
					return true;
				break;
			case AttackShapes.AoE:
				if ((attRange == 0 && !targetInfo && !sourceInfo.HasAttacked()) || (attRange > 0 && targetInfo && !sourceInfo.HasAttacked()))
					if (!healing || !targetInfo || !targetInfo.IsEnemy)
						return true;
				break;
			default:
				if (targetInfo && !sourceInfo.HasAttacked())
					if (!healing || !targetInfo.IsEnemy)
						return true;
				break;
		}
		return false;
    }
}

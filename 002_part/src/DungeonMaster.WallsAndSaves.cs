/*
 * Keeps per-tile save state and turns the camera's facing into wall and door flags for the
 * dungeon, all as members of the partial DungeonMaster class. RemoveWalls reads the camera yaw
 * through GetCurrentRotation, then walks out from every queued wall, door and secret door with
 * RemoveWallIterative, flagging each tile it passes through SetBlockingSight and then emptying the
 * three queues. SaveGame and AutoSaveGame write PlayerPrefs keys and ES2 file tags, and broadcast
 * EasySave to this object and to a few named scene objects. The Save/Load pairs near the end read
 * and write flat per-tile arrays indexed as y * gDungeonWidth + x.
 */
using UnityEngine;

public partial class DungeonMaster : MonoBehaviour
{
    #region Camera

    /// <summary>
    /// Does nothing while camera transparency is off. The queued items are handled by their tile
    /// position, and the camera bin picks the walk directions: along x for bins 0 and 4, along y
    /// for bins 2 and 6, and all four ways for the odd diagonal bins.
    /// </summary>
    public virtual void RemoveWalls()
    {
        int     i;
        
        if( !cameraScript.enableTransparency )
            return;

		// currentRotation must be refreshed before it is compared with oldRotation, or a turn of
		// the camera would go unnoticed until the next call.
		GetCurrentRotation();
		
		// ClearWalls runs only when the bin changes or the target moves, so flags set on earlier
		// calls are kept while the view stays the same.
		if( oldRotation != currentRotation || targetXYChanged)
		{
			ClearWalls();
			
			oldRotation = currentRotation;
			targetXYChanged = false;
		}
        //------------------------------
        Vector2             targetTilePos = ConvertWorldPosToTilePos( gCameraTarget.transform.position );
        WallInfo       wallInfo = null;
        SecretDoorInfo secretInfo = null;
        DoorInfo       doorInfo = null;
        TileInfo tileInfo = null;
        Vector2 tilePos = Vector2.zero;
        // Bins 0 and 4 are the yaws within 15 degrees of 0 and 180, so only the left and right
        // runs are walked.
        if( currentRotation == 0 || currentRotation == 4)
        {
            for( i = 0; i < gTriggeredWallsList.length; i++)
            {
               wallInfo = gTriggeredWallsList[i] as WallInfo;
                if( wallInfo && wallInfo.gInitiallyVisible)
                {
                    tilePos = wallInfo.getPosition();
                    RemoveWallIterative( tilePos, DIRECTIONS.LEFT );
                    RemoveWallIterative( tilePos, DIRECTIONS.RIGHT );
                }
            }
            for( i = 0; i < gTriggeredDoorList.length; i++)
            {
               doorInfo = gTriggeredDoorList[i] as DoorInfo;
                if( doorInfo)
                {
                    // A door is tested by the gInitiallyVisible flag of its tile, not of the door
                    // component, and the tile is looked up with getPosition's components in their
                    // own order.
                    tileInfo = GetTileInfoAtPosition( doorInfo.getPosition() );
                    if( tileInfo && tileInfo.gInitiallyVisible )
                    {
                        // The components are swapped because RemoveWallIterative passes (x, y) to
                        // GetWallAtPosition but (y, x) to GetTileInfoAtPosition. A door whose
                        // getPosition is (4, 9) is therefore walked from (9, 4).
                        tilePos = new Vector2( doorInfo.getPosition().y, doorInfo.getPosition().x);
                        RemoveWallIterative( tilePos, DIRECTIONS.LEFT );
                        RemoveWallIterative( tilePos, DIRECTIONS.RIGHT );
                    }
                }
            }
            for( i = 0; i < gTriggeredSecretList.length; i++)
            {
               secretInfo = gTriggeredSecretList[i] as SecretDoorInfo;
                if( secretInfo && secretInfo.gInitiallyVisible)
                {
                    tilePos = new Vector2( secretInfo.getPosition().y, secretInfo.getPosition().x);
                    RemoveWallIterative( tilePos, DIRECTIONS.LEFT );
                    RemoveWallIterative( tilePos, DIRECTIONS.RIGHT );
                }
            }
        }
        else if( currentRotation == 2 || currentRotation == 6)
        {
            // Bins 2 and 6, the yaws within 15 degrees of 90 and 270, walk only the up and down
            // runs.
            for( i = 0; i < gTriggeredWallsList.length; i++)
            {
               wallInfo = gTriggeredWallsList[i] as WallInfo;
                if( wallInfo && wallInfo.gInitiallyVisible)
                {
                    tilePos = wallInfo.getPosition();
                    RemoveWallIterative( tilePos, DIRECTIONS.UP );
                    RemoveWallIterative( tilePos, DIRECTIONS.DOWN );
                }
            }
            for( i = 0; i < gTriggeredDoorList.length; i++)
            {
               doorInfo = gTriggeredDoorList[i] as DoorInfo;
                if( doorInfo)
                {
                    tileInfo = GetTileInfoAtPosition( doorInfo.getPosition() );
                    if( tileInfo && tileInfo.gInitiallyVisible )
                    {
                        tilePos = new Vector2( doorInfo.getPosition().y, doorInfo.getPosition().x);
                        RemoveWallIterative( tilePos, DIRECTIONS.UP );
                        RemoveWallIterative( tilePos, DIRECTIONS.DOWN );
                    }
                }
            }
            for( i = 0; i < gTriggeredSecretList.length; i++)
            {
               secretInfo = gTriggeredSecretList[i] as SecretDoorInfo;
                if( secretInfo && secretInfo.gInitiallyVisible)
                {
                    tilePos = new Vector2( secretInfo.getPosition().y, secretInfo.getPosition().x);
                    RemoveWallIterative( tilePos, DIRECTIONS.UP );
                    RemoveWallIterative( tilePos, DIRECTIONS.DOWN );
                }
            }
        }
        else
        {
            // The odd bins 1, 3, 5 and 7 are diagonal views, where a run in any of the four
            // directions may need flagging.
            for( i = 0; i < gTriggeredWallsList.length; i++)
            {
               wallInfo = gTriggeredWallsList[i] as WallInfo;
                if( wallInfo && wallInfo.gInitiallyVisible)
                {
                    tilePos = wallInfo.getPosition();
                    
                    RemoveWallIterative( tilePos, DIRECTIONS.LEFT );
                    RemoveWallIterative( tilePos, DIRECTIONS.RIGHT );
                    RemoveWallIterative( tilePos, DIRECTIONS.UP );
                    RemoveWallIterative( tilePos, DIRECTIONS.DOWN );
                }
            }
            for( i = 0; i < gTriggeredDoorList.length; i++)
            {
               doorInfo = gTriggeredDoorList[i] as DoorInfo;
                if( doorInfo)
                {
                    tileInfo = GetTileInfoAtPosition( doorInfo.getPosition() );
                    if( tileInfo && tileInfo.gInitiallyVisible )
                    {
                        tilePos = new Vector2( doorInfo.getPosition().y, doorInfo.getPosition().x);
                        RemoveWallIterative( tilePos, DIRECTIONS.LEFT );
                        RemoveWallIterative( tilePos, DIRECTIONS.RIGHT );
                        RemoveWallIterative( tilePos, DIRECTIONS.UP );
                        RemoveWallIterative( tilePos, DIRECTIONS.DOWN );
                    }
                }
            }
            for( i = 0; i < gTriggeredSecretList.length; i++)
            {
               secretInfo = gTriggeredSecretList[i] as SecretDoorInfo;
                if( secretInfo && secretInfo.gInitiallyVisible)
                {
                    tilePos = new Vector2( secretInfo.getPosition().y, secretInfo.getPosition().x);
                    
                    RemoveWallIterative( tilePos, DIRECTIONS.LEFT );
                    RemoveWallIterative( tilePos, DIRECTIONS.RIGHT );
                    RemoveWallIterative( tilePos, DIRECTIONS.UP );
                    RemoveWallIterative( tilePos, DIRECTIONS.DOWN );
                }
            }
        }
        //now clear the arrays
        gTriggeredWallsList.Clear();
        // Every queued item is dropped, including doors whose tile lookup failed, so each trigger
        // is handled once and then needs queueing again.
        gTriggeredDoorList.Clear();
        gTriggeredSecretList.Clear();
    }
    /// <summary>
    /// Sorts the camera's yaw into eight bins. The even bins 0, 2, 4 and 6 cover 15 degrees either
    /// side of 0, 90, 180 and 270, and the odd bins fill the gaps between them. For example, a yaw
    /// of 350 gives 0, 100 gives 2, 120 gives 3 and 300 falls through to 7.
    /// </summary>
    public virtual void GetCurrentRotation()
    {
           var euler = gCamera.transform.eulerAngles;
           if(euler.y >= 345 || euler.y <= 15)
                 currentRotation= 0;
           else if(euler.y > 15 && euler.y < 75)
                 currentRotation= 1;
           else if(euler.y >= 75 && euler.y <= 105)
                 currentRotation= 2;
           else if(euler.y > 105 && euler.y < 165)
                 currentRotation= 3;
           else if(euler.y >= 165 && euler.y <= 195)
                 currentRotation= 4;
           else if(euler.y > 195 && euler.y < 255)
                 currentRotation= 5;
           else if(euler.y >= 255 && euler.y <= 285)
                 currentRotation= 6;
           else
                 currentRotation= 7;
    }
	
	/// <summary>
	/// Walks from targetTilePos one tile at a time in direction, at offset 1, 2, 3 and so on,
	/// flagging each wall, door or secret door that is not flagged yet. It stops at the first tile
	/// that is empty or already flagged. The start tile is never part of the walk; it is handled
	/// after the loop.
	/// </summary>
	public virtual void	RemoveWallIterative( Vector2 targetTilePos, DIRECTIONS direction)
	    {
	        bool            bContinue, bIsDoor;
	        WallInfo       wallInfo = null, searchWall = null;
            DoorInfo       doorInfo = null;
            SecretDoorInfo secretInfo = null;
            TileInfo tileInfo = null;
	        Vector2         searchPos;
	        // index is recomputed at each step from the row-major layout y * gDungeonWidth + x.
	        int             offset = 1, index;
	        
	        bContinue = true;
	        
	        // The walk ends only on an empty tile or an already flagged one, so a second walk over
	        // the same run stops at once.
	        while( bContinue)
	        {
	            if( direction == DIRECTIONS.LEFT )
	            {
	               wallInfo = GetWallAtPosition( new Vector2( targetTilePos.x - offset, targetTilePos.y ) );
	                index = (int)(targetTilePos.y * gDungeon.gDungeonWidth + (targetTilePos.x - offset));
	            }
	            else if( direction == DIRECTIONS.RIGHT )
	            {
	               wallInfo = GetWallAtPosition( new Vector2( targetTilePos.x + offset, targetTilePos.y ) );
	                index = (int)(targetTilePos.y * gDungeon.gDungeonWidth + (targetTilePos.x + offset));
	            }
	            else if( direction == DIRECTIONS.UP )
	            {
	               wallInfo = GetWallAtPosition( new Vector2( targetTilePos.x, targetTilePos.y + offset ) );
	                index = (int)((targetTilePos.y + offset) * gDungeon.gDungeonWidth + targetTilePos.x);
	            }
	            else
	            {
	               wallInfo = GetWallAtPosition( new Vector2( targetTilePos.x, targetTilePos.y - offset) );
	                index = (int)((targetTilePos.y - offset) * gDungeon.gDungeonWidth + targetTilePos.x);
	            }
	            // With no wall at the step, the tile at the same step is tried for a door or
	            // secret door, with its coordinates passed as (y, x). Only a tile whose object is
	            // active can match.
	            if( !wallInfo)
                {
                    if( direction == DIRECTIONS.LEFT)
                        tileInfo = GetTileInfoAtPosition( new Vector2( targetTilePos.y, targetTilePos.x - offset ) );
                    else if( direction == DIRECTIONS.RIGHT)
                        tileInfo = GetTileInfoAtPosition( new Vector2( targetTilePos.y, targetTilePos.x + offset ) );
                    else if( direction == DIRECTIONS.UP)
                        tileInfo = GetTileInfoAtPosition( new Vector2( targetTilePos.y + offset, targetTilePos.x ) );
                    else
                        tileInfo = GetTileInfoAtPosition( new Vector2( targetTilePos.y - offset, targetTilePos.x ) );
                    
                    doorInfo = ( tileInfo && tileInfo.gObject && tileInfo.gObject.active ? tileInfo.gObject.GetComponent(typeof(DoorInfo)) as DoorInfo : null );
                    // A tile is tested for a secret door only when it has no door component, so a
                    // door takes precedence.
                    if( !doorInfo)
                        secretInfo = ( tileInfo && tileInfo.gObject && tileInfo.gObject.active ? tileInfo.gObject.GetComponent(typeof(SecretDoorInfo)) as SecretDoorInfo : null );
                }
                
                // The branches go wall, then door, then secret door, so a wall found at this step
                // wins even if doorInfo or secretInfo still hold a value from an earlier step.
                if(wallInfo != null)
                {
                   if( !wallInfo.GetBlockingSight() )
                    {   
                        // searchWall ends up as the last wall flagged in this walk, the one just
                        // before the step that stopped it.
                        searchWall = wallInfo;
                        wallInfo.SetBlockingSight(true);
                        gHiddenWallsList[wallInfo.GetHiddenWallIndex()] = true;
                    }
                    else
                        bContinue = false;
                }
                else if( doorInfo != null)
                {
                   // Doors are flagged without any list entry, unlike walls in gHiddenWallsList
                   // and secret doors pushed onto gHiddenSecretList.
                   if( !doorInfo.GetBlockingSight() )
                        doorInfo.SetBlockingSight(true);
                    else
                        bContinue = false;
                }
                else if( secretInfo != null)
                {
                   if( !secretInfo.GetBlockingSight() )
                    {
                        secretInfo.SetBlockingSight(true);
                        gHiddenSecretList.Push( secretInfo );
                    }
                    else
                        bContinue = false;
                }
                else
                    bContinue = false;
	            
	            // The offset grows even on the stopping step, but the loop has already been told
	            // to end.
	            offset++;
	        }
	        
	        // The last wall of the run gets its flag cleared again when walls sit on both sides of
	        // it across the walk. For a LEFT or RIGHT walk that ends at (3, 3), walls at (3, 2)
	        // and (3, 4) clear it; for UP or DOWN the test uses (2, 3) and (4, 3). Its
	        // gHiddenWallsList entry stays true.
	        if( searchWall)
	        {
	            searchPos = searchWall.getPosition();
            	    
                var wallAtLeft = GetWallAtPosition( new Vector2( searchPos.x, searchPos.y - 1 ) );
                var wallAtRight = GetWallAtPosition( new Vector2( searchPos.x, searchPos.y + 1 ) );
                var wallAtUp = GetWallAtPosition( new Vector2( searchPos.x + 1, searchPos.y ) );
                var wallAtDown = GetWallAtPosition( new Vector2( searchPos.x - 1, searchPos.y ) );
                if( direction == DIRECTIONS.LEFT || direction == DIRECTIONS.RIGHT )
                {
                    if( wallAtLeft && wallAtRight)
                        searchWall.SetBlockingSight( false );
                }
                if( direction == DIRECTIONS.UP || direction == DIRECTIONS.DOWN)
                {
                    if( wallAtUp && wallAtDown)
                        searchWall.SetBlockingSight( false );
                }
	        }
	        //------------------------------------------
	        wallInfo = GetWallAtPosition( new Vector2( targetTilePos.x, targetTilePos.y ) );
	        index = (int)(targetTilePos.y * gDungeon.gDungeonWidth + targetTilePos.x);
	        // A wall on the start tile itself is flagged after the walk. The walk begins at offset
	        // 1, so this flag does not stop the second walk made from the same tile.
	        if( wallInfo != null)
	        {
	            wallInfo.SetBlockingSight(true);
                gHiddenWallsList[wallInfo.GetHiddenWallIndex()] = true;
	        }
	    }
	    #endregion
	
	/// <summary>
	/// Saving is allowed only when gEntity has an EntityInfo that is not moving, input is not
	/// blocked and it is the player's turn. In every other case the reason is logged and false is
	/// returned, with myEntity shown as null when gEntity is missing.
	/// </summary>
	public virtual bool	CanSave()
	    {
	        EntityInfo    myEntity = null;
	        
	        if( gEntity)
	        {
	            myEntity = gEntity.GetComponent(typeof(EntityInfo)) as EntityInfo;
	            
	            if( myEntity && !myEntity.IsMoving() && !gBlockInput && bPlayerTurn)
	                return true;
	        }
	        
	        Debug.Log("Can't Save - " + myEntity + ", " + gBlockInput + ", " + bPlayerTurn );
	        return false;
	    }
	
	/// <summary>
	/// Writes the manual save to UserEasySave.txt and to PlayerPrefs keys with the User prefix.
	/// forceSave skips the CanSave test, but nothing is saved for a challenge dungeon or when no
	/// DungeonBuilder is on this object, although the warning is logged either way.
	/// </summary>
	public virtual void	SaveGame( bool forceSave )
	{
	    Debug.LogWarning("GAME SAVING!!!" );
				
		if( forceSave || CanSave() )
		{
            if( gDungeon.bChallenge)
                return;

		    //deactivated tiles
		    DungeonBuilder dungeonBuilder = GetComponent(typeof(DungeonBuilder)) as DungeonBuilder;
		    if( dungeonBuilder )
		    {
		        int 	saveIndex = dungeonBuilder.gSaveIndex;
                int     savePriority = 0;
                int     saveType = 2;   //Both
                int     i;
		        
		        // SaveLevel is also written by AutoSaveGame, so it holds the index of whichever
		        // save ran last.
		        PlayerPrefs.SetInt("SaveLevel", saveIndex);
		        PlayerPrefs.SetString("userSaveDate", System.DateTime.Now.ToString());
                // The file is deleted before the broadcast and the ES2 writes below, so no tag
                // from an earlier manual save outlives this one.
                ES2.Delete("UserEasySave.txt");

                // BroadcastMessage reaches this object and its children, and each one receives its
                // own SaveMessage holding saveType 2 and the save index.
                gameObject.BroadcastMessage( "EasySave", new SaveMessage(saveType, saveIndex));

                Debug.LogWarning("Game Saving UserSave: " + sDeadList.length);
                // The ES2 "file?tag=name" path keeps many values in one file. This list goes in
                // whole as a string array and then again as tags for each name.
                ES2.Save( (string[])sDeactivatedThisTurnList.ToBuiltin(typeof(string)), "UserEasySave.txt" + "?tag=sDeactivatedThisTurnList");
                
                // Each deactivated name gets two tags built from it, for example "XIsActive" set
                // to false and "XcurHealth" set to 0 for a name X.
                for( i = 0; i < sDeactivatedThisTurnList.length; i++)
                {
                    ES2.Save( false, "UserEasySave.txt" + "?tag=" + sDeactivatedThisTurnList[i] + "IsActive");
                    ES2.Save( 0, "UserEasySave.txt" + "?tag=" + sDeactivatedThisTurnList[i] + "curHealth");
                } 
                
                // A triggered name also gets IsActive false, plus bTriggered true.
                for( i = 0; i < sTriggeredThisTurnList.length; i++)
                {
                   ES2.Save( false, "UserEasySave.txt" + "?tag=" + sTriggeredThisTurnList[i] + "IsActive");
                    ES2.Save( true, "UserEasySave.txt" + "?tag=" + sTriggeredThisTurnList[i] + "bTriggered");
                }

                // The count is written ahead of the numbered entries so a reader knows how many to
                // fetch. For a list of "A" and "B" this writes sDeadListCount 2, sDeadList0 "A"
                // and sDeadList1 "B".
                ES2.Save( sDeadList.length, "UserEasySave.txt" + "?tag=sDeadListCount");
               
                for( i = 0; i < sDeadList.length; i++)
                { 
                    Debug.Log("ESSave: DeadList " + sDeadList[i]);
                    ES2.Save( (string)sDeadList[i], "UserEasySave.txt" + "?tag=sDeadList" + i);
                }

                // Spawned rewards follow the same count-plus-index scheme under GoldRewardCount
                // and GoldReward0, GoldReward1 and so on.
                ES2.Save( sSpawnedRewards.length, "UserEasySave.txt" + "?tag=GoldRewardCount");

                for( i = 0; i < sSpawnedRewards.length; i++)
                {
                    Debug.Log("ESSave: Saving spawned gold at: " + sSpawnedRewards[i]);
                    ES2.Save( (string)sSpawnedRewards[i], "UserEasySave.txt" + "?tag=GoldReward" + i);
                }

                //goblins
                GameObject myPool = GameObject.Find("GoblinPool");
                // Each named object is found by GameObject.Find and broadcast to only if it exists
                // in the scene, so a level without goblins or cages just skips that step.
                if( myPool)
                    myPool.BroadcastMessage( "EasySave", new SaveMessage(saveType, saveIndex));

                //undead
                GameObject undead = GameObject.Find("Reanimator");
                if( undead)
                   undead.BroadcastMessage( "EasySave", new SaveMessage(saveType, saveIndex));

                //phylactery chance
                GameObject phylactery = GameObject.Find("Phylactery");
                if( phylactery)
                    phylactery.BroadcastMessage( "EasySave", new SaveMessage(saveType, saveIndex));
                
                //caged goblins
                GameObject cages = GameObject.Find("Cages");
                if( cages)
                    cages.BroadcastMessage( "EasySave", new SaveMessage(saveType, saveIndex));
                
                PlayerPrefsX.SetIntArray( "UserInventoryIDList", myGUI.gInventory.gInventoryIDList);
                PlayerPrefsX.SetIntArray( "UserInventoryCountList", myGUI.gInventory.gInventoryCountList);
		        // GoldAmount has no User or Auto prefix, so the manual and the auto save share one
		        // gold value.
		        PlayerPrefs.SetInt( "GoldAmount", myGUI.gInventory.gGoldAmount );
            }
		}
	}
	
	/// <summary>
	/// Writes an automatic save to AutoEasySave.txt and to Auto-prefixed keys, with saveType 1 and
	/// no CanSave test. It skips challenge dungeons and objects lacking a DungeonBuilder, yet still
	/// calls ShowAutoSaveGame(false) at the end in every case.
	/// </summary>
	public virtual void	AutoSaveGame()
	{
	    Debug.Log("Trying to Auto Save...");
	    //deactivated tiles
		    DungeonBuilder dungeonBuilder = GetComponent(typeof(DungeonBuilder)) as DungeonBuilder;
		    if( dungeonBuilder && !gDungeon.bChallenge)
		    {
                int 	saveIndex = dungeonBuilder.gSaveIndex;
                int     savePriority = 0;
                int     saveType = 1;   //Auto
                int     i;
		        
		        PlayerPrefs.SetInt("SaveLevel", saveIndex);
		        PlayerPrefs.SetString("autoSaveDate", System.DateTime.Now.ToString());
		        // The auto file is deleted first, just as the manual file is.
		        ES2.Delete("AutoEasySave.txt");        

                gameObject.BroadcastMessage( "EasySave", new SaveMessage(saveType, saveIndex));

                Debug.Log("ESSave: " + sDeactivatedThisTurnList.length);

                // Unlike SaveGame, the deactivated list is not stored here as a whole array; only
                // the IsActive and curHealth tags for each name are written.
                for( i = 0; i < sDeactivatedThisTurnList.length; i++)
                {
                    Debug.Log("ESSave: Disabling " + sDeactivatedThisTurnList[i]);
                    ES2.Save( false, "AutoEasySave.txt" + "?tag=" + sDeactivatedThisTurnList[i] + "IsActive");
                    ES2.Save( 0, "AutoEasySave.txt" + "?tag=" + sDeactivatedThisTurnList[i] + "curHealth");
                }

                for( i = 0; i < sTriggeredThisTurnList.length; i++)
                {
                    Debug.Log("ESSave: Disabling Triggered " + sTriggeredThisTurnList[i]);
                    ES2.Save( false, "AutoEasySave.txt" + "?tag=" + sTriggeredThisTurnList[i] + "IsActive");
                    ES2.Save( true, "AutoEasySave.txt" + "?tag=" + sTriggeredThisTurnList[i] + "bTriggered");
                }

                ES2.Save( sDeadList.length, "AutoEasySave.txt" + "?tag=sDeadListCount");

                for( i = 0; i < sDeadList.length; i++)
                {
                    Debug.Log("ESSave: DeadList " + sDeadList[i]);
                    ES2.Save( (string)sDeadList[i], "AutoEasySave.txt" + "?tag=sDeadList" + i);
                }

                ES2.Save( sSpawnedRewards.length, "AutoEasySave.txt" + "?tag=GoldRewardCount");

                for( i = 0; i < sSpawnedRewards.length; i++)
                {
                    Debug.Log("ESSave: Saving spawned gold at: " + sSpawnedRewards[i]);
                    ES2.Save( (string)sSpawnedRewards[i], "AutoEasySave.txt" + "?tag=GoldReward" + i);
                }
                
                //goblins
                GameObject myPool = GameObject.Find("GoblinPool");
                if( myPool)
                    myPool.BroadcastMessage( "EasySave", new SaveMessage(saveType, saveIndex) );

                //undead
                GameObject undead = GameObject.Find("Reanimator");
                if( undead)
                   undead.BroadcastMessage( "EasySave", new SaveMessage(saveType, saveIndex) );

                //phylactery chance
                GameObject phylactery = GameObject.Find("Phylactery");
                if( phylactery)
                    phylactery.BroadcastMessage( "EasySave", new SaveMessage(saveType, saveIndex) );
                
                //caged goblins
                GameObject cages = GameObject.Find("Cages");
                if( cages)
                    cages.BroadcastMessage( "EasySave", new SaveMessage(saveType, saveIndex) );
                
                // The inventory arrays are saved with PlayerPrefsX under Auto keys, separate from
                // the User keys of a manual save.
                PlayerPrefsX.SetIntArray( "AutoInventoryIDList", myGUI.gInventory.gInventoryIDList);
                PlayerPrefsX.SetIntArray( "AutoInventoryCountList", myGUI.gInventory.gInventoryCountList);
		        PlayerPrefs.SetInt( "GoldAmount", myGUI.gInventory.gGoldAmount );
            }
	    
	    
		//done.
		myGUI.ShowAutoSaveGame(false);
	}
	
	/// <summary>
	/// Marks a tile's fog as seen at the row-major index y * gDungeonWidth + x. With a width of 20,
	/// tile (3, 2) maps to 43. Tiles outside the map are ignored, and no call here ever sets an
	/// entry back to false.
	/// </summary>
	public virtual void	SaveFogVisibility( Vector2 tilePos)
    {
        if( tilePos.y < 0 || tilePos.y >= gDungeon.gDungeonHeight || tilePos.x < 0 || tilePos.x >= gDungeon.gDungeonWidth)
            return;

        int index = (int)(tilePos.y * gDungeon.gDungeonWidth + tilePos.x);
        gFogVisibilitySave[index] = true; 
    }

    /// <summary>
    /// Returns false when gDungeon is missing or the tile is off the map, so callers cannot tell
    /// that case apart from fog that was never seen.
    /// </summary>
    public virtual bool	LoadFogVisibility( Vector2 tilePos)
    {
        if( !gDungeon || tilePos.y < 0 || tilePos.y >= gDungeon.gDungeonHeight || tilePos.x < 0 || tilePos.x >= gDungeon.gDungeonWidth)
            return false;

        int index = (int)(tilePos.y * gDungeon.gDungeonWidth + tilePos.x);
		return gFogVisibilitySave[index];
    }
	
	/// <summary>
	/// Stores a reward amount at the same row-major index. gDungeon is fetched from this object
	/// first if it is not set yet, which lets this be called before the others.
	/// </summary>
	public virtual void	SaveReward( Vector2 tilePos, int amount)
   {
       if( !gDungeon)
	       gDungeon = GetComponent(typeof(Dungeon)) as Dungeon;

        if( tilePos.y < 0 || tilePos.y >= gDungeon.gDungeonHeight || tilePos.x < 0 || tilePos.x >= gDungeon.gDungeonWidth)
            return;

        int index = (int)(tilePos.y * gDungeon.gDungeonWidth + tilePos.x);
        gRewardSave[index] = amount; 
    }

    /// <summary>
    /// Returns 0 for a missing dungeon or an off-map tile, the same value an unset entry holds by
    /// default.
    /// </summary>
    public virtual int	LoadReward( Vector2 tilePos)
    {
        if( !gDungeon || tilePos.y < 0 || tilePos.y >= gDungeon.gDungeonHeight || tilePos.x < 0 || tilePos.x >= gDungeon.gDungeonWidth)
            return 0;

        int index = (int)(tilePos.y * gDungeon.gDungeonWidth + tilePos.x);
		return gRewardSave[index];
    }
	
	/// <summary>
	/// Stores whether the water at a tile is raised. Like SaveFogVisibility, it reads gDungeon
	/// without testing it first.
	/// </summary>
	public virtual void	SaveWaterLevel( Vector2 tilePos, bool raised)
    {
        if( tilePos.y < 0 || tilePos.y >= gDungeon.gDungeonHeight || tilePos.x < 0 || tilePos.x >= gDungeon.gDungeonWidth)
            return;

        int index = (int)(tilePos.y * gDungeon.gDungeonWidth + tilePos.x);
        gWaterLevelSave[index] = raised; 
    }

    /// <summary>
    /// Returns false when gDungeon is missing or the tile is off the map, the same result as water
    /// that is not raised.
    /// </summary>
    public virtual bool	LoadWaterLevel( Vector2 tilePos)
    {
        if( !gDungeon || tilePos.y < 0 || tilePos.y >= gDungeon.gDungeonHeight || tilePos.x < 0 || tilePos.x >= gDungeon.gDungeonWidth)
            return false;

        int index = (int)(tilePos.y * gDungeon.gDungeonWidth + tilePos.x);
		return gWaterLevelSave[index];
    }
}

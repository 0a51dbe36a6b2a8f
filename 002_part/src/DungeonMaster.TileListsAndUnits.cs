/*
 * Builds lists of candidate tiles for ranged, blast, charge, move and interaction targeting on the
 * dungeon grid, and keeps the entity rosters that the turn logic reads. Grid coordinates come from
 * world positions as (-z/10, x/10), so one tile spans ten world units. Every tile candidate passes
 * through TestTileAtPosition, which combines the Dungeon's selectability test, a tile occupancy
 * check and a line-of-sight raycast. registerEntity fills gPlayerList, gEnemyList and gEscort when
 * EnableEntity runs, and KillEntity and CleanEntityFromLists empty them again. CheckEnemySight,
 * cycleEntity and CreateMoveTileCache read those rosters according to bPlayerTurn and bFreeMove,
 * and the tile lookups fetch gDungeon lazily from the same GameObject.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;

public partial class DungeonMaster : MonoBehaviour {

    /// <summary>
    /// Tests the tiles at exactly Manhattan distance rangeToTest from targetObj, which form a
    /// diamond ring rather than a filled area. Each loop pass tests one tile on each of the four
    /// edges, so 4 * rangeToTest candidates are tested with no repeats. For rangeToTest 2 the
    /// passes give (x,y-2), (x-2,y), (x,y+2), (x+2,y) and then (x-1,y-1), (x-1,y+1), (x+1,y+1),
    /// (x+1,y-1). A range of zero or less yields an empty list.
    /// </summary>
    public virtual Array CreateTileListForRanged(int rangeToTest, Transform targetObj, bool AoECheck) {
        Array tileList = new Array();
        Transform tile;
        Vector2 tileCoordinates = new Vector2();
        // World position to grid: grid x is -z/10 and grid y is x/10, so an object at world (30,
        // 0, -50) sits on grid (5, 3).
        Vector2 objCoordinates = new Vector2(-targetObj.position.z / 10f, targetObj.position.x / 10f);
        for(int i=0; i<rangeToTest; i++) {
            tileCoordinates = new Vector2(objCoordinates.x - i, objCoordinates.y - (rangeToTest-i));
            // With AoECheck true, tiles held by other entities still pass TestTileAtPosition;
            // ground, blocks and objects still block.
            tile = TestTileAtPosition(tileCoordinates, targetObj, AoECheck);
            if (tile) tileList.Push(tile);
            tileCoordinates = new Vector2(objCoordinates.x - (rangeToTest - i), objCoordinates.y + i);
            tile = TestTileAtPosition(tileCoordinates, targetObj, AoECheck);
            if (tile) tileList.Push(tile);
            
            tileCoordinates = new Vector2(objCoordinates.x + i, objCoordinates.y + (rangeToTest - i));
            tile = TestTileAtPosition(tileCoordinates, targetObj, AoECheck);
            if (tile) tileList.Push (tile);
            tileCoordinates = new Vector2(objCoordinates.x + (rangeToTest - i), objCoordinates.y - i);
            tile = TestTileAtPosition(tileCoordinates, targetObj, AoECheck);
            if (tile) tileList.Push (tile);
        }
        return tileList;
    }

    /// <summary>
    /// Tests a cross: for each distance from 1 to rangeToTest, the tiles that far straight along
    /// the four axes, so range 3 tests 12 tiles and the centre tile is never included. AoECheck is
    /// false, so a tile held by any entity other than gEntity is dropped. Entities are not in the
    /// raycast mask, so an occupied tile on an arm does not hide the farther tiles on that arm.
    /// </summary>
    public virtual Array CreateTileListForBlast(int rangeToTest, Transform targetObj) {
        Array tileList = new Array();
        Transform tile;
        Vector2 tileCoordinates = new Vector2();
        Vector2 objCoordinates = new Vector2(-targetObj.position.z / 10f, targetObj.position.x / 10f);
        for (int i = 1; i <= rangeToTest; i++) {
            tileCoordinates = new Vector2(objCoordinates.x - i, objCoordinates.y);
            tile = TestTileAtPosition(tileCoordinates, targetObj, false);
            if (tile) tileList.Push(tile);

            tileCoordinates = new Vector2(objCoordinates.x, objCoordinates.y + i);
            tile = TestTileAtPosition(tileCoordinates, targetObj, false);
            if (tile) tileList.Push(tile);

            tileCoordinates = new Vector2(objCoordinates.x + i, objCoordinates.y);
            tile = TestTileAtPosition(tileCoordinates, targetObj, false);
            if (tile) tileList.Push(tile);
            
            tileCoordinates = new Vector2(objCoordinates.x, objCoordinates.y - i);
            tile = TestTileAtPosition(tileCoordinates, targetObj, false);
            if (tile) tileList.Push(tile);
        }
        return tileList;
    }

    /// <summary>
    /// Only the four tiles exactly rangeToTest away along the axes are candidates, and each must
    /// also pass TestTileForCharge. A null result from TestTileAtPosition simply fails that test.
    /// </summary>
    public virtual Array CreateTileListForCharge(int rangeToTest, Transform targetObj) {
        Array tileList = new Array();
        Transform tile;
        Vector2 tileCoordinates = new Vector2();
        Vector2 objCoordinates = new Vector2(-targetObj.position.z / 10f, targetObj.position.x / 10f);
        
        tileCoordinates = new Vector2(objCoordinates.x - rangeToTest, objCoordinates.y);
        tile = TestTileAtPosition(tileCoordinates, targetObj, false);
        if (TestTileForCharge(tile, targetObj))
            tileList.Push(tile);

        tileCoordinates = new Vector2(objCoordinates.x, objCoordinates.y + rangeToTest);
        tile = TestTileAtPosition(tileCoordinates, targetObj, false);
        if (TestTileForCharge(tile, targetObj))
            tileList.Push(tile);

        tileCoordinates = new Vector2(objCoordinates.x + rangeToTest, objCoordinates.y);
        tile = TestTileAtPosition(tileCoordinates, targetObj, false);
        if (TestTileForCharge(tile, targetObj))
            tileList.Push(tile);

        tileCoordinates = new Vector2(objCoordinates.x, objCoordinates.y - rangeToTest);
        tile = TestTileAtPosition(tileCoordinates, targetObj, false);
        if (TestTileForCharge(tile, targetObj))
            tileList.Push(tile);

        return tileList;
    }

    /// <summary>
    /// Reports whether a charge from testTile can run straight and unobstructed to targetObj. If
    /// targetObj is an entity, its current tile is the destination. If targetObj is a tile, that
    /// tile is the destination and targetObj is replaced by the object standing on it, so that hits
    /// on that object count as valid.
    /// </summary>
    public virtual bool TestTileForCharge(Transform testTile, Transform targetObj) {
        Vector3 tileVec = new Vector3();
        Vector3 targetVec = new Vector3();
        
        RaycastHit[] hit = null;
        int groundLayer = 8;
        int blockLayer = 9;
        int entityLayer = 10;
        int breakableLayer = 14;
        int objectLayer = 15;
        int hazardLayer = 16;
        // All six listed layers can obstruct a charge, entities included, unlike the three-layer
        // mask in TestTileAtPosition.
        int layerMask = (1 << groundLayer) | (1 << blockLayer) | (1 << entityLayer) | (1 << breakableLayer) | (1 << objectLayer) | (1 << hazardLayer);

        Vector3 directionVec = new Vector3();
        float distance;
        Transform targetTile = null;

        if (targetObj) {
            EntityInfo entityScript = targetObj.GetComponent(typeof(EntityInfo)) as EntityInfo;
            if (entityScript)
                targetTile = entityScript.GetTile();
            else {
                TileInfo tileScript = targetObj.GetComponent(typeof(TileInfo)) as TileInfo;
                if (tileScript) {
                    targetTile = targetObj;
                    // From here on targetObj is the object on the tile, possibly null, and it is
                    // used only to excuse raycast hits on it.
                    targetObj = tileScript.GetTileObject();
                }
            }
        }
        
        if (testTile && targetTile) {
            // Both points are flattened to height 1, so the direction depends only on the x and z
            // offsets.
            targetVec = new Vector3(targetTile.position.x, 1f, targetTile.position.z); 
            tileVec = new Vector3(testTile.position.x, 1f, testTile.position.z);
            directionVec = (targetVec - tileVec).normalized;

            // Only the four axes of this DungeonMaster's own transform count as straight lines. A
            // diagonal offset fails, and so does a zero offset when both tiles are the same,
            // because normalizing it gives a zero vector that matches no axis. Unity's Vector3
            // comparison allows a tiny tolerance, so float noise in tile positions does not break
            // an axis match.
            if (directionVec != transform.forward && directionVec != transform.right && directionVec != -transform.forward && directionVec != -transform.right)
                return false;

            distance = Vector3.Distance(tileVec, targetVec);
            hit = Physics.RaycastAll(tileVec, directionVec, distance, layerMask);
            int validPathCount = 0;
            // Hits on colliders whose parent is the target object or the acting entity gEntity
            // belong to the charge itself and count as valid; any other hit on the segment is an
            // obstacle. Example: three hits, two on the target and one on something else, leave
            // invalidPathCount at 1 and the charge is refused.
            for (int i = 0; i < hit.Length; i++)
                if (hit[i].transform.parent == targetObj || hit[i].transform.parent == gEntity)
                    validPathCount++;
            
            int invalidPathCount = hit.Length - validPathCount;
            if (invalidPathCount <= 0)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Uses the same target resolution and axis test as TestTileForCharge, at height 3 and without
    /// the obstruction raycast. It therefore only answers whether testTile lies on a straight row
    /// or column with the target tile.
    /// </summary>
    public virtual bool CheckForStraightPath(Transform testTile, Transform targetObj) {
        Vector3 tileVec = new Vector3();
        Vector3 targetVec = new Vector3();
        Vector3 directionVec = new Vector3();

        Transform targetTile = null;
        if (targetObj) {
            EntityInfo entityScript = targetObj.GetComponent(typeof(EntityInfo)) as EntityInfo;
            if (entityScript)
                targetTile = entityScript.GetTile();
            else {
                TileInfo tileScript = targetObj.GetComponent(typeof(TileInfo)) as TileInfo;
                if (tileScript) {
                    targetTile = targetObj;
                    targetObj = tileScript.GetTileObject();
                }
            }
        }

        if (testTile && targetTile) {
            targetVec = new Vector3(targetTile.position.x, 3f, targetTile.position.z);
            tileVec = new Vector3(testTile.position.x, 3f, testTile.position.z);
            directionVec = (targetVec - tileVec).normalized;
            if (directionVec != transform.forward && directionVec != transform.right && directionVec != -transform.forward && directionVec != -transform.right) 
                return false;
            else 
                return true;
        }
        return false;
    }

    /// <summary>
    /// Returns the tile at grid position testPos only if three checks pass; otherwise it returns
    /// null. The Dungeon must report the tile selectable. The tile must be empty, hold gEntity, or
    /// AoECheck must be set. Nothing on the ground, block or object layers may lie between the tile
    /// and targetObj.
    /// </summary>
    public virtual Transform TestTileAtPosition(Vector2 testPos, Transform targetObj, bool AoECheck) {
        Transform tile = getTileAtPosition(testPos);
        // Fetches the Dungeon component on this GameObject if it is not cached yet. The other tile
        // lookups repeat this, so whichever runs first fills gDungeon.
        if (!gDungeon)
            gDungeon = this.GetComponent(typeof(Dungeon)) as Dungeon;
        if (gDungeon.positionSelectable(tile, false)) {
            if (((TileInfo)tile.GetComponent(typeof(TileInfo))).getEntity() == null || ((TileInfo)tile.GetComponent(typeof(TileInfo))).getEntity() == gEntity || AoECheck) {
                // The ray runs from the tile toward targetObj at height 1 for exactly the distance
                // between them, so colliders beyond targetObj are ignored.
                Vector3 tilePos3 = new Vector3(tile.position.x, 1f, tile.position.z);
                Vector3 myPos3 = new Vector3(targetObj.position.x, 1f, targetObj.position.z);
                Vector3 eDir = (myPos3 - tilePos3).normalized;
                float eDist = Vector3.Distance(tilePos3, myPos3);
                int groundLayer = 8;
                int blockLayer = 9;
                int objectLayer = 15;
                int mask = (1 << groundLayer) | (1 << blockLayer) | (1 << objectLayer);
                if (!Physics.Raycast(tilePos3, eDir, eDist, mask))
                    return tile;
            }
        } 
        return null;
    }

    /// <summary>
    /// Lets enemies look for party targets and reacts when a check leaves gStopMove set. On the
    /// player turn every enemy checks either the whole party plus the escort (forceFullCheck) or
    /// only the acting entity. On the enemy turn either every enemy or only gEntity checks against
    /// the whole party plus the escort.
    /// </summary>
    public virtual void CheckEnemySight(bool forceFullCheck) {
        // While gStopMove is already set, the whole check is skipped.
        if (gStopMove) return;

        int i;
        Array pList = null;
        Transform[] eList = null;
        Transform[] pEntity = null;
        EnemyBehavior eScript = null;
        EntityInfo myInfo = !gEntity ? null : gEntity.GetComponent(typeof(EntityInfo)) as EntityInfo;

        if (bPlayerTurn) {
            eList = (Transform[])gEnemyList.ToBuiltin(typeof(Transform));
            for (i = 0; i < eList.Length; i++) {
                eScript = eList[i].GetComponent(typeof(EnemyBehavior)) as EnemyBehavior;
                if (eScript) {
                    if (forceFullCheck) {
                        pList = new Array(gPlayerList);
                        if (gEscort)
                            pList.Push(gEscort);
                        pEntity = (Transform[])pList.ToBuiltin(typeof(Transform));
                    } else {
                        pEntity = new Transform[1];
                        pEntity[0] = gEntity;
                    }
                    // gStopMove is read right after each enemy's check and cleared at the end of
                    // that enemy's pass, so each sighting is handled before the next enemy looks.
                    eScript.CheckEnemyTargets(pEntity, true);
                    // A sighting while the acting entity is moving plays the spotted cue, logs a
                    // red message and halts the move. If the entity is charging or playing an
                    // attack animation, the move is left to finish.
                    if (gStopMove && myInfo && myInfo.IsMoving()) {
                        PlayEnemiesSpotted();
                        myGUI.AddMessage(DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.LOG, 249), Color.red);
                        if (!myInfo.IsCharging() && !myInfo.IsAttackAnimPlaying())
                            myInfo.SetStopMove();
                    }
                    // During free movement a sighting also starts WaitASecond, which ends the free
                    // move once the game is unpaused.
                    if (gStopMove && bFreeMove)
                        StartCoroutine(WaitASecond(0.2f));
                    gStopMove = false;
                }
            }
        } else {
            if (forceFullCheck)
                eList = (Transform[])gEnemyList.ToBuiltin(typeof(Transform));
            else {
                eList = new Transform[1];
                eList[0] = gEntity;
            }
            for (i = 0; i < eList.Length; i++) {
                eScript = !eList[i] ? null : eList[i].GetComponent(typeof(EnemyBehavior)) as EnemyBehavior;
                if (eScript) {
                    pList = new Array(gPlayerList);
                    if (gEscort)
                        pList.Push(gEscort);
                    pEntity = (Transform[])pList.ToBuiltin(typeof(Transform));
                    eScript.CheckEnemyTargets(pEntity, true);
                    if (gStopMove)
                        gStopMove = false;
                }
            }
        }
        pList = null;
    }

    /// <summary>
    /// Waits while the game is paused, checking again every `amount` seconds. Then, if free
    /// movement is still on, it ends it: queues EndGroupMove on this object and TurnOn on the
    /// combat text, re-enables the end-turn control and clears the selection. When the game is not
    /// paused there is no yield, so StartCoroutine runs the whole body at once; the 0.2 passed by
    /// CheckEnemySight is only the polling interval, not a fixed delay.
    /// </summary>
    public virtual IEnumerator WaitASecond(float amount) {
        while (gDMPaused) {
            yield return new WaitForSeconds(amount);
        }
        // bFreeMove is read again after the wait, so if free movement ended during the pause
        // nothing more happens.
        if (bFreeMove) {
            bFreeMove = false;
            AddEventToQueue(gameObject, "EndGroupMove", null);
            AddEventToQueue(combatOnOffText.gameObject, "TurnOn", null);
            myGUI.ToggleEndTurn(true);
            ClearSelection();
        }
    }

    public virtual void AdjustableNotification(bool pauseGame, Vector2 position, Vector2 dimensions, String displayText, GameObject imageToDisplay, SpriteText.Alignment_Type alignment) {
        myGUI.AdjustableNotification(pauseGame, position, dimensions, displayText, imageToDisplay, alignment);
    }

    /// <summary>
    /// Maps a grid position to the tile Transform, or null when the Dungeon has no TileInfo there.
    /// The `!tInfo` test uses Unity's object check, so a destroyed TileInfo also gives null.
    /// </summary>
    public virtual Transform getTileAtPosition(Vector2 thisPos) {
        if (!gDungeon)
            gDungeon = this.GetComponent(typeof(Dungeon)) as Dungeon;
        TileInfo tInfo = gDungeon.GetTileInfo(thisPos);
        return !tInfo ? null : tInfo.transform;
    }

    public virtual TileInfo GetTileInfoAtPosition(Vector2 thisPos) {
        if (!gDungeon)
            gDungeon = this.GetComponent(typeof(Dungeon)) as Dungeon;
        TileInfo tInfo = gDungeon.GetTileInfo(thisPos);
        // The same Unity object check turns a destroyed component into a plain null.
        return !tInfo ? null : tInfo;
    }

    public virtual WallInfo GetWallAtPosition(Vector2 thisPos) {
        if (!gDungeon)
            gDungeon = this.GetComponent(typeof(Dungeon)) as Dungeon;
        return gDungeon.GetWallInfo(thisPos);
    }

    /// <summary>
    /// Returns the cached field as it stands; unlike the lookups above, it does not fetch the
    /// Dungeon component when gDungeon is unset.
    /// </summary>
    public virtual Dungeon GetDungeon() {
        return gDungeon;
    }

    /// <summary>
    /// Sorts an entity into the rosters. Enemies go to gEnemyList, a non-enemy with EscortBehavior
    /// replaces gEscort, and every other entity goes to gPlayerList. The escort is therefore never
    /// in gPlayerList, which is why the party lists built elsewhere in this class push gEscort
    /// separately. The entity must carry EntityInfo, since IsEnemy is read without a check.
    /// </summary>
    public virtual void registerEntity(Transform entity) {
        EntityInfo entityInfo = entity.GetComponent(typeof(EntityInfo)) as EntityInfo;
        if (entityInfo.IsEnemy) {
            gEnemyList.Push(entity);
        } else {
            EscortBehavior escortBehavior = entity.GetComponent(typeof(EscortBehavior)) as EscortBehavior;
            if (escortBehavior)
                gEscort = entity;
            else
                gPlayerList.Push(entity);
        }
    }

    public virtual void registerDoor(DynamicInfo dynamic) {
        gDoorList.Push(dynamic);
    }

    public virtual void registerChest(DynamicInfo dynamic) {
        gChestList.Push(dynamic);
    }

    /// <summary>
    /// Builds the acting entity's path cache from every tile it might move to or act on, and only
    /// on the player turn. With no entity, or on the enemy turn, it only redraws the move
    /// indicators.
    /// </summary>
    public virtual void CreateMoveTileCache() {
        if (gEntity && bPlayerTurn) {
            EntityInfo myInfo = gEntity.GetComponent(typeof(EntityInfo)) as EntityInfo;
            if (myInfo) {
                Array tileList = new Array();
                Array newTileList = new Array();
                int i;
                Vector2 objCoordinates = new Vector2();
                Transform objTile = null;

                if (!bFreeMove) { //Regular movement turn
                    // Move rings from 1 to the movement value, then trap rings from 1 to 3, are
                    // joined into one list.
                    for (i = 1; i <= myInfo.getMovement(); i++) {
                        newTileList = CreateTileListForMove(i, gEntity);
                        tileList = tileList.Concat(newTileList);
                    }
                    for (i = 1; i <= 3; i++) {
                        newTileList = CreateTileListForTraps(i, gEntity);
                        tileList = tileList.Concat(newTileList);
                    }

                    // Interaction reach is movement plus 1 once the entity has attacked. Before
                    // that it is movement plus the maximum range (getRange().y), and the entity's
                    // own tile is added too. Example: movement 4 and range y 3 before attacking
                    // gives interaction rings 1 to 7; after attacking, rings 1 to 5.
                    int rangeToTest = 1;
                    if (!myInfo.bHasAttacked) {
                        objCoordinates = new Vector2(-gEntity.position.z / 10f, gEntity.position.x / 10f);
                        objTile = getTileAtPosition(objCoordinates);
                        tileList.Push(objTile);
                        rangeToTest = (int)myInfo.getRange().y;
                    }
                    rangeToTest = rangeToTest + myInfo.getMovement();
                    for (i = 1; i <= rangeToTest; i++) {
                        newTileList = CreateTileListForInteract(i, gEntity);
                        tileList = tileList.Concat(newTileList);
                    }
                } else { //Freemove turn
                    for (i = 0; i < gPlayerList.length; i++) {
                        Transform objPlayer = gPlayerList[i] as Transform;
                        EntityInfo pInfo = objPlayer ? objPlayer.GetComponent(typeof(EntityInfo)) as EntityInfo : null;
                        if (pInfo) {
                            // The cache then holds only the tiles under party members that are not
                            // hidden.
                            if (!pInfo.bEntityHidden) {
                                objCoordinates = new Vector2(-objPlayer.position.z / 10f, objPlayer.position.x / 10f);
                                objTile = getTileAtPosition(objCoordinates);
                                tileList.Push(objTile);
                            }
                        }
                    }
                }
                myInfo.BuildPathCache((Transform[])tileList.ToBuiltin(typeof(Transform)));
                tileList = null;
                newTileList = null;
            }
        } else DrawMoveIndicatorTiles();
    }

    /// <summary>
    /// Snaps with the default time of 0.5 seconds.
    /// </summary>
    public virtual void SnapCamera(Vector3 newPos) { 
        SnapCamera(newPos, 0.5f);
    }

    /// <summary>
    /// Moves the camera target horizontally onto newPos while keeping its height, then pauses the
    /// game. It then tweens gCamera to the position cameraScript reports, with an ease-out cubic
    /// over snapTime seconds. The target is moved before GetCameraPos is read, so that position is
    /// taken with the target already in place. iTween calls UnlockCamera on gCamera's object when
    /// the tween completes.
    /// </summary>
    public virtual void SnapCamera(Vector3 newPos, float snapTime) {
        gCameraTarget.position = new Vector3(newPos.x, gCameraTarget.position.y, newPos.z);
        PauseGame(true);
        Transform camTarget = cameraScript.GetCameraTarget();
        Vector3 camPos = cameraScript.GetCameraPos();
        Hashtable moveArgs = new Hashtable();
        moveArgs.Add("position", camPos);
        moveArgs.Add("time", snapTime);
        moveArgs.Add("easeType", iTween.EaseType.easeOutCubic);
        moveArgs.Add("onComplete", "UnlockCamera");
        iTween.MoveTo(gCamera, moveArgs);
    }

    public virtual Transform GetEntity() {
        return gEntity;
    }

    public virtual Transform GetSelected() {
        return gSelection;
    }

    /// <summary>
    /// Switches the acting player entity's current attack forward or backward, skipping disabled
    /// attacks. It then refreshes the health bars, the target preview and the stats display.
    /// </summary>
    public virtual void cycleAbility(bool next) {
        if (bGameOver || !gEntity || !bPlayerTurn) return;

        EntityInfo eInfo = gEntity.GetComponent(typeof(EntityInfo)) as EntityInfo;
        if (eInfo) {
            int aCount = eInfo.attacks.Length;
            if (eInfo.attacks.Length <= 1) return;
            int cAttack = eInfo.getCurrentAttackIndex();
            bool bSelfTargetBefore = false;
            // bSelfTargetBefore records whether the old attack was a heal aimed at a non-enemy; in
            // that case the preview is cleared instead of reselected.
            if (eInfo.getCurrentAttack().healing && gOther) {
                EntityInfo eInfo2 = gOther.GetComponent(typeof(EntityInfo)) as EntityInfo;
                if (eInfo2 && !eInfo2.IsEnemy) bSelfTargetBefore = true;
            }
            int i = cAttack;
            if (next) {
                // Steps wrap around the attack array, and adding aCount before subtracting keeps
                // the backward step non-negative, since C# % keeps the sign of the left operand.
                // Example with 4 attacks at index 0: backward gives (0 + 4 - 1) % 4 = 3. The loops
                // stop on reaching the starting index, so if every other attack is disabled the
                // selection stays put.
                cAttack = (cAttack + 1) % aCount;
                while (!eInfo.attacks[cAttack].enabled && cAttack != i)
                    cAttack = (cAttack + 1) % aCount;
            } else {
                cAttack = (cAttack + aCount - 1) % aCount;
                while (!eInfo.attacks[cAttack].enabled && cAttack != i)
                    cAttack = (cAttack + aCount - 1) % aCount;
            }
            eInfo.setCurrentAttackIndex(cAttack);
            // Player health bars are shown for a ranged healing attack whose effect is not DEFEND.
            // They are hidden for a heal with range y of 0 or below and for any non-healing
            // attack. A ranged DEFEND heal leaves them as they were.
            if (!eInfo.IsEnemy && eInfo.getCurrentAttack().healing) {
                if (eInfo.getRange().y > 0) {
                    if (eInfo.getCurrentAttack().statusEffect.statusType != statusEffects.DEFEND)
                        cameraScript.TogglePlayerHealthBars(true);
                } else 
                    cameraScript.TogglePlayerHealthBars(false);
            } else {
                cameraScript.TogglePlayerHealthBars(false);
            }
            
            // The selection is cleared before SelectTile gets the saved pair, so the same target
            // is selected afresh under the new attack.
            if (gOther || gSelection) {
                Transform tSelected = gSelection;
                Transform tOther = gOther;
                gSelection = null;
                gOther = null;
                if (bSelfTargetBefore) drawMovePath(null); else SelectTile(tSelected, tOther);
            } else {
                    drawMovePath(null);
                }
            
            ForceDisplayStats();
        }
    }

    /// <summary>
    /// Moves control to the next or previous entity of the side whose turn it is. On the enemy
    /// turn, the turn ends when there is one or no enemy, no gEntity, or a forward step wraps past
    /// the last enemy; on the player turn the cycle simply wraps. Example: three enemies with
    /// gEntity at index 2, next gives (2 + 1) % 3 = 0, so EndTurn starts instead of setEntity.
    /// </summary>
    public virtual void cycleEntity(bool next) {
        Transform[] eList = (Transform[])(!bPlayerTurn ? gEnemyList.ToBuiltin(typeof(Transform)) : gPlayerList.ToBuiltin(typeof(Transform)));
        int eCount = eList.Length;
        if (bGameOver) {
            return;
        } else if (!gEntity || eCount <= 1) {
            if (!bPlayerTurn)
                StartCoroutine(EndTurn());
        } else {
            int i = 0;
            for (i = 0; i < eList.Length; i++) {
                if (eList[i] == gEntity) 
                    break;
            }

            // If gEntity is not on the list the search runs off the end, and the index falls back
            // to 0 with a warning.
            if (i >= eCount) {
                Debug.LogWarning("CycleEntity - Current entity is not on the respective list.");
                i = 0;
            }

            if (next) {
                i = (i + 1) % eCount;
                if (!bPlayerTurn && i == 0) {
                    StartCoroutine(EndTurn());
                    return;
                }
            } else {
                // Adding eCount keeps the backward step non-negative; a backward step never ends
                // the enemy turn.
                i = (i + eCount - 1) % eCount;
            }
            StartCoroutine(setEntity(eList[i], true));
        }
    }

    /// <summary>
    /// Applies death effects; removal from the rosters is done by CleanEntityFromLists. When an
    /// enemy dies, every party member with PlayerInfo gets the full XPValue rather than a share,
    /// while statXPEarned grows by it once.
    /// </summary>
    public virtual void KillEntity(Transform deadEntity) {
        EntityInfo eInfo = deadEntity.GetComponent(typeof(EntityInfo)) as EntityInfo;
        if (eInfo) {
            eInfo.RemoveAllStatusEffects();
            if (eInfo.IsEnemy) {
                for (int i = 0; i < gPlayerList.length; i++) {
                    object playerEntry = gPlayerList[i];
                    // UnityScript Array entries are untyped, so non-Transform entries are
                    // converted through the Boo runtime before the cast.
                    if (!(playerEntry is Transform)) playerEntry = Boo.Lang.Runtime.RuntimeServices.Coerce(playerEntry, typeof(Transform));
                    Transform gPlayerObj = (Transform)playerEntry;
                    if (gPlayerObj) {
                        PlayerInfo pInfo = gPlayerObj.GetComponent(typeof(PlayerInfo)) as PlayerInfo;
                        if (pInfo)
                            pInfo.AddXP(eInfo.XPValue);
                    }
                }
                statXPEarned += eInfo.XPValue;
                myGUI.AddXPMessage(eInfo.stats.entityName, eInfo.XPValue);
            } else {
                bool bLoseIfKilled = false;
                if (deadEntity == gEscort) { 
                    bLoseIfKilled = true; 
                    gEscort = null; 
                }
                myGUI.AddMessage(eInfo.stats.entityName + " has died!", Color.red);

                // The party counts as dead only if no member of gPlayerList has health above 0;
                // the escort is not in that list and is not counted. The all-dead message does not
                // set bGameOver, while bResetOnDeath or losing the escort does. The checks are
                // ordered, so when everyone is dead the other two are not consulted.
                bool bEveryoneDead = true;
                for (int i = 0; i < gPlayerList.length; i++) {
                    EntityInfo currentPlayer = ((gPlayerList[i] as Transform).GetComponent(typeof(EntityInfo)) as EntityInfo);
                    if (currentPlayer.getHealth() > 0)
                        bEveryoneDead = false;
                }
                if (bEveryoneDead) {
                    myGUI.RegularNotification(DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.MSG, 85), true);
                } else if (bResetOnDeath) {
                    bGameOver = true;
                    myGUI.RegularNotification(DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.MSG, 86), true);
                } else if (bLoseIfKilled) {
                    bGameOver = true;
                    myGUI.RegularNotification(DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.MSG, 87), true);
                }
            }
        }
    }

    /// <summary>
    /// Removes a dead entity from play. For a party member, every enemy drops it from its seen
    /// lists. For an enemy, a gold drop is rolled and the enemy health bars are hidden. The dead
    /// entity is then removed from its roster, its tile node is re-enabled, its position is reset
    /// to (0, 0), and an enemy is passed to the objective triggers.
    /// </summary>
    public virtual void CleanEntityFromLists(Transform deadEntity) {
        EntityInfo eInfo = deadEntity.GetComponent(typeof(EntityInfo)) as EntityInfo;
        int i;
        if (eInfo) {
            // The escort is a non-enemy kept in gEscort, so this search of gPlayerList finds
            // nothing to remove for it.
            Array list = !eInfo.IsEnemy ? gPlayerList : gEnemyList;

            if (!eInfo.IsEnemy) {
                for (i = 0; i < gEnemyList.length; i++) {
                    object enemyEntry = gEnemyList[i];
                    if (!(enemyEntry is Transform)) enemyEntry = Boo.Lang.Runtime.RuntimeServices.Coerce(enemyEntry, typeof(Transform));
                    Transform checkEnemy = (Transform)enemyEntry;
                    EnemyBehavior enemScript = checkEnemy.GetComponent(typeof(EnemyBehavior)) as EnemyBehavior;
                    enemScript.CleanupSeenLists(deadEntity);
                }
            } else {
                CheckForGoldDrop(eInfo);
                cameraScript.ToggleEnemyHealthBars(false);
            }

            for (i = 0; i < list.length; i++) {
                // Boo's EqualityOperator compares the untyped entry with deadEntity. Only the
                // first match is removed, and the loop stops so the shifted indices are not
                // walked.
                if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(list[i], deadEntity)) {
                    list.RemoveAt(i);
                    break;
                }
            }
            // The tile is read before setPosition clears the position. Passing true frees its
            // node, the reverse of the false call in EnableEntity.
            Transform curTile = eInfo.GetTile();
            if (curTile) 
                EnableNodeAtPosition(curTile.position, true, 4, eInfo);
            eInfo.setPosition(new Vector2(0, 0));

            if (eInfo.IsEnemy) {
                CheckForTriggeredObjectives(deadEntity);
                if (bPlayerTurn)
                    CheckForFreeMove(true);
            }
        }

        // This runs even when deadEntity has no EntityInfo; an empty party shows the lose text and
        // ends the game.
        if (gPlayerList.length <= 0) {
            myGUI.displayWinLoseText(false);
            bGameOver = true;
        }
    }

    /// <summary>
    /// Activates and registers an entity. An entity that was already active keeps its health, so
    /// only an inactive one is restored to full health. Slash trails are hidden, and the blob
    /// shadow is turned off when the preference disables it. The tile node is marked occupied
    /// before registerEntity files the entity.
    /// </summary>
    public virtual void EnableEntity(Transform entity) {
        if (!entity) return;

        EntityInfo eInfo = entity.GetComponent(typeof(EntityInfo)) as EntityInfo;
        if (eInfo) {
            bool inRaiseDeadAlreadyActive = false;
            if (entity.gameObject.active)
                inRaiseDeadAlreadyActive = true;
            entity.gameObject.SetActive(true);
            foreach (TrailRenderer itemFX in eInfo.slashFX)
                itemFX.gameObject.active = false;
            if (!PlayerPrefsScript.GetBool("bBlobShadows") && eInfo.gBlobShadow)
                eInfo.gBlobShadow.SetActive(false);

            if (!inRaiseDeadAlreadyActive)
                eInfo.setHealth(eInfo.getHealthMax());
            eInfo.setDM(this, gDungeon);
            eInfo.setPosition(entity.position);

            Transform curTile = eInfo.GetTile();
            if (curTile)
                EnableNodeAtPosition(curTile.position, false, 4, eInfo);
            registerEntity(entity);

            EnemyBehavior enemyScript = entity.GetComponent(typeof(EnemyBehavior)) as EnemyBehavior;
            if (enemyScript) {
				// Only gPlayerList is passed, so the escort is not a target of this first check,
				// and the second argument is false, unlike in CheckEnemySight. CheckForFreeMove
				// gets false during initial setup.
				enemyScript.CheckEnemyTargets((Transform[])gPlayerList.ToBuiltin(typeof(Transform)),false);
                CheckForFreeMove(bInitialSetup ? false : true);
            }
        }
    }

    /// <summary>
    /// Fires every objective trigger under the "Dungeon/Triggers" object with the dead entity;
    /// without that object nothing happens. GetComponentsInChildren without the include-inactive
    /// flag skips triggers on inactive objects.
    /// </summary>
    public virtual void CheckForTriggeredObjectives(Transform deadEntity) {
        GameObject gTriggers = GameObject.Find("Dungeon/Triggers");
        if (gTriggers) {
            Component[] triggerScripts = gTriggers.transform.GetComponentsInChildren(typeof(TriggerInfo));
            foreach (TriggerInfo trigger in triggerScripts) {
                if (trigger.bObjective)
                    trigger.Trigger(deadEntity);
            }
        }
    }

    /// <summary>
    /// percentage is the chance that nothing drops: Random.Range with integer bounds returns 0 to
    /// 99, and a roll below percentage returns without gold. Difficulty 0 drops gold 20% of the
    /// time, difficulty 1 50%, and others 70%, or always when bNormalGoldDrop is false. That flag
    /// is read only on the other difficulties. Example: difficulty 1 and a roll of 42 gives 42 &lt;
    /// 50, so nothing drops.
    /// </summary>
    public virtual void CheckForGoldDrop(EntityInfo entityInfo) {
        int percentage = 30;
        if (PlayerPrefsScript.difficulty == 0)
            percentage = 80;
        else if (PlayerPrefsScript.difficulty == 1)
            percentage = 50;
        else if (!bNormalGoldDrop)
            percentage = 0;

        if ((UnityBuiltins.parseInt(Mathf.Round(UnityEngine.Random.Range(0, 100))) < percentage)) return;
        Transform tile = entityInfo.GetTile();
        if (!tile) return;
        TileInfo tileInfo = tile.GetComponent(typeof (TileInfo)) as TileInfo;
        // A drop places 10 gold on the enemy's tile.
        if (tileInfo)
            SpawnGoldAtTile(tileInfo, 10);
    }
}

/*
 * Runs turn control for the dungeon: setEntity hands control to a player, enemy or escort,
 * FreeMoveTimer ends a free-move phase, and Teleport moves an entity as a queued event. setEntity
 * releases the previous gEntity, installs the new one, refreshes stats, health bars and cursor,
 * and can swing the camera to it. For enemies and escorts it then waits on shared flags
 * (bYieldForStatus, bWaitForDeath, running events) before starting their AI. Teleport advances the
 * event queue only when it finishes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class DungeonMaster : MonoBehaviour
{
    /// <summary>
    /// Polls every `amount` seconds while paused; if gDMPaused is already false, free move ends at
    /// once with no delay. bFreeMove is cleared first, so any later run of this timer finds it
    /// false and does nothing.
    /// </summary>
    IEnumerator FreeMoveTimer(float amount)
    {
        while (gDMPaused)
            yield return new WaitForSeconds(amount);
        if (bFreeMove)
        {
            bFreeMove = false;

            AddEventToQueue(gameObject, "EndGroupMove", null);
            AddEventToQueue(combatOnOffText.gameObject, "TurnOn", null);
            myGUI.ToggleEndTurn(true);
            ClearSelection();
        }
    }

    //This sets the object (player, enemies, allies) that you are currently controlling
    public virtual IEnumerator setEntity(Transform entity, bool snap)
    {
        Vector3 pos;
        EntityInfo entityInfo;
        EnemyBehavior enemyBehavior = null;
        PlayerInfo pInfo = null;
        entityInfo = entity ? entity.GetComponent(typeof(EntityInfo)) as EntityInfo : null;
        // A hidden non-enemy cannot be selected; the coroutine exits before the current entity,
        // AoE tiles or GUI are touched.
        if (entityInfo && !entityInfo.IsEnemy && entityInfo.bEntityHidden)
        {
            Debug.Log("entity = " + entity + ", entityInfo = " + entityInfo);
            yield break;
        }
        ClearAoETiles();
        myGUI.SetAttackEnabled(false, null, null, null, false);
        // EnableNodeAtPosition gets false for the outgoing entity's tile only while it is alive,
        // and the new entity's tile gets true below. entityInfo is nulled so the old entity's info
        // cannot carry into the new entity's handling.
        if (gEntity)
        {
            entityInfo = gEntity.GetComponent(typeof(EntityInfo)) as EntityInfo;

            if (entityInfo.getHealth() > 0)
            {
                pos = entityInfo.GetTile().transform.position;
                enemyBehavior = gEntity.GetComponent(typeof(EnemyBehavior)) as EnemyBehavior;
                if (enemyBehavior && !enemyBehavior.bEnemyVisible)
                {
                    EnableNodeAtPosition(pos, false, 4, entityInfo);
                }
                else
                {
                    EnableNodeAtPosition(pos, false, 4, entityInfo);
                }
            }
            entityInfo = null;
        }

        // gEntity may become null here, which leaves every branch below inert apart from clearing
        // the selection.
        gEntity = entity;

        if (gEntity)
        {
            enemyBehavior = gEntity.GetComponent(typeof(EnemyBehavior)) as EnemyBehavior;
            entityInfo = gEntity.GetComponent(typeof(EntityInfo)) as EntityInfo;
            pos = entityInfo.GetTile().transform.position;

            //when enemy is not visible, don't show stats or display selection
            if (!enemyBehavior || enemyBehavior.bEnemyVisible)
                myGUI.displayCurrentStats(entityInfo, null);
            if (enemyBehavior && !enemyBehavior.bEnemyVisible)
            {
                EnableNodeAtPosition(pos, true, 4, entityInfo);
            }
            else
            {
                EnableNodeAtPosition(pos, true, 4, entityInfo);
            }

            // Player bars show and enemy bars hide only for a non-enemy whose current attack heals
            // without a DEFEND status. A healing DEFEND attack leaves both bars as they are, and
            // every other case hides the player bars.
            if (entityInfo.IsEnemy == false && entityInfo.getCurrentAttack() != null && entityInfo.getCurrentAttack().healing)
            {
                if (entityInfo.getCurrentAttack().statusEffect.statusType != statusEffects.DEFEND)
                {
                    cameraScript.TogglePlayerHealthBars(true);
                    cameraScript.ToggleEnemyHealthBars(false);
                }
            }
            else
            {
                cameraScript.TogglePlayerHealthBars(false);
            }
            SetCursorPosition(gEntity.position);
        }
        ClearSelection();

        // Only visible entities move the camera. The target goes over the entity's tile at its own
        // height, the game pauses, and gCamera tweens for 0.5 s to cameraScript's position, with
        // iTween calling UnlockCamera on completion.
        if (snap && gEntity)
        {
            if (!enemyBehavior || enemyBehavior.bEnemyVisible)
            {
                pos = ((EntityInfo)gEntity.GetComponent(typeof(EntityInfo))).GetTile().position;
                pos.y = gCamera.transform.position.y;
                gCameraTarget.position = new Vector3(pos.x, gCameraTarget.position.y, pos.z);
                PauseGame(true);
                Transform tempTarget;
                tempTarget = cameraScript.GetCameraTarget();
                pos = cameraScript.GetCameraPos();
                cameraScript.TogglePlayerHealthBars(false);
                cameraScript.ToggleEnemyHealthBars(false);
                iTween.MoveTo(gCamera, iTween.Hash("position", pos, "time", .5f, "easeType", iTween.EaseType.easeOutCubic, "onComplete", "UnlockCamera"));
            }
        }

        enemyBehavior = gEntity ? gEntity.GetComponent(typeof(EnemyBehavior)) as EnemyBehavior : null;
        EscortBehavior escapeBehavior = gEntity ? gEntity.GetComponent(typeof(EscortBehavior)) as EscortBehavior : null;

        // FinalizeStatusAttack runs as its own coroutine while this one polls each second until
        // the status, event and death flags clear. An unstunned enemy with player targets attacks;
        // otherwise an unstunned patroller walks its path. Otherwise a living enemy waits briefly
        // and passes the turn through cycleEntity(true), and a dead one does nothing.
        if (enemyBehavior)
        {
            StartCoroutine(FinalizeStatusAttack(entityInfo));
            while (bYieldForStatus)
            {
                Debug.Log("Yield for status!");
                yield return new WaitForSeconds(1);
            }
            while (IsEventRunning() || bWaitForDeath)
            {
                Debug.Log("Wait for death! " + IsEventRunning() + ", " + bWaitForDeath);
                yield return new WaitForSeconds(1);
            }
            Transform[] transformList = enemyBehavior.CheckEnemyTargets((Transform[])gPlayerList.ToBuiltin(typeof(Transform)), false);
            if (transformList != null && transformList.Length > 0 && !entityInfo.IsStunned())
            {
                enemyBehavior.MakeMoveFromList(transformList);
            }
            else if (enemyBehavior.gCurrentState == EnemyStates.Patrol
                && !entityInfo.IsStunned())
            {
                enemyBehavior.InitPatrolPath();
            }
            else if (entityInfo.getHealth() > 0)
            {
                //doing nothing
                yield return new WaitForSeconds(0.001f);
                cycleEntity(true);
            }
        }
        else if (escapeBehavior)
        {
            StartCoroutine(FinalizeStatusAttack(entityInfo));
            while (bYieldForStatus)
            {
                yield return new WaitForSeconds(1);
            }
            while (IsEventRunning() || bWaitForDeath)
            {
                yield return new WaitForSeconds(1);
            }
            // A stunned escort ends its turn through EscortEndTurn instead of following the
            // players.
            if (!entityInfo.IsStunned())
            {
                escapeBehavior.FollowPlayer((Transform[])gPlayerList.ToBuiltin(typeof(Transform)));
            }
            else
            {
                yield return new WaitForSeconds(0.001f);
                EscortEndTurn(entityInfo);
            }
        }
        else if (gEntity)
        {
            pInfo = gEntity.GetComponent(typeof(PlayerInfo)) as PlayerInfo;
            PlayPlayerSelectSound(pInfo);
        }
    }

    public virtual IEnumerator Teleport(Transform[] transforms)
    {
        // Expects the destination tile, the object to move, and a transform whose rotation is
        // copied. Any other count exits without advancing the queue.
        if (transforms.Length != 3)
        {
            Debug.LogWarning("Teleport() - Not enough passed in information!");
            yield break;
        }
        Debug.Log("Teleport() " + transforms[0] + ", " + transforms[1]);

        Transform teleportToTile = transforms[0];
        Transform objectToTeleport = transforms[1];

        EntityInfo dynamicObject = objectToTeleport.GetComponent(typeof(EntityInfo)) as EntityInfo;

        if (teleportToTile)
        {
            TileInfo ti = teleportToTile.GetComponent(typeof(TileInfo)) as TileInfo;
            if (ti)
            {
                // An occupied tile shows a red system message instead, and the queue still
                // advances.
                if (!ti.getEntity())
                {
                    Debug.Log("Teleport() -2");
                    // x and z come from the tile while y keeps the object's height; setPosition
                    // then re-registers it on the grid.
                    objectToTeleport.position = new Vector3(teleportToTile.position.x, objectToTeleport.position.y, teleportToTile.position.z);
                    objectToTeleport.rotation = transforms[2].rotation;

                    dynamicObject.setPosition(objectToTeleport.position);
                    objectToTeleport.animation.CrossFade("Idle01");
                    SnapCamera(objectToTeleport.position);

                    Debug.Log("Teleport() -7");

                    //Run fog of war check after teleport (On player)
                    CheckEnemySight(true);
                    Debug.Log("Teleport() -8");
                    dynamicObject.FogOfWarCheck();

                    if (bConsoleControls)
                        StartCoroutine(setEntity(gEntity, true));

                    yield return new WaitForSeconds(1);
                    ClearSelection();
                }
                else
                {
                    myGUI.AddMessage(DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.System, 97), Color.red);
                }
            }
        }
        NextEventFromQueue();
    }
}

/*
 * Picks which entry of a target list this object should head toward. It asks its Seeker for a path
 * to each target's tile in turn and keeps the best result. FollowPlayer resets the search and
 * scans index 0. TestPossiblePath takes the finished path for the target at nTargetIndex, compares
 * it through TestClosestTarget, then advances the index and either scans the next target or calls
 * MoveToTarget. nTargetIndex, gPath, gTarget and bCurTargetBlocked carry over between these calls,
 * so each scan must be answered by one TestPossiblePath before the next begins.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class EscortBehavior : MonoBehaviour
{
    public bool bMoved;
    private DungeonMaster gDM;
    private bool bHasTarget;
    private Transform[] gTargetList;
    private int nTargetIndex;
    private bool bCurTargetBlocked;
    protected Vector3[] gPath;
    [HideInInspector]
    public Transform gTarget;
    [HideInInspector]
    public Transform gPrevTarget;
    public bool bGroupMove;
    public virtual void Awake()
    {
        GameObject dungeon = GameObject.Find("Dungeon");
        gDM = ((dungeon.GetComponent(typeof(DungeonMaster)) as DungeonMaster));
    }

    public virtual void FollowPlayer(Transform[] playerList)
    {
        bHasTarget = false;
        gTargetList = playerList;
        nTargetIndex = 0;
        gTarget = null;
        gPath = null;
        ScanPossiblePath();
    }

    public virtual void ScanPossiblePath()
    {
        if ((gTargetList == null) || (gTargetList.Length == 0)) return;
        Seeker seeker = ((GetComponent(typeof(Seeker)) as Seeker));
        Transform curTarget = gTargetList[nTargetIndex];
        EntityInfo targetInfo = ((curTarget.GetComponent(typeof(EntityInfo)) as EntityInfo));
        Transform targetTile = targetInfo.GetTile();
        // The start is flattened to y = 0, while the end uses the tile position unchanged.
        Vector3 startPos = new Vector3(transform.position.x, 0, transform.position.z);
        Vector3 endPos = targetTile.position;
        // The destination node is enabled for this search; TestPossiblePath disables it again once
        // the result arrives.
        gDM.EnableNodeAtPosition(endPos, true, 0, null);
        seeker.grid = 0;
        seeker.StartPath(startPos, endPos);
        return;
    }

    public virtual void TestPossiblePath(Vector3[] testPath, Transform blockedTarget)
    {
        if (!gTarget)
        {
            // The first non-empty path is kept without comparison; an empty result leaves gTarget
            // null, so a later target can still be taken here.
            if (testPath.Length > 0)
            {
                bCurTargetBlocked = (blockedTarget != null);
                gPath = testPath;
                gTarget = gTargetList[nTargetIndex];
            }
        }
        else
        {
            TestClosestTarget(testPath, (blockedTarget != null));
        }

        EntityInfo targetInfo = ((gTargetList[nTargetIndex].GetComponent(typeof(EntityInfo)) as EntityInfo));
        Vector3 endPos = targetInfo.GetTile().position;
        gDM.EnableNodeAtPosition(endPos, false, 0, targetInfo);
        nTargetIndex++;
        // After the last target, nTargetIndex equals the list length and the kept choice stands.
        if (nTargetIndex >= gTargetList.Length) MoveToTarget(); else ScanPossiblePath();
    }

    public virtual void TestClosestTarget(Vector3[] testPath, bool testBlocked)
    {
        Transform curTarget = gTargetList[nTargetIndex];
        // Both flags are inverted: true means the kept or tested path is not blocked, and an empty
        // path counts as not reachable.
        bool gBlocked = !bCurTargetBlocked;
        bool tBlocked = !testBlocked;
        if (gPath.Length == 0) gBlocked = false;
        if (testPath.Length == 0) tBlocked = false;
        if (gBlocked && !tBlocked) return;
        // A reachable path beats a blocked or empty one, whichever side holds it.
        if (!gBlocked && tBlocked)
        {
            gPath = testPath;
            gTarget = curTarget;
            bCurTargetBlocked = !tBlocked;
        }
        else
        {
            // With equal status the shorter path wins, e.g. kept 5 nodes, tested 3 replaces it; an
            // empty test path never does.
            if ((testPath.Length == 0) || (gPath.Length < testPath.Length)) return;
            if (testPath.Length < gPath.Length)
            {
                gPath = testPath;
                gTarget = curTarget;
                bCurTargetBlocked = !tBlocked;
            }
            else
            {
                // On equal length, keep last turn's target if it is already kept, take the tested
                // one if it was last turn's, otherwise replace with a 50% chance.
                if (gPrevTarget == gTarget) return;
                if ((gPrevTarget == curTarget) || !(UnityEngine.Random.value < 0.5f))
                {
                    gPath = testPath;
                    gTarget = curTarget;
                    bCurTargetBlocked = !tBlocked;
                }
            }
        }
    }

    public virtual void MoveToTarget()
    {
        // With no target found, the turn is ended through DungeonMaster.EndTurn.
        if (!gTarget)
        {
            StartCoroutine_Auto(gDM.EndTurn());
            return;
        }
        ObjectInfo targetObject = ((gTarget.GetComponent(typeof(ObjectInfo)) as ObjectInfo));
        bHasTarget = true;
        // gPrevTarget feeds the tie-break in TestClosestTarget on the next search.
        gPrevTarget = gTarget;
        targetObject.OnObjectSelected(true);
        return;
    }

    public virtual bool HasTarget()
    {
        return bHasTarget;
    }

    /// <summary>
    /// Valid only while a search runs; once every target is tested the index is past the end of the
    /// list.
    /// </summary>
    public virtual Transform GetCurrentTestTarget()
    {
        return gTargetList[nTargetIndex];
    }
}

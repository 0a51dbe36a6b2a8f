using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An enemy's sight and turn. The enemy notices the heroes in sight (gSeenCurrentList now,
/// gSeenPastList ever, gTargetList those still to fight). On its turn (DungeonMaster.setEntity) it
/// scans a path to each target in turn, picks the nearest reachable one (or its taunter) and
/// selects it through the DungeonMaster, which walks it there and attacks when in range; with no
/// target it patrols its waypoints. Walking, attacking or giving up ends its turn through
/// DungeonMaster.cycleEntity.
/// </summary>
[Serializable]
public class EnemyBehavior : MonoBehaviour
{
	public EnemyStates gCurrentState = EnemyStates.Initial;
	// How far (in tiles) the enemy sees; walls on the sight layers block the view.
	public int gSightRange = 6;
	// Waypoints walked in turn while patrolling; gPatrolPoint is the one headed for.
	public Transform[] gPatrolPoints = new Transform[0];
	public int gPatrolPoint;
	public bool bEnemyVisible;

	[HideInInspector] public EntityInfo gEntityInfo;
	[HideInInspector] public bool bHasTarget;
	[HideInInspector] public Transform gTarget;
	[HideInInspector] public Transform gPrevTarget;
	[HideInInspector] public Transform gTauntTarget;
	[HideInInspector] public int gTauntDuration;
	[HideInInspector] public int nTargetIndex;
	[HideInInspector] public Transform[] gTargetList = new Transform[0];
	[HideInInspector] public Transform[] gSeenCurrentList = new Transform[0];
	[HideInInspector] public Transform[] gSeenPastList = new Transform[0];

	protected Vector3[] gPath;
	protected DungeonMaster gDM;
	private bool bCurTargetBlocked;

	public virtual void Awake()
	{
		gEntityInfo = GetComponent(typeof(EntityInfo)) as EntityInfo;
		GameObject dungeon = GameObject.Find("Dungeon");
		gDM = dungeon.GetComponent(typeof(DungeonMaster)) as DungeonMaster;
	}

	// Applies the starting (or loaded) visibility: an enemy no hero has seen is not shown.
	public virtual void Start()
	{
		SetEnemyVisibility(bEnemyVisible);
	}

	/// <summary>
	/// Looks for the given heroes. Each one in sight is seen now and remembered; the first sight of
	/// a hero shows the enemy, makes it pursue, and on a sight check (a move in progress) asks the
	/// DungeonMaster to stop the mover. Returns the remembered heroes still alive to fight.
	/// </summary>
	public virtual Transform[] CheckEnemyTargets(Transform[] targetList, bool bSightCheck)
	{
		List<Transform> seenNow = new List<Transform>();
		List<Transform> seenEver = new List<Transform>(gSeenPastList);
		for (int i = 0; i < targetList.Length; i++)
		{
			Transform target = targetList[i];
			if (!target || !target.gameObject.active || !IsTargetInSight(target))
				continue;
			seenNow.Add(target);
			if (!seenEver.Contains(target))
			{
				seenEver.Add(target);
				if (bSightCheck)
					gDM.gStopMove = true;
			}
		}
		gSeenCurrentList = seenNow.ToArray();
		gSeenPastList = seenEver.ToArray();
		if (seenNow.Count > 0 && !bEnemyVisible)
			SetEnemyVisibility(true);
		gTargetList = CleanTargets(gSeenPastList);
		if (gTargetList.Length > 0)
			gCurrentState = EnemyStates.Pursue;
		return gTargetList;
	}

	// Keeps the targets that can still be fought: present, active, alive and not hidden.
	public virtual Transform[] CleanTargets(Transform[] targetList)
	{
		List<Transform> clean = new List<Transform>();
		for (int i = 0; i < targetList.Length; i++)
		{
			Transform target = targetList[i];
			EntityInfo targetInfo = target ? target.GetComponent(typeof(EntityInfo)) as EntityInfo : null;
			if (targetInfo && target.gameObject.active && targetInfo.getHealth() > 0 && !targetInfo.bEntityHidden)
				clean.Add(target);
		}
		return clean.ToArray();
	}

	// A dead hero is forgotten.
	public virtual void CleanupSeenLists(Transform deadEntity)
	{
		gSeenCurrentList = Without(gSeenCurrentList, deadEntity);
		gSeenPastList = Without(gSeenPastList, deadEntity);
		gTargetList = Without(gTargetList, deadEntity);
		if (gTarget == deadEntity)
			gTarget = null;
		if (gPrevTarget == deadEntity)
			gPrevTarget = null;
		if (gTauntTarget == deadEntity)
		{
			gTauntTarget = null;
			gTauntDuration = 0;
		}
	}

	public virtual int GetTargetCount()
	{
		return gTargetList.Length;
	}

	public virtual bool HasTarget()
	{
		return bHasTarget;
	}

	public virtual Transform GetCurrentTestTarget()
	{
		return gTargetList[nTargetIndex];
	}

	/// <summary>
	/// The enemy's turn against its targets: a taunted enemy goes for its taunter (for the taunt's
	/// remaining turns); otherwise each target's path is scanned and the best one chosen.
	/// </summary>
	public virtual void MakeMoveFromList(Transform[] targetList)
	{
		bHasTarget = false;
		targetList = CleanTargets(targetList);
		gTargetList = targetList;
		nTargetIndex = 0;
		if (gTauntTarget && gTauntDuration > 0)
		{
			gTauntDuration--;
			gTarget = gTauntTarget;
			if (gTauntDuration <= 0)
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

	/// <summary>
	/// Asks the Seeker for a path to the current test target's tile; the answer comes back through
	/// EntityInfo.PathComplete to TestPossiblePath. The target's tile is opened for the search and
	/// closed again in TestPossiblePath. With no target left the choice is made at once.
	/// </summary>
	public virtual void ScanPossiblePath()
	{
		if (gTargetList == null || gTargetList.Length == 0)
		{
			MoveToTarget();
			return;
		}
		Seeker seeker = GetComponent(typeof(Seeker)) as Seeker;
		EntityInfo targetInfo = gTargetList[nTargetIndex].GetComponent(typeof(EntityInfo)) as EntityInfo;
		Vector3 startPos = new Vector3(transform.position.x, 0, transform.position.z);
		Vector3 endPos = targetInfo.GetTile().position;
		gDM.EnableNodeAtPosition(endPos, true, PathGrid(), null);
		seeker.grid = PathGrid();
		seeker.StartPath(startPos, endPos);
	}

	/// <summary>
	/// Path answer for the current test target: keeps the best path so far, then waits a frame and
	/// scans the next target, or moves once every target has been tried.
	/// </summary>
	public virtual IEnumerator TestPossiblePath(Vector3[] testPath, Transform blockedTarget)
	{
		if (testPath == null)
			testPath = new Vector3[0];
		if (!gTarget)
		{
			if (testPath.Length > 0)
			{
				bCurTargetBlocked = blockedTarget != null;
				gPath = testPath;
				gTarget = gTargetList[nTargetIndex];
			}
		}
		else
		{
			TestClosestTarget(testPath, blockedTarget != null);
		}
		EntityInfo targetInfo = gTargetList[nTargetIndex].GetComponent(typeof(EntityInfo)) as EntityInfo;
		gDM.EnableNodeAtPosition(targetInfo.GetTile().position, false, PathGrid(), targetInfo);
		nTargetIndex++;
		yield return null;
		if (nTargetIndex >= gTargetList.Length)
			MoveToTarget();
		else
			ScanPossiblePath();
	}

	/// <summary>
	/// Ranks the new path against the kept one: an unblocked path beats a blocked one, then the
	/// shorter wins; on a tie the previous target is kept, else a coin decides.
	/// </summary>
	public virtual void TestClosestTarget(Vector3[] testPath, bool testBlocked)
	{
		Transform curTarget = gTargetList[nTargetIndex];
		bool gClear = !bCurTargetBlocked && gPath.Length > 0;
		bool tClear = !testBlocked && testPath.Length > 0;
		if (gClear && !tClear)
			return;
		if ((!gClear && tClear) || testPath.Length > 0 && (testPath.Length < gPath.Length
			|| (testPath.Length == gPath.Length && gPrevTarget != gTarget && (gPrevTarget == curTarget || UnityEngine.Random.value >= 0.5f))))
		{
			gPath = testPath;
			gTarget = curTarget;
			bCurTargetBlocked = testBlocked;
		}
	}

	/// <summary>
	/// Selects the chosen target through the DungeonMaster (as a tap on it would): it paths there,
	/// walks and, in range, attacks; the walk or attack ends the turn. With no target, or one that
	/// cannot be selected, the turn passes.
	/// </summary>
	public virtual void MoveToTarget()
	{
		if (!gTarget)
		{
			gDM.cycleEntity(true);
			return;
		}
		ObjectInfo targetObject = gTarget.GetComponent(typeof(ObjectInfo)) as ObjectInfo;
		bHasTarget = true;
		gPrevTarget = gTarget;
		if (!targetObject.OnObjectSelected(true))
			gDM.cycleEntity(true);
	}

	/// <summary>
	/// Heads for the current patrol point (the next one if already there); the path comes back
	/// through EntityInfo.PathComplete to TakePatrolPath. Without patrol points the turn passes.
	/// </summary>
	public virtual void InitPatrolPath()
	{
		if (gPatrolPoints.Length == 0)
		{
			gDM.cycleEntity(true);
			return;
		}
		if (gPatrolPoint >= gPatrolPoints.Length)
			gPatrolPoint = 0;
		Vector3 startPos = new Vector3(transform.position.x, 0, transform.position.z);
		Vector3 endPos = new Vector3(gPatrolPoints[gPatrolPoint].position.x, 0, gPatrolPoints[gPatrolPoint].position.z);
		if (gDM.GetTileDistance(startPos, endPos) == 0)
		{
			gPatrolPoint = (gPatrolPoint + 1) % gPatrolPoints.Length;
			endPos = new Vector3(gPatrolPoints[gPatrolPoint].position.x, 0, gPatrolPoints[gPatrolPoint].position.z);
		}
		Seeker seeker = GetComponent(typeof(Seeker)) as Seeker;
		seeker.grid = PathGrid();
		seeker.StartPath(startPos, endPos);
	}

	/// <summary>
	/// Walks the patrol path as far as this turn's movement allows (the DungeonMaster trims and
	/// walks it; the end of the walk ends the turn). Reaching the point moves on to the next one.
	/// An unreachable point passes the turn.
	/// </summary>
	public virtual void TakePatrolPath(Vector3[] points)
	{
		if (points == null || points.Length <= 1)
		{
			gDM.cycleEntity(true);
			return;
		}
		if (points.Length - 1 <= gEntityInfo.getMovement())
			gPatrolPoint = (gPatrolPoint + 1) % gPatrolPoints.Length;
		gDM.drawMovePath(points);
	}

	// Shows or hides the enemy (its models and lights) to the players.
	public virtual void SetEnemyVisibility(bool visible)
	{
		bEnemyVisible = visible;
		Component[] renderers = GetComponentsInChildren(typeof(Renderer));
		for (int i = 0; i < renderers.Length; i++)
			((Renderer)renderers[i]).enabled = visible;
		gEntityInfo.ToggleLights(visible);
	}

	public virtual void SetTauntTarget(Transform tauntTarget, int duration)
	{
		gTauntTarget = tauntTarget;
		gTauntDuration = duration;
	}

	// Only the banshee queen wails (BQEnemyBehavior).
	public virtual int GetWailTargets()
	{
		return 0;
	}

	// Only the banshee queen drains her consort (BQEnemyBehavior).
	public virtual void StartKiss()
	{
	}

	// In sight: within gSightRange tiles and no wall on the sight layers (8, 15) in between.
	protected virtual bool IsTargetInSight(Transform target)
	{
		return IsInSightFrom(transform.position, target);
	}

	protected bool IsInSightFrom(Vector3 fromPos, Transform target)
	{
		if (gDM.GetTileDistance(fromPos, target.position) > gSightRange)
			return false;
		Vector3 from = new Vector3(fromPos.x, 7.75f, fromPos.z);
		Vector3 to = new Vector3(target.position.x, 7.75f, target.position.z);
		return !Physics.Raycast(from, (to - from).normalized, Vector3.Distance(from, to), (1 << 8) | (1 << 15));
	}

	// Path grid: 3 for flyers, 0 for enemies on foot.
	protected int PathGrid()
	{
		return gEntityInfo.IsFlying ? 3 : 0;
	}

	static Transform[] Without(Transform[] list, Transform entity)
	{
		List<Transform> kept = new List<Transform>(list);
		kept.Remove(entity);
		return kept.ToArray();
	}
}

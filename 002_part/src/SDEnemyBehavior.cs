using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The skeleton dragon's behaviour. Its body covers twelve tiles (SDEntityInfo.gTileArray), and it
/// sees the heroes from any of them. While airborne it is out of sight and holds no tile.
/// </summary>
[Serializable]
public class SDEnemyBehavior : EnemyBehavior
{
	public bool bAirborne;

	// The tiles the body covers, rebuilt whenever the dragon is placed (SDEntityInfo.setPosition).
	private Transform[] gTargetTileList = new Transform[0];

	public virtual void CreateTargetTileList()
	{
		SDEntityInfo sdEntityInfo = GetComponent(typeof(SDEntityInfo)) as SDEntityInfo;
		List<Transform> tiles = new List<Transform>();
		for (int i = 0; i < sdEntityInfo.gTileArray.Length; i++)
		{
			if (sdEntityInfo.gTileArray[i])
				tiles.Add(sdEntityInfo.gTileArray[i]);
		}
		gTargetTileList = tiles.ToArray();
	}

	// Taking off (SDEntityInfo.SetAirborne) hides the dragon; landing shows it again.
	public virtual void SetVisibility(bool visible)
	{
		bAirborne = !visible;
		SetEnemyVisibility(visible);
	}

	protected override bool IsTargetInSight(Transform target)
	{
		if (gTargetTileList.Length == 0)
			return base.IsTargetInSight(target);
		for (int i = 0; i < gTargetTileList.Length; i++)
		{
			if (IsInSightFrom(gTargetTileList[i].position, target))
				return true;
		}
		return false;
	}
}

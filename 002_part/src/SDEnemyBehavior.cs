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
	// The damage (SDEntityInfo.gDamageTaken) that drives the dragon into the air, and the spots it
	// lands on in turn.
	public int gTakeOffDamage = 10;
	public LandInfo[] gLandInfo = new LandInfo[0];
	public int gLandIndex;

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

	/// <summary>
	/// The dragon's turn. Once it has taken gTakeOffDamage since it last landed it takes off
	/// (SDEntityInfo.SetAirborne ends the turn); in the air it lands on its next landing spot,
	/// claims the twelve tiles there and strikes every hero with the wind of its wings. On the
	/// ground it fights as any enemy.
	/// </summary>
	public override void MakeMoveFromList(Transform[] targetList)
	{
		SDEntityInfo sdEntityInfo = GetComponent(typeof(SDEntityInfo)) as SDEntityInfo;
		if (bAirborne)
		{
			// It lands on the next spot in turn whose tiles hold no unit; with none free it stays in the air this turn.
			for (int n = 0; n < gLandInfo.Length; n++)
			{
				LandInfo landInfo = gLandInfo[gLandIndex % gLandInfo.Length];
				gLandIndex++;
				transform.eulerAngles = landInfo.rotation;	// the body's tiles lie by its facing (SDEntityInfo.GetGridPosAtIndex)
				if (!IsSpotFree(landInfo.position))
					continue;
				transform.position = landInfo.position;
				SetVisibility(true);
				sdEntityInfo.setPosition(transform.position);
				sdEntityInfo.SetLanded();
				animation.Play("Land");
				Debug.Log(gEntityInfo.stats.entityName + " lands at " + sdEntityInfo.getPosition());
				sdEntityInfo.WindBlast();
				break;
			}
			gDM.cycleEntity(true);
		}
		else if (sdEntityInfo.gDamageTaken >= gTakeOffDamage)
		{
			sdEntityInfo.gDamageTaken = 0;
			animation.Play("Take Off");
			Debug.Log(gEntityInfo.stats.entityName + " takes off");
			sdEntityInfo.SetAirborne();
		}
		else
		{
			base.MakeMoveFromList(targetList);
		}
	}

	// True when none of the twelve tiles the body would cover, landed at this position, holds a unit.
	public virtual bool IsSpotFree(Vector3 position)
	{
		SDEntityInfo sdEntityInfo = GetComponent(typeof(SDEntityInfo)) as SDEntityInfo;
		Vector2 gridPos = new Vector2(Mathf.Round(-position.z / 10), Mathf.Round(position.x / 10));
		for (int i = 0; i < 12; i++)
		{
			Transform tile = gDM.getTileAtPosition(sdEntityInfo.GetGridPosAtIndex(gridPos, i));
			if (tile && (tile.GetComponent(typeof(TileInfo)) as TileInfo).getEntity())
				return false;
		}
		return true;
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

/*
 * Tracks how many hits a breakable object has left and which map tiles it occupies. On start its
 * animations are frozen at speed zero, and each hit sets them running. The hit that brings
 * durability to zero waits one second when there is an animation. It then frees every recorded
 * tile, adds the object to the dead list, deactivates it and rebuilds the move-tile cache. Clicks
 * on the object are mapped to a tile and passed to the dungeon master.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class DestructableInfo : DynamicInfo
{
	/// <summary>
	/// Starts at 1, so the first TakeDurabilityDamage destroys the object unless the serialized
	/// value is larger.
	/// </summary>
	public int durability;
	/// <summary>
	/// Filled by AddContainingTile with no duplicate check, so a tile added twice is released twice
	/// by DestroyDestructable.
	/// </summary>
	UnityScript.Lang.Array gTileArray;

	public DestructableInfo()
	{
		durability = 1;
		gTileArray = new UnityScript.Lang.Array();
	}

	public virtual void Start () 
	{ 
		if (animation)
		{
			foreach (AnimationState state in animation)
			{
				state.speed = 0f;
			}
		}
	}

	public virtual void PauseAnimation ()
	{
		foreach (AnimationState state in animation)
		{
			state.speed = 0f;
		}
	}

	/// <summary>
	/// This is an iterator, so nothing runs unless it is started as a coroutine. Without an
	/// animation the object is destroyed in the same step; with one, destruction follows a
	/// one-second wait.
	/// </summary>
	public virtual IEnumerator TakeDurabilityDamage ()
	{
		durability--;
		if (durability <= 0)
		{
			gDM.myGUI.AddMessage(DMLocalization.instance.GetLocalizationText((DMLocalization.TABLE.MESSAGES), 73));
			if (animation)
			{
				foreach (AnimationState state in animation)
				{
					state.speed = 1f;
				}
				yield return  new WaitForSeconds(1f);
			}
			DestroyDestructable();
		}
		else
		{
			gDM.myGUI.AddMessage(DMLocalization.instance.GetLocalizationText((DMLocalization.TABLE.MESSAGES), 74));
			Hashtable ht = new Hashtable();
			ht.Add("x", 1f);
			ht.Add("y", 1f);
			ht.Add("time", 1f);
			if (animation)
			{
				foreach (AnimationState state in animation)
				{
					state.speed = 1f;
				}
			}
		}
	}

	public virtual void DestroyDestructable()
	{
		durability = 0;
		Transform[] tileArray = (Transform[]) gTileArray.ToBuiltin(typeof(Transform));
		Transform containingTile = null;
		for (int i = 0; i < tileArray.Length; i++)
		{
			containingTile = tileArray[i];
			if (containingTile)
			{
				TileInfo tileInfo = (TileInfo) containingTile.GetComponent(typeof(TileInfo));
				tileInfo.setEntity(null);
				gDM.EnableNodeAtPosition(containingTile.position, true, 5, null);
			}
		}
		gDM.sDeadList.Push("Destructable" + gameObject.name);
		gameObject.SetActiveRecursively(false);
		// Rebuilt last, after every containing tile has been emptied and its node re-enabled.
		gDM.CreateMoveTileCache();
	}

	public virtual void AddContainingTile(Transform tileTransform)
	{
		if (tileTransform) gTileArray.Push(tileTransform);
	}

	public virtual bool OnObjectSelectedAtPosition (Vector3 hitPos)
	{
		if (gDM != null)
		{
			// Maps the world position to a grid cell at ten units per cell. For hitPos (25, 0,
			// -34) this gives Round(3.4)=3 and Round(2.5)=2, because Mathf.Round sends halves to
			// the even integer.
			Transform selectedTile = gDM.getTileAtPosition(new Vector2(UnityBuiltins.parseInt(Mathf.Round(-hitPos.z / 10)), UnityBuiltins.parseInt(Mathf.Round(hitPos.x / 10))));
			if (selectedTile != null)
			{
				TileInfo tileInfo = (TileInfo) selectedTile.GetComponent(typeof(TileInfo));
				Debug.Log(tileInfo + ", " + tileInfo.gInitiallyVisible);
				if (tileInfo && tileInfo.gInitiallyVisible)
				{
					return gDM.SelectTile(selectedTile, transform);
				}
			}
		}
		return false;
	}
}

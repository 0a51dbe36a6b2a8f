using UnityEngine;

/// <summary>
/// One floor cell of the dungeon. It registers itself in the Dungeon's tile table under its grid
/// position, records what stands on it (the occupant entity, door, chest or static object, a
/// blocker, a destructable, a gold reward), hides itself under fog of war until a player sees it,
/// and, on water tiles, raises or lowers the floor out of or into the water.
/// </summary>
[System.Serializable]
public class TileInfo : ObjectInfo
{
	// Water: a raised tile stands out of the water and can be walked on; a lowered one is under
	// water and only flyers cross it.
	public bool bWater;
	public bool bWaterRaised;
	public float gWaterDepth = 2f;

	// Set in the scene: the door, chest or static object on this tile, a blocker, a destructable.
	public GameObject gObject;
	public GameObject gBlocker;
	public DestructableInfo gDestructable;

	[HideInInspector] public DungeonReward gReward;
	// The entity (or chest, door) standing on the tile.
	[HideInInspector] public Transform gEntity;

	/// <summary>
	/// Finds the dungeon and registers in its tile table, which must already be allocated. Like
	/// walls, a tile keeps its grid position as (column x/10, row -z/10), the order of the fog,
	/// reward and water saves, while entities keep (row, column) and tiles are looked up with
	/// GetTileInfoAtPosition(row, column). Tiles must wake before the Dungeon, whose Awake links the
	/// entities to their tiles.
	/// </summary>
	public virtual void Awake()
	{
		PlaceInDungeon();
		gDungeon.RegisterTile(this, gGridPos);
	}

	/// <summary>
	/// Restores the water level of a loaded game (else records the scene's) and closes the path
	/// nodes of lowered water. A tile the save does not list as explored stays hidden under fog of
	/// war and joins every player's list of tiles to reveal.
	/// </summary>
	public virtual void Start()
	{
		if (bWater)
		{
			bool sceneRaised = bWaterRaised;
			if (gDM.gameWasLoaded)
				bWaterRaised = gDM.LoadWaterLevel(gGridPos);
			gDM.SaveWaterLevel(gGridPos, bWaterRaised);
			if (bWaterRaised != sceneRaised)
				transform.position += Vector3.up * (bWaterRaised ? gWaterDepth : -gWaterDepth);
			if (!bWaterRaised)
				SetWaterNodes(false);
		}

		// A destructable covering several tiles frees each of them when it breaks.
		if (gDestructable)
			gDestructable.AddContainingTile(transform);

		if (gDM.LoadFogVisibility(gGridPos) || !PlayerPrefsScript.bFogOfWar)
			gInitiallyVisible = true;
		if (gInitiallyVisible)
		{
			gDM.SaveFogVisibility(gGridPos);
			EnableTileObject(true);
		}
		else
		{
			if (renderer)
				renderer.enabled = false;
			EnableTileObject(false);
			Transform[] players = gDM.GetPlayerList();
			for (int i = 0; i < players.Length; i++)
			{
				PlayerInfo playerInfo = players[i].GetComponent(typeof(PlayerInfo)) as PlayerInfo;
				if (playerInfo)
					playerInfo.gFloorVisibilityList.Push(this);
			}
		}
	}

	public virtual Transform getEntity()
	{
		return gEntity;
	}

	public virtual void setEntity(Transform entity)
	{
		gEntity = entity;
	}

	/// <summary>
	/// What a selection of this tile acts on: the entity standing on it, else its active door,
	/// chest or static object, else nothing.
	/// </summary>
	public virtual Transform GetTileObject()
	{
		if (gEntity)
			return gEntity;
		// An open door is a doorway: like a floor tile, it holds nothing to act on.
		DoorInfo door = gObject ? gObject.GetComponent(typeof(DoorInfo)) as DoorInfo : null;
		if (gObject && gObject.active && !(door && door.bOpen))
			return gObject.transform;
		return null;
	}

	/// <summary>
	/// Shows or hides the object on the tile, as fog of war reveals the tile.
	/// </summary>
	public virtual void EnableTileObject(bool enable)
	{
		if (!gObject)
			return;
		ObjectInfo objectInfo = gObject.GetComponent(typeof(ObjectInfo)) as ObjectInfo;
		if (objectInfo)
			objectInfo.gInitiallyVisible = enable;
		Component[] renderers = gObject.GetComponentsInChildren(typeof(Renderer));
		for (int i = 0; i < renderers.Length; i++)
			((Renderer)renderers[i]).enabled = enable;
	}

	// True while an active trap lies on this tile (traps keep (row, column)).
	public virtual bool getTrap()
	{
		foreach (Transform child in gDungeon.transform.Find("Traps"))
		{
			TrapInfo trap = child.GetComponent(typeof(TrapInfo)) as TrapInfo;
			if (trap && child.gameObject.active && trap.getPosition() == new Vector2(gGridPos.y, gGridPos.x))
				return true;
		}
		return false;
	}

	// True while an active trigger lies on this tile.
	public virtual bool getTrigger()
	{
		foreach (Transform child in gDungeon.transform.Find("Triggers"))
		{
			TriggerInfo trigger = child.GetComponent(typeof(TriggerInfo)) as TriggerInfo;
			if (trigger && child.gameObject.active && trigger.getPosition() == new Vector2(gGridPos.y, gGridPos.x))
				return true;
		}
		return false;
	}

	/// <summary>
	/// A tap on a tile the players have seen selects it through the DungeonMaster, with whatever
	/// stands on it as the target. An inspection (selectTarget false) selects nothing.
	/// </summary>
	public override bool OnObjectSelected(bool selectTarget)
	{
		if (gDM != null && selectTarget && gInitiallyVisible)
			return gDM.SelectTile(transform, GetTileObject());
		return false;
	}

	// The floor rises out of the water over a second; FinalizeRaiseWater makes it walkable.
	public virtual void RaiseWater()
	{
		iTween.MoveTo(gameObject, iTween.Hash("position", transform.position + Vector3.up * gWaterDepth, "time", 1f, "easeType", iTween.EaseType.linear, "onComplete", "FinalizeRaiseWater"));
	}

	// The floor sinks into the water over a second; FinalizeLowerWater closes it.
	public virtual void LowerWater()
	{
		iTween.MoveTo(gameObject, iTween.Hash("position", transform.position - Vector3.up * gWaterDepth, "time", 1f, "easeType", iTween.EaseType.linear, "onComplete", "FinalizeLowerWater"));
	}

	public virtual void FinalizeRaiseWater()
	{
		bWaterRaised = true;
		SetWaterNodes(true);
		gDM.SaveWaterLevel(gGridPos, true);
	}

	public virtual void FinalizeLowerWater()
	{
		bWaterRaised = false;
		SetWaterNodes(false);
		gDM.SaveWaterLevel(gGridPos, false);
	}

	// Opens or closes the tile on the walkers' path grids (0 enemies, 1 players, 2 the blocked-path
	// search); flyers (grid 3) cross water either way.
	void SetWaterNodes(bool walkable)
	{
		gDM.EnableNodeAtPosition(transform.position, walkable, 0, null);
		gDM.EnableNodeAtPosition(transform.position, walkable, 1, null);
		gDM.EnableNodeAtPosition(transform.position, walkable, 2, null);
	}
}

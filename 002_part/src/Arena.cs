/*
 * Runs the arena version of the dungeon. On wake it spawns wave enemies through the ArenaMaster on
 * the same object, unless that master reports a restored game. Its save routine either restores
 * slot 0 or, on a fresh start or level transition, wipes slot 1 and writes a new timestamped slot
 * 0 save. The remaining overrides forward straight to the Dungeon base, except positionSelectable.
 */
using System;
using UnityEngine;

[Serializable]
public partial class Arena : Dungeon
{
	public Arena ()
	{
	}

	public override void  Awake ()
	{
		base.Awake();
		var arenaMaster = GetComponent (typeof(ArenaMaster)) as ArenaMaster;
		// Wave enemies are spawned only when ArenaMaster's flag says no save was restored.
		if (!arenaMaster.gameWasLoaded)
			arenaMaster.SpawnWaveEnemies();
	}

	public override void  LoadEasySaveGame ()
	{
		Debug.LogWarning ("Arena save and load tasks.");
		// Cleared first, so the flag is true only when the load branch below actually runs.
		gDM.gameWasLoaded = false;
		if (LoadData && 
			typeof(SaveGameMaster) != null && 
			SaveGameMaster.instance && 
			PlayerPrefsScript.gLoadType != DungeonLoadType.Transition && 
			SaveGameMaster.SaveGameExists ("Arena", 0)) {
			Debug.LogWarning ("Loading Arena Save!");
			// Switching the load type to LoadGame means the fresh-start block below is skipped
			// after a successful load.
			PlayerPrefsScript.gLoadType = DungeonLoadType.LoadGame;
			gDM.gameWasLoaded = true;
			SaveGameMaster.instance.Load ("Arena", 0);
		}

		// Example: with gLoadType Transition the load above is skipped and data is carried over by
		// LoadBetweenLevelData. With Initial, only the gold amount is restored from PlayerPrefs.
		// Both cases then rewrite the save.
		if (PlayerPrefsScript.gLoadType == DungeonLoadType.Transition || PlayerPrefsScript.gLoadType == DungeonLoadType.Initial) {
			if (PlayerPrefsScript.gLoadType == DungeonLoadType.Transition) {
				Debug.Log ("Transfer load");
				LoadBetweenLevelData();
			} else {
				// With no Inventory object, or no DungeonInventory on it, the gold amount is left
				// untouched.
				var inventory = GameObject.Find ("Inventory");
				if (inventory) {
					var dInventory = inventory.GetComponent (typeof(DungeonInventory)) as DungeonInventory;
					if (dInventory)
						dInventory.gGoldAmount = PlayerPrefs.GetInt ("GoldAmount");
				}
			}
			
			// Slot 1 is deleted and slot 0 rewritten, so the new run's starting state is what gets
			// saved.
			SaveGameMaster.DeleteProfile ("Arena", 1);

			PlayerPrefs.SetString("arenaSaveDate", DateTime.Now.ToString());
			SaveGameMaster.instance.Save ("Arena", 0, "Save");
		}
	}

	public override void  Update ()
	{
		base.Update ();
	}

	public override void  AllocateArrays (int width, int height)
	{
		base.AllocateArrays (width, height);
	}

	public override void  InitItems ()
	{
		base.InitItems ();
	}

	public override void  CreateWallArray (Transform parentLayer)
	{
		base.CreateWallArray (parentLayer);
	}

	public override void  CreateDoorArray (Transform parentLayer)
	{
		base.CreateDoorArray (parentLayer);
	}

	public override void  CreatePillarArray (Transform parentLayer)
	{
		base.CreatePillarArray (parentLayer);
	}

	public override void  linkObjects (Transform parentLayer)
	{
		base.linkObjects (parentLayer);
	}

	public override void  RegisterTile (TileInfo tileInfo, Vector2 tilePos)
	{
		base.RegisterTile (tileInfo, tilePos);
	}

	public override void  RegisterWall (WallInfo wallInfo, Vector2 wallPos)
	{
		base.RegisterWall (wallInfo, wallPos);
	}

	public override bool  positionSelectable (Transform testTile, bool bIgnoreInitiallyVisible)
	{
		// Always passes false for bIgnoreInitiallyVisible and discards the caller's value.
		return base.positionSelectable (testTile, false);
	}

	public override bool  positionViewable (Vector2 testPosition)
	{
		return base.positionViewable (testPosition);
	}

	public override void  PlayMusic (int index)
	{
		base.PlayMusic (index);
	}

	public override WallInfo GetWallInfo (Vector2 wallPos)
	{
		return base.GetWallInfo (wallPos);
	}

	public override WallInfo GetWallInfo1D (int wallPos)
	{
		return base.GetWallInfo1D (wallPos);
	}

	public override TileInfo GetTileInfo (Vector2 tilePos)
	{
		return base.GetTileInfo (tilePos);
	}

	public override void  SaveBetweenLevelData ()
	{
		base.SaveBetweenLevelData ();
	}

	public override void  LoadBetweenLevelData ()
	{
		base.LoadBetweenLevelData ();
	}
}

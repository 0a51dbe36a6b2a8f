using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static TestWorld;

// Exploring a dungeon, on the level the host loads as "01 Level 1" (host/scenes/Level.scene, then LevelBuilder on
// host/maps/level1.map). A tap on a piece is its OnObjectSelected(true), as DungeonGUI.HandleMouseSelect sends it to
// what the pointer hits. A hero walks onto a trap or a trigger: its collider's contact springs it.
public class ExploreTests
{
	static List<string> reports => TestWorld.Reports;

	static DungeonMaster dm;
	static DungeonInventory inventory;

	// The level after its chapter intro, Roy (the first hero slot) selected, the party in group move.
	static Transform Start()
	{
		TestWorld.Fresh();
		reports.Clear();
		Program.Setup();
		Application.LoadLevel(1);
		Engine.Step();
		Wait(8);
		dm = GameObject.Find("Dungeon").GetComponent<DungeonMaster>();
		inventory = GameObject.Find("Inventory").GetComponent<DungeonInventory>();
		return dm.GetEntity();
	}


	static GameObject Piece(string path)
	{
		return GameObject.Find("Dungeon/" + path);
	}

	// One tap selects the piece (a path is drawn), a second tap on it goes there and acts on it.
	static void GoTo(string path)
	{
		Piece(path).SendMessage("OnObjectSelected", true);
		Engine.Run(3);
		Piece(path).SendMessage("OnObjectSelected", true);
		Wait(4);
	}

	static void OpenLockedDoor()
	{
		inventory.AddInventory(inventory.GetItemByID(1));
		GoTo("Dynamic/LockedDoor_4_3");
	}

	[Fact]
	public void TheLevelStartsWithItsFirstHeroSelected()
	{
		var hero = Start();
		Assert.Equal("Roy", hero.name);
		Assert.True(dm.bFreeMove);
		Assert.DoesNotContain(reports, r => r.StartsWith("exception"));
	}

	[Fact]
	public void AHeroWalksAlongTheFoundPath()
	{
		var hero = Start();
		var tile = Piece("Floor/Tile_2_4").transform;
		GoTo("Floor/Tile_2_4");
		Assert.Equal(tile.position, hero.position);
		Assert.Equal(tile, hero.GetComponent<EntityInfo>().GetTile());
	}

	[Fact]
	public void AChestsLootGoesIntoTheInventory()
	{
		Start();
		var chest = Piece("Chests/Chest_1_5");
		GoTo("Chests/Chest_1_5");   // it opens, and its clip's event loots it
		Assert.Equal(25, inventory.gGoldAmount);
		Assert.Equal(new[] { 1, 2 }, inventory.gInventoryIDList);
		Assert.NotNull(inventory.HasDoorKey(1));
		Assert.False(chest.activeSelf);
	}

	[Fact]
	public void ALockedDoorOpensOnlyWithItsKey()
	{
		Start();
		var door = Piece("Dynamic/LockedDoor_4_3").GetComponent<DoorInfo>();
		GoTo("Dynamic/LockedDoor_4_3");
		Assert.False(door.bOpen);
		OpenLockedDoor();
		Assert.True(door.bOpen);
		Assert.True(dm.CheckNodeAtPosition(door.transform.position, 1));
	}

	[Fact]
	public void ASprungTrapHurtsTheHero()
	{
		var hero = Start();
		OpenLockedDoor();
		var trap = Piece("Traps/Trap_5_3");
		GoTo("Floor/Tile_5_4");   // the path stops on the trap: the hero's collider meets it, the dart hits once
		Assert.Equal(trap.transform.position, hero.position);
		Assert.InRange(hero.GetComponent<EntityInfo>().curHealth, 24 - 5, 24 - 3);
		Assert.False(trap.activeSelf);
	}

	// Fog of war: the hero's sight rays stop at walls and shut doors; opening a door shows the room behind it.
	[Fact]
	public void WallsAndShutDoorsHideTheRoomsBehindThem()
	{
		PlayerPrefsScript.bFogOfWar = true;	// a first start's setting (another test may have turned it off)
		Start();
		GoTo("Floor/Tile_2_4");
		Assert.False(Piece("Floor/Tile_2_8").GetComponent<TileInfo>().gInitiallyVisible);
		GoTo("Dynamic/Door_2_7");
		Assert.True(Piece("Floor/Tile_2_8").GetComponent<TileInfo>().gInitiallyVisible);
		Assert.False(Piece("Floor/Tile_5_3").GetComponent<TileInfo>().gInitiallyVisible);
	}

	[Fact]
	public void ATrapIsDisarmed()
	{
		var hero = Start();
		OpenLockedDoor();
		var trap = Piece("Traps/Trap_5_3");
		Press("Change Ability");   // from the dagger to Disarm
		Assert.Equal(statusEffects.DISARM, hero.GetComponent<EntityInfo>().getCurrentAttack().statusEffect.statusType);
		GoTo("Traps/Trap_5_3");
		Assert.False(trap.activeSelf);
		Assert.Equal(24, hero.GetComponent<EntityInfo>().curHealth);
	}

	[Fact]
	public void ABarrelBreaks()
	{
		var hero = Start();
		var barrel = Piece("Dynamic/Barrel_3_1");
		GoTo("Dynamic/Barrel_3_1");
		Wait(2);
		Assert.False(barrel.activeSelf);
		Assert.True(dm.CheckNodeAtPosition(barrel.transform.position, 1));
	}

	[Fact]
	public void TriggersFire()
	{
		var hero = Start();
		OpenLockedDoor();
		GoTo("Floor/Tile_5_4");	// onto the trap
		GoTo("Floor/Tile_5_6");
		Assert.Contains("panel Notification Panel in", reports);
		Assert.Contains("text Text: Trigger notification", reports);
		Assert.Null(Piece("Triggers/Trigger_5_6"));
		GameObject.Find("EZ GUI").transform.Find("Game Panel Manager/Notification Panel/Back Button").GetComponent<AutoSpriteControlBase>().Tap();

		var secretDoor = Piece("Dynamic/SecretDoor_4_10");
		GoTo("Floor/Tile_6_7");
		Assert.False(secretDoor.activeSelf);
		Assert.Equal(1, dm.statSecretsFound);

		GoTo("Floor/Tile_5_8");
		Assert.Equal(Piece("Floor/Tile_5_12").transform.position, hero.position);

		GoTo("Floor/Tile_7_12");
		Wait(2);
		Assert.Contains("panel Level Complete Panel in", reports);
	}

	// Tapped, or clicked as a player clicks: the mouse down at the lever's screen point (the host's 'where'), Fire1 twice.
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void TheLeverWorksTheSwitchTile(bool click)
	{
		var hero = Start();
		OpenLockedDoor();
		Piece("Traps/Trap_5_3").SetActive(false);
		Piece("Triggers/Trigger_5_6").SetActive(false);
		GoTo("Floor/Tile_5_4");
		if (!click)
			GoTo("Static/Lever_6_4");
		else
		{
			Vector3 at = Camera.main.WorldToScreenPoint(Piece("Static/Lever_6_4").transform.position);
			Input.SetMouse(new Vector3(Mathf.RoundToInt(at.x), Mathf.RoundToInt(at.y), 0), 0, true);
			Press("Fire1");
			Press("Fire1");
			Wait(4);
		}
		Assert.Equal(Piece("Floor/Tile_6_7").transform.position, hero.position);
	}

	[Fact]
	public void GoldAndTrophiesArePickedUp()
	{
		Start();
		OpenLockedDoor();
		GoTo("Floor/Tile_5_4");   // into the room where both lie, which the hero now sees
		Piece("Floor/Tile_7_5/Gold_7_5").SendMessage("OnObjectSelected", true);
		Assert.Equal(10, inventory.gGoldAmount);
		Piece("Static/Trophy_6_9").SendMessage("OnObjectSelected", true);
		Assert.True(PlayerPrefsX.GetBoolArray("bTrophies")[0]);
		Assert.Null(Piece("Static/Trophy_6_9"));
	}

	[Fact]
	public void ALoreParchmentTurnsItsPages()
	{
		Start();
		GoTo("Chests/Parchment_3_4");
		Assert.Contains("text LoreText: Lore page 1", reports);
		dm.myGUI.LorePageNext(true);
		Assert.Equal("text LoreText: Lore page 2", reports.Last());
	}

	[Fact]
	public void BeingSpottedEndsTheGroupMoveAndSaves()
	{
		var hero = Start();
		var aegon = Piece("Dynamic/Aegon").GetComponent<EntityInfo>();
		Assert.True(aegon.bEntityHidden);
		GoTo("Dynamic/Door_2_7");
		GoTo("Floor/Tile_2_8");
		Wait(4);
		Assert.False(dm.bFreeMove);
		Assert.False(aegon.bEntityHidden);
		Assert.True(ES2.Exists("AutoEasySave.txt"));
	}

	[Fact]
	public void ThePauseMenuPausesAndResumes()
	{
		Start();
		Input.SetKey(KeyCode.Escape, true);
		Engine.Step();
		Input.SetKey(KeyCode.Escape, false);
		Engine.Run(2);
		Assert.True(dm.gPauseGame);
		GameObject.Find("EZ GUI").transform.Find("MainMenu/Pause Panel/Resume").GetComponent<AutoSpriteControlBase>().Tap();
		Engine.Run(2);
		Assert.False(dm.gPauseGame);
	}
}

using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static TestWorld;

// The dungeon variants, each on its own level as the host loads it (host/scenes.txt "BQ", "NM", "SD", "AC": Level.scene and
// the variant's map, whose "Dungeon = …" and "Master = …" lines put the variant's Dungeon and DungeonMaster on "Dungeon").
// Taps go to the interface's buttons and to the pieces, as the host sends them; a hero walks onto a trigger, but the
// banshee's water triggers, turns of fighting away, get the call a hero's contact makes.
public class VariantTests
{
	static List<string> reports => TestWorld.Reports;

	// The variant's level after its chapter intro.
	static void Load(string scene)
	{
		TestWorld.Fresh();
		reports.Clear();
		Program.Setup();
		Application.LoadLevel(Array.IndexOf(Engine.SceneNames, scene));
		Engine.Step();
		Wait(8);
	}


	static GameObject Piece(string path)
	{
		return GameObject.Find("Dungeon").transform.Find(path).gameObject;
	}

	// One tap on a tile draws the selected hero's path, a second walks it.
	static void GoTo(string path)
	{
		for (int i = 0; i < 2; i++)
		{
			Piece(path).SendMessage("OnObjectSelected", true);
			Engine.Run(3);
		}
		Wait(4);
	}

	static void Tap(string path)
	{
		Assert.True(GameObject.Find("EZ GUI").transform.Find(path).GetComponent<AutoSpriteControlBase>().Tap(), path);
		Engine.Step();
	}

	static void EndTurn()
	{
		Tap("HUD/EndButton_Bg/EndButton");
		Tap("Game Panel Manager/Confirm End Turn Panel/Yes Button");
		Wait(8);
	}

	static void NoExceptions()
	{
		Assert.DoesNotContain(reports, r => r.StartsWith("exception"));
	}

	// A boss's death shows its event sequence's notice; past it the level ends.
	static void EndsTheLevelAfter(string notice)
	{
		Wait(3);
		Assert.Contains("text Text: " + notice, reports);
		Tap("Game Panel Manager/Event Panel/Next Event Button");
		Wait(2);
		Assert.Contains("panel Level Complete Panel in", reports);
		NoExceptions();
	}

	[Fact]
	public void TheBansheeQueenRisesAgainWhileASpoutRuns()
	{
		Load("06 BQ");
		Assert.IsType<BQDungeon>(GameObject.Find("Dungeon").GetComponent<Dungeon>());
		Assert.False(PlayerPrefsScript.bFogOfWar);
		var queen = Piece("Dynamic/Queen_9_10").GetComponent<BQEntityInfo>();
		queen.TakeDamage(10, false);
		Wait(2.5f);
		Assert.Equal(4, queen.curHealth);	// risen again, from below her spot
		Assert.True(queen.transform.position.y < 0);
		Wait(6);
		Assert.Equal(new Vector3(100, 0, -90), queen.transform.position);
		Assert.Contains("text Text: [EVENTS 1]", reports);	// her first rising plays its event
		Assert.False(queen.bFinalVictory);
		Assert.Equal(0, GameObject.Find("Dungeon").GetComponent<DungeonMaster>().sDeadList.length);	// a save keeps her alive
		NoExceptions();
	}

	[Fact]
	public void WithTheThreeSpoutsOffTheQueensDeathFiresTheFinalTrigger()
	{
		Load("06 BQ");
		var hero = Piece("Dynamic/Aegon").transform;
		foreach (var water in new[] { "Water_3_2", "Water_3_5", "Water_3_8" })
			Piece("Triggers/" + water).SendMessage("Trigger", hero);
		Wait(2);
		Assert.True(Piece("Floor/Tile_2_5").GetComponent<BQTileInfo>().bWaterRaised);
		Assert.False(Piece("Floor/Tile_2_5/Spout").activeSelf);
		var queen = Piece("Dynamic/Queen_9_10").GetComponent<BQEntityInfo>();
		queen.TakeDamage(10, false);
		Wait(2);
		Assert.True(queen.bFinalVictory);
		Assert.Contains("text Text: Final trigger notification", reports);
		Assert.False(Piece("Triggers/Final_5_5").activeSelf);
		Wait(6);
		Tap("Game Panel Manager/Event Panel/Next Event Button");
		queen.TakeDamage(10, false);	// her last death plays her outro
		EndsTheLevelAfter("[EVENTS 2]");
	}

	[Fact]
	public void TheConsortCannotDieAndTheBansheeLevelDropsNoGold()
	{
		Load("06 BQ");
		var consort = Piece("Dynamic/Consort_9_8").GetComponent<ConsortInfo>();
		consort.TakeDamage(50, false);
		Assert.Equal(1, consort.curHealth);
		Assert.True(consort.gameObject.activeSelf);
		Assert.Contains(reports, r => r.Contains("[LEVELTEXT 83]"));	// its message in the combat log
		var dm = GameObject.Find("Dungeon").GetComponent<DungeonMaster>();
		Assert.IsType<BQDungeonMaster>(dm);
		dm.CheckForGoldDrop(consort);
		Assert.Null(Piece("Floor/Tile_9_8").GetComponent<TileInfo>().gReward);
		NoExceptions();
	}

	[Fact]
	public void ThePhylacteryTakesNoDamageUntilItsGeneratorsAreUsed()
	{
		Load("07 NM");
		var phylactery = Piece("Dynamic/Phylactery").GetComponent<PhylacteryInfo>();
		Assert.Same(phylactery.transform, Piece("Floor/Tile_3_4").GetComponent<TileInfo>().getEntity());
		phylactery.TakeDamage(5, false);
		Assert.Equal(20, phylactery.curHealth);
		GoTo("Floor/Tile_5_2");	// Aegon, selected first, steps onto a generator, then Roy onto the other
		phylactery.TakeDamage(5, false);
		Assert.Equal(20, phylactery.curHealth);
		Tap("Game Panel Manager/Notification Panel/Back Button");
		Piece("Dynamic/Roy").SendMessage("OnObjectSelected", true);
		Wait(3);
		GoTo("Floor/Tile_5_7");
		phylactery.TakeDamage(5, false);
		Assert.Equal(15, phylactery.curHealth);
		Assert.Equal(new[] { true, true }, phylactery.bGeneratorUsed);
		NoExceptions();
	}

	[Fact]
	public void TheDragonTakesOffWhenHurtAndLandsOnItsNextTurn()
	{
		Load("08 SD");
		var dragon = Piece("Dynamic/Dragon").GetComponent<SDEntityInfo>();
		var behavior = dragon.GetComponent<SDEnemyBehavior>();
		Assert.Same(dragon.transform, Piece("Floor/Tile_1_2").GetComponent<TileInfo>().getEntity());
		Assert.Same(dragon.transform, Piece("Floor/Tile_4_4").GetComponent<TileInfo>().getEntity());
		dragon.TakeDamage(6, false);
		EndTurn();
		Assert.True(behavior.bAirborne);
		Assert.Null(Piece("Floor/Tile_4_3").GetComponent<TileInfo>().getEntity());
		Tap("Game Panel Manager/YourTurn Panel/Back Button");
		Wait(1);
		var aegon = Piece("Dynamic/Aegon").GetComponent<EntityInfo>();
		aegon.curHealth = 1;
		EndTurn();
		Assert.Equal(0, aegon.curHealth);	// the selected hero, felled by the wind: the turn goes to Roy
		Tap("Game Panel Manager/YourTurn Panel/Back Button");
		Wait(3);
		Assert.Equal("Roy", GameObject.Find("Dungeon").GetComponent<DungeonMaster>().GetEntity().name);
		Assert.False(behavior.bAirborne);
		Assert.Same(dragon.transform, Piece("Floor/Tile_2_7").GetComponent<TileInfo>().getEntity());
		Assert.Equal(new Vector2(4, 7), dragon.getPosition());	// its head
		Assert.Contains(reports, r => r.Contains("Wind"));	// the wind of its wings on the heroes, in the combat log
		NoExceptions();
	}

	[Fact]
	public void TheDragonsDeathEndsTheLevel()
	{
		Load("08 SD");
		Piece("Dynamic/Dragon").GetComponent<SDEntityInfo>().TakeDamage(60, false);
		EndsTheLevelAfter("[EVENTS 3]");
	}

	// A unit's move never ends on another unit's tile: Roy, in range of the ghost, shoots it from where he stands.
	[Fact]
	public void AnArcherInRangeShootsFromHisOwnTile()
	{
		Load("09 AC");
		GoTo("Floor/Tile_3_7");	// Roy; combat starts, Aegon on 3_8
		EndTurn();	// the ghost comes up to 4_8
		Tap("Game Panel Manager/YourTurn Panel/Back Button");
		Wait(1);
		Piece("Dynamic/Ghost_4_9").SendMessage("OnObjectSelected", true);
		Engine.Run(30);
		Tap("HUD/Control Bar/Attack/Attack_Button");
		Wait(5);
		Assert.Equal(new Vector3(70, 0, -30), Piece("Dynamic/Roy").transform.position);
		Assert.Equal(new Vector3(80, 0, -40), Piece("Dynamic/Ghost_4_9").transform.position);
		Assert.Contains(reports, r => r.Contains("Roy") && r.Contains("Ghost"));	// the shot in the combat log
		NoExceptions();
	}

	[Fact]
	public void TheGhostPossessesATileAndIsBackInItAfterALoad()
	{
		Load("09 AC");
		// the ghost in a tile, as its possession leaves it: out of the board, the dungeon holding its health
		Piece("Dynamic/Ghost_4_9").GetComponent<GhostInfo>().gPossessTransform = Piece("Floor/Tile_5_8").transform;
		GameObject.Find("Dungeon").GetComponent<ACDungeon>().gGhostHealth = 15;
		Piece("Dynamic/Ghost_4_9").SetActive(false);
		Tap("HUD/PauseButton");
		Tap("MainMenu/Pause Panel/Save Game");
		Wait(1);
		Tap("HUD/PauseButton");
		Tap("MainMenu/Pause Panel/Quit To Main");
		Wait(3);
		Press("Fire1");
		Tap("MainMenu/Pause Panel/Continue");
		Tap("MainMenu/Confirm Which To Load Panel/Save_User");
		Wait(8);
		var acDungeon = GameObject.Find("Dungeon").GetComponent<ACDungeon>();
		var ghost = Piece("Dynamic/Ghost_4_9");
		Assert.Same(Piece("Floor/Tile_5_8").GetComponent<TileInfo>(), acDungeon.gGhostPossessedTile);
		Assert.Same(Piece("Floor/Tile_5_8").transform, ghost.GetComponent<GhostInfo>().gPossessTransform);
		Assert.Equal(15, ghost.GetComponent<EntityInfo>().curHealth);
		Assert.False(ghost.activeSelf);
		NoExceptions();
		MainMenuDriver.bLoadingFromInGame = false;	// as a fresh start of the program has it, for the tests after
	}
}

using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static TestWorld;

// Saving, loading and moving between levels, played as the host plays them: the scenes of host/scenes.txt (level 1 on
// host/maps/level1.map, level 2 on host/maps/level2.map, the transit scene last), the interface's buttons tapped, the
// pieces of a level selected as DungeonGUI.HandleMouseSelect selects what the pointer hits.
public class SaveTests
{
	static List<string> reports => TestWorld.Reports;

	static DungeonMaster dm;

	// A fresh program on its own data folder, in level 'level' loaded as a new game loads it, after its chapter intro.
	static void Start(int level = 1)
	{
		TestWorld.Fresh();
		reports.Clear();
		PlayerPrefsScript.bQuitToMain = false;
		PlayerPrefsScript.difficulty = 1;
		PlayerPrefsScript.bGodMode = false;
		MainMenuDriver.bLoadingFromInGame = false;
		Random.seed = 7;
		Program.Setup();
		Application.LoadLevel(level);
		Engine.Step();
		Wait(8);
		Level();
	}

	// The level now loaded.
	static void Level()
	{
		dm = GameObject.Find("Dungeon").GetComponent<DungeonMaster>();
	}


	static GameObject Piece(string path)
	{
		return GameObject.Find("Dungeon").transform.Find(path).gameObject;
	}

	static T Get<T>(string path) where T : Component
	{
		return Piece(path).GetComponent<T>();
	}

	static void Select(string path, int frames = 30)
	{
		Piece(path).SendMessage("OnObjectSelected", true);
		Engine.Run(frames);
	}

	// One tap selects the piece (a path is drawn), a second tap goes there and acts on it.
	static void GoTo(string path)
	{
		Select(path, 3);
		Select(path, 3);
		Wait(4);
	}

	static void Tap(string path, float seconds = 0.2f)
	{
		GameObject.Find("EZ GUI").transform.Find(path).GetComponent<AutoSpriteControlBase>().Tap();
		Wait(seconds);
	}

	static void Pause()
	{
		Input.SetKey(KeyCode.Escape, true);
		Engine.Step();
		Input.SetKey(KeyCode.Escape, false);
		Engine.Run(2);
	}

	static DungeonInventory Inventory()
	{
		return GameObject.Find("Inventory").GetComponent<DungeonInventory>();
	}

	// Roy loots the chest (25 gold, the key, a potion) and closes the loot list.
	static void LootChest()
	{
		GoTo("Chests/Chest_1_5");
		Tap("Game Panel Manager/LootPopup/Close Button");
	}

	// Through the door the skeleton sees the party: combat. Roy shoots it, Aegon comes up and strikes, turn after turn,
	// until it falls (20 XP to each hero).
	static void KillSkeleton()
	{
		GoTo("Dynamic/Door_2_7");
		GoTo("Floor/Tile_2_8");
		Wait(4);
		var skeleton = Get<EntityInfo>("Dynamic/Skeleton_2_11");
		for (int turn = 0; turn < 4 && skeleton.curHealth > 0; turn++)
		{
			if (turn > 0)
			{
				Tap("HUD/EndButton_Bg/EndButton");
				Tap("Game Panel Manager/Confirm End Turn Panel/Yes Button", 10);
				Tap("Game Panel Manager/YourTurn Panel/Back Button", 1);
			}
			// Roy, selected at the start of the turn, then Aegon.
			Select("Dynamic/Skeleton_2_11");
			Tap("HUD/Control Bar/Attack/Attack_Button", 6);
			if (skeleton.curHealth <= 0)
				break;
			Select("Dynamic/Aegon");
			Select("Dynamic/Skeleton_2_11");
			Tap("HUD/Control Bar/Attack/Attack_Button", 6);
		}
		Assert.Equal(0, skeleton.curHealth);
	}

	// Roy walks to the exit with the chest's key: through the locked door, onto the trap, the notice's trigger (its panel
	// closed), the teleport; the exit trigger ends the level; the end-level panel's Next Level goes through the transit scene.
	static void FinishLevel()
	{
		foreach (var path in new[] { "Dynamic/LockedDoor_4_3", "Floor/Tile_5_4", "Floor/Tile_5_6" })
			GoTo(path);
		Tap("Game Panel Manager/Notification Panel/Back Button");
		GoTo("Floor/Tile_5_8");
		GoTo("Floor/Tile_7_12");
		Assert.Contains("panel Level Complete Panel in", reports);
		Tap("MainMenu/Level Complete Panel/Next Level Button", 3);
		Wait(8);
		Level();
	}

	[Fact]
	public void ASavedGameContinuesFromTheMainMenuAsItWasLeft()
	{
		Start();
		LootChest();
		KillSkeleton();
		var roy = Piece("Dynamic/Roy").transform.position;
		var aegon = Piece("Dynamic/Aegon").transform.position;
		var at = Piece("Dynamic/Skeleton_2_11").transform.position;
		var fell = "Tile_" + Mathf.RoundToInt(-at.z / 10) + "_" + Mathf.RoundToInt(at.x / 10);
		Assert.NotNull(Get<TileInfo>("Floor/" + fell).gReward);   // it dropped its gold

		// Pause, Save Game; then Quit To Main saves again and goes through the transit scene to the menu.
		Pause();
		Tap("MainMenu/Pause Panel/Save Game");
		Assert.True(ES2.Exists("UserEasySave.txt"));
		Assert.Equal(1, PlayerPrefs.GetInt("SaveLevel"));
		Tap("Game Panel Manager/Notification Panel/Back Button");
		Pause();
		Tap("MainMenu/Pause Panel/Quit To Main", 3);
		Assert.Equal(0, Application.loadedLevel);
		Assert.Contains("scene 99 Transit", reports);

		// Continue, the user save: the level as it was.
		Tap("MainMenu/Pause Panel/Continue");
		Tap("MainMenu/Confirm Which To Load Panel/Save_User");
		Wait(8);
		Level();
		Assert.Equal(1, Application.loadedLevel);
		Assert.Equal(1, dm.iGameWasLoaded);
		Assert.Equal(roy, Piece("Dynamic/Roy").transform.position);
		Assert.Equal(aegon, Piece("Dynamic/Aegon").transform.position);
		Assert.Equal(20, Get<PlayerInfo>("Dynamic/Roy").gCurrentXP);
		Assert.False(Piece("Chests/Chest_1_5").activeSelf);
		Assert.False(Piece("Dynamic/Skeleton_2_11").activeSelf);
		Assert.Equal(0, Get<EntityInfo>("Dynamic/Skeleton_2_11").curHealth);
		Assert.Equal(10, Get<TileInfo>("Floor/" + fell).gReward.gRewardAmount);
		Assert.True(Get<DoorInfo>("Dynamic/Door_2_7").bOpen);
		Assert.Equal(new[] { 1, 2 }, Inventory().gInventoryIDList);
		Assert.Equal(25, Inventory().gGoldAmount);
		Assert.DoesNotContain(reports, r => r.StartsWith("exception"));
	}

	[Fact]
	public void FinishingALevelLoadsTheNextWithTheHeroesXPAndGold()
	{
		Start();
		LootChest();
		Get<PlayerInfo>("Dynamic/Roy").gCurrentXP = 40;
		FinishLevel();

		Assert.Equal(2, Application.loadedLevel);
		Assert.Contains("scene 99 Transit", reports);
		Assert.Equal(40, Get<PlayerInfo>("Dynamic/Roy").gCurrentXP);
		Assert.Equal(25, Inventory().gGoldAmount);
		Assert.Equal(new[] { 2 }, Inventory().gInventoryIDList);   // the key stays behind
		Assert.Equal(2, PlayerPrefs.GetInt("LastLevelUnlocked"));
		Assert.Equal(2, PlayerPrefs.GetInt("SaveLevel"));
		Assert.True(ES2.Exists("DTSQ_2.txt"));
		Assert.DoesNotContain(reports, r => r.StartsWith("exception"));
	}

	// The campaign runs on from level 2 to level 3, on a PC and in the Android build (a purchase level at scene 1).
	[Theory]
	[InlineData(null, 3)]
	[InlineData("Android", 4)]
	public void TheThirdCampaignLevelFollowsTheSecond(string platform, int scene)
	{
		System.Environment.SetEnvironmentVariable("GAME_PLATFORM", platform);
		try
		{
			Start(scene - 1);
			GoTo("Floor/Tile_2_6");
			Tap("MainMenu/Level Complete Panel/Next Level Button", 3);
			Wait(8);
			Level();
			Assert.Equal(scene, Application.loadedLevel);
			Assert.Equal(3, PlayerPrefs.GetInt("SaveLevel"));
			Assert.False(dm.GetComponent<Dungeon>().bChallenge);
		}
		finally
		{
			System.Environment.SetEnvironmentVariable("GAME_PLATFORM", null);
			Engine.Platform = RuntimePlatform.WindowsPlayer;
		}
	}

	// The campaign ends at scene PlayerPrefsScript.numLevels, level 15 (on host/maps/level2.map).
	[Fact]
	public void AfterTheLastLevelTheGameGoesToTheMainMenu()
	{
		Start(15);
		GoTo("Floor/Tile_2_6");
		Tap("MainMenu/Level Complete Panel/Next Level Button", 3);
		Assert.Equal(0, Application.loadedLevel);
		Assert.DoesNotContain("scene 99 Transit", reports);
	}

	[Fact]
	public void RestartingFromTheBeginningOfALevelLoadsItsStartFile()
	{
		Start();
		LootChest();
		Get<PlayerInfo>("Dynamic/Roy").gCurrentXP = 40;
		FinishLevel();
		var start = Piece("Dynamic/Roy").transform.position;
		GoTo("Floor/Tile_1_4");
		Assert.NotEqual(start, Piece("Dynamic/Roy").transform.position);

		Pause();
		Tap("MainMenu/Pause Panel/Restart");
		Assert.Contains("panel Restart Confirm Panel in", reports);
		Tap("MainMenu/Restart Confirm Panel/From Beginning", 8);
		Level();
		Assert.Equal(2, Application.loadedLevel);
		Assert.True(dm.gameWasLoaded);
		Assert.Equal(start, Piece("Dynamic/Roy").transform.position);
		Assert.Equal(40, Get<PlayerInfo>("Dynamic/Roy").gCurrentXP);
		Assert.Equal(new[] { 2 }, Inventory().gInventoryIDList);
	}

	[Fact]
	public void RestartingFromTheAutoSaveLoadsIt()
	{
		Start();
		LootChest();
		GoTo("Dynamic/Door_2_7");
		GoTo("Floor/Tile_2_8");   // the skeleton sees the party: the game saves itself
		Wait(4);
		Assert.True(ES2.Exists("AutoEasySave.txt"));
		var roy = Piece("Dynamic/Roy").transform.position;

		Pause();
		Tap("MainMenu/Pause Panel/Restart");
		Tap("MainMenu/Restart Confirm Panel/From AutoSave", 8);
		Level();
		Assert.Equal(2, dm.iGameWasLoaded);
		Assert.Equal(roy, Piece("Dynamic/Roy").transform.position);
		Assert.False(Piece("Chests/Chest_1_5").activeSelf);
	}

	// With AutoSave off in the options, the party seen by the skeleton does not save itself.
	[Fact]
	public void AutoSaveOffSavesNothing()
	{
		Start();
		PlayerPrefsScript.SetBool("AutoSave", false);
		GoTo("Dynamic/Door_2_7");
		GoTo("Floor/Tile_2_8");
		Wait(4);
		Assert.False(ES2.Exists("AutoEasySave.txt"));
	}

	// A challenge map (scene 16) keeps no saves: the campaign's unlocked and saved levels stay as they were.
	[Fact]
	public void AChallengeMapWritesNoCampaignSaves()
	{
		Start(16);
		Assert.Equal(0, PlayerPrefs.GetInt("LastLevelUnlocked"));
		Assert.Equal(-1, PlayerPrefs.GetInt("SaveLevel"));	// as the first run left it
		Assert.False(ES2.Exists("DTSQ_0.txt"));
	}

	[Fact]
	public void TheGameSavesWhenTheApplicationIsPaused()
	{
		Start();
		GoTo("Floor/Tile_2_4");
		dm.gameObject.SendMessage("OnApplicationPause", true);
		Assert.Equal(new Vector2(2, 4), ES2.Load<Vector2>("UserEasySave.txt?tag=EntityRoygGridPos"));
		Assert.NotEqual("", PlayerPrefs.GetString("userSaveDate"));
	}

	[Fact]
	public void TheTrialEndsBeforeLevelSevenOnAnUnpaidOuya()
	{
		TestWorld.Fresh();
		reports.Clear();
		PlayerPrefsScript.bQuitToMain = false;
		System.Environment.SetEnvironmentVariable("GAME_PLATFORM", "Android");	// the host's setting of the device
		System.Environment.SetEnvironmentVariable("GAME_DEVICE_MODEL", "OUYA");
		try
		{
			Program.Setup();
			PlayerPrefs.SetInt("SaveLevel", 6);
			Application.LoadLevel(Application.levelCount - 1);
			Engine.Run(10);
			Assert.Contains("panel Thanks For Trying Panel in", reports);
			Assert.Equal(Application.levelCount - 1, Application.loadedLevel);
			Assert.DoesNotContain(reports, r => r.StartsWith("error") || r.StartsWith("exception"));
		}
		finally
		{
			System.Environment.SetEnvironmentVariable("GAME_PLATFORM", null);
			System.Environment.SetEnvironmentVariable("GAME_DEVICE_MODEL", null);
			Engine.DeviceModel = "PC";
			Engine.Platform = RuntimePlatform.WindowsPlayer;
		}
	}
}

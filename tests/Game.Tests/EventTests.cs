using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;
using static TestWorld;

// Event sequences on the levels "Events" and "Tutorial" of host/scenes.txt (host/maps/events.map, tutorial.map: the
// steps are LevelBuilder's "Step = ..." lines). The event panel's next button is tapped as the host's "tap" does; a tile
// is selected as DungeonGUI.HandleMouseSelect sends it (once draws the path, twice goes).
public class EventTests
{
	static List<string> reports => TestWorld.Reports;

	static DungeonMaster dm;

	static void Load(string name, string map = null)
	{
		TestWorld.Fresh();
		reports.Clear();
		Program.Setup(map);
		Application.LoadLevel(Array.FindIndex(Engine.SceneNames, n => n.EndsWith(" " + name)));
		Engine.Step();
		dm = GameObject.Find("Dungeon").GetComponent<DungeonMaster>();
	}


	static void Tap(string path)
	{
		GameObject.Find("EZ GUI").transform.Find(path).GetComponent<AutoSpriteControlBase>().Tap();
		Engine.Step();
	}

	static void Next()
	{
		Tap("Game Panel Manager/Event Panel/Next Event Button");
	}

	static Transform Tile(string name)
	{
		return GameObject.Find("Dungeon/Floor/" + name).transform;
	}

	static void Select(string tile)
	{
		Tile(tile).SendMessage("OnObjectSelected", true);
		Wait(2);
	}

	[Fact]
	public void AnEventSequencePlaysItsStepsToTheEnd()
	{
		Load("Events");
		Wait(8);	// the chapter intro, then the level's sequence
		Assert.Contains("text CombatOnOff: [UI 1]", reports);
		var sequence = dm.myGUI.GetCurrentEvent();
		Assert.True(dm.bEventRunning);
		Next();
		Assert.Contains("text Text: [EVENTS 1]", reports);
		Next();	// the actors come on and Aegon's walks, then speaks
		Wait(4);
		var actor = GameObject.Find("Actors/Aegon");
		Assert.Equal(Tile("Tile_2_4").position, actor.transform.position);
		Assert.Null(GameObject.Find("Dungeon/Dynamic/Aegon"));
		Assert.Contains("text ConvoText: [CONVO 1]", reports);
		Assert.Contains("text ConvoName: Aegon", reports);
		Next();
		Assert.Contains("text ConvoName: Roy", reports);
		Next();
		Wait(3);
		Assert.Contains("text ConvoText: [CONVO 3]", reports);
		Next();
		Wait(1);
		Assert.False(sequence.EventRunning());
		Assert.False(dm.bEventRunning);
		Assert.False(actor.activeSelf);
		Assert.NotNull(GameObject.Find("Dungeon/Dynamic/Aegon"));
		Assert.DoesNotContain(reports, r => r.StartsWith("exception"));
	}

	// On the goblin king's level (its master a GKDungeonMaster) the goblin pool is moved up out of view while the actors
	// are on, and back down when they go.
	[Fact]
	public void TheGoblinPoolComesBackWhenTheActorsGoOff()
	{
		string map = Path.Combine(Path.GetDirectoryName(Engine.ResourcesPath), "host", "maps", "events.map");
		string gkMap = Path.Combine(Path.GetTempPath(), "gk-" + Path.GetRandomFileName() + ".map");
		File.WriteAllText(gkMap, File.ReadAllText(map) + "\nMaster = GKDungeonMaster\n");
		Load("Events", gkMap);
		Transform pool = new GameObject("GoblinPool").transform;
		GameObject goblin = new GameObject("Goblin");
		goblin.SetActive(false);
		goblin.AddComponent<EntityInfo>().curHealth = 5;
		goblin.transform.parent = pool;
		goblin.transform.position = new Vector3(10, 0, -20);
		Transform king = new GameObject("GoblinKing").transform;
		king.parent = pool;
		king.position = new Vector3(30, 2, -20);
		Wait(8);
		var sequence = dm.myGUI.GetCurrentEvent();
		sequence.TurnActorsOn();
		Assert.True(goblin.transform.position.y >= 1000 && king.position.y >= 1000);	// out of view
		sequence.TurnActorsOff();
		Assert.Equal(new Vector3(10, 0, -20), goblin.transform.position);
		Assert.Equal(new Vector3(30, 2, -20), king.position);
		File.Delete(gkMap);
	}

	[Fact]
	public void SkippingEndsTheSequenceAndItsTriggerBeginsItAgain()
	{
		Load("Events");
		Wait(8);
		Next();
		GameObject.Find("EZ GUI").transform.Find("UIInputHandler").SendMessage("SkipCutscene");
		Assert.False(dm.bEventRunning);
		Assert.Contains("panel Notification Panel out", reports);
		Select("Tile_2_6");
		Select("Tile_2_6");	// Roy walks onto the event's trigger
		Assert.True(dm.bEventRunning);
		Assert.Equal(1, dm.GetComponent<EventSequenceController>().gEventSequenceIndex);	// from the start: its first step moves on
	}

	[Fact]
	public void TheTutorialRefusesAMoveUntilItsStepAsksForIt()
	{
		Load("Tutorial");
		Engine.Run(3);
		Assert.IsType<Tutorial>(dm);
		var hero = dm.GetEntity();
		var start = hero.position;
		Select("Tile_1_4");
		Select("Tile_1_4");
		Assert.Equal(start, hero.position);	// the first step only tells
		Next();
		Assert.Contains("text TutorialMessage: [TUTORIAL 3]", reports);
		Select("Tile_2_4");
		Select("Tile_2_4");
		Assert.Equal(start, hero.position);	// not the tile it asks for
		Select("Tile_1_4");
		Select("Tile_1_4");
		Wait(3);
		Assert.Equal(Tile("Tile_1_4").position, hero.position);
		Assert.Contains("text TutorialMessage: [TUTORIAL 7]", reports);
	}

	[Fact]
	public void WhatTheTutorialQueuesWaitsForItsEnd()
	{
		Load("Tutorial");
		Engine.Run(3);
		var inventory = dm.myGUI.gInventory;
		Next();
		Select("Tile_1_4");
		Select("Tile_1_4");
		Wait(3);
		var chest = GameObject.Find("Dungeon/Chests/Chest_2_7");
		chest.SendMessage("OnObjectSelected", true);
		Wait(2);
		chest.SendMessage("OnObjectSelected", true);
		Wait(6);
		Assert.Equal(0, inventory.gGoldAmount);	// the chest is open, its loot queued behind the running sequence
		Next();
		Wait(1);
		Assert.Equal(25, inventory.gGoldAmount);
		// with the sequence over, the next-hero button and End Turn (which selects the third hero)
		Tap("Game Panel Manager/LootPopup/Close Button");
		Tap("HUD/Control Bar/Player_Bg/Player_Next");
		Tap("HUD/EndButton_Bg/EndButton");
		Tap("Game Panel Manager/Confirm End Turn Panel/Yes Button");
		Wait(2);
		Assert.Equal("Payter", dm.GetEntity().name);
		Assert.DoesNotContain(reports, r => r.StartsWith("exception"));
	}
}

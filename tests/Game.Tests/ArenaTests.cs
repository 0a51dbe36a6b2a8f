using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using static TestWorld;

// The arena, as the host loads it ("17 Arena": host/scenes/Arena.scene, Level.scene, then LevelBuilder on
// host/maps/arena.map): Arena.Awake spawns the first wave through ArenaMaster and ArenaSpawnMaster, ArenaMaster.Start
// levels the heroes for the wave and saves the "Arena" profile's slot 0 through SaveGameMaster and SaveGameManager, and
// a later start of the arena loads that slot instead (Arena.LoadEasySaveGame).
public class ArenaTests
{
	static List<string> reports => TestWorld.Reports;

	const int ArenaScene = 17;

	// Starts the arena (on a fresh world, or on the same data folder as a restarted game) and waits for its intro.
	static ArenaMaster Start(string dataPath = null)
	{
		TestWorld.Fresh();
		if (dataPath != null)
			Engine.DataPath = dataPath;
		reports.Clear();
		Program.Setup();
		Application.LoadLevel(ArenaScene);
		Engine.Step();
		Wait(12);
		return GameObject.Find("Dungeon").GetComponent<ArenaMaster>();
	}


	static EntityInfo[] Monsters()
	{
		return GameObject.Find("Dungeon/Spawners/Monsters").GetComponentsInChildren(typeof(EntityInfo)).Cast<EntityInfo>()
			.Where(e => e.curHealth > 0).ToArray();
	}

	// What a monster is: its prefab, place, health and the heroes it has seen.
	static string[] Describe(IEnumerable<EntityInfo> monsters)
	{
		return monsters.Select(e => e.name.Replace("(Clone)", "") + " " + e.transform.position + " " + e.curHealth + " "
			+ string.Join(",", e.GetComponent<EnemyBehavior>().gSeenPastList.Select(t => t.name))).OrderBy(s => s).ToArray();
	}

	// Where the heroes stand, and their health.
	static string[] Party(params string[] names)
	{
		return names.Select(n => GameObject.Find("Dungeon/Dynamic/" + n))
			.Select(h => h.name + " " + h.transform.position + " " + h.GetComponent<EntityInfo>().curHealth).ToArray();
	}

	// The points the wave's log says were spent ("worth 45(50) points": a big monster charged 50).
	static int PointsSpent()
	{
		return reports.Select(r => Regex.Match(r, @"worth (\d+)(?:\((\d+)\))? points")).Where(m => m.Success)
			.Sum(m => int.Parse(m.Groups[m.Groups[2].Success ? 2 : 1].Value));
	}

	[Fact]
	public void AWaveSpawnsWithinItsBudgetIsSavedAndComesBackOnTheNextStart()
	{
		var am = Start();
		var heroes = new[] { "Aegon", "Roy", "Payter", "Failston" }.Select(n => GameObject.Find("Dungeon/Dynamic/" + n).GetComponent<EntityInfo>()).ToArray();
		Assert.Equal(1, am.GetWave());
		Assert.Contains("warn WAVE 1: 200 points.", reports);
		Assert.InRange(PointsSpent(), 1, 200);
		var wave = Describe(Monsters());
		Assert.Equal(Monsters().Length, am.GetEnemyList().Length);
		Assert.Equal(Monsters().Length, Monsters().Select(e => e.GetTile()).Distinct().Count());
		Assert.All(Monsters(), e => Assert.Equal(4, e.GetComponent<EnemyBehavior>().gSeenPastList.Length));
		Assert.False(am.bFreeMove);
		Assert.All(heroes, h => Assert.Equal(0, h.GetComponent<PlayerInfo>().gCurrentXP));
		Assert.Equal("CombatSubText: 1", reports.Last(r => r.StartsWith("text CombatSubText")).Substring(5));
		var party = Party("Aegon", "Roy", "Payter", "Failston");

		// The slot is listed: SaveGameMaster.GetSaveGames reads back what Save wrote.
		var saves = SaveGameMaster.GetSaveGames("Arena");
		Assert.Single(saves);
		Assert.Equal(new object[] { 0, "Save", "17 Arena", ArenaScene },
			new object[] { saves[0].saveNum, saves[0].name, saves[0].sceneName, saves[0].sceneNum });
		Assert.DoesNotContain(reports, r => r.StartsWith("exception"));

		// A restarted game entering the arena loads the slot: the same wave, its monsters cloned again from their
		// prefabs with their places and health, the heroes they had seen found again by GUID, the party as it was.
		am = Start(Engine.DataPath);
		Assert.Contains("warn Game was LOADED!", reports);
		Assert.DoesNotContain(reports, r => r.Contains("WAVE"));
		Assert.True(am.gameWasLoaded);
		Assert.Equal(1, am.GetWave());
		Assert.Equal(wave, Describe(Monsters()));
		Assert.Equal(Monsters().Length, am.GetEnemyList().Length);
		Assert.Equal(party, Party("Aegon", "Roy", "Payter", "Failston"));
		Assert.DoesNotContain(reports, r => r.StartsWith("exception"));
	}

	[Fact]
	public void ClearingAWaveBringsTheNext()
	{
		var am = Start();
		// A saver of the scene's list destroyed before the save: the savers after it keep their keys.
		Object.Destroy(GameObject.Find("Dungeon/Dynamic/Aegon").GetComponent<GameDataSaver>());
		var first = Monsters();
		foreach (var monster in first)
			monster.TakeDamage(999, false);
		Wait(3);
		Assert.All(first, e => Assert.False(e));

		// Wave 2: a budget of 240, the heroes levelled to its XP, its number in the chapter intro; the arena rises and
		// saves it.
		Assert.Equal(2, am.GetWave());
		Assert.Contains("warn WAVE 2: 240 points.", reports);
		Assert.NotEmpty(Monsters());
		Assert.Equal(Monsters().Length, am.GetEnemyList().Length);
		Assert.Equal(Monsters().Length, Monsters().Select(e => e.GetTile()).Distinct().Count());
		Assert.All(am.GetPlayerList(), h => Assert.Equal(5, h.GetComponent<PlayerInfo>().gCurrentXP));
		Wait(12);
		Assert.Equal("CombatSubText: 2", reports.Last(r => r.StartsWith("text CombatSubText")).Substring(5));
		Assert.Equal(0f, GameObject.Find("Dungeon/Dynamic/Aegon").transform.position.y);
		Assert.DoesNotContain(reports, r => r.StartsWith("exception"));
		var party = Party("Roy", "Payter", "Failston");
		am = Start(Engine.DataPath);
		Assert.Equal(2, am.GetWave());
		Assert.NotEmpty(Monsters());
		Assert.Equal(party, Party("Roy", "Payter", "Failston"));
	}
}

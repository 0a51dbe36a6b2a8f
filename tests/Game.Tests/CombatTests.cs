using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Combat, the enemies' turn, XP and levelling, through the game's own code: a small level built the way
// a scene holds it (the interface loaded by InitializeDungeonScript, the "Dungeon" object with its layers,
// Dungeon, DungeonMaster, DungeonGUI, the path grids and the floor tiles), heroes and enemies spawned
// through DungeonMaster.EnableEntity. The builder is the one of TileAndEnemyTests, with the real interface.
public class CombatTests
{
	static readonly List<string> exceptions = new List<string>();
	static readonly List<string> log = new List<string>();

	static CombatTests()
	{
		Engine.Reported += (kind, text) =>
		{
			if (kind == "exception")
				exceptions.Add(text);
			log.Add("[" + kind + "] " + text);
		};
	}

	class Level
	{
		public DungeonMaster dm;
		public DungeonGUI gui;
		public DungeonInput input;
		public Dungeon dungeon;
		public Transform dynamicLayer;
		public TileInfo[,] tiles;
	}

	static GameObject Make(string name, Transform parent, params System.Type[] components)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		foreach (System.Type t in components)
			go.AddComponent(t);
		return go;
	}

	// A width x height floor; tile (row, col) lies at world (col * 10, 0, -row * 10).
	static Level Build(int width, int height)
	{
		TestWorld.Fresh();
		// The project's settings: the scene list and the script execution order (tiles register first).
		Program.Setup();
		PlayerPrefsScript.bFogOfWar = false;
		exceptions.Clear();
		log.Clear();

		Make("Interface", null, typeof(InitializeDungeonScript));
		Make("PlayerPrefs", null, typeof(PlayerPrefsScript));
		Make("Localization", null, typeof(DMLocalization));
		GameObject combat = Make("CombatOnOff", null, typeof(CombatOnOffScript), typeof(SpriteText), typeof(AudioSource));
		Make("CombatSubText", combat.transform, typeof(SpriteText));
		Make("BG Music", null, typeof(AudioSource));
		Make("Point light", null, typeof(Light));
		DungeonInventory inventory = Make("Inventory", null, typeof(DungeonInventory)).GetComponent<DungeonInventory>();
		// The party's gear, equipped by id (PlayerInfo.Start): a sword and a tunic with no effects.
		inventory.gLootTable = new[]
		{
			new DungeonItem { itemID = 1, itemName = "Sword", itemType = ItemTypes.Weapon, statusEffect = new StatusEffect() },
			new DungeonItem { itemID = 2, itemName = "Tunic", itemType = ItemTypes.Armor, statusEffect = new StatusEffect() },
		};
		inventory.gInventoryIDList = new int[0];
		inventory.gInventoryCountList = new int[0];

		GameObject root = new GameObject("Dungeon");
		root.SetActive(false);
		foreach (string layer in new[] { "Floor", "Static", "Dynamic", "Walls", "Chests", "Traps", "Triggers", "Path", "TileCache", "Indicator", "AreaOfEffect", "CameraTarget" })
			Make(layer, root.transform);
		GameObject camera = Make("Camera", root.transform, typeof(Camera), typeof(DungeonCamera));
		Make("Cursor", root.transform, typeof(CursorInfo));

		// Grids 0 (enemies), 1 (players), 2 (blocked paths), 3 (flyers) over the floor.
		AstarPath astar = root.AddComponent<AstarPath>();
		astar.grids = new AstarClasses.Grid[4];
		for (int g = 0; g < 4; g++)
			astar.grids[g] = new AstarClasses.Grid { width = width, depth = height, nodeSize = 10f, offset = new Vector3(0, 0, -(height - 1) * 10) };
		root.AddComponent<DungeonBuilder>();
		Dungeon dungeon = root.AddComponent<Dungeon>();
		dungeon.levelMusic = new AudioClip[0];
		dungeon.rewardObject = (GameObject)Resources.Load("Gold Reward");
		dungeon.LoadData = false;
		dungeon.AllocateArrays(width, height);
		DungeonMaster dm = root.AddComponent<DungeonMaster>();
		dm.gCamera = camera;
		dm.PathTile = new GameObject[10];
		for (int i = 0; i < dm.PathTile.Length; i++)
		{
			dm.PathTile[i] = new GameObject("PathTile" + i);
			dm.PathTile[i].SetActive(false);
		}
		dm.bDoChapterIntro = false;
		dm.gameSoundEffects = new GameSoundEffects();
		DungeonGUI gui = root.AddComponent<DungeonGUI>();
		root.AddComponent<EventSequenceController>();
		root.AddComponent<AudioSource>();

		Level level = new Level { dm = dm, gui = gui, dungeon = dungeon, dynamicLayer = root.transform.Find("Dynamic"), tiles = new TileInfo[height, width] };
		Transform floor = root.transform.Find("Floor");
		for (int r = 0; r < height; r++)
			for (int c = 0; c < width; c++)
			{
				GameObject tile = Make("Tile_" + r + "_" + c, floor);
				tile.transform.position = new Vector3(c * 10, 0, -r * 10);
				tile.AddComponent<MeshRenderer>();
				level.tiles[r, c] = tile.AddComponent<TileInfo>();
			}
		root.SetActive(true);
		level.input = GameObject.Find("EZ GUI").transform.Find("UIInputHandler").GetComponent<DungeonInput>();
		return level;
	}

	// A hero or an enemy, spawned through DungeonMaster.EnableEntity. Its attack clip carries the
	// FinalizeAttack event half way, as the entities' attack clips do.
	static EntityInfo Spawn(Level level, string name, int row, int col, bool enemy, int health, int damage)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		go.transform.parent = level.dynamicLayer;
		go.transform.position = new Vector3(col * 10, 0, -row * 10);
		Make("Collider", go.transform);
		Animation anim = go.AddComponent<Animation>();
		foreach (string clip in new[] { "Idle01", "Idle02", "Walk", "Got Hit", "Die" })
			anim.AddClip(new AnimationClip(), clip);
		AnimationClip attackClip = new AnimationClip();
		attackClip.name = "Attack";
		attackClip.AddEvent(new AnimationEvent { functionName = "FinalizeAttack", time = 0.5f });
		anim.AddClip(attackClip, "Attack");
		go.AddComponent<AudioSource>();
		go.AddComponent<Seeker>();
		EntityInfo info = go.AddComponent<EntityInfo>();
		info.IsEnemy = enemy;
		info.XPValue = 20;
		info.stats = new entityStats { entityName = name, healthMax = health, movement = 3 };
		info.attacks = new[] { new attackStats { attackName = "Hit", attackNameID = -1, enabled = true, attackRangeMin = 1, attackRangeMax = 1, attackAccuracy = 100, damageMin = damage, damageMax = damage, attackShape = AttackShapes.Single, attackAnim = attackClip } };
		info.sounds = new SoundEffects { attackSound = new AudioClip[1] };
		info.slashFX = new TrailRenderer[0];
		if (enemy)
			go.AddComponent<EnemyBehavior>();
		else
		{
			PlayerInfo player = go.AddComponent<PlayerInfo>();
			player.gEquippedWeaponID = 1;
			player.gEquippedArmorID = 2;
			// Level 1 from the start (its ability), level 2 at 20 XP.
			player.LevelTable = new[]
			{
				new DungeonLevel { xpRequired = 0, unlocksAbility = true, abilityIndex = 0 },
				new DungeonLevel { xpRequired = 20, addStrength = 1, addDefense = 1, addHP = 5 },
			};
		}
		level.dm.EnableEntity(go.transform);
		return info;
	}

	static void Tap(Level level, string path)
	{
		GameObject.Find("EZ GUI").transform.Find(path).GetComponent<AutoSpriteControlBase>().Tap();
	}

	static string Dump()
	{
		return string.Join("\n", log);
	}

	static void Step(string what, int frames)
	{
		log.Add("---- " + what);
		Engine.Run(frames);
	}

	[Fact]
	public void Scratch()
	{
		Level level = Build(5, 3);
		EntityInfo hero = Spawn(level, "Hero", 1, 1, false, 30, 6);
		EntityInfo goblin = Spawn(level, "Goblin", 1, 3, true, 12, 3);
		Step("start", 100);
		goblin.OnObjectSelected(true);
		Step("tapped goblin", 30);
		Tap(level, "HUD/Control Bar/Attack/Attack_Button");
		Step("attack", 200);
		Tap(level, "HUD/EndButton_Bg/EndButton");
		Step("end turn", 400);
		log.Add("goblin health " + goblin.getHealth() + " hero " + hero.getHealth() + " turn " + level.dm.bPlayerTurn + " entity " + level.dm.GetEntity() + " paused " + level.dm.gPauseGame);
		Tap(level, "Game Panel Manager/YourTurn Panel/Back Button");
		Step("your turn closed", 30);
		goblin.OnObjectSelected(true);
		Step("tapped goblin", 30);
		Tap(level, "HUD/Control Bar/Attack/Attack_Button");
		Step("attack", 400);
		PlayerInfo player = hero.GetComponent<PlayerInfo>();
		log.Add("goblin health " + goblin.getHealth() + " active " + goblin.gameObject.activeSelf + " hero " + hero.getHealth() + " xp " + player.gCurrentXP + " level " + player.gCurrentLevel + " dead " + string.Join(",", level.dm.sDeadList.ToBuiltin(typeof(object)) as object[]));
		Tap(level, "Game Panel Manager/Notification Panel/Back Button");
		Step("notice closed", 400);
		log.Add("hero " + hero.getHealth() + "/" + hero.getHealthMax() + " xp " + player.gCurrentXP + " level " + player.gCurrentLevel + " paused " + level.dm.gPauseGame + " gold " + level.gui.gInventory.gGoldAmount);
		Assert.True(false, Dump());
	}
}

using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Floor tiles and the enemies' turn, on a small level built the way a scene holds it: the
// "Dungeon" object with its layers, Dungeon, DungeonMaster, the path grids and the floor tiles
// (which register themselves), heroes and enemies spawned through DungeonMaster.EnableEntity.
public class TileAndEnemyTests
{
	static readonly List<string> exceptions = new List<string>();

	static TileAndEnemyTests()
	{
		Engine.Reported += (kind, text) => { if (kind == "exception") exceptions.Add(text); };
	}

	// The dungeon GUI without its EZ GUI screens (no such prefab here): the combat log is kept.
	class TestGUI : DungeonGUI
	{
		public List<string> log = new List<string>();
		public override void Awake()
		{
			gDM = GetComponent<DungeonMaster>();
			gInventory = GameObject.Find("Inventory").GetComponent<DungeonInventory>();
		}
		public override void Start() { }
		public override void Update() { }
		public override void SetAttackEnabled(bool enable, attackStats attack, EntityInfo srcEntityInfo, EntityInfo targetEntityInfo, bool validPosition) { }
		public override void displayCurrentStats(EntityInfo entityInfo, PlayerInfo playerInfo) { }
		public override void setTargetEnabled(bool enable) { }
		public override void SetMainHUD(bool onOff, bool pauseOn, bool combatOnOff) { }
		public override void ShowAutoSaveGame(bool bShow) { }
		public override System.Collections.IEnumerator YourTurn() { yield break; }
		public override void AddMessage(Message message)
		{
			string text = "";
			foreach (MessageComponent part in message.component)
				if (part != null)
					text += part.componentText;
			log.Add(text);
		}
	}

	class Level
	{
		public DungeonMaster dm;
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
		PlayerPrefsScript.bFogOfWar = false;
		exceptions.Clear();

		GameObject root = new GameObject("Dungeon");
		root.SetActive(false);
		foreach (string layer in new[] { "Floor", "Static", "Dynamic", "Walls", "Chests", "Traps", "Triggers", "Path", "TileCache", "Indicator", "AreaOfEffect", "CameraTarget" })
			Make(layer, root.transform);
		Make("Camera", root.transform, typeof(Camera));
		Make("Cursor", root.transform, typeof(CursorInfo));
		GameObject combat = Make("CombatOnOff", null, typeof(CombatOnOffScript), typeof(SpriteText), typeof(AudioSource));
		Make("CombatSubText", combat.transform, typeof(SpriteText));
		Make("BG Music", null, typeof(AudioSource));
		Make("Localization", null, typeof(DMLocalization));
		DungeonInventory inventory = Make("Inventory", null, typeof(DungeonInventory)).GetComponent<DungeonInventory>();
		inventory.gLootTable = new DungeonItem[0];
		inventory.gInventoryIDList = new int[0];
		inventory.gInventoryCountList = new int[0];
		GameObject mainCamera = new GameObject("Main Camera");
		mainCamera.SetActive(false);
		mainCamera.AddComponent<Camera>();
		mainCamera.AddComponent<DungeonCamera>();

		// Grids 0 (enemies), 1 (players), 2 (blocked paths), 3 (flyers) over the floor.
		AstarPath astar = root.AddComponent<AstarPath>();
		astar.grids = new AstarClasses.Grid[4];
		for (int g = 0; g < 4; g++)
			astar.grids[g] = new AstarClasses.Grid { width = width, depth = height, nodeSize = 10f, offset = new Vector3(0, 0, -(height - 1) * 10) };
		root.AddComponent<DungeonBuilder>();
		Dungeon dungeon = root.AddComponent<Dungeon>();
		dungeon.levelMusic = new AudioClip[0];
		dungeon.LoadData = false;
		dungeon.AllocateArrays(width, height);
		DungeonMaster dm = root.AddComponent<DungeonMaster>();
		dm.gCamera = mainCamera;
		dm.PathTile = new GameObject[10];
		for (int i = 0; i < dm.PathTile.Length; i++)
		{
			dm.PathTile[i] = new GameObject("PathTile" + i);
			dm.PathTile[i].SetActive(false);
		}
		dm.bDoChapterIntro = false;
		dm.gameSoundEffects = new GameSoundEffects();
		root.AddComponent<TestGUI>();

		Level level = new Level { dm = dm, dungeon = dungeon, dynamicLayer = root.transform.Find("Dynamic"), tiles = new TileInfo[height, width] };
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
		mainCamera.SetActive(true);
		return level;
	}

	// A hero or an enemy (20 health, melee, 5 damage a hit), spawned through DungeonMaster.EnableEntity.
	static EntityInfo Spawn(Level level, string name, int row, int col, bool enemy, int movement)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		go.transform.parent = level.dynamicLayer;
		go.transform.position = new Vector3(col * 10, 0, -row * 10);
		Make("Collider", go.transform);
		Animation anim = go.AddComponent<Animation>();
		foreach (string clip in new[] { "Idle01", "Idle02", "Walk", "Attack", "Die" })
			anim.AddClip(new AnimationClip(), clip);
		go.AddComponent<AudioSource>();
		go.AddComponent<Seeker>();
		EntityInfo info = go.AddComponent<EntityInfo>();
		info.IsEnemy = enemy;
		info.stats = new entityStats { entityName = name, healthMax = 20, movement = movement };
		info.attacks = new[] { new attackStats { attackName = "Hit", enabled = true, attackRangeMin = 1, attackRangeMax = 1, attackAccuracy = 100, damageMin = 5, damageMax = 5, attackShape = AttackShapes.Single } };
		info.sounds = new SoundEffects { attackSound = new AudioClip[1] };
		info.slashFX = new TrailRenderer[0];
		if (enemy)
			go.AddComponent<EnemyBehavior>();
		else
			go.AddComponent<PlayerInfo>().EquipItem(new DungeonItem { itemName = "Tunic", itemType = ItemTypes.Armor, statusEffect = new StatusEffect() }, false);
		level.dm.EnableEntity(go.transform);
		return info;
	}

	// Starts an enemy's turn as the DungeonMaster's enemy turn does.
	static void StartEnemyTurn(Level level, EntityInfo enemy)
	{
		level.dm.bPlayerTurn = false;
		level.dm.StartCoroutine(level.dm.setEntity(enemy.transform, true));
	}

	[Fact]
	public void TappedTileIsSelectedAndFoundByItsGridPosition()
	{
		Level level = Build(4, 3);
		EntityInfo hero = Spawn(level, "Hero", 0, 0, false, 3);
		Engine.Run(3);

		TileInfo tile = level.tiles[2, 3];
		Assert.Same(tile, level.dungeon.GetTileInfo(new Vector2(2, 3)));
		Assert.True(tile.OnObjectSelected(true));
		Engine.Run(3);
		Assert.Same(tile.transform, level.dm.GetSelected());

		// A second tap on the selected tile walks the hero there; the tile then holds it.
		Assert.True(tile.OnObjectSelected(true));
		Engine.Run(120);
		Assert.Same(hero.transform, tile.getEntity());
		Assert.Null(level.tiles[0, 0].getEntity());
		Assert.Same(tile, level.dm.GetTileInfoAtPosition(hero.getPosition()));
		Assert.True(exceptions.Count == 0, string.Join("\n", exceptions));
	}

	[Fact]
	public void EnemyWalksUpToTheHeroInSightAndAttacksIt()
	{
		Level level = Build(8, 3);
		EntityInfo hero = Spawn(level, "Hero", 1, 0, false, 3);
		EntityInfo goblin = Spawn(level, "Goblin", 1, 4, true, 3);
		EntityInfo sleeper = Spawn(level, "Sleeper", 2, 7, true, 3);
		Engine.Run(3);
		EnemyBehavior behavior = goblin.GetComponent<EnemyBehavior>();
		Assert.True(behavior.bEnemyVisible);
		Assert.Equal(EnemyStates.Pursue, behavior.gCurrentState);
		Assert.Equal(new[] { hero.transform }, behavior.gTargetList);

		StartEnemyTurn(level, goblin);
		bool struck = false;
		for (int frame = 0; frame < 300; frame++)
		{
			Engine.Step();
			// The attack clip's animation event, which the stand-in Animation does not send.
			if (!struck && goblin.IsAttackAnimPlaying())
			{
				struck = true;
				goblin.SendMessage("FinalizeAttack");
			}
		}

		Assert.True(struck);
		Assert.Same(goblin.transform, level.tiles[1, 1].getEntity());
		Assert.Null(level.tiles[1, 4].getEntity());
		Assert.True(hero.getHealth() < 20);
		// The enemies' turn is over (the sleeper has had its turn too): the heroes' turn is back, the hero selected.
		Assert.True(level.dm.bPlayerTurn);
		Assert.Same(hero.transform, level.dm.GetEntity());
		Assert.True(exceptions.Count == 0, string.Join("\n", exceptions));
	}

	[Fact]
	public void EnemyWithNoHeroInSightPatrolsOrEndsItsTurn()
	{
		Level level = Build(10, 3);
		EntityInfo hero = Spawn(level, "Hero", 0, 0, false, 3);
		EntityInfo guard = Spawn(level, "Guard", 2, 9, true, 2);
		EntityInfo sleeper = Spawn(level, "Sleeper", 0, 9, true, 2);
		// Sees the hero, so the party is in combat, but cannot move.
		EntityInfo watcher = Spawn(level, "Watcher", 0, 2, true, 0);
		GameObject waypoint = new GameObject("Waypoint");
		waypoint.transform.position = new Vector3(50, 0, -20);
		EnemyBehavior patrol = guard.GetComponent<EnemyBehavior>();
		patrol.gPatrolPoints = new[] { waypoint.transform };
		patrol.gCurrentState = EnemyStates.Patrol;
		Engine.Run(3);
		Assert.Equal(0, patrol.GetTargetCount());
		Assert.Equal(0, sleeper.GetComponent<EnemyBehavior>().GetTargetCount());
		Assert.False(level.dm.bFreeMove);

		StartEnemyTurn(level, guard);
		Engine.Run(300);

		// Two steps (its movement) towards the waypoint at (2, 5).
		Assert.Same(guard.transform, level.tiles[2, 7].getEntity());
		Assert.Null(level.tiles[2, 9].getEntity());
		Assert.Equal(0, patrol.gPatrolPoint);
		Assert.Equal(EnemyStates.Patrol, patrol.gCurrentState);
		// The sleeper, with no target and no patrol, stayed put and passed its turn; so did the watcher.
		Assert.Same(sleeper.transform, level.tiles[0, 9].getEntity());
		Assert.Same(watcher.transform, level.tiles[0, 2].getEntity());
		Assert.Same(watcher.transform, level.dm.GetEntity());
		Assert.Equal(20, hero.getHealth());
		Assert.True(exceptions.Count == 0, string.Join("\n", exceptions));
	}
}

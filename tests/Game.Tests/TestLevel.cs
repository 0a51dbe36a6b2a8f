using System.Collections.Generic;
using UnityEngine;

// The small level the tests of tiles, units and combat share, built the way a level scene holds it: the "Dungeon"
// object with its layers, Dungeon, DungeonMaster, the path grids and a width x height floor (the tiles register
// themselves; tile (row, col) lies at world (col * 10, 0, -row * 10)); units spawned through DungeonMaster.EnableEntity.
// Its units have stats of the test's choosing, which the host's LevelBuilder (a fixed party and bestiary) cannot give.
// Build: in an empty world, with TestGUI for the dungeon GUI. Load: as scene 1 of the project's scene list, with the
// interface (InitializeDungeonScript) and the real DungeonGUI, so the player's part goes through its buttons.
class TestLevel
{
	// Exceptions the scripts threw (printed and passed over, as Unity does) and every line the engine reported.
	public static readonly List<string> exceptions = new List<string>();
	public static readonly List<string> texts = new List<string>();

	static TestLevel()
	{
		Engine.Reported += (kind, text) =>
		{
			if (kind == "exception")
				exceptions.Add(text);
			texts.Add("[" + kind + "] " + text);
		};
	}

	public DungeonMaster dm;
	public DungeonGUI gui;
	public Dungeon dungeon;
	public Transform dynamicLayer;
	public Transform overheadText;
	public TileInfo[,] tiles;
	public int loads;

	// A fresh world, nothing reported yet.
	public static void Fresh()
	{
		TestWorld.Fresh();
		exceptions.Clear();
		texts.Clear();
	}

	// The level in an empty world, with the overhead text manager under the Dungeon and a main camera looking down on it.
	public static TestLevel Build(int width, int height)
	{
		Fresh();
		PlayerPrefsScript.bFogOfWar = false;
		GameObject mainCamera = new GameObject("Main Camera");
		mainCamera.SetActive(false);
		mainCamera.tag = "MainCamera";
		mainCamera.transform.position = new Vector3(10, 40, -40);
		mainCamera.transform.rotation = Quaternion.Euler(45, 0, 0);
		mainCamera.AddComponent<Camera>();
		mainCamera.AddComponent<DungeonCamera>();
		TestLevel level = new TestLevel();
		GameObject root = level.Scene(width, height, mainCamera, typeof(TestGUI));
		GameObject overhead = Make("Overhead Text", root.transform, typeof(Camera), typeof(OverheadTextManager));
		overhead.GetComponent<Camera>().orthographic = true;
		overhead.GetComponent<OverheadTextManager>().textPrefab = (GameObject)Resources.Load("Overhead Text");
		level.overheadText = overhead.transform;
		root.SetActive(true);
		mainCamera.SetActive(true);
		return level;
	}

	// The level loaded as level 1 (the project's settings: the scene list and the script execution order).
	public static TestLevel Load(int width, int height)
	{
		Fresh();
		Program.Setup();
		PlayerPrefsScript.difficulty = 1;
		PlayerPrefsScript.bFogOfWar = false;
		PlayerPrefsScript.bFirstTimeLeveledUp = false;
		PlayerPrefsScript.bFirstTimeDying = false;
		UnityEngine.Random.seed = 7;
		TestLevel level = new TestLevel();
		Engine.SceneLoader = n =>
		{
			level.loads++;
			Make("Interface", null, typeof(InitializeDungeonScript));
			Make("PlayerPrefs", null, typeof(PlayerPrefsScript));
			Make("Point light", null, typeof(Light));
			GameObject root = level.Scene(width, height, null, typeof(DungeonGUI));
			root.AddComponent<EventSequenceController>();
			root.AddComponent<AudioSource>();
			root.SetActive(true);
		};
		Application.LoadLevel(1);
		Engine.Step();
		return level;
	}

	// The scene's objects, the Dungeon left inactive; the Dungeon's own camera is the game camera unless one is given.
	GameObject Scene(int width, int height, GameObject mainCamera, System.Type guiType)
	{
		Make("Localization", null, typeof(DMLocalization));
		GameObject combat = Make("CombatOnOff", null, typeof(CombatOnOffScript), typeof(SpriteText), typeof(AudioSource));
		Make("CombatSubText", combat.transform, typeof(SpriteText));
		Make("BG Music", null, typeof(AudioSource));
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
		GameObject camera = Make("Camera", root.transform, typeof(Camera));
		if (mainCamera == null)
			mainCamera = camera.AddComponent<DungeonCamera>().gameObject;
		Make("Cursor", root.transform, typeof(CursorInfo));

		// Grids 0 (enemies), 1 (players), 2 (blocked paths), 3 (flyers) over the floor.
		AstarPath astar = root.AddComponent<AstarPath>();
		astar.grids = new AstarClasses.Grid[4];
		for (int g = 0; g < 4; g++)
			astar.grids[g] = new AstarClasses.Grid { width = width, depth = height, nodeSize = 10f, offset = new Vector3(0, 0, -(height - 1) * 10) };
		root.AddComponent<DungeonBuilder>();
		dungeon = root.AddComponent<Dungeon>();
		dungeon.levelMusic = new AudioClip[0];
		dungeon.LoadData = false;
		dungeon.rewardObject = (GameObject)Resources.Load("Gold Reward");
		dungeon.AllocateArrays(width, height);
		dm = root.AddComponent<DungeonMaster>();
		dm.gCamera = mainCamera;
		dm.PathTile = new GameObject[10];
		for (int i = 0; i < dm.PathTile.Length; i++)
		{
			dm.PathTile[i] = new GameObject("PathTile" + i);
			dm.PathTile[i].SetActive(false);
		}
		dm.bDoChapterIntro = false;
		dm.gameSoundEffects = new GameSoundEffects();
		gui = (DungeonGUI)root.AddComponent(guiType);

		dynamicLayer = root.transform.Find("Dynamic");
		tiles = new TileInfo[height, width];
		Transform floor = root.transform.Find("Floor");
		for (int r = 0; r < height; r++)
			for (int c = 0; c < width; c++)
			{
				GameObject tile = Make("Tile_" + r + "_" + c, floor);
				tile.transform.position = new Vector3(c * 10, 0, -r * 10);
				tile.AddComponent<MeshRenderer>();
				tiles[r, c] = tile.AddComponent<TileInfo>();
			}
		return root;
	}

	// Starts an enemy's turn as the DungeonMaster's enemy turn does.
	public void StartEnemyTurn(EntityInfo enemy)
	{
		dm.bPlayerTurn = false;
		dm.StartCoroutine(dm.setEntity(enemy.transform, true));
	}

	// A hero (PlayerInfo) or an enemy (EnemyBehavior) spawned through DungeonMaster.EnableEntity, worth 20 XP. Its first
	// attack "Hit" deals 'damage'. A hero has the party's gear, the level-up effect and a level table: level 1 from the
	// start (its first ability), level 2 at 20 XP (+1 strength, +1 defense, +5 health, its second ability).
	public EntityInfo Spawn(string name, int row, int col, bool enemy, int health, int damage, int movement, params attackStats[] more)
	{
		List<attackStats> attacks = new List<attackStats> { Attack("Hit", damage) };
		attacks.AddRange(more);
		EntityInfo info = Unit(name, row, col, enemy, health, movement, attacks.ToArray());
		info.XPValue = 20;
		if (enemy)
			info.gameObject.AddComponent<EnemyBehavior>();
		else
		{
			// Heroes can defend (EntityInfo.AddDefenseAbility adds the skill for this clip, whose event ends the action).
			Clip(info.animation, "InitDefend", "FinalizeAttack");
			Clip(info.animation, "Celebrate", null);
			PlayerInfo player = info.gameObject.AddComponent<PlayerInfo>();
			player.gEquippedWeaponID = 1;
			player.gEquippedArmorID = 2;
			player.levelUpParticle = (GameObject)Resources.Load("Level Up");
			player.LevelTable = new[]
			{
				new DungeonLevel { xpRequired = 0, unlocksAbility = true, abilityIndex = 0 },
				new DungeonLevel { xpRequired = 20, addStrength = 1, addDefense = 1, addHP = 5, unlocksAbility = true, abilityIndex = 1 },
			};
		}
		dm.EnableEntity(info.transform);
		return info;
	}

	// A unit as its prefab holds it, not yet enabled: its clips (each attack's own clip carries the FinalizeAttack event
	// half way, as the entities' attack clips do), sounds, a "Collider" child and a Seeker for its paths.
	public EntityInfo Unit(string name, int row, int col, bool enemy, int health, int movement, attackStats[] attacks)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		go.transform.parent = dynamicLayer;
		go.transform.position = new Vector3(col * 10, 0, -row * 10);
		Make("Collider", go.transform);
		Animation anim = go.AddComponent<Animation>();
		foreach (string clip in new[] { "Idle01", "Idle02", "Walk", "Got Hit", "Die" })
			Clip(anim, clip, null);
		foreach (attackStats attack in attacks)
			attack.attackAnim = Clip(anim, attack.attackName, "FinalizeAttack");
		go.AddComponent<AudioSource>();
		go.AddComponent<Seeker>();
		EntityInfo info = go.AddComponent<EntityInfo>();
		info.IsEnemy = enemy;
		info.stats = new entityStats { entityName = name, healthMax = health, movement = movement };
		info.attacks = attacks;
		info.sounds = new SoundEffects { attackSound = new AudioClip[attacks.Length] };
		info.slashFX = new TrailRenderer[0];
		return info;
	}

	// A clip of the unit's Animation; its event, if any, is sent half way through.
	static AnimationClip Clip(Animation anim, string name, string evt)
	{
		AnimationClip clip = new AnimationClip();
		clip.name = name;
		if (evt != null)
			clip.AddEvent(new AnimationEvent { functionName = evt, time = 0.5f });
		anim.AddClip(clip, name);
		return clip;
	}

	public static attackStats Attack(string name, int damage)
	{
		return new attackStats { attackName = name, attackNameID = -1, enabled = true, attackRangeMin = 1, attackRangeMax = 1, attackAccuracy = 100, damageMin = damage, damageMax = damage, attackShape = AttackShapes.Single, statusEffect = new StatusEffect() };
	}

	public static GameObject Make(string name, Transform parent, params System.Type[] components)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		foreach (System.Type t in components)
			go.AddComponent(t);
		return go;
	}
}

// The dungeon GUI without its EZ GUI screens: notifications are kept.
class TestGUI : DungeonGUI
{
	public List<string> notifications = new List<string>();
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
	public override void AddMessage(Message message) { }
	public override System.Collections.IEnumerator YourTurn() { yield break; }
	public override void RegularNotification(string displayText, bool pauseGame, bool advanceEvent)
	{
		notifications.Add(displayText);
	}
}

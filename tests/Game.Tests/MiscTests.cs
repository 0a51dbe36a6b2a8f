using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Credits, trophies and the overhead combat text, each through the game's own scripts: the credits
// panel of the menu (CreditsScript), a trophy picked up on a small level (TrophyInfo, PlayerPrefsX
// "bTrophies") and the damage text over a unit an enemy hits (EntityInfo.AddOverheadParticle,
// OverheadTextManager, OverheadTextScript).
public class MiscTests
{
	static readonly List<string> exceptions = new List<string>();

	static MiscTests()
	{
		Engine.Reported += (kind, text) => { if (kind == "exception") exceptions.Add(text); };
	}

	// The dungeon GUI without its EZ GUI screens (no such prefab here): notifications are kept.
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

	class Level
	{
		public DungeonMaster dm;
		public TestGUI gui;
		public Transform overheadText;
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

	// A width x height floor as a level scene holds it, with the overhead text manager under the
	// Dungeon; tile (row, col) lies at world (col * 10, 0, -row * 10).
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
		GameObject overhead = Make("Overhead Text", root.transform, typeof(Camera), typeof(OverheadTextManager));
		overhead.GetComponent<Camera>().orthographic = true;
		overhead.GetComponent<OverheadTextManager>().textPrefab = (GameObject)Resources.Load("Overhead Text");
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
		mainCamera.tag = "MainCamera";
		mainCamera.transform.position = new Vector3(10, 40, -40);
		mainCamera.transform.rotation = Quaternion.Euler(45, 0, 0);
		mainCamera.AddComponent<Camera>();
		mainCamera.AddComponent<DungeonCamera>();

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
		TestGUI gui = root.AddComponent<TestGUI>();

		Level level = new Level { dm = dm, gui = gui, overheadText = overhead.transform, tiles = new TileInfo[height, width] };
		for (int r = 0; r < height; r++)
			for (int c = 0; c < width; c++)
			{
				GameObject tile = Make("Tile_" + r + "_" + c, root.transform.Find("Floor"));
				tile.transform.position = new Vector3(c * 10, 0, -r * 10);
				tile.AddComponent<MeshRenderer>();
				level.tiles[r, c] = tile.AddComponent<TileInfo>();
			}
		root.SetActive(true);
		mainCamera.SetActive(true);
		return level;
	}

	// A hero or an enemy (20 health, melee, 5 damage a hit) spawned through DungeonMaster.EnableEntity;
	// its attack clip calls FinalizeAttack half-way, as the model's clip does.
	static EntityInfo Spawn(Level level, string name, int row, int col, bool enemy)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		go.transform.parent = level.dm.transform.Find("Dynamic");
		go.transform.position = new Vector3(col * 10, 0, -row * 10);
		Make("Collider", go.transform);
		Animation anim = go.AddComponent<Animation>();
		foreach (string clip in new[] { "Idle01", "Idle02", "Walk", "Die" })
			anim.AddClip(new AnimationClip(), clip);
		AnimationClip attackClip = new AnimationClip();
		attackClip.AddEvent(new AnimationEvent { functionName = "FinalizeAttack", time = 0.5f });
		anim.AddClip(attackClip, "Attack");
		go.AddComponent<AudioSource>();
		go.AddComponent<Seeker>();
		EntityInfo info = go.AddComponent<EntityInfo>();
		info.IsEnemy = enemy;
		info.stats = new entityStats { entityName = name, healthMax = 20, movement = 3 };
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

	[Fact]
	public void CreditsScrollAndTheCreditsButtonStartsThemOver()
	{
		TestWorld.Fresh();
		exceptions.Clear();

		// The menu's panels as the EZ GUI prefab holds them: the credits panel, its list, and the
		// menu's "Credits" button that brings the panel in and starts the credits over.
		GameObject menu = Make("MainMenu", null, typeof(UIPanelManager));
		GameObject main = Make("Pause Panel", menu.transform, typeof(UIPanel));
		GameObject panel = Make("Credits Panel", menu.transform, typeof(UIPanel));
		panel.SetActive(false);
		UIScrollList list = Make("Credits List", panel.transform, typeof(UIScrollList)).GetComponent<UIScrollList>();
		CreditsScript credits = Make("Credits", panel.transform, typeof(CreditsScript)).GetComponent<CreditsScript>();
		credits.scrollList = list;
		UIBtnChangePanel creditsButton = Make("Credits", main.transform, typeof(UIBtnChangePanel)).GetComponent<UIBtnChangePanel>();
		creditsButton.panel = "Credits Panel";
		creditsButton.scriptWithMethodToInvoke = credits;
		creditsButton.methodToInvoke = "StartOver";
		UIBtnChangePanel backButton = Make("Back Button", panel.transform, typeof(UIBtnChangePanel)).GetComponent<UIBtnChangePanel>();
		backButton.panel = "Pause Panel";
		menu.GetComponent<UIPanelManager>().initialPanel = main.GetComponent<UIPanel>();

		// In: the credits run from the top at 0.025 of the list a second, a quarter in 10 seconds.
		Assert.True(creditsButton.Tap());
		float start = Time.time;
		while (Time.time < start + 10f)
			Engine.Step();
		Assert.True(panel.activeSelf);
		Assert.False(main.activeSelf);
		Assert.InRange(list.ScrollPosition, 0.24f, 0.26f);

		// Back to the menu: the credits stand still while the panel is out.
		Assert.True(backButton.Tap());
		Engine.Run(30);
		Assert.True(main.activeSelf);
		Assert.False(panel.activeSelf);
		Assert.InRange(list.ScrollPosition, 0.24f, 0.26f);

		// In again: StartOver puts the credits back at the top and they scroll on from there.
		Assert.True(creditsButton.Tap());
		Engine.Run(2);
		Assert.InRange(list.ScrollPosition, 0f, 0.01f);
		start = Time.time;
		while (Time.time < start + 4f)
			Engine.Step();
		Assert.InRange(list.ScrollPosition, 0.09f, 0.11f);
		Assert.True(exceptions.Count == 0, string.Join("\n", exceptions));
	}

	[Fact]
	public void PickedUpTrophyIsRecordedInTheTrophyPrefs()
	{
		Level level = Build(4, 3);
		Engine.Run(2);
		// First run: the Dungeon's Awake wrote the 25 trophies, none found.
		Assert.Equal(new bool[25], PlayerPrefsX.GetBoolArray("bTrophies"));

		// A trophy (index 3) lying on tile (1, 2).
		GameObject trophyObject = new GameObject("Trophy");
		trophyObject.SetActive(false);
		trophyObject.transform.parent = level.dm.transform.Find("Static");
		trophyObject.transform.position = new Vector3(20, 0, -10);
		trophyObject.AddComponent<MeshRenderer>();
		trophyObject.AddComponent<AudioSource>().clip = new AudioClip();
		TrophyInfo trophy = trophyObject.AddComponent<TrophyInfo>();
		trophy.trophyIndex = 3;
		trophyObject.SetActive(true);
		Engine.Run(2);
		Assert.False(trophy.bFoundTrophy);

		// The player clicks it (DungeonGUI.HandleMouseSelect selects the object hit), on an iPhone,
		// where the count of trophies found is reported to Game Center (not signed in here).
		List<string> reports = new List<string>();
		System.Action<string, string> gameCenter = (kind, text) => { if (kind == "gamecenter") reports.Add(text); };
		Engine.Reported += gameCenter;
		Engine.Platform = RuntimePlatform.IPhonePlayer;
		try
		{
			Assert.True(trophy.OnObjectSelected(true));
		}
		finally
		{
			Engine.Platform = RuntimePlatform.WindowsPlayer;
			Engine.Reported -= gameCenter;
		}
		Engine.Run(2);
		Assert.Single(reports);
		Assert.Contains("Mega_Trophy_Hunter at 100%", reports[0]);

		bool[] found = PlayerPrefsX.GetBoolArray("bTrophies");
		Assert.Equal(25, found.Length);
		for (int i = 0; i < found.Length; i++)
			Assert.Equal(i == 3, found[i]);
		Assert.False(trophyObject.activeSelf);
		Assert.Equal(new[] { "[FLOAT_TEXT 238] [TROPHY_NAMES 3]" }, level.gui.notifications);
		// The "found a trophy" text floats over the trophy's tile.
		SpriteText text = level.tiles[1, 2].GetComponentInChildren<SpriteText>();
		Assert.NotNull(text);
		Assert.Equal(Color.yellow + "[FLOAT_TEXT 239]", text.Text);

		// The next time the level is played the same trophy knows it was found.
		GameObject again = new GameObject("Trophy");
		again.SetActive(false);
		again.transform.parent = level.dm.transform.Find("Static");
		again.AddComponent<TrophyInfo>().trophyIndex = 3;
		again.SetActive(true);
		Assert.True(again.GetComponent<TrophyInfo>().bFoundTrophy);
		Assert.True(exceptions.Count == 0, string.Join("\n", exceptions));
	}

	[Fact]
	public void DamageTextFloatsOverAHitUnitThenGoesBackToThePool()
	{
		Level level = Build(4, 3);
		EntityInfo hero = Spawn(level, "Hero", 1, 0, false);
		EntityInfo goblin = Spawn(level, "Goblin", 1, 1, true);
		Engine.Run(3);

		// The goblin's turn: it strikes the hero standing next to it.
		level.dm.bPlayerTurn = false;
		level.dm.StartCoroutine(level.dm.setEntity(goblin.transform, true));
		SpriteText shown = null;
		for (int frame = 0; frame < 120 && shown == null; frame++)
		{
			Engine.Step();
			shown = hero.GetComponentInChildren<SpriteText>();
		}

		// The damage, in red, over the hero, drawn by the overhead camera.
		Assert.NotNull(shown);
		int damage = 20 - hero.getHealth();
		Assert.True(damage > 0);
		Assert.Equal(Color.red + damage.ToString(), shown.Text);
		OverheadTextScript overhead = shown.GetComponent<OverheadTextScript>();
		Assert.True(overhead.IsActive());
		Engine.Step();
		Assert.Equal(480f, shown.transform.position.z, 3);

		// Two seconds later it is done and waits, under the manager, for the next hit.
		Engine.Run(70);
		Assert.False(overhead.IsActive());
		Assert.False(overhead.gameObject.activeSelf);
		Assert.Same(level.overheadText, overhead.transform.parent);
		Assert.Null(hero.GetComponentInChildren<SpriteText>());
		Assert.True(exceptions.Count == 0, string.Join("\n", exceptions));
	}
}

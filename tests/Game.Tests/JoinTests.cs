using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The two parts joined: DungeonMaster's event queue (DungeonMaster.9) running the one Teleport
// left after the repeats were dropped (DungeonMaster.10), as a TriggerInfo teleport queues it.
public class JoinTests
{
	static readonly List<string> exceptions = new List<string>();

	static JoinTests()
	{
		Engine.Reported += (kind, text) => { if (kind == "exception") exceptions.Add(text); };
	}

	// The dungeon GUI without its EZ GUI screens (no such prefab here).
	class TestGUI : DungeonGUI
	{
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
	}

	// Receives queued events: "Hold" keeps the queue running until the test moves it on, "Mark"
	// moves it on itself as the game's events do when they end.
	class Recorder : MonoBehaviour
	{
		public List<string> calls = new List<string>();
		public DungeonMaster dm;
		void Hold() { calls.Add("Hold"); }
		void Mark() { calls.Add("Mark"); dm.NextEventFromQueue(); }
	}

	static GameObject Make(string name, Transform parent, params System.Type[] components)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		foreach (System.Type t in components)
			go.AddComponent(t);
		return go;
	}

	[Fact]
	public void QueuedTeleportMovesTheHeroThenRunsTheNextEvent()
	{
		TestWorld.Fresh();
		PlayerPrefsScript.bFogOfWar = false;
		exceptions.Clear();

		// A 3 x 3 floor as a scene holds it; tile (row, col) lies at world (col * 10, 0, -row * 10).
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
		AstarPath astar = root.AddComponent<AstarPath>();
		astar.grids = new AstarClasses.Grid[4];
		for (int g = 0; g < 4; g++)
			astar.grids[g] = new AstarClasses.Grid { width = 3, depth = 3, nodeSize = 10f, offset = new Vector3(0, 0, -20) };
		root.AddComponent<DungeonBuilder>();
		Dungeon dungeon = root.AddComponent<Dungeon>();
		dungeon.levelMusic = new AudioClip[0];
		dungeon.LoadData = false;
		dungeon.AllocateArrays(3, 3);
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
		TileInfo[,] tiles = new TileInfo[3, 3];
		for (int r = 0; r < 3; r++)
			for (int c = 0; c < 3; c++)
			{
				GameObject tile = Make("Tile_" + r + "_" + c, root.transform.Find("Floor"));
				tile.transform.position = new Vector3(c * 10, 0, -r * 10);
				tile.AddComponent<MeshRenderer>();
				tiles[r, c] = tile.AddComponent<TileInfo>();
			}
		root.SetActive(true);
		mainCamera.SetActive(true);

		// The hero on tile (0, 0).
		GameObject heroObject = new GameObject("Hero");
		heroObject.SetActive(false);
		heroObject.transform.parent = root.transform.Find("Dynamic");
		Make("Collider", heroObject.transform);
		heroObject.AddComponent<Animation>().AddClip(new AnimationClip(), "Idle01");
		heroObject.AddComponent<AudioSource>();
		heroObject.AddComponent<Seeker>();
		EntityInfo hero = heroObject.AddComponent<EntityInfo>();
		hero.stats = new entityStats { entityName = "Hero", healthMax = 20, movement = 3 };
		hero.attacks = new[] { new attackStats { attackName = "Hit", enabled = true, attackRangeMin = 1, attackRangeMax = 1, attackAccuracy = 100, damageMin = 5, damageMax = 5, attackShape = AttackShapes.Single } };
		hero.sounds = new SoundEffects { attackSound = new AudioClip[1] };
		hero.slashFX = new TrailRenderer[0];
		heroObject.AddComponent<PlayerInfo>();
		dm.EnableEntity(heroObject.transform);
		for (int frame = 0; frame < 600 && dm.IsEventRunning(); frame++)
			Engine.Step();
		Assert.False(dm.IsEventRunning());
		Assert.Same(hero.transform, tiles[0, 0].getEntity());

		// The teleporter facing, as the trigger's own transform supplies it.
		GameObject trigger = new GameObject("Trigger");
		trigger.transform.rotation = Quaternion.Euler(0, 90, 0);
		Recorder recorder = new GameObject("Recorder").AddComponent<Recorder>();
		recorder.dm = dm;

		// A running event holds the queue, so the teleport and the event after it wait their turn.
		dm.AddEventToQueue(recorder.gameObject, "Hold", null);
		dm.AddEventToQueue(dm.gameObject, "Teleport", new Transform[] { tiles[2, 2].transform, hero.transform, trigger.transform });
		dm.AddEventToQueue(recorder.gameObject, "Mark", null);
		Engine.Run(3);
		Assert.Equal(new[] { "Hold" }, recorder.calls);
		Assert.Same(hero.transform, tiles[0, 0].getEntity());
		Assert.True(dm.IsEventRunning());

		// The held event ends: the hero lands on the destination tile and, a second later, the
		// teleport moves the queue on to the next event.
		dm.NextEventFromQueue();
		Engine.Run(2);
		Assert.Equal(new Vector3(20, 0, -20), hero.transform.position);
		Assert.Equal(trigger.transform.rotation, hero.transform.rotation);
		Assert.Equal(new Vector2(2, 2), hero.getPosition());
		Assert.Same(hero.transform, tiles[2, 2].getEntity());
		Assert.Null(tiles[0, 0].getEntity());
		Assert.Equal(new[] { "Hold" }, recorder.calls);

		Engine.Run(120);
		Assert.Equal(new[] { "Hold", "Mark" }, recorder.calls);
		Assert.False(dm.IsEventRunning());
		Assert.True(exceptions.Count == 0, string.Join("\n", exceptions));
	}
}

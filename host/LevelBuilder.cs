// Builds a level's "Dungeon" object from a plain-text map (host/maps): the part of a level scene that varies, laid out
// as the game's level editor left it. The rest of the level (interface, PlayerPrefs, Inventory, music) is
// host/scenes/Level.scene, loaded just before.
// The map holds one character a tile (the legend is at the top of host/maps/level1.map); tile (row, column) stands at
// world x = 10 column, z = -10 row, the spacing every script of the game reads positions with.
// The whole Dungeon is made inactive, its fields set as a saved scene holds them, then switched on: Awake runs for the
// Dungeon's own scripts first, so the tables a saved scene keeps (Dungeon.floorScripts, wall grid positions, entity
// health) are filled here, as the editor had saved them. Animation clips carry the events the editor put on them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public static class LevelBuilder
{
	const float Tile = 10f;

	// The scene of level 1: 1, or 2 in the Android build (host/scenes.android.txt); a level's save number is its own.
	public static int FirstLevelScene = 1;

	// The party: map letter, name, portrait (the slot order of the hero bar), health, strength, defense, movement, and
	// abilities "name range" (in free move the hero in slot 2, portrait 1, takes up ability 1), then the abilities learned
	// at later levels: together the six slots of the hero's ability wheel. Aegon starts at level 1, with one ability: his
	// first level-up, from level 1, is the one the level monitor waits for (PlayerInfo.LevelUpFrom). The third and fourth
	// heroes (ItemUsers' Pater and Winfred) carry the names the ability wheel shows their slots by.
	static readonly object[][] Heroes =
	{
		new object[] { 'A', "Aegon", 0, 30, 4, 2, 4, new[] { "Sword 1" }, new[] { "Lunge 1", "Bash 1", "Cleave 1", "Charge 3", "Rally 1" } },
		new object[] { 'B', "Roy", 1, 24, 3, 1, 5, new[] { "Bow 4", "Dagger 1", "Disarm 1" }, new[] { "Volley 4", "Snare 3", "Smoke 4" } },
		new object[] { 'p', "Payter", 2, 26, 3, 1, 4, new[] { "Staff 1", "Smite 3" }, new[] { "Bolt 4", "Ward 2", "Holy 3", "Wrath 4" } },
		new object[] { 'w', "Failston", 3, 22, 3, 1, 6, new[] { "Knives 3", "Stab 1" }, new[] { "Flurry 3", "Backstab 1", "Trip 2", "Shadow 4" } },
	};

	// The game's items, the loot table of every scene's Inventory (a chest's loot, the heroes' gear and the store's goods
	// are looked up in it by id): id, name, type, value (a key's door, a potion's strength, a weapon's or armour's
	// bonus); then for the store the hero it is for, its price and its icon (the potion panel picks the bottle by the
	// icon's colour); last a potion's kind and turns, or the effect a weapon brings when equipped and its amount.
	// The store sells the weapons and armour of value above 0 to their hero, and every potion.
	static readonly object[][] Items =
	{
		new object[] { 1, "Iron Key", ItemTypes.Key, 1 },
		new object[] { 2, "Healing Potion", ItemTypes.Potion, 10, ItemUsers.All, 10, "Potion Red" },
		new object[] { 3, "Iron Sword", ItemTypes.Weapon, 0 },
		new object[] { 4, "Leather Armor", ItemTypes.Armor, 0 },
		new object[] { 5, "Short Sword", ItemTypes.Weapon, 1, ItemUsers.Aegon, 10, null },
		new object[] { 6, "Broadsword", ItemTypes.Weapon, 3, ItemUsers.Aegon, 20, null, statusEffects.EQUIP_DEFENSEBOOST, 1 },
		new object[] { 7, "Chain Mail", ItemTypes.Armor, 2, ItemUsers.Aegon, 60, null },
		new object[] { 8, "Longbow", ItemTypes.Weapon, 2, ItemUsers.Roy, 30, null },
		new object[] { 9, "Leather Jerkin", ItemTypes.Armor, 1, ItemUsers.Roy, 15, null },
		new object[] { 10, "Oak Staff", ItemTypes.Weapon, 2, ItemUsers.Pater, 25, null },
		new object[] { 11, "Throwing Knives", ItemTypes.Weapon, 2, ItemUsers.Winfred, 25, null },
		new object[] { 12, "Strength Potion", ItemTypes.Potion, 2, ItemUsers.All, 10, "Potion Purple", PotionTypes.Strength, 3 },
	};

	// The loot table for the Inventory object given. Each item has its own list row and icon (copies of "Item Row" and
	// "Loot Icon"), kept unseen under the Inventory, as the editor kept each item's own: the game disables an equipped
	// item's row (DungeonGUI.ClickItem).
	public static DungeonItem[] LootTable(Transform inventory)
	{
		return Items.Select(i =>
		{
			var item = Item((int)i[0], (string)i[1], (ItemTypes)i[2], (int)i[3]);
			if (i.Length > 4)
			{
				item.itemUser = (ItemUsers)i[4];
				item.storePrice = (int)i[5];
				item.itemLevelRequired = 1;
			}
			if (i.Length > 7 && i[7] is PotionTypes)
			{
				item.potionType = (PotionTypes)i[7];
				item.itemDuration = (int)i[8];
			}
			else if (i.Length > 7)
			{
				item.statusEffect.statusType = (statusEffects)i[7];
				item.statusEffect.minDamage = (int)i[8];
			}
			item.itemIconContainer = Own("Loot Icon", (i.Length > 6 ? (string)i[6] : null) ?? item.itemName, inventory);
			item.listItemContainer = Own("Item Row", item.itemName, inventory);
			return item;
		}).ToArray();
	}

	// An item's own copy of a prefab, named for it and kept inactive under the Inventory.
	static UIListItemContainer Own(string prefab, string name, Transform inventory)
	{
		var copy = (GameObject)UnityEngine.Object.Instantiate(Prefab(prefab));
		copy.name = name;
		copy.transform.parent = inventory;
		copy.SetActive(false);
		return copy.GetComponent<UIListItemContainer>();
	}

	// Builds the level; returns the "Dungeon" object.
	public static GameObject Build(string mapFile)
	{
		var rows = new List<string>();
		var texts = new Dictionary<char, string>();
		var settings = new List<string>();
		// The level's event sequence "Sequence", then any further one a "Sequence = name" line opens (the code finds it by
		// its name): each holds the "Step = ..." lines after it.
		var sequences = new Dictionary<string, List<string>> { ["Sequence"] = new List<string>() };
		string master = null, kind = null;
		bool monitors = false;
		foreach (var raw in File.ReadAllLines(mapFile))
		{
			string line = raw.TrimEnd();
			if (line.StartsWith("//") || line.Length == 0)
				continue;
			if (line.Length > 3 && line.Substring(1, 3) == " = ")
				texts[line[0]] = line.Substring(4);
			else if (line.StartsWith("Step = "))
				sequences.Last().Value.Add(line.Substring(7));
			else if (line.StartsWith("Sequence = "))
				sequences[line.Substring(11)] = new List<string>();
			else if (line.StartsWith("Master = "))
				master = line.Substring(9);
			else if (line.StartsWith("Dungeon = "))	// the level's kind of Dungeon (BQDungeon, NMDungeon, ACDungeon)
				kind = line.Substring(10);
			else if (line == "Monitors = True")	// the level's turn and level monitors (combat.map)
				monitors = true;
			else if (line.Contains(" = "))
				settings.Add(line);
			else
				rows.Add(line);
		}
		int height = rows.Count, width = rows.Max(r => r.Length);
		Func<int, int, char> at = (r, c) => c < rows[r].Length ? rows[r][c] : ' ';
		var inventory = GameObject.Find("Inventory").GetComponent<DungeonInventory>();
		inventory.gLootTable = LootTable(inventory.transform);

		// The level's event sequences with steps stand before the Dungeon in the scene: their Start (which finds the
		// event panel's next button) runs before the Dungeon's, which may begin one at once.
		var made = sequences.Where(s => s.Value.Count > 0).ToDictionary(s => s.Key, s => Events(s.Key));
		var sequence = made.GetValueOrDefault("Sequence");

		// The Dungeon and its fixed parts (layers, camera, cursor, path markers).
		var dungeon = new GameObject("Dungeon");
		dungeon.SetActive(false);
		dungeon.AddComponent<AudioSource>();
		var astar = dungeon.AddComponent<AstarPath>();
		// The arena's master comes first, as in its scene: Arena.Awake spawns the first wave through it (ArenaMaster.Awake
		// finds the intro).
		var arenaMaster = master == "ArenaMaster" ? dungeon.AddComponent<ArenaMaster>() : null;
		var dungeonScript = (Dungeon)dungeon.AddComponent(kind == null ? typeof(Dungeon) : typeof(Dungeon).Assembly.GetType(kind));
		var dm = arenaMaster ?? (DungeonMaster)dungeon.AddComponent(master == null ? typeof(DungeonMaster) : typeof(DungeonMaster).Assembly.GetType(master));
		dungeon.AddComponent<DungeonGUI>();
		dungeon.AddComponent<EventSequenceController>();
		dungeon.AddComponent<DungeonBuilder>().gSaveIndex = Application.loadedLevel + 1 - FirstLevelScene;	// the level's number
		dungeon.AddComponent<ESDungeonSaver>();
		dungeon.AddComponent<LightmapToggle>();
		// The Inventory is one of the Dungeon's objects ("Dungeon/Inventory"): the Dungeon's EasySave/EasyLoad broadcasts
		// reach its ESInventorySaver, so the level-start file DTSQ_<n> and the saves hold the party's items and gold.
		inventory.transform.parent = dungeon.transform;
		var layer = new Dictionary<string, Transform>();
		foreach (var name in new[] { "Floor", "Static", "Dynamic", "Walls", "Chests", "Traps", "Triggers", "Path", "TileCache", "Indicator", "AreaOfEffect" })
			layer[name] = Make(name, dungeon.transform, Vector3.zero).transform;
		// The layers' switches for their lights and the units' blob shadows (BlobShadowScript reads the one on "Dynamic").
		layer["Floor"].gameObject.AddComponent<FloorLightDisabler>();
		layer["Static"].gameObject.AddComponent<StaticLightDisabler>();
		layer["Walls"].gameObject.AddComponent<WallLightDisabler>();
		layer["Dynamic"].gameObject.AddComponent<BlobShadowDisabler>();
		var camera = Make("Camera", dungeon.transform, new Vector3(0, 40, -30), typeof(Camera), typeof(DungeonCamera));
		camera.tag = "MainCamera";
		camera.transform.rotation = Quaternion.Euler(53.13f, 0, 0);	// looking down on its target, 50 units away
		var target = Make("CameraTarget", dungeon.transform, Vector3.zero);
		var cursor = Make("Cursor", dungeon.transform, Vector3.zero, typeof(MeshRenderer), typeof(CursorInfo));
		var overhead = Make("Overhead Text", dungeon.transform, Vector3.zero, typeof(Camera), typeof(OverheadTextManager));
		overhead.GetComponent<Camera>().orthographic = true;
		overhead.GetComponent<OverheadTextManager>().textPrefab = Prefab("Overhead Text");
		dm.gCamera = camera;
		dm.PathTile = Enumerable.Repeat(Prefab("Path Tile"), 10).ToArray();
		dm.chapterIntroMainID = -1;
		dm.chapterIntroSubTextID = -1;
		foreach (var f in typeof(GameSoundEffects).GetFields())
			f.SetValue(dm.gameSoundEffects, Clip(f.Name));
		dungeonScript.rewardObject = Prefab("Gold Reward");
		dungeonScript.AllocateArrays(width, height);
		// The level's own settings of the Dungeon's scripts: "Script.field = value" (e.g. Dungeon.bChallenge = True); a script
		// the Dungeon lacks is put on it, and an object the setting names is the Dungeon (ResetOnDeathScript.dungeon = Dungeon).
		foreach (var line in settings)
		{
			string left = line.Substring(0, line.IndexOf(" = ")), value = line.Substring(line.IndexOf(" = ") + 3);
			var type = typeof(Dungeon).Assembly.GetType(left.Split('.')[0]);
			var script = dungeon.GetComponent(type) ?? dungeon.AddComponent(type);
			var field = script.GetType().GetField(left.Split('.')[1]);
			field.SetValue(script, field.FieldType == typeof(GameObject) ? dungeon : field.FieldType.IsEnum ? Enum.Parse(field.FieldType, value)
				: Convert.ChangeType(value, field.FieldType, System.Globalization.CultureInfo.InvariantCulture));
		}

		// The A* grids (0 enemies, 1 heroes, 2 the blocked-path search, 3 flyers) cover the map; walls, the
		// barrels and the pillars are closed by the scan, as their colliders closed them in the editor's scan.
		var closed = new HashSet<Vector2>();
		var cells = new Dictionary<char, List<Transform>>();
		for (int r = 0; r < height; r++)
			for (int c = 0; c < width; c++)
			{
				char ch = at(r, c);
				if (ch == ' ')
					continue;
				var pos = new Vector3(c * Tile, 0, -r * Tile);
				string id = r + "_" + c;
				if (ch == '#')
				{
					var wall = Box(Make("Wall_" + id, layer["Walls"], pos, typeof(MeshRenderer), typeof(BoxCollider), typeof(WallInfo)), 15, 2 * Tile);
					wall.GetComponent<WallInfo>().gGridPos = new Vector2(c, r);
					dungeonScript.wallScripts[r * width + c] = wall.GetComponent<WallInfo>();
					dungeonScript.gWallData[r * width + c] = 1;
					closed.Add(new Vector2(c, r));
					continue;
				}
				var tile = Box(Make("Tile_" + id, layer["Floor"], pos, typeof(MeshRenderer), typeof(BoxCollider), ch == 'W' ? typeof(BQTileInfo) : typeof(TileInfo)), 0, 1).GetComponent<TileInfo>();
				tile.gGridPos = new Vector2(c, r);
				dungeonScript.floorScripts[r * width + c] = tile;
				dungeonScript.gFloorData[r * width + c] = 1;
				GameObject thing = Piece(ch, id, pos, layer, texts);
				if (thing)
				{
					if (thing.GetComponent<DoorInfo>() || thing.GetComponent<ChestInfo>() || thing.GetComponent<InteractiveStaticInfo>() || thing.GetComponent<StaticInfo>())
						tile.gObject = thing;
					if (thing.GetComponent<StaticInfo>())
						closed.Add(new Vector2(c, r));
					if (thing.GetComponent<DestructableInfo>())
					{
						tile.gDestructable = thing.GetComponent<DestructableInfo>();
						closed.Add(new Vector2(c, r));
					}
					if (thing.GetComponent<DungeonReward>())
					{
						thing.transform.parent = tile.transform;
						tile.gReward = thing.GetComponent<DungeonReward>();
					}
				}
				if (!cells.ContainsKey(ch))
					cells[ch] = new List<Transform>();
				cells[ch].Add(tile.transform);
			}
		// The room the party starts in is marked initially visible (ObjectInfo.gInitiallyVisible), as the level
		// designer marks it; fog of war hides the rest until a hero sees it.
		var seen = new HashSet<Vector2>();
		var open = new Queue<Vector2>(cells.Where(kv => kv.Key == 'A' || kv.Key == 'B').SelectMany(kv => kv.Value)
			.Select(t => new Vector2(Mathf.Round(t.position.x / Tile), Mathf.Round(-t.position.z / Tile))));
		while (open.Count > 0)
		{
			var p = open.Dequeue();
			char ch = at((int)p.y, (int)p.x);
			if (!seen.Add(p) || ch == '#' || ch == ' ')
				continue;
			dungeonScript.floorScripts[(int)p.y * width + (int)p.x].gInitiallyVisible = true;
			if ("DLS".IndexOf(ch) >= 0)
				continue;
			foreach (var d in new[] { new Vector2(1, 0), new Vector2(-1, 0), new Vector2(0, 1), new Vector2(0, -1) })
				open.Enqueue(p + d);
		}
		if (cells.ContainsKey('A'))
			target.transform.position = cells['A'][0].position;
		else if (cells.ContainsKey('B'))
			target.transform.position = cells['B'][0].position;
		cursor.transform.position = target.transform.position;	// the console cursor starts where the camera looks

		// The sequences' steps; the Dungeon starts the level's (DungeonMaster.eventAtStart), an 'E' trigger when a hero
		// steps on it.
		foreach (var s in made)
			Steps(s.Value.GetComponent<EventSequence>(), sequences[s.Key], layer["Floor"], cells);
		dm.eventToTrigger = sequence;
		// The turn and level monitors ("Monitors = True"), objects of the Dungeon that its master holds: each starts the
		// sequence once, the turn monitor when the first turn's prompt is closed, the level monitor when Aegon first gains
		// a level.
		if (monitors)
		{
			var turn = Make("Turn Monitor", dungeon.transform, Vector3.zero, typeof(TurnMonitorScript), typeof(ESFirstAttackSaver)).GetComponent<TurnMonitorScript>();
			turn.numTurnsBetweenTrigger = 1;
			turn.disableAfterEvent = true;
			turn.eventToTrigger = sequence;
			dm.turnMonitor = turn;
			var level = Make("Level Monitor", dungeon.transform, Vector3.zero, typeof(LevelMonitorScript)).GetComponent<LevelMonitorScript>();
			level.disableAfterEvent = true;
			level.eventToTrigger = sequence;
			dm.levelMonitor = level;
		}

		// Links between pieces, as set in the editor: the lever works the switch's tile, the switch opens the
		// secret doors, the teleporter sends to '<', the ambush raises the Reanimator's enemies, a cage trigger switches
		// the cages on.
		foreach (Transform t in layer["Static"])
			if (t.GetComponent<LeverInfo>() && cells.ContainsKey('H'))
				t.GetComponent<LeverInfo>().linkedTile = cells['H'][0].GetComponent<TileInfo>();
		foreach (Transform t in layer["Triggers"])
		{
			var trigger = t.GetComponent<TriggerInfo>();
			var e = trigger.gTriggerEvents[0];
			if (e.eventType == TriggerTypes.SecretDoor)
			{
				e.eventObject = new[] { t.gameObject };
				e.objectiveList = layer["Dynamic"].Cast<Transform>().Where(d => d.GetComponent<SecretDoorInfo>()).Select(d => d.gameObject).ToArray();
			}
			if (e.eventType == TriggerTypes.Teleport && cells.ContainsKey('<'))
				e.teleportLocation = cells['<'][0];
			if (e.eventType == TriggerTypes.Event)
				e.cutsceneObject = sequence;
			if (e.eventType == TriggerTypes.Ambush)
				e.objectiveList = Root("Reanimator", layer).Cast<Transform>().Select(d => d.gameObject).ToArray();
			if (e.eventType == TriggerTypes.EnableObjects)
				e.eventObject = Root("Cages", layer).Cast<Transform>().Select(d => d.gameObject).ToArray();
		}

		Variants(dungeonScript, dm, layer, cells);

		var grids = new AstarClasses.Grid[4];
		for (int g = 0; g < grids.Length; g++)
			grids[g] = new AstarClasses.Grid
			{
				width = width,
				depth = height,
				nodeSize = Tile,
				offset = new Vector3(0, 0, -(height - 1) * Tile),
				walkableCheck = p => !closed.Contains(new Vector2(Mathf.Round(p.x / Tile), Mathf.Round(-p.z / Tile))),
			};
		astar.grids = grids;

		if (arenaMaster)
			Arena(dungeon, arenaMaster, cells);
		foreach (var root in new[] { "Reanimator", "Cages" }.Where(layer.ContainsKey))
			layer[root].gameObject.SetActive(true);
		dungeon.SetActive(true);
		foreach (var s in made.Values)
			s.SetActive(true);
		return dungeon;
	}

	// A root of the level beside the Dungeon, which the Dungeon's saves reach by its name ("Reanimator", "Cages"): made
	// with its first piece, awake (with its pieces that start shown) before the Dungeon.
	static Transform Root(string name, Dictionary<string, Transform> layer)
	{
		if (!layer.ContainsKey(name))
		{
			layer[name] = Make(name, null, Vector3.zero).transform;
			layer[name].gameObject.SetActive(false);
		}
		return layer[name];
	}

	// An event sequence "Event Sequence/<name>", and with the first what the scripts find by name: the bobbing arrow,
	// the event text, the cutscene camera. Left inactive until the Dungeon is awake.
	static GameObject Events(string name)
	{
		var root = GameObject.Find("Event Sequence");
		if (!root)
		{
			Make("Cutscene Camera", null, Vector3.zero, typeof(Camera), typeof(Animation)).GetComponent<Camera>().enabled = false;
			Make("Event Text", null, new Vector3(0, -1000, 0), typeof(SpriteText));
			root = Make("Event Sequence", null, Vector3.zero);
			Make("Bobbing Arrow", root.transform, Vector3.zero, typeof(MeshRenderer)).SetActive(false);
		}
		var go = Make(name, root.transform, Vector3.zero, typeof(AudioSource));
		go.SetActive(false);
		go.AddComponent<EventSequence>();
		return go;
	}

	// The sequence's steps from the map's "Step = ..." lines in order (host/maps/events.map lists the kinds), and its
	// actors, the heroes' cutscene stand-ins (a step names one by its map letter).
	static void Steps(EventSequence seq, List<string> steps, Transform floor, Dictionary<char, List<Transform>> cells)
	{
		var actors = new List<ActorInfo>();
		var actorRoot = Make("Actors", null, Vector3.zero).transform;
		Func<char, int> actor = letter =>
		{
			string name = (string)Heroes.First(h => (char)h[0] == letter)[1];
			int i = actors.FindIndex(a => a.characterName == name);
			if (i >= 0)
				return i;
			var a = Make(name, actorRoot, cells[letter][0].position, typeof(Animation), typeof(ActorInfo));
			Anim(a, "Idle01");
			Anim(a, "Walk");
			a.GetComponent<ActorInfo>().characterName = name;
			a.SetActive(false);
			actors.Add(a.GetComponent<ActorInfo>());
			return actors.Count - 1;
		};
		seq.sequence = steps.Select(line => Step(line.Split(' ', StringSplitOptions.RemoveEmptyEntries).ToList(), floor, actor)).ToArray();
		seq.actorsInScene = actors.ToArray();
	}

	// One step: "kind args [after seconds]" (a step with "after" moves on by itself; the others wait for the next button
	// or, in a tutorial step, for what it asks). Texts are ids of the localization tables.
	static SequenceContainerObject Step(List<string> w, Transform floor, Func<char, int> actor)
	{
		var step = new SequenceContainerObject { tutorialSequence = new TutorialSequence(), miscSequence = new MiscSequence(), actorSequence = new ActorSequence(),
			cameraSequence = new CameraSequence(), conversation = new Conversation(), notification = new Notification() };
		int after = w.IndexOf("after");
		if (after >= 0)
		{
			step.bDontWaitForInput = true;
			step.nextEventTimer = float.Parse(w[after + 1], System.Globalization.CultureInfo.InvariantCulture);
			w.RemoveRange(after, 2);
		}
		Func<int, Vector3> at = i => new Vector3(int.Parse(w[i + 1]) * Tile, 0, -int.Parse(w[i]) * Tile);
		Func<int, GameObject> tileAt = i => floor.Find("Tile_" + w[i] + "_" + w[i + 1]).gameObject;
		switch (w[0])
		{
			case "notify":	// notify ID: a notice of the EVENTS table
				step.sequenceType = SEQUENCE_TYPES.NOTIFICATION;
				step.notification.notifySize = new Vector2(600, 400);
				step.notification.notifyWidth = 570;
				step.notification.uniqueID = Enumerable.Repeat(int.Parse(w[1]), 10).ToArray();
				break;
			case "misc":	// misc ACTION [ROW COL]: a MISC_ACTIONS step, on a tile
				step.sequenceType = SEQUENCE_TYPES.MISC_ACTION;
				step.miscSequence.miscAction = (MISC_ACTIONS)Enum.Parse(typeof(MISC_ACTIONS), w[1]);
				if (w.Count > 3)
				{
					step.miscSequence.@object = tileAt(2);
					step.miscSequence.pos = at(2);
				}
				break;
			case "actors":	// actors on|off: the actors take the heroes' places, or give them back
				step.sequenceType = SEQUENCE_TYPES.ACTOR_ACTION;
				step.actorSequence.actorAction = w[1] == "on" ? ACTOR_ACTIONS.TURN_ACTORS_ON : ACTOR_ACTIONS.TURN_ACTORS_OFF;
				break;
			case "walk":	// walk LETTER ROW COL: the actor walks to the tile, a tile a second
				step.sequenceType = SEQUENCE_TYPES.ACTOR_ACTION;
				step.actorSequence.actorAction = ACTOR_ACTIONS.WALK_TO;
				step.actorSequence.whoIsActing = actor(w[1][0]);
				step.actorSequence.moveToPos = at(2);
				step.actorSequence.walkSpeed = Tile;
				break;
			case "say":	// say LETTER ID: the actor speaks a CONVO entry (the first actor on the left)
				step.sequenceType = SEQUENCE_TYPES.CONVERSATION;
				step.conversation.whoIsSpeaking = actor(w[1][0]);
				step.conversation.whichSide = step.conversation.whoIsSpeaking % 2 == 1;
				step.conversation.tapToContinue = true;
				step.conversation.uniqueID = int.Parse(w[2]);
				break;
			case "camera":	// camera ROW COL: the cutscene camera looks down on the tile as the Dungeon's camera does
				step.sequenceType = SEQUENCE_TYPES.CAMERA_ACTION;
				step.cameraSequence.cameraAction = CAMERA_ACTIONS.LOCATION;
				step.cameraSequence.moveToPos = at(1) + new Vector3(0, 40, -30);
				step.cameraSequence.rotateTo = new Vector3(53.13f, 0, 0);
				step.cameraSequence.fieldOfView = 60;
				break;
			case "tutorial":	// tutorial ACTION ID DONE_ID [ROW COL]: a TUTORIAL entry, another once done, the tile it waits on
				step.sequenceType = SEQUENCE_TYPES.TUTORIAL_ACTION;
				step.tutorialSequence.tutorialAction = (TUTORIAL_ACTIONS)Enum.Parse(typeof(TUTORIAL_ACTIONS), w[1]);
				step.tutorialSequence.uniqueID = Enumerable.Repeat(int.Parse(w[2]), 10).ToArray();
				step.tutorialSequence.completionMessageID = int.Parse(w[3]);
				if (w.Count > 5)
				{
					step.tutorialSequence.@object = tileAt(4);
					step.tutorialSequence.pos = at(4);
				}
				break;
		}
		return step;
	}

	// The piece a map character stands for, on the tile at pos; null for bare floor.
	static GameObject Piece(char ch, string id, Vector3 pos, Dictionary<string, Transform> layer, Dictionary<char, string> texts)
	{
		string text;
		texts.TryGetValue(ch, out text);
		switch (ch)
		{
			case 'A':
			case 'B':
			case 'p':
			case 'w':
				return Hero(Heroes.First(h => (char)h[0] == ch), pos, layer["Dynamic"]);
			case 'e':
				return Enemy("Skeleton_" + id, pos, layer["Dynamic"]);
			case 'v':
			{
				// a zombie whose bite poisons (combat.map), worth a hero's first level
				var zombie = Enemy("Zombie_" + id, pos, layer["Dynamic"]);
				var info = zombie.GetComponent<EntityInfo>();
				info.attacks = new[] { Attack("Venom", 1, 2) };
				info.XPValue = 150;
				return zombie;
			}
			case 'D':
			case 'L':
				return Door((ch == 'L' ? "LockedDoor_" : "Door_") + id, pos, layer["Dynamic"], ch == 'L' ? 1 : 0);
			case 'S':
			{
				var door = Box(Make("SecretDoor_" + id, layer["Dynamic"], pos, typeof(MeshRenderer), typeof(BoxCollider), typeof(AudioSource), typeof(SecretDoorInfo), typeof(ESSecretDoorSaver)), 15, 2 * Tile);
				door.GetComponent<SecretDoorInfo>().objectName = "Cracked Wall";
				return door;
			}
			case '=':
			{
				// an arena gate (host/maps/arena.map), opened by ArenaMaster.SpawnWaveEnemies
				var gate = Box(Make("Gate_" + id, layer["Dynamic"], pos, typeof(MeshRenderer), typeof(BoxCollider), typeof(AudioSource), typeof(SecretDoorInfo)), 15, 2 * Tile);
				gate.GetComponent<SecretDoorInfo>().objectName = "Gate";
				return gate;
			}
			case 'C':
			{
				var chest = Box(Make("Chest_" + id, layer["Chests"], pos, typeof(MeshRenderer), typeof(BoxCollider), typeof(Animation), typeof(AudioSource), typeof(ChestInfo), typeof(ESChestSaver)), 0, 2);
				Anim(chest, "OpenE", "PlayOpenSound@0", "GDMLootChest@0.9");
				var info = chest.GetComponent<ChestInfo>();
				info.objectName = "Chest";
				info.goldAmount = 25;
				info.lootInfo = new[] { Item(1, "Iron Key", ItemTypes.Key, 1), Item(2, "Healing Potion", ItemTypes.Potion, 10) };
				return chest;
			}
			case 'P':
			{
				var lore = Box(Make("Parchment_" + id, layer["Chests"], pos, typeof(MeshRenderer), typeof(BoxCollider), typeof(InteractiveStaticInfo), typeof(ESIntStaticInfoSaver)), 0, 2);
				var info = lore.GetComponent<InteractiveStaticInfo>();
				info.objectName = "Parchment";
				info.gObjectType = InteractiveType.Lore;
				info.loreString = (text ?? "").Split('|');
				info.loreID = new[] { -1 };
				return lore;
			}
			case 'O':
			{
				var barrel = Box(Make("Barrel_" + id, layer["Dynamic"], pos, typeof(MeshRenderer), typeof(BoxCollider), typeof(Animation), typeof(DestructableInfo), typeof(ESDestructableSaver)), 0, 2);
				Anim(barrel, "Break");
				barrel.GetComponent<DestructableInfo>().objectName = "Barrel";
				return barrel;
			}
			case 'T':
			{
				var trap = Make("Trap_" + id, layer["Traps"], pos, typeof(BoxCollider), typeof(TrapInfo), typeof(ESTrapSaver));
				trap.GetComponent<BoxCollider>().isTrigger = true;	// a hero's collider entering it springs it
				var info = trap.GetComponent<TrapInfo>();
				info.objectName = "Dart Trap";
				info.gTrapObject = Prefab("Trap Dart");
				if (info.gTrapObject.animation.GetClipCount() == 0)
					info.gTrapObject.animation.clip = Anim(info.gTrapObject, "Fire", "ApplyDamage@0.3");
				info.overwriteTrapAttack.attackName = "Dart";
				info.overwriteTrapAttack.damageMin = 3;
				info.overwriteTrapAttack.damageMax = 5;
				return trap;
			}
			case 'V':
				return Box(Make("Lever_" + id, layer["Static"], pos, typeof(MeshRenderer), typeof(BoxCollider), typeof(LeverInfo)), 0, 2);
			case 'G':
				return Trigger("Trigger_" + id, pos, layer["Triggers"], TriggerTypes.Notification, text);
			case 'H':
			{
				// a wall switch: it plays its own clip as it opens the secret doors
				var trigger = Trigger("Switch_" + id, pos, layer["Triggers"], TriggerTypes.SecretDoor, text);
				trigger.AddComponent<Animation>();
				Anim(trigger, "Press");
				return trigger;
			}
			case '>':
			{
				var trigger = Trigger("Teleport_" + id, pos, layer["Triggers"], TriggerTypes.Teleport, text);
				// its clip sends up the sparks (ParticleInstantiate), which clear themselves away
				var teleporter = Make("Teleporter", trigger.transform, pos, typeof(Animation), typeof(TeleporterInfo), typeof(ParticleInstantiate));
				teleporter.animation.clip = Anim(teleporter, "Teleport", "TriggerStartEmit@0");
				teleporter.GetComponent<ParticleInstantiate>().prefabList = new[] { Prefab("Teleport Sparks").transform };
				return trigger;
			}
			case 'X':
				return Trigger("Exit_" + id, pos, layer["Triggers"], TriggerTypes.EndOfLevel, text);
			case 'E':	// gone once it has started the sequence, it lets the party move as a group again (GroupMoveFix)
				return Trigger("Event_" + id, pos, layer["Triggers"], TriggerTypes.Event, text, typeof(GroupMoveFix));
			case '$':
			{
				var gold = Box(Make("Gold_" + id, layer["Floor"], pos, typeof(MeshRenderer), typeof(BoxCollider), typeof(AudioSource), typeof(DungeonReward)), 0, 2);
				gold.GetComponent<AudioSource>().clip = Clip("Gold Pickup");
				gold.GetComponent<DungeonReward>().gRewardAmount = 10;
				return gold;
			}
			case '*':
			{
				var trophy = Box(Make("Trophy_" + id, layer["Static"], pos, typeof(MeshRenderer), typeof(BoxCollider), typeof(AudioSource), typeof(TrophyInfo)), 0, 2);
				trophy.GetComponent<AudioSource>().clip = Clip("Trophy Pickup");
				trophy.GetComponent<TrophyInfo>().trophyName = "Golden Goblet";
				return trophy;
			}
			// The dungeon variants' pieces (host/maps/bq.map, nm.map, sd.map, ac.map); Variants links them.
			case 'Q':
			{
				// the banshee queen (bq.map): she rises again from her spot while a water spout runs
				var queen = Entity("Queen_" + id, pos, layer["Dynamic"], true, 4, 4, 3, 0, 3, new[] { "Claw 1", "Scream 1", "Kiss 1" }, typeof(BQEntityInfo));
				queen.transform.rotation = Quaternion.Euler(0, 180, 0);
				Anim(queen, "Die", "OnDeath@0");
				Anim(queen, "Scream", "FinalizeAttack@0.5");
				var info = queen.GetComponent<BQEntityInfo>();
				info.XPValue = 50;
				info.VortexEmitter = Make("Vortex", queen.transform, pos, typeof(ParticleEmitter));
				info.gRespawnEffect = Make("Respawn Effect", queen.transform, pos, typeof(ParticleEmitter));
				info.gRespawnEffect.SetActive(false);
				queen.AddComponent<BQEnemyBehavior>().gSightRange = 4;
				queen.AddComponent<ESEnemySaver>();
				return queen;
			}
			case 'K':
			{
				// her consort (bq.map), who cannot die
				var consort = Entity("Consort_" + id, pos, layer["Dynamic"], true, 4, 10, 2, 0, 3, new[] { "Claw 1" }, typeof(ConsortInfo));
				consort.transform.rotation = Quaternion.Euler(0, 180, 0);
				consort.AddComponent<EnemyBehavior>().gSightRange = 4;
				consort.AddComponent<ESEnemySaver>();
				return consort;
			}
			case 'U':	// raises (or lowers) the water of the 'W' tile of the same order (bq.map)
				return Trigger("Water_" + id, pos, layer["Triggers"], TriggerTypes.ToggleWater, text);
			case 'F':	// fired by the queen's death once the spouts are off (bq.map)
				return Trigger("Final_" + id, pos, layer["Triggers"], TriggerTypes.Notification, text);
			case 'Y':
			{
				// the phylactery (nm.map), also covering the 'y' tiles; shielded while a generator is unused
				var phylactery = Entity("Phylactery", pos, layer["Dynamic"], true, 4, 20, 2, 0, 0, new[] { "Pulse 1" }, typeof(PhylacteryInfo));
				Anim(phylactery, "Glowing Phylactery Red");
				phylactery.animation.clip = Anim(phylactery, "Glowing Phylactery White");
				phylactery.AddComponent<EnemyBehavior>().gSightRange = 3;
				phylactery.AddComponent<ESEnemySaver>();
				// its saver's references as the scene keeps them (the Dungeon's first save comes before the saver's Awake)
				var saver = phylactery.AddComponent<ESPhylacterySaver>();
				saver.objectName = phylactery.name;
				saver.phylacteryInfo = phylactery.GetComponent<PhylacteryInfo>();
				return phylactery;
			}
			case 'N':
			{
				// a generator (nm.map): a hero works it by stepping on it
				var generator = Trigger("Generator_" + id, pos, layer["Triggers"], TriggerTypes.Notification, text);
				generator.AddComponent<GeneratorInfo>();
				Make("Electricity", generator.transform, pos, typeof(ParticleEmitter));
				return generator;
			}
			case 'Z':
			{
				// the skeleton dragon (sd.map), its twelve tiles from here (the 'z's): it takes off when hurt and lands on a '~'
				var dragon = Entity("Dragon", pos, layer["Dynamic"], true, 4, 60, 4, 1, 0, new[] { "Bite 1", "Claw 1", "Tail 2", "Wind 9" }, typeof(SDEntityInfo));
				dragon.transform.rotation = Quaternion.Euler(0, 180, 0);
				dragon.GetComponent<EntityInfo>().XPValue = 100;
				Anim(dragon, "Take Off");
				Anim(dragon, "Land");
				var behavior = dragon.AddComponent<SDEnemyBehavior>();
				behavior.gSightRange = 4;
				behavior.gTakeOffDamage = 5;
				dragon.AddComponent<ESEnemySaver>();
				return dragon;
			}
			case 'g':
			{
				// Aegon's ghost (ac.map), which can possess a tile
				var ghost = Entity("Ghost_" + id, pos, layer["Dynamic"], true, 4, 15, 3, 1, 3, new[] { "Chill 1" });
				ghost.transform.rotation = Quaternion.Euler(0, 180, 0);
				ghost.AddComponent<EnemyBehavior>().gSightRange = 3;
				ghost.AddComponent<GhostInfo>();
				ghost.AddComponent<ESEnemySaver>();
				return ghost;
			}
			case 'c':	// a lightning cage (nm.map), off until a cage trigger 't' switches it on
				return Make("Cage_" + id, Root("Cages", layer), pos, typeof(MeshRenderer), typeof(LightningCage), typeof(ESCagesSaver));
			case 't':
			{
				// a cage trigger (nm.map): it stays, and its saver keeps that it has switched the cages on
				var trigger = Trigger("CageTrigger_" + id, pos, layer["Triggers"], TriggerTypes.EnableObjects, text, typeof(CageTrigger), typeof(ESCageTriggerSaver));
				trigger.GetComponent<TriggerInfo>().gDestroyOnTrigger = false;
				return trigger;
			}
			case '^':	// a pyramid (nm.map), used once
				return Make("Pyramid_" + id, layer["Floor"], pos, typeof(MeshRenderer), typeof(PyramidInfo), typeof(ESPyramidSaver));
			// The pieces of escort.map.
			case 'f':
			{
				// the escort: it walks after the heroes when their turn ends, before the enemies move; its death loses the level
				var escort = Entity("Princess", pos, layer["Dynamic"], false, 4, 10, 1, 0, 3, new[] { "Slap 1" });
				escort.AddComponent<EscortBehavior>();
				escort.AddComponent<ESEscortSaver>();
				return escort;
			}
			case 'I':
			{
				// a pillar: it closes its tile, and hides while it stands between the camera and a unit
				var pillar = Make("Pillar_" + id, layer["Static"], pos, typeof(MeshRenderer), typeof(BoxCollider), typeof(StaticInfo));
				pillar.layer = 8;	// the layer the rays for sight and the camera's view test (with the walls' 15)
				pillar.GetComponent<BoxCollider>().size = new Vector3(Tile, 2 * Tile, Tile);
				pillar.GetComponent<StaticInfo>().objectName = "Pillar";
				return pillar;
			}
			case 'r':
			{
				// an enemy of the "Reanimator", hidden until the ambush '!' raises it; dead, it rises again with the level
				var undead = Enemy("Skeleton_" + id, pos, Root("Reanimator", layer), typeof(ESReanimatorEnemySaver));
				undead.SetActive(false);
				return undead;
			}
			case '!':
				return Trigger("Ambush_" + id, pos, layer["Triggers"], TriggerTypes.Ambush, text);
		}
		return null;
	}

	// The arena's monsters (ArenaSpawnMaster.monsterList, cheapest first; the first must fit a wave's smallest share):
	// prefab, point value, ranged, health, strength, defense, movement, abilities "name range".
	static readonly object[][] ArenaMonsters =
	{
		new object[] { "Arena Skeleton", 20, false, 10, 3, 1, 3, new[] { "Claw 1" } },
		new object[] { "Arena Archer", 25, true, 8, 3, 0, 3, new[] { "Bow 4" } },
		new object[] { "Arena Ogre", 40, false, 20, 5, 2, 2, new[] { "Club 1" } },
	};

	// The arena (host/maps/arena.map) as its scene holds it: each spawn room's gate ('=' next to its '1'-'4' tiles) in
	// ArenaMaster.roomWalls; the Spawners (a spawner a room, its ten tiles front row first, facing the middle; the monster
	// prefabs); the Intro (its camera and dust, the heroes and their tiles); and what the Arena save keeps: each
	// GameDataSaver's members, ticked as in the editor, and the SaveGameManager's list of the level's savers.
	static void Arena(GameObject dungeon, ArenaMaster am, Dictionary<char, List<Transform>> cells)
	{
		var middle = cells['A'][0].position;
		var dynamic = dungeon.transform.Find("Dynamic").Cast<Transform>().ToArray();
		var gates = dynamic.Where(t => t.GetComponent<SecretDoorInfo>()).ToArray();
		var heroes = dynamic.Where(t => t.GetComponent<PlayerInfo>()).ToArray();
		var rooms = "1234".Where(cells.ContainsKey).Select(k => cells[k]).ToArray();
		am.roomWalls = rooms.Select(room => new ArenaWalls { walls = gates.Where(g => room.Any(t => Vector3.Distance(t.position, g.position) <= Tile))
			.Select(g => g.GetComponent<SecretDoorInfo>()).ToArray() }).ToArray();

		var spawners = Make("Spawners", dungeon.transform, Vector3.zero, typeof(SpawnManager), typeof(ArenaSpawnMaster));
		Make("Monsters", spawners.transform, Vector3.zero);
		var spawnMaster = spawners.GetComponent<ArenaSpawnMaster>();
		spawnMaster.spawnerList = rooms.Select((room, i) =>
		{
			var centre = room.Aggregate(Vector3.zero, (sum, t) => sum + t.position) / room.Count;
			var ahead = (middle - centre).normalized;
			var spawner = Make("Spawner " + (i + 1), spawners.transform, centre, typeof(ArenaSpawner)).GetComponent<ArenaSpawner>();
			spawner.tileList = room.OrderByDescending(t => Mathf.Round(Vector3.Dot(t.position - centre, ahead)))
				.ThenBy(t => Vector3.Dot(t.position, new Vector3(ahead.z, 0, -ahead.x))).ToArray();
			spawner.spawnRotation = new Vector3(0, Mathf.Atan2(ahead.x, ahead.z) * Mathf.Rad2Deg, 0);
			return spawner;
		}).ToArray();
		spawnMaster.monsterList = ArenaMonsters.Select(m => new ArenaMonster { monster = Monster(m).transform, pointValue = (int)m[1], ranged = (bool)m[2] }).ToArray();

		var intro = Make("Intro", dungeon.transform, middle, typeof(ArenaIntro)).GetComponent<ArenaIntro>();
		intro.introCam = Make("Intro Camera", intro.transform, middle, typeof(Camera)).GetComponent<Camera>();
		intro.introCam.enabled = false;
		Make("Dust", intro.transform, middle, typeof(ParticleEmitter));
		intro.playerList = heroes;
		intro.tileList = heroes.Select(h => cells.Values.SelectMany(v => v).First(t => t.position == h.position)).ToArray();

		Saves(dungeon, "ArenaMaster.gCurrentWave");
		foreach (var h in heroes)
			Saves(h.gameObject, "Transform.position", "EntityInfo.curHealth");
		foreach (var g in gates)
			Saves(g.gameObject, "SecretDoorInfo.bOpen");
		var manager = (SaveGameManager)UnityEngine.Object.FindObjectOfType(typeof(SaveGameManager));
		manager.saveObjs = new[] { dungeon.transform }.Concat(heroes).Concat(gates).Select(t => t.GetComponent<GameDataSaver>()).ToArray();
	}

	// An arena monster's prefab, given once what its plain list cannot hold.
	static GameObject Monster(object[] m)
	{
		var prefab = Prefab((string)m[0]);
		if (prefab.animation.GetClipCount() > 0)
			return prefab;
		foreach (var clip in new[] { "Idle01", "Idle02", "Walk", "Got Hit", "Die" })
			Anim(prefab, clip);
		Make("Stun Emitter", prefab.transform, prefab.transform.position, typeof(ParticleEmitter));
		Anim(prefab, "Attack", "FinalizeAttack@0.5");
		var info = prefab.GetComponent<EntityInfo>();
		info.stats.entityName = ((string)m[0]).Split(' ')[1];
		info.stats.entityNameID = -1;
		info.stats.portraitIndex = 4;
		info.stats.healthMax = (int)m[3];
		info.stats.strength = (int)m[4];
		info.stats.defense = (int)m[5];
		info.stats.movement = (int)m[6];
		info.attacks = ((string[])m[7]).Select(a => Attack(a.Split(' ')[0], int.Parse(a.Split(' ')[1]), (int)m[4])).ToArray();
		info.sounds.attackSound = info.attacks.Select(a => Clip(a.attackName)).ToArray();
		Saves(prefab, "Transform.position", "Transform.eulerAngles", "EntityInfo.curHealth", "EnemyBehavior.bEnemyVisible",
			"EnemyBehavior.gCurrentState", "EnemyBehavior.gSeenPastList");
		return prefab;
	}

	// The object's GameDataSaver keeps these members ("Component.member", a field or a property), ticked as in the editor.
	static void Saves(GameObject go, params string[] members)
	{
		var saver = go.GetComponent<GameDataSaver>() ?? go.AddComponent<GameDataSaver>();
		saver.BuildComponentFlagsList();
		var comps = go.GetComponents(typeof(Component));
		foreach (var m in members)
		{
			int c = 1 + Array.FindIndex(comps, x => x.GetType().Name == m.Split('.')[0]);
			var type = comps[c - 1].GetType();
			int f = Array.FindIndex(type.GetFields(), x => x.Name == m.Split('.')[1]);
			if (f >= 0)
			{
				saver.componentFlags[c].fields[f] = true;
				saver.UpdateFieldFromFlag(c, f);
				continue;
			}
			int p = Array.FindIndex(type.GetProperties(), x => x.Name == m.Split('.')[1]);
			saver.componentFlags[c].properties[p] = true;
			saver.UpdatePropertyFromFlag(c, p);
		}
	}

	// Links between the dungeon variants' pieces, as their levels set them in the editor.
	static void Variants(Dungeon dungeonScript, DungeonMaster dm, Dictionary<string, Transform> layer, Dictionary<char, List<Transform>> cells)
	{
		Func<char, List<Transform>> all = ch => cells.ContainsKey(ch) ? cells[ch] : new List<Transform>();
		Func<string, Transform[]> triggers = prefix => layer["Triggers"].Cast<Transform>().Where(t => t.name.StartsWith(prefix)).ToArray();
		// bq.map: each water tile 'W' lies lowered with its spout running; the i-th 'U' trigger raises the i-th 'W'.
		var waters = all('W');
		var waterTriggers = triggers("Water_");
		foreach (var t in waters)
		{
			var water = t.GetComponent<BQTileInfo>();
			water.bWater = true;
			water.gWaterSpout = Make("Spout", t, t.position, typeof(ParticleEmitter));
		}
		for (int i = 0; i < waterTriggers.Length && i < waters.Count; i++)
			waterTriggers[i].GetComponent<TriggerInfo>().gTriggerEvents[0].eventObject = new[] { waters[i].gameObject };
		foreach (Transform t in layer["Dynamic"])
		{
			var queen = t.GetComponent<BQEntityInfo>();
			if (queen)
			{
				var cam = Make("BansheeCam", layer["Floor"].parent, t.position + new Vector3(0, 20, -20), typeof(Camera)).GetComponent<Camera>();
				cam.enabled = false;
				queen.gBansheeCam = cam;
				queen.gSpoutList = waters.Select(w => w.GetComponent<BQTileInfo>().gWaterSpout.transform).ToArray();
				queen.gTriggerList = waterTriggers.Select(w => w.gameObject).ToArray();
				queen.gFinalTrigger = triggers("Final_").Select(f => f.GetComponent<TriggerInfo>()).FirstOrDefault();
				queen.isntWorkingEvent = dm.eventToTrigger;
				t.GetComponent<BQEnemyBehavior>().gConsort = layer["Dynamic"].Cast<Transform>().Select(c => c.GetComponent<ConsortInfo>()).FirstOrDefault(c => c);
			}
			// nm.map: the phylactery covers its 'Y' and 'y' tiles and draws on every generator 'N'.
			var phylactery = t.GetComponent<PhylacteryInfo>();
			if (phylactery)
			{
				phylactery.gTileArray = all('Y').Concat(all('y')).ToArray();
				phylactery.gGeneratorList = triggers("Generator_");
				phylactery.bGeneratorUsed = new bool[phylactery.gGeneratorList.Length];
			}
			// sd.map: the dragon lands, facing down the map, on the landing spots '~' in turn.
			var dragon = t.GetComponent<SDEnemyBehavior>();
			if (dragon)
				dragon.gLandInfo = all('~').Select(l => new LandInfo { position = l.position, rotation = new Vector3(0, 180, 0) }).ToArray();
			// ac.map: the ghost is the ACDungeon's.
			if (t.GetComponent<GhostInfo>() && dungeonScript is ACDungeon)
				((ACDungeon)dungeonScript).gAegonGhost = t.gameObject;
		}
	}

	static GameObject Hero(object[] h, Vector3 pos, Transform parent)
	{
		var abilities = (string[])h[7];
		var later = (string[])h[8];
		var hero = Entity((string)h[1], pos, parent, false, (int)h[2], (int)h[3], (int)h[4], (int)h[5], (int)h[6], abilities.Concat(later).ToArray());
		// A hero's clips beyond a unit's: the Defend skill (EntityInfo.AddDefenseAbility adds it for the "InitDefend" clip,
		// whose event ends the action), the block when hit while defending, the level-up cheer and the charge.
		Anim(hero, "InitDefend", "FinalizeAttack@0.5");
		foreach (var clip in new[] { "Defend", "Celebrate", "Charge_Dips", "Charge_Loop" })
			Anim(hero, clip);
		// The level table: each starting ability is open from the first row, then a row of growth; each later ability
		// opens with a further level.
		var levels = abilities.Select((a, i) => new DungeonLevel { unlocksAbility = true, abilityIndex = i }).ToList();
		levels.Add(new DungeonLevel { xpRequired = 150, addStrength = 1, addDefense = 1, addHP = 5, abilityIndex = -1 });
		levels.AddRange(later.Select((a, i) => new DungeonLevel { xpRequired = 300 + 150 * i, addStrength = 1, addDefense = 1, addHP = 5, unlocksAbility = true, abilityIndex = abilities.Length + i }));
		var player = hero.AddComponent<PlayerInfo>();
		player.LevelTable = levels.ToArray();
		player.levelUpParticle = Prefab("Level Up");
		hero.GetComponent<EntityInfo>().shieldEffect = Prefab("Shield");
		// The party's starting gear (PlayerInfo.Start equips it from the loot table by id).
		player.gEquippedWeaponID = 3;
		player.gEquippedArmorID = 4;
		hero.AddComponent<ESPlayerSaver>();
		return hero;
	}

	static GameObject Enemy(string name, Vector3 pos, Transform parent, Type saver = null)
	{
		var enemy = Entity(name, pos, parent, true, 4, 12, 3, 1, 3, new[] { "Claw 1" });
		enemy.transform.rotation = Quaternion.Euler(0, 180, 0);
		enemy.GetComponent<EntityInfo>().XPValue = 20;
		enemy.AddComponent<EnemyBehavior>().gSightRange = 3;
		enemy.AddComponent(saver ?? typeof(ESEnemySaver));
		return enemy;
	}

	// An entity as its prefab holds it: model, animations, sounds, a "Collider" child, a Seeker for its paths.
	static GameObject Entity(string name, Vector3 pos, Transform parent, bool enemy, int portrait, int health, int strength, int defense, int movement, string[] abilities, Type kind = null)
	{
		var go = Make(name, parent, pos, typeof(SkinnedMeshRenderer), typeof(Animation), typeof(AudioSource), typeof(Seeker));
		foreach (var clip in new[] { "Idle01", "Idle02", "Walk", "Got Hit", "Die" })
			Anim(go, clip);
		// An ability plays its clip ("Attack" unless it names one): it starts the ability's manual effect, the hit lands
		// half way through.
		Anim(go, "Attack", "ActivateManualEffect@0", "FinalizeAttack@0.5");
		var disarm = Anim(go, "Disarm", "FinalizeDisarm@0.5");
		Make("Collider", go.transform, pos, typeof(BoxCollider), typeof(EntityColliderInfo));
		// any unit can be stunned: the stars over its head (EntityInfo finds the "Stun Emitter")
		Make("Stun Emitter", go.transform, pos + new Vector3(0, 12, 0), typeof(ParticleEmitter));
		Make("HealthBar", go.transform, pos + new Vector3(0, 12, 0), typeof(MeshRenderer), typeof(UIProgressBar), typeof(HealthBarScript));
		Make("ShadowBlob", go.transform, pos, typeof(MeshRenderer), typeof(BlobShadowScript));
		var info = (EntityInfo)go.AddComponent(kind ?? typeof(EntityInfo));
		info.IsEnemy = enemy;
		info.stats.entityName = name.Split('_')[0];
		info.stats.entityNameID = -1;
		info.stats.portraitIndex = portrait;
		info.stats.healthMax = health;
		info.stats.strength = strength;
		info.stats.defense = defense;
		info.stats.movement = movement;
		info.curHealth = health;
		info.attacks = abilities.Select(a => Attack(a.Split(' ')[0], int.Parse(a.Split(' ')[1]), strength)).ToArray();
		foreach (var a in info.attacks.Where(a => a.statusEffect.statusType == statusEffects.DISARM))
			a.attackAnim = disarm;
		info.sounds.attackSound = info.attacks.Select(a => Clip(a.attackName)).ToArray();
		// A manual effect is part of the unit, which holds its own copy.
		foreach (var a in info.attacks.Where(a => a.activateEffect && a.activateEffect.GetComponent<ManualEffect>()))
		{
			a.activateEffect = (GameObject)UnityEngine.Object.Instantiate(a.activateEffect, pos, go.transform.rotation);
			a.activateEffect.transform.parent = go.transform;
		}
		return go;
	}

	static attackStats Attack(string name, int range, int strength)
	{
		var attack = new attackStats
		{
			attackName = name,
			attackNameID = -1,
			attackDescriptionID = -1,
			attackTypeDescriptionID = -1,
			enabled = true,
			attackRangeMin = 1,
			attackRangeMax = range,
			attackAccuracy = 90,
			damageMin = strength,
			damageMax = strength * 2,
			attackShape = AttackShapes.Single,
			attackColor = Color.white,
			attackDescription = "",
			attackTypeDescription = "",
		};
		// Its projectile or effect: the prefab named by the attack (Resources/Bow.prefab, Roy's arrow).
		var fx = Prefab(name);
		if (fx && fx.GetComponent<ProjectileBehavior>())
			attack.projectile = fx;
		else
			attack.activateEffect = fx;
		if (name == "Venom")
		{
			attack.statusEffect.statusID = (int)StatusID.Zombie_Poison;
			attack.statusEffect.statusType = statusEffects.POISON;
			attack.statusEffect.hitChance = 100;
			attack.statusEffect.minDamage = attack.statusEffect.maxDamage = 2;
			attack.statusEffect.turnDuration = 2;
		}
		if (name == "Disarm")
		{
			attack.damageMin = attack.damageMax = 0;
			attack.statusEffect.statusType = statusEffects.DISARM;
			attack.statusEffect.hitChance = 100;
		}
		return attack;
	}

	static GameObject Door(string name, Vector3 pos, Transform parent, int keyID)
	{
		var door = Box(Make(name, parent, pos, typeof(BoxCollider), typeof(AudioSource), typeof(DoorInfo), typeof(ESDoorSaver)), 15, 2 * Tile);
		var leaf = Make("Door", door.transform, pos, typeof(MeshRenderer), typeof(Animation));
		Anim(leaf, "Open");
		Anim(leaf, "Close");
		var info = door.GetComponent<DoorInfo>();
		info.objectName = keyID != 0 ? "Locked Door" : "Door";
		info.keyID = keyID;
		info.doorSound = Clip("Door");
		return door;
	}

	static GameObject Trigger(string name, Vector3 pos, Transform parent, TriggerTypes type, string text, params Type[] more)
	{
		var trigger = Make(name, parent, pos, new[] { typeof(BoxCollider), typeof(TriggerInfo), typeof(ESIsActiveSaver) }.Concat(more).ToArray());
		trigger.GetComponent<BoxCollider>().isTrigger = true;
		var e = new TriggerEvent { eventType = type, notificationText = text ?? "" };
		trigger.GetComponent<TriggerInfo>().gTriggerEvents = new[] { e };
		return trigger;
	}

	static DungeonItem Item(int id, string name, ItemTypes type, int value)
	{
		var item = new DungeonItem
		{
			itemID = id,
			itemName = name,
			itemType = type,
			itemValue = value,
			itemCount = 1,
			itemIconContainer = Prefab("Loot Icon").GetComponent<UIListItemContainer>(),
			statusEffect = new StatusEffect(),
		};
		return item;
	}

	static GameObject Prefab(string name)
	{
		return (GameObject)Resources.Load(name);
	}

	static AudioClip Clip(string name)
	{
		return (AudioClip)Resources.Load(name, typeof(AudioClip));
	}

	// A piece's box filling its cell, on its layer: walls, shut doors and secret doors on layer 15, which the game's sight
	// and camera rays test (EntityInfo.FogOfWarCheck, EnemyBehavior, DungeonCamera.CalculateRemoveWalls), reaching above
	// their rays (7.75 up); a floor tile a flat box on the default layer, for the pointer's ray, and a piece that a
	// player clicks one a little taller, which that ray meets before its tile.
	static GameObject Box(GameObject go, int layer, float height)
	{
		go.layer = layer;
		go.GetComponent<BoxCollider>().size = new Vector3(Tile, height, Tile);
		return go;
	}

	// A new object under parent at pos with the given components, as a scene saved it.
	static GameObject Make(string name, Transform parent, Vector3 pos, params Type[] components)
	{
		var go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.position = pos;
		foreach (var type in components)
			go.AddComponent(type);
		return go;
	}

	// A clip of the object's Animation; each event "function@time" calls that function of the object's scripts when the
	// clip passes its time, as the editor set it.
	static AnimationClip Anim(GameObject go, string name, params string[] events)
	{
		var clip = new AnimationClip { name = name };
		foreach (var e in events)
			clip.AddEvent(new AnimationEvent { functionName = e.Split('@')[0], time = float.Parse(e.Split('@')[1], System.Globalization.CultureInfo.InvariantCulture) });
		go.GetComponent<Animation>().AddClip(clip, name);
		return clip;
	}
}

// The main menu's "Inventory" holds the game's loot table as a level's does (the store reads its goods from it): a
// scene file lists this beside the DungeonInventory, whose table a saved scene holds filled in.
public class ItemTable : MonoBehaviour
{
	void Awake()
	{
		GetComponent<DungeonInventory>().gLootTable = LevelBuilder.LootTable(transform);
	}
}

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

	// The party: map letter, name, portrait (the slot order of the hero bar), health, strength, defense, movement, and
	// abilities "name range" (in free move the hero in slot 2, portrait 1, takes up ability 1).
	static readonly object[][] Heroes =
	{
		new object[] { 'A', "Aegon", 0, 30, 4, 2, 4, new[] { "Sword 1", "Lunge 1" } },
		new object[] { 'B', "Roy", 1, 24, 3, 1, 5, new[] { "Bow 4", "Dagger 1", "Disarm 1" } },
	};

	// The level's items (the Inventory's loot table): id, name, type, value (a key's door, a potion's healing).
	static readonly object[][] Items =
	{
		new object[] { 1, "Iron Key", ItemTypes.Key, 1 },
		new object[] { 2, "Healing Potion", ItemTypes.Potion, 10 },
	};

	// Builds the level; returns the "Dungeon" object.
	public static GameObject Build(string mapFile)
	{
		var rows = new List<string>();
		var texts = new Dictionary<char, string>();
		var settings = new List<string>();
		foreach (var raw in File.ReadAllLines(mapFile))
		{
			string line = raw.TrimEnd();
			if (line.StartsWith("//") || line.Length == 0)
				continue;
			if (line.Length > 3 && line.Substring(1, 3) == " = ")
				texts[line[0]] = line.Substring(4);
			else if (line.Contains(" = "))
				settings.Add(line);
			else
				rows.Add(line);
		}
		int height = rows.Count, width = rows.Max(r => r.Length);
		Func<int, int, char> at = (r, c) => c < rows[r].Length ? rows[r][c] : ' ';
		var inventory = GameObject.Find("Inventory").GetComponent<DungeonInventory>();
		inventory.gLootTable = Items.Select(i => Item((int)i[0], (string)i[1], (ItemTypes)i[2], (int)i[3])).ToArray();

		// The Dungeon and its fixed parts (layers, camera, cursor, path markers).
		var dungeon = new GameObject("Dungeon");
		dungeon.SetActive(false);
		dungeon.AddComponent<AudioSource>();
		var astar = dungeon.AddComponent<AstarPath>();
		var dungeonScript = dungeon.AddComponent<Dungeon>();
		var dm = dungeon.AddComponent<DungeonMaster>();
		dungeon.AddComponent<DungeonGUI>();
		dungeon.AddComponent<EventSequenceController>();
		dungeon.AddComponent<DungeonBuilder>().gSaveIndex = Application.loadedLevel;
		dungeon.AddComponent<ESDungeonSaver>();
		var layer = new Dictionary<string, Transform>();
		foreach (var name in new[] { "Floor", "Static", "Dynamic", "Walls", "Chests", "Traps", "Triggers", "Path", "TileCache", "Indicator", "AreaOfEffect" })
			layer[name] = Make(name, dungeon.transform, Vector3.zero).transform;
		var camera = Make("Camera", dungeon.transform, new Vector3(0, 40, -30), typeof(Camera), typeof(DungeonCamera));
		camera.tag = "MainCamera";
		var target = Make("CameraTarget", dungeon.transform, Vector3.zero);
		Make("Cursor", dungeon.transform, Vector3.zero, typeof(MeshRenderer), typeof(CursorInfo));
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
		// The level's own settings of the Dungeon's scripts: "Script.field = value" (e.g. Dungeon.bChallenge = True).
		foreach (var line in settings)
		{
			string left = line.Substring(0, line.IndexOf(" = ")), value = line.Substring(line.IndexOf(" = ") + 3);
			var script = dungeon.GetComponent(left.Split('.')[0]);
			var field = script.GetType().GetField(left.Split('.')[1]);
			field.SetValue(script, field.FieldType.IsEnum ? Enum.Parse(field.FieldType, value)
				: Convert.ChangeType(value, field.FieldType, System.Globalization.CultureInfo.InvariantCulture));
		}

		// The A* grids (0 enemies, 1 heroes, 2 the blocked-path search, 3 flyers) cover the map; walls and the
		// barrels are closed by the scan, as their colliders closed them in the editor's scan.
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
					var wall = Make("Wall_" + id, layer["Walls"], pos, typeof(MeshRenderer), typeof(BoxCollider), typeof(WallInfo));
					wall.GetComponent<WallInfo>().gGridPos = new Vector2(c, r);
					dungeonScript.wallScripts[r * width + c] = wall.GetComponent<WallInfo>();
					dungeonScript.gWallData[r * width + c] = 1;
					closed.Add(new Vector2(c, r));
					continue;
				}
				var tile = Make("Tile_" + id, layer["Floor"], pos, typeof(MeshRenderer), typeof(BoxCollider), typeof(TileInfo)).GetComponent<TileInfo>();
				tile.gGridPos = new Vector2(c, r);
				dungeonScript.floorScripts[r * width + c] = tile;
				dungeonScript.gFloorData[r * width + c] = 1;
				GameObject thing = Piece(ch, id, pos, layer, texts);
				if (thing)
				{
					if (thing.GetComponent<DoorInfo>() || thing.GetComponent<ChestInfo>() || thing.GetComponent<InteractiveStaticInfo>())
						tile.gObject = thing;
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

		// Links between pieces, as set in the editor: the lever works the switch's tile, the switch opens the
		// secret doors, the teleporter sends to '<'.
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
		}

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

		dungeon.SetActive(true);
		return dungeon;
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
				return Hero(Heroes.First(h => (char)h[0] == ch), pos, layer["Dynamic"]);
			case 'e':
				return Enemy("Skeleton_" + id, pos, layer["Dynamic"]);
			case 'D':
			case 'L':
				return Door((ch == 'L' ? "LockedDoor_" : "Door_") + id, pos, layer["Dynamic"], ch == 'L' ? 1 : 0);
			case 'S':
			{
				var door = Make("SecretDoor_" + id, layer["Dynamic"], pos, typeof(MeshRenderer), typeof(BoxCollider), typeof(AudioSource), typeof(SecretDoorInfo), typeof(ESSecretDoorSaver));
				door.GetComponent<SecretDoorInfo>().objectName = "Cracked Wall";
				return door;
			}
			case 'C':
			{
				var chest = Make("Chest_" + id, layer["Chests"], pos, typeof(MeshRenderer), typeof(BoxCollider), typeof(Animation), typeof(AudioSource), typeof(ChestInfo), typeof(ESChestSaver));
				Anim(chest, "OpenE", "PlayOpenSound@0", "GDMLootChest@0.9");
				var info = chest.GetComponent<ChestInfo>();
				info.objectName = "Chest";
				info.goldAmount = 25;
				info.lootInfo = new[] { Item(1, "Iron Key", ItemTypes.Key, 1), Item(2, "Healing Potion", ItemTypes.Potion, 10) };
				return chest;
			}
			case 'P':
			{
				var lore = Make("Parchment_" + id, layer["Chests"], pos, typeof(MeshRenderer), typeof(BoxCollider), typeof(InteractiveStaticInfo));
				var info = lore.GetComponent<InteractiveStaticInfo>();
				info.objectName = "Parchment";
				info.gObjectType = InteractiveType.Lore;
				info.loreString = (text ?? "").Split('|');
				info.loreID = new[] { -1 };
				return lore;
			}
			case 'O':
			{
				var barrel = Make("Barrel_" + id, layer["Dynamic"], pos, typeof(MeshRenderer), typeof(BoxCollider), typeof(Animation), typeof(DestructableInfo), typeof(ESDestructableSaver));
				Anim(barrel, "Break");
				barrel.GetComponent<DestructableInfo>().objectName = "Barrel";
				return barrel;
			}
			case 'T':
			{
				var trap = Make("Trap_" + id, layer["Traps"], pos, typeof(BoxCollider), typeof(TrapInfo), typeof(ESTrapSaver));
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
				return Make("Lever_" + id, layer["Static"], pos, typeof(MeshRenderer), typeof(BoxCollider), typeof(LeverInfo));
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
				Make("Teleporter", trigger.transform, pos, typeof(Animation), typeof(TeleporterInfo));
				return trigger;
			}
			case 'X':
				return Trigger("Exit_" + id, pos, layer["Triggers"], TriggerTypes.EndOfLevel, text);
			case '$':
			{
				var gold = Make("Gold_" + id, layer["Floor"], pos, typeof(MeshRenderer), typeof(BoxCollider), typeof(AudioSource), typeof(DungeonReward));
				gold.GetComponent<AudioSource>().clip = Clip("Gold Pickup");
				gold.GetComponent<DungeonReward>().gRewardAmount = 10;
				return gold;
			}
			case '*':
			{
				var trophy = Make("Trophy_" + id, layer["Static"], pos, typeof(MeshRenderer), typeof(BoxCollider), typeof(AudioSource), typeof(TrophyInfo));
				trophy.GetComponent<AudioSource>().clip = Clip("Trophy Pickup");
				trophy.GetComponent<TrophyInfo>().trophyName = "Golden Goblet";
				return trophy;
			}
		}
		return null;
	}

	static GameObject Hero(object[] h, Vector3 pos, Transform parent)
	{
		var abilities = (string[])h[7];
		var hero = Entity((string)h[1], pos, parent, false, (int)h[2], (int)h[3], (int)h[4], (int)h[5], (int)h[6], abilities);
		// The level table: each starting ability is open from the first row, then a row of growth.
		var levels = abilities.Select((a, i) => new DungeonLevel { unlocksAbility = true, abilityIndex = i }).ToList();
		levels.Add(new DungeonLevel { xpRequired = 150, addStrength = 1, addDefense = 1, addHP = 5, abilityIndex = -1 });
		hero.AddComponent<PlayerInfo>().LevelTable = levels.ToArray();
		hero.AddComponent<ESPlayerSaver>();
		return hero;
	}

	static GameObject Enemy(string name, Vector3 pos, Transform parent)
	{
		var enemy = Entity(name, pos, parent, true, 4, 12, 3, 1, 3, new[] { "Claw 1" });
		enemy.transform.rotation = Quaternion.Euler(0, 180, 0);
		enemy.GetComponent<EntityInfo>().XPValue = 20;
		enemy.AddComponent<EnemyBehavior>().gSightRange = 3;
		enemy.AddComponent<ESEnemySaver>();
		return enemy;
	}

	// An entity as its prefab holds it: model, animations, sounds, a "Collider" child, a Seeker for its paths.
	static GameObject Entity(string name, Vector3 pos, Transform parent, bool enemy, int portrait, int health, int strength, int defense, int movement, string[] abilities)
	{
		var go = Make(name, parent, pos, typeof(SkinnedMeshRenderer), typeof(Animation), typeof(AudioSource), typeof(Seeker));
		foreach (var clip in new[] { "Idle01", "Idle02", "Walk", "Hit", "Die" })
			Anim(go, clip);
		// An ability plays its clip ("Attack" unless it names one); the hit lands half way through.
		Anim(go, "Attack", "FinalizeAttack@0.5");
		var disarm = Anim(go, "Disarm", "FinalizeDisarm@0.5");
		Make("Collider", go.transform, pos, typeof(BoxCollider), typeof(EntityColliderInfo));
		Make("HealthBar", go.transform, pos + new Vector3(0, 12, 0), typeof(MeshRenderer), typeof(UIProgressBar), typeof(HealthBarScript));
		var info = go.AddComponent<EntityInfo>();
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
		var door = Make(name, parent, pos, typeof(BoxCollider), typeof(AudioSource), typeof(DoorInfo), typeof(ESDoorSaver));
		var leaf = Make("Door", door.transform, pos, typeof(MeshRenderer), typeof(Animation));
		Anim(leaf, "Open");
		Anim(leaf, "Close");
		var info = door.GetComponent<DoorInfo>();
		info.objectName = keyID != 0 ? "Locked Door" : "Door";
		info.keyID = keyID;
		info.doorSound = Clip("Door");
		return door;
	}

	static GameObject Trigger(string name, Vector3 pos, Transform parent, TriggerTypes type, string text)
	{
		var trigger = Make(name, parent, pos, typeof(BoxCollider), typeof(TriggerInfo), typeof(ESIsActiveSaver));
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

// The start: does the part of the Unity host that the scripts need. It builds each scene from a plain-text file in
// host/scenes (a level also from a map in host/maps), runs the stand-in engine's frame loop, reads the player's input
// as lines on standard input and prints what the game shows (through Engine.Report).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Program
{
	static string root;

	// What the project's settings give the player: the scene list (host/scenes.txt: "name: scene file [map file]")
	// and the script execution order (the floor and walls register before the dungeon reads them).
	public static void Setup(string map = null)
	{
		root = Path.GetDirectoryName(Engine.ResourcesPath);
		// The device the game runs on: GAME_PLATFORM (a RuntimePlatform name: Android, IPhonePlayer) and GAME_DEVICE_MODEL
		// (SystemInfo.deviceModel, e.g. OUYA); a PC when unset.
		Engine.Platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), Environment.GetEnvironmentVariable("GAME_PLATFORM") ?? "WindowsPlayer");
		Engine.DeviceModel = Environment.GetEnvironmentVariable("GAME_DEVICE_MODEL") ?? "PC";
		// An Android device other than the OUYA has the Android build's scenes, each level one scene after its number.
		LevelBuilder.FirstLevelScene = Engine.Platform == RuntimePlatform.Android && !Engine.DeviceModel.Contains("OUYA") ? 2 : 1;
		var scenes = File.ReadAllLines(Path.Combine(root, "host", LevelBuilder.FirstLevelScene == 2 ? "scenes.android.txt" : "scenes.txt")).Where(l => l.Contains(':') && !l.StartsWith("#")).ToArray();
		Engine.SceneNames = scenes.Select(l => l.Split(':')[0].Trim()).ToArray();
		Engine.SceneLoader = n => LoadScene(scenes[n]);
		Engine.ExecutionOrder["TileInfo"] = -10;
		Engine.ExecutionOrder["BQTileInfo"] = -10;
		Engine.ExecutionOrder["WallInfo"] = -10;
		Engine.ExecutionOrder["TriggerInfo"] = -10;	// triggers hide what they show later before a load shows it again
		Engine.ExecutionOrder["PlayerInfo"] = -5;	// heroes are set up before a master levels them (the arena's waves)
		Engine.ExecutionOrder["SDEntityInfo"] = -5;	// the dragon lays out its body before the dungeon links it to its tiles
		Engine.ExecutionOrder["UIGamepadManager"] = -1;	// the pad is read before the menus take the same Fire1
		mapOverride = map;
	}

	static int Main(string[] args)
	{
		Setup(args.Length > 0 ? args[0] : null);
		// A pad plugged in at the start (GAME_JOYSTICK=<its name>): the menus turn gamepad focus on when they start.
		string pad = Environment.GetEnvironmentVariable("GAME_JOYSTICK");
		if (!string.IsNullOrEmpty(pad))
			Input.SetJoystickNames(new[] { pad });
		Application.LoadLevel(0);
		Engine.Step();
		string line;
		while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#"))
				continue;
			Console.WriteLine("> " + line);
			if (line == "quit")
				break;
			try { Command(line); }
			catch (Exception e) { Engine.Report("host", e.Message); }
		}
		return 0;
	}

	static string mapOverride;

	static void LoadScene(string entry)
	{
		var files = entry.Substring(entry.IndexOf(':') + 1).Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		Engine.Report("scene", entry.Split(':')[0].Trim());
		// On the iPhone each scene holds the interface itself (host/scenes/iPhone.scene).
		var sceneFiles = files.Where(f => f.EndsWith(".scene")).Concat(Application.platform == RuntimePlatform.IPhonePlayer ? new[] { "iPhone.scene" } : new string[0]);
		Engine.LoadScene(sceneFiles.Select(f => Path.Combine(root, "host", "scenes", f)).ToArray());
		var map = files.FirstOrDefault(f => f.EndsWith(".map"));
		if (map != null)
			LevelBuilder.Build(mapOverride ?? Path.Combine(root, "host", "maps", map));
	}

	// One input line: what the player does, then the frames it takes.
	static void Command(string line)
	{
		var words = line.Split(' ', 2);
		string rest = words.Length > 1 ? words[1].Trim() : "";
		switch (words[0])
		{
			case "frames": Engine.Run(int.Parse(rest)); return;
			case "wait": float until = Time.time + float.Parse(rest, CultureInfo.InvariantCulture); while (Time.time < until) Engine.Step(); return;
			case "button": Input.SetButton(rest, true); Engine.Step(); Input.SetButton(rest, false); break;
			case "key": var key = (KeyCode)Enum.Parse(typeof(KeyCode), rest); Input.SetKey(key, true); Engine.Step(); Input.SetKey(key, false); break;
			case "axis": var a = Split(rest); Input.SetAxis(a.Item1, float.Parse(a.Item2, CultureInfo.InvariantCulture)); break;
			case "joystick": Input.SetJoystickNames(rest.Length > 0 ? new[] { rest } : new string[0]); break;
			case "drag": Drag(rest); return;
			case "hold": var h = Split(rest); Hold(Find(h.Item1).GetComponent<AutoSpriteControlBase>(), float.Parse(h.Item2, CultureInfo.InvariantCulture)); return;
			case "pan": var d = rest.Split(' '); ((DragRecognizer)UnityEngine.Object.FindObjectOfType(typeof(DragRecognizer))).FeedDrag(new Vector2(float.Parse(d[0], CultureInfo.InvariantCulture), float.Parse(d[1], CultureInfo.InvariantCulture))); break;
			case "twist": var tw = (TwistRecognizer)UnityEngine.Object.FindObjectOfType(typeof(TwistRecognizer)); if (rest == "end") tw.EndTwist(); else tw.FeedTwist(float.Parse(rest, CultureInfo.InvariantCulture)); break;
			case "mouse": var m = rest.Split(' '); var at = new Vector3(float.Parse(m[0]), float.Parse(m[1]), 0); Input.SetMouse(at, 0, m.Length > 2 && m[2] == "down"); Input.SetMouse(at, 1, m.Length > 2 && m[2] == "right"); break;
			case "touch": var f = rest.Split(' '); var on = new Vector3(float.Parse(f[0]), float.Parse(f[1]), 0); foreach (var phase in new[] { TouchPhase.Began, TouchPhase.Ended }) { Input.SetTouch(on, phase); Engine.Step(); } Input.SetTouch(on, null); break;
			case "tap": Find(rest).GetComponent<AutoSpriteControlBase>().Tap(); break;
			case "slide": var s = Split(rest); Find(s.Item1).GetComponent<UISlider>().Slide(float.Parse(s.Item2, CultureInfo.InvariantCulture)); break;
			case "item": var i = Split(rest); Find(i.Item1).GetComponent<UIScrollList>().TapItem(int.Parse(i.Item2)); break;
			case "send": Send(rest); break;
			case "show": Show(rest); return;
			case "where": var w = Camera.main.WorldToScreenPoint(Find(rest).transform.position); Engine.Report("where", rest + " = " + Mathf.RoundToInt(w.x) + " " + Mathf.RoundToInt(w.y)); return;
			default: Engine.Report("host", "unknown command: " + line); return;
		}
		Engine.Step();
	}

	// "drag <path> x,y x,y …": a finger on a control: down at the first point, moved through the next ones, up at the last.
	static void Drag(string rest)
	{
		var words = rest.Split(' ');
		int n = words.Reverse().TakeWhile(w => w.Contains(',')).Count();
		var control = Find(string.Join(" ", words.Take(words.Length - n))).GetComponent<AutoSpriteControlBase>();
		var points = words.Skip(words.Length - n).Select(w => w.Split(',')).Select(p => new Vector3(float.Parse(p[0], CultureInfo.InvariantCulture), float.Parse(p[1], CultureInfo.InvariantCulture), 0)).ToArray();
		for (int i = 0; i < points.Length; i++)
		{
			control.Feed(i == 0 ? POINTER_INFO.INPUT_EVENT.PRESS : POINTER_INFO.INPUT_EVENT.DRAG, points[i]);
			Engine.Step();
		}
		control.Feed(POINTER_INFO.INPUT_EVENT.RELEASE, points[points.Length - 1]);
		Engine.Step();
	}

	// "hold <path> <seconds>": a finger held still on a control for a while, then lifted.
	static void Hold(AutoSpriteControlBase control, float seconds)
	{
		control.Feed(POINTER_INFO.INPUT_EVENT.PRESS, Vector3.zero);
		Engine.Step();
		for (float until = Time.time + seconds; Time.time < until; Engine.Step())
			control.Feed(POINTER_INFO.INPUT_EVENT.NO_CHANGE, Vector3.zero);
		control.Feed(POINTER_INFO.INPUT_EVENT.RELEASE, Vector3.zero);
		Engine.Step();
	}

	// "send <object path> <method> [argument]": a message that a button or another object sends to its target.
	static void Send(string rest)
	{
		var parts = rest.Split(' ');
		int at = Enumerable.Range(1, parts.Length - 1).First(k => Find(string.Join(" ", parts.Take(k)), false) != null && k < parts.Length);
		var go = Find(string.Join(" ", parts.Take(at)));
		string arg = parts.Length > at + 1 ? string.Join(" ", parts.Skip(at + 1)) : null;
		if (arg == null)
			go.SendMessage(parts[at]);
		else if (Find(arg, false) != null)	// an object: what a collision hands on (a hero stepping on a trap or trigger)
			go.SendMessage(parts[at], Find(arg).transform);
		else if (int.TryParse(arg, out int n))
			go.SendMessage(parts[at], n);
		else if (bool.TryParse(arg, out bool b))
			go.SendMessage(parts[at], b);
		else
			go.SendMessage(parts[at], arg);
	}

	// "show <object path> <Component>.<member>": prints a value the screen shows (a list's scroll position, a bar's
	// value; GameObject.activeSelf for whether an object is shown).
	static void Show(string rest)
	{
		var s = Split(rest);
		var cm = s.Item2.Split('.', 2);
		var go = Find(s.Item1);
		object c = cm[0] == "GameObject" ? go : (object)go.GetComponent(cm[0]);
		var p = c.GetType().GetProperty(cm[1]);
		object v = p != null ? p.GetValue(c) : c.GetType().GetField(cm[1], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(c);
		Engine.Report("show", rest + " = " + Convert.ToString(v, CultureInfo.InvariantCulture));
	}

	static Tuple<string, string> Split(string rest)
	{
		int sp = rest.LastIndexOf(' ');
		return Tuple.Create(rest.Substring(0, sp), rest.Substring(sp + 1));
	}

	// An object by its path from a scene root, active or not.
	static GameObject Find(string path, bool must = true)
	{
		var segs = path.Split('/', 2);
		var top = UnityEngine.Object.FindObjectsOfType(typeof(Transform)).Cast<Transform>().FirstOrDefault(t => t.parent == null && t.name == segs[0]);
		var found = top == null ? null : segs.Length > 1 ? top.Find(segs[1]) : top;
		if (found == null && must)
			throw new ArgumentException("no object " + path);
		return found == null ? null : found.gameObject;
	}
}

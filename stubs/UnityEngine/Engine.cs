// Stand-in for Unity's player loop: the frame driver (Engine) that the host and the tests call, plus the world's bookkeeping.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public static Action<int> SceneLoader;
		public static string[] SceneNames = new string[0];
		public static RuntimePlatform Platform = RuntimePlatform.WindowsPlayer;
		public static string DeviceModel = "PC";	// SystemInfo.deviceModel (a test may set it, with Platform)
		public static bool QuitRequested;
		public static bool Quiet;
		public static event Action<string, string> Reported;
		// Script execution order (Unity's project setting): scripts with a lower number wake, start and update first.
		public static readonly Dictionary<string, int> ExecutionOrder = new Dictionary<string, int>();

		internal static int Order(Component c)
		{
			int n;
			return ExecutionOrder.TryGetValue(c.GetType().Name, out n) ? n : 0;
		}

		// the world
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Component> components = new List<Component>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		internal static readonly List<KeyValuePair<Object, double>> delayedDestroys = new List<KeyValuePair<Object, double>>();
		internal static int pendingLevel = -1;

		static string dataPath, resourcesPath;

		public static string DataPath
		{
			get
			{
				if (dataPath == null)
				{
					string env = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
					dataPath = !string.IsNullOrEmpty(env) ? env
						: Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "dungeon-game");
				}
				Directory.CreateDirectory(dataPath);
				return dataPath;
			}
			set { dataPath = value; }
		}

		public static string ResourcesPath
		{
			get
			{
				if (resourcesPath == null)
				{
					string env = Environment.GetEnvironmentVariable("GAME_RESOURCES");
					resourcesPath = !string.IsNullOrEmpty(env) ? env
						: FindProjectResources(Directory.GetCurrentDirectory()) ?? FindProjectResources(AppContext.BaseDirectory)
						?? Path.Combine(Directory.GetCurrentDirectory(), "Resources");
				}
				return resourcesPath;
			}
			set { resourcesPath = value; }
		}

		static string FindProjectResources(string dir)
		{
			for (var d = new DirectoryInfo(dir); d != null; d = d.Parent)
				if (File.Exists(Path.Combine(d.FullName, "Game.sln")))
					return Path.Combine(d.FullName, "Resources");
			return null;
		}

		public static void Report(string kind, string text)
		{
			if (!Quiet)
				Console.WriteLine(string.IsNullOrEmpty(text) ? "[" + kind + "]" : "[" + kind + "] " + text);
			Reported?.Invoke(kind, text);
		}

		public static void Run(int frames)
		{
			for (int i = 0; i < frames; i++)
				Step();
		}

		// One frame: Start, trigger contacts, Update, Invoke, coroutines, animations, LateUpdate, destroys, level load.
		public static void Step()
		{
			Time.Advance();
			var snapshot = components.ToArray();
			if (ExecutionOrder.Count > 0)
				snapshot = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.OrderBy(snapshot, Order));
			foreach (var c in snapshot)
			{
				var b = c as MonoBehaviour;
				if (b != null && !b.started && b.awoken && Runs(b))
				{
					b.started = true;
					SendEngineMessage(b, "Start");
				}
			}
			Physics.Contacts();
			foreach (var c in snapshot)
				if (c is MonoBehaviour && ((MonoBehaviour)c).started && Runs((Behaviour)c))
					SendEngineMessage(c, "Update");
			RunInvokes();
			RunCoroutines();
			foreach (var c in snapshot)
				if (c is Animation && Runs((Behaviour)c))
					((Animation)c).Tick(Time.deltaTime);
			foreach (var c in snapshot)
				if (c is MonoBehaviour && ((MonoBehaviour)c).started && Runs((Behaviour)c))
					SendEngineMessage(c, "LateUpdate");
			EndOfFrame();
			Input.EndFrame();
		}

		static bool Runs(Behaviour b)
		{
			return !b.destroyed && b.enabled && b.gameObject != null && b.gameObject.live;
		}

		static void EndOfFrame()
		{
			for (int i = 0; i < delayedDestroys.Count; i++)
				if (Time.timeD >= delayedDestroys[i].Value - 1e-6)
				{
					destroyQueue.Add(delayedDestroys[i].Key);
					delayedDestroys.RemoveAt(i--);
				}
			while (destroyQueue.Count > 0)
			{
				var list = destroyQueue.ToArray();
				destroyQueue.Clear();
				foreach (var o in list)
					DestroyNow(o);
			}
			if (pendingLevel >= 0)
			{
				int level = pendingLevel;
				pendingLevel = -1;
				LoadLevelNow(level);
			}
		}

		static void LoadLevelNow(int level)
		{
			foreach (var go in objects.ToArray())
				if (!go.destroyed && go.transform.parent == null)
					DestroyNow(go);
			var survivors = objects.ToArray();
			Application.loadedLevelValue = level;
			SceneLoader?.Invoke(level);
			foreach (var go in survivors)
				if (!go.destroyed && go.live)
					foreach (var c in go.components.ToArray())
						if (c is MonoBehaviour && !c.destroyed)
							SendEngineMessage(c, "OnLevelWasLoaded", level);
		}

		// Loads a scene (files in the prefab format of Resources/, any number of roots, read as one) into the world;
		// the host's scene builder.
		public static List<GameObject> LoadScene(params string[] files)
		{
			var lines = new List<string>();
			foreach (var f in files)
				lines.AddRange(File.ReadAllLines(f));
			return Cloner.CloneScene(Resources.Build(string.Join(" + ", files), lines.ToArray()));
		}

		public static void Reset()
		{
			foreach (var go in objects)
			{
				go.destroyed = true;
				foreach (var c in go.components)
					c.destroyed = true;
			}
			objects.Clear();
			components.Clear();
			coroutines.Clear();
			invokes.Clear();
			destroyQueue.Clear();
			delayedDestroys.Clear();
			pendingLevel = -1;
			QuitRequested = false;
			Application.loadedLevelValue = 0;
			Time.ResetClock();
			Input.ResetAll();
			Resources.ClearCache();
			PlayerPrefs.Unload();
		}

		// ---------- lifecycle ----------

		// A component's GameObject is (now) active in the hierarchy: Awake once, OnEnable when enabled.
		internal static void Activate(Component c)
		{
			var b = c as Behaviour;
			if (b == null || b.destroyed)
				return;
			if (!b.awoken)
			{
				b.awoken = true;
				SendEngineMessage(b, "Awake");
			}
			if (b.enabled && !b.enableCalled && !b.destroyed && b.gameObject.live)
			{
				b.enableCalled = true;
				SendEngineMessage(b, "OnEnable");
				var anim = b as Animation;
				if (anim != null && anim.playAutomatically && anim.clip != null)
					anim.Play();
			}
		}

		internal static void Deactivate(Component c, bool stopCoroutines)
		{
			var b = c as Behaviour;
			if (b == null)
				return;
			if (b.enableCalled)
			{
				b.enableCalled = false;
				SendEngineMessage(b, "OnDisable");
			}
			if (stopCoroutines && b is MonoBehaviour)
				((MonoBehaviour)b).StopAllCoroutines();
		}

		// Runs fn (which changes active states), then calls Awake/OnEnable/OnDisable for every object below root whose state changed.
		internal static void ChangeActive(GameObject root, Action fn)
		{
			var all = new List<GameObject>();
			Collect(root, all);
			var before = new bool[all.Count];
			for (int i = 0; i < all.Count; i++)
				before[i] = all[i].live;
			fn();
			var changed = new List<Component>();
			for (int i = 0; i < all.Count; i++)
				if (all[i].live != before[i])
					changed.AddRange(all[i].components);
			foreach (var c in System.Linq.Enumerable.OrderBy(changed, Order))
			{
				if (c.gameObject.live)
					Activate(c);
				else
					Deactivate(c, true);
			}
		}

		internal static void Collect(GameObject go, List<GameObject> into)
		{
			into.Add(go);
			foreach (var t in go.transform.children)
				Collect(t.gameObject, into);
		}

		internal static void DestroyNow(Object o)
		{
			if ((object)o == null || o.destroyed)
				return;
			var go = o as GameObject;
			if (go != null)
			{
				foreach (var child in go.transform.children.ToArray())
					DestroyNow(child.gameObject);
				foreach (var c in go.components.ToArray())
					if (!(c is Transform))
						DestroyComponent(c);
				go.transform.SetParentRaw(null);
				go.transform.destroyed = true;
				components.Remove(go.transform);
				go.destroyed = true;
				objects.Remove(go);
				return;
			}
			var comp = o as Component;
			if (comp != null)
			{
				// Destroying a Transform here destroys its whole GameObject; Unity refuses to
				// destroy a Transform component and logs an error instead.
				if (comp is Transform)
					DestroyNow(comp.gameObject);
				else
					DestroyComponent(comp);
				return;
			}
			o.destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			if (c.destroyed)
				return;
			var b = c as Behaviour;
			if (b != null)
			{
				Deactivate(b, true);
				if (b.awoken)
					SendEngineMessage(b, "OnDestroy");
			}
			c.destroyed = true;
			if (c.gameObject != null)
				c.gameObject.components.Remove(c);
			components.Remove(c);
			invokes.RemoveAll(e => e.owner == c);
		}

		// ---------- messages ----------

		static readonly Dictionary<string, MethodInfo[]> methodCache = new Dictionary<string, MethodInfo[]>();

		// Methods called 'name' with 0 or 1 parameters, on the most derived class that declares any (any access level).
		internal static MethodInfo[] FindMethods(Type type, string name)
		{
			string key = type.AssemblyQualifiedName + "::" + name;
			MethodInfo[] found;
			if (methodCache.TryGetValue(key, out found))
				return found;
			found = new MethodInfo[0];
			for (var t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				var list = new List<MethodInfo>();
				foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
						list.Add(m);
				if (list.Count > 0)
				{
					found = list.ToArray();
					break;
				}
			}
			methodCache[key] = found;
			return found;
		}

		static readonly object NoArg = new object();

		// Picks the overload: with an argument, the one-parameter method that takes it, else the parameterless one.
		internal static MethodInfo PickMethod(Type type, string name, object arg, out object[] args)
		{
			args = null;
			var methods = FindMethods(type, name);
			bool hasArg = arg != NoArg;
			if (hasArg)
				foreach (var m in methods)
				{
					var ps = m.GetParameters();
					if (ps.Length == 1 && TryConvert(arg, ps[0].ParameterType, out object v))
					{
						args = new[] { v };
						return m;
					}
				}
			foreach (var m in methods)
				if (m.GetParameters().Length == 0)
				{
					args = new object[0];
					return m;
				}
			if (!hasArg)
				foreach (var m in methods)
				{
					var p = m.GetParameters()[0].ParameterType;
					args = new[] { p.IsValueType ? Activator.CreateInstance(p) : null };
					return m;
				}
			return null;
		}

		static bool TryConvert(object arg, Type to, out object v)
		{
			v = arg;
			if (arg == null)
				return !to.IsValueType || Nullable.GetUnderlyingType(to) != null;
			if (to.IsInstanceOfType(arg))
				return true;
			if (to.IsPrimitive && arg is IConvertible && arg.GetType().IsPrimitive)
			{
				try { v = Convert.ChangeType(arg, to); return true; } catch { }
			}
			return false;
		}

		// Calls a method by name on one component; true when a receiver was found. IEnumerator results run as coroutines.
		internal static bool SendTo(Component c, string name, object arg)
		{
			if (!(c is MonoBehaviour) || c.destroyed)
				return false;
			object[] args;
			var m = PickMethod(c.GetType(), name, arg, out args);
			if (m == null)
				return false;
			var result = Call(c, m, args);
			var e = result as IEnumerator;
			if (e != null)
				((MonoBehaviour)c).StartCoroutine(e);
			return true;
		}

		internal static void SendEngineMessage(Component c, string name)
		{
			SendTo(c, name, NoArg);
		}

		internal static void SendEngineMessage(Component c, string name, object arg)
		{
			SendTo(c, name, arg);
		}

		internal static object NoArgument { get { return NoArg; } }

		internal static object Call(object target, MethodInfo m, object[] args)
		{
			try
			{
				return m.Invoke(m.IsStatic ? null : target, args);
			}
			catch (TargetInvocationException e)
			{
				LogException(e.InnerException ?? e);
				return null;
			}
		}

		// What Unity does with an exception thrown by a script: logs it and goes on.
		internal static void LogException(Exception e)
		{
			Report("exception", e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
		}

		// ---------- invokes and coroutines ----------

		internal class InvokeEntry
		{
			public MonoBehaviour owner;
			public string method;
			public double due;
		}

		static void RunInvokes()
		{
			foreach (var e in invokes.ToArray())
			{
				if (!invokes.Contains(e) || Time.timeD < e.due - 1e-6)
					continue;
				invokes.Remove(e);
				if (!e.owner.destroyed)
					SendTo(e.owner, e.method, NoArg);
			}
		}

		static void RunCoroutines()
		{
			foreach (var co in coroutines.ToArray())
			{
				if (co.done)
					continue;
				if (co.owner.destroyed)
				{
					co.Stop();
					continue;
				}
				if (co.waitFor != null)
				{
					if (!co.waitFor.done)
						continue;
					co.waitFor = null;
				}
				else if (co.yieldFrame >= Time.frameCount || Time.timeD < co.resumeAt - 1e-6)
					continue;
				co.Resume();
			}
		}

		// ---------- types by name ----------

		static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();

		internal static Type FindType(string name)
		{
			Type found;
			if (typeCache.TryGetValue(name, out found))
				return found;
			// the player has every script assembly of the build loaded: those the loaded ones reference come in too
			foreach (var loaded in AppDomain.CurrentDomain.GetAssemblies())
				foreach (var reference in loaded.GetReferencedAssemblies())
					try { Assembly.Load(reference); } catch (Exception) { }
			foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try { types = asm.GetTypes(); }
				catch (ReflectionTypeLoadException e) { types = e.Types; }
				foreach (var t in types)
					if (t != null && (t.Name == name || t.FullName == name) && typeof(Component).IsAssignableFrom(t))
					{
						found = t;
						break;
					}
				if (found != null)
					break;
			}
			if (found != null)
				typeCache[name] = found;
			return found;
		}
	}
}

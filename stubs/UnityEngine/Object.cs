// Stand-in for Unity's Object: names, instance ids, "fake null" for destroyed objects, Instantiate (deep clone), Destroy, Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;
		internal int instanceId = ++nextId;
		internal bool destroyed;
		internal string objName = "";

		public string name
		{
			get
			{
				var c = this as Component;
				if (c != null && c.gameObject != null)
					return c.gameObject.name;
				return objName;
			}
			set
			{
				var c = this as Component;
				if (c != null && c.gameObject != null)
					c.gameObject.name = value;
				else
					objName = value;
			}
		}

		public HideFlags hideFlags { get; set; }

		public int GetInstanceID()
		{
			return instanceId;
		}

		public override string ToString()
		{
			return destroyed ? "null" : name + " (" + GetType().FullName + ")";
		}

		public override int GetHashCode()
		{
			return instanceId;
		}

		public override bool Equals(object other)
		{
			var o = other as Object;
			if ((object)o == null && other != null)
				return false;
			return Compare(this, o);
		}

		static bool Compare(Object a, Object b)
		{
			bool an = (object)a == null, bn = (object)b == null;
			if (an && bn)
				return true;
			if (bn)
				return a.destroyed;
			if (an)
				return b.destroyed;
			return ReferenceEquals(a, b);
		}

		public static bool operator ==(Object a, Object b)
		{
			return Compare(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !Compare(a, b);
		}

		public static implicit operator bool(Object o)
		{
			return (object)o != null && !o.destroyed;
		}

		// ---------- Instantiate ----------

		public static Object Instantiate(Object original)
		{
			return Cloner.Clone(original, null, null);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Cloner.Clone(original, position, rotation);
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Cloner.Clone(original, null, null);
		}

		// ---------- Destroy ----------

		public static void Destroy(Object obj)
		{
			if ((object)obj != null && !Engine.destroyQueue.Contains(obj))
				Engine.destroyQueue.Add(obj);
		}

		public static void Destroy(Object obj, float t)
		{
			if ((object)obj != null)
				Engine.delayedDestroys.Add(new KeyValuePair<Object, double>(obj, Time.timeD + t));
		}

		public static void DestroyImmediate(Object obj)
		{
			Engine.DestroyNow(obj);
		}

		public static void DestroyObject(Object obj)
		{
			Destroy(obj);
		}

		// ---------- Find ----------

		public static Object FindObjectOfType(Type type)
		{
			var all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			var found = new List<Object>();
			if (type == typeof(GameObject) || type == typeof(Object))
				foreach (var go in Engine.objects)
					if (go.activeInHierarchy)
						found.Add(go);
			if (type != typeof(GameObject))
				foreach (var c in Engine.components)
					if (type.IsInstanceOfType(c) && !c.destroyed && c.gameObject.live)
						found.Add(c);
			Array arr = Array.CreateInstance(typeof(Object).IsAssignableFrom(type) ? type : typeof(Object), found.Count);
			for (int i = 0; i < found.Count; i++)
				arr.SetValue(found[i], i);
			return (Object[])arr;
		}
	}

	// Deep copy of a GameObject hierarchy the way Instantiate makes one: new objects and components of the same types,
	// fields copied, references to objects inside the copied hierarchy pointed at their copies.
	internal static class Cloner
	{
		class RefComparer : IEqualityComparer<object>
		{
			public new bool Equals(object a, object b) { return ReferenceEquals(a, b); }
			public int GetHashCode(object o) { return RuntimeHelpers.GetHashCode(o); }
		}

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if ((object)original == null || original.destroyed)
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject root = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
			if (root == null)
			{
				// An object that is neither a GameObject nor a component is copied shallowly here,
				// so lists and other reference fields stay shared with the original; Unity copies
				// such an object through serialization.
				var copy = (Object)CloneMemberwise(original);
				copy.instanceId = NewId();
				copy.objName = original.objName + "(Clone)";
				return copy;
			}
			var map = new Dictionary<object, object>(new RefComparer());
			var pairs = new List<KeyValuePair<Component, Component>>();
			var newRoot = CloneObject(root, map, pairs);
			newRoot.name = root.name + "(Clone)";
			if (position.HasValue)
				newRoot.transform.position = position.Value;
			if (rotation.HasValue)
				newRoot.transform.rotation = rotation.Value;
			foreach (var p in pairs)
				CopyFields(p.Key, p.Value, map);
			var all = new List<GameObject>();
			Engine.Collect(newRoot, all);
			foreach (var go in all)
				if (go.live)
					foreach (var c in go.components.ToArray())
						Engine.Activate(c);
			return (Object)map[original];
		}

		// A scene's objects come in together, as Unity loads them: one copy of all the roots, references between them kept.
		internal static List<GameObject> CloneScene(List<GameObject> roots)
		{
			var map = new Dictionary<object, object>(new RefComparer());
			var pairs = new List<KeyValuePair<Component, Component>>();
			var copies = roots.ConvertAll(r => CloneObject(r, map, pairs));
			foreach (var p in pairs)
				CopyFields(p.Key, p.Value, map);
			var all = new List<GameObject>();
			foreach (var r in copies)
				Engine.Collect(r, all);
			var waking = new List<Component>();
			foreach (var go in all)
				if (go.live)
					waking.AddRange(go.components);
			foreach (var c in System.Linq.Enumerable.OrderBy(waking, Engine.Order))
				Engine.Activate(c);
			return copies;
		}

		// A copy of a prefab that stays an asset: a prefab instance inside a scene or prefab file.
		internal static GameObject AssetCopy(GameObject prefab)
		{
			var map = new Dictionary<object, object>(new RefComparer());
			var pairs = new List<KeyValuePair<Component, Component>>();
			var copy = CloneObject(prefab, map, pairs);
			foreach (var p in pairs)
				CopyFields(p.Key, p.Value, map);
			var all = new List<GameObject>();
			Engine.Collect(copy, all);
			foreach (var go in all)
			{
				go.isAsset = true;
				Engine.objects.Remove(go);
			}
			return copy;
		}

		static int NewId()
		{
			return new Object().instanceId;
		}

		static object CloneMemberwise(object o)
		{
			return typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(o, null);
		}

		static GameObject CloneObject(GameObject src, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			var dst = new GameObject(src.name);
			dst.tag = src.tag;
			dst.layer = src.layer;
			dst.activeSelfFlag = src.activeSelfFlag;
			dst.hideFlags = src.hideFlags;
			map[src] = dst;
			map[src.transform] = dst.transform;
			dst.transform.CopyLocal(src.transform);
			foreach (var c in src.components)
			{
				if (c is Transform)
					continue;
				var nc = (Component)Activator.CreateInstance(c.GetType(), true);
				nc.hideFlags = c.hideFlags;
				if (c is Behaviour)
					((Behaviour)nc).enabledFlag = ((Behaviour)c).enabledFlag;
				dst.Attach(nc);
				map[c] = nc;
				pairs.Add(new KeyValuePair<Component, Component>(c, nc));
			}
			foreach (var child in src.transform.children)
			{
				var nchild = CloneObject(child.gameObject, map, pairs);
				nchild.transform.SetParentRaw(dst.transform);
			}
			return dst;
		}

		static bool IsEngineBase(Type t)
		{
			return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Transform);
		}

		static void CopyFields(object src, object dst, Dictionary<object, object> map)
		{
			// Every instance field of the script is copied here, including private fields and
			// fields marked NonSerialized; Unity's Instantiate copies only serialized fields and
			// leaves the rest as the constructor set them.
			for (var t = src.GetType(); t != null && t != typeof(object) && !IsEngineBase(t); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object v = f.GetValue(src);
					bool keep;
					object nv = CopyValue(v, map, out keep);
					if (!keep)
						f.SetValue(dst, nv);
				}
			var c = dst as Component;
			if (c != null)
				c.OnCloned((Component)src, o => { bool k; return CopyValue(o, map, out k); });
		}

		// keep = true: the field is not copied (Unity leaves fields it does not serialize as the constructor made them).
		static object CopyValue(object v, Dictionary<object, object> map, out bool keep)
		{
			keep = false;
			if (v == null)
				return null;
			object done;
			// Through this map, two fields holding one plain list, array or serializable object
			// get one shared copy, and cycles close on themselves; Unity's serializer gives each
			// such field its own copy and does not keep these shared references.
			if (map.TryGetValue(v, out done))
				return done;
			var type = v.GetType();
			if (v is Object || v is string || type.IsValueType)
				return v;
			if (v is Delegate)
			{
				keep = true;
				return null;
			}
			if (type.IsArray)
			{
				var a = (Array)v;
				var na = Array.CreateInstance(type.GetElementType(), a.Length);
				map[v] = na;
				for (int i = 0; i < a.Length; i++)
				{
					bool k;
					na.SetValue(CopyValue(a.GetValue(i), map, out k), i);
				}
				return na;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				var l = (IList)v;
				var nl = (IList)Activator.CreateInstance(type);
				map[v] = nl;
				foreach (var item in l)
				{
					bool k;
					nl.Add(CopyValue(item, map, out k));
				}
				return nl;
			}
			if ((type.Attributes & TypeAttributes.Serializable) != 0 && (type.Namespace == null || !type.Namespace.StartsWith("System")))
			{
				var copy = RuntimeHelpers.GetUninitializedObject(type);
				map[v] = copy;
				for (var t = type; t != null && t != typeof(object); t = t.BaseType)
					foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						bool k;
						object nv = CopyValue(f.GetValue(v), map, out k);
						f.SetValue(copy, k ? f.GetValue(v) : nv);
					}
				return copy;
			}
			keep = true;
			return null;
		}
	}
}

// Stand-in for Unity's GameObject: components, active state, tags/layers, Find, SendMessage/BroadcastMessage.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfFlag = true;
		internal bool isAsset;
		readonly Transform tr;

		/// <summary>
		/// Any string is accepted as a tag here, unlike Unity, which throws when a tag that is not
		/// defined in the project's tag list is assigned.
		/// </summary>
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			objName = name;
			tr = new Transform();
			Attach(tr);
			Engine.objects.Add(this);
		}

		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (var t in components)
				AddComponent(t);
		}

		internal void Attach(Component c)
		{
			c.go = this;
			components.Add(c);
			Engine.components.Add(c);
		}

		public Transform transform { get { return tr; } }

		public bool activeSelf { get { return activeSelfFlag; } }

		public bool activeInHierarchy
		{
			get
			{
				if (destroyed || !activeSelfFlag)
					return false;
				var p = tr.parent;
				return p == null || p.gameObject.activeInHierarchy;
			}
		}

		// active in the running scene (objects of a prefab asset never run)
		internal bool live { get { return !isAsset && activeInHierarchy; } }

		public bool active
		{
			get { return activeInHierarchy; }
			set { SetActive(value); }
		}

		public void SetActive(bool value)
		{
			if (activeSelfFlag == value)
				return;
			Engine.ChangeActive(this, () => activeSelfFlag = value);
		}

		public void SetActiveRecursively(bool state)
		{
			Engine.ChangeActive(this, () => SetFlagDeep(this, state));
		}

		static void SetFlagDeep(GameObject go, bool state)
		{
			go.activeSelfFlag = state;
			foreach (var t in go.tr.children)
				SetFlagDeep(t.gameObject, state);
		}

		// ---------- components ----------

		public Component AddComponent(Type componentType)
		{
			// Only the first type named by each RequireComponent is added here; Unity's
			// RequireComponent can name up to three types and adds each one that is missing.
			foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				if (req.m_Type0 != null && GetComponent(req.m_Type0) == null)
					AddComponent(req.m_Type0);
			var c = (Component)Activator.CreateInstance(componentType, true);
			Serialization.FillDefaults(c, 0);
			Attach(c);
			if (live)
				Engine.Activate(c);
			return c;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (var c in components)
				if (type.IsInstanceOfType(c) && !c.destroyed)
					return c;
			return null;
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(string type)
		{
			var t = Engine.FindType(type);
			return t == null ? null : GetComponent(t);
		}

		public Component[] GetComponents(Type type)
		{
			var found = new List<Component>();
			foreach (var c in components)
				if (type.IsInstanceOfType(c) && !c.destroyed)
					found.Add(c);
			return ToArray(found, type);
		}

		public Component[] GetComponentsInChildren(Type type)
		{
			return GetComponentsInChildren(type, false);
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			var found = new List<Component>();
			CollectInChildren(this, type, includeInactive, found);
			return ToArray(found, type);
		}

		public Component GetComponentInChildren(Type type)
		{
			var found = new List<Component>();
			CollectInChildren(this, type, false, found);
			return found.Count > 0 ? found[0] : null;
		}

		public T GetComponentInChildren<T>()
		{
			return (T)(object)GetComponentInChildren(typeof(T));
		}

		static void CollectInChildren(GameObject go, Type type, bool includeInactive, List<Component> found)
		{
			if (!includeInactive && !go.activeInHierarchy)
				return;
			foreach (var c in go.components)
				if (type.IsInstanceOfType(c) && !c.destroyed)
					found.Add(c);
			foreach (var t in go.tr.children)
				CollectInChildren(t.gameObject, type, includeInactive, found);
		}

		internal static Component[] ToArray(List<Component> found, Type type)
		{
			var arr = (Component[])Array.CreateInstance(typeof(Component).IsAssignableFrom(type) ? type : typeof(Component), found.Count);
			for (int i = 0; i < arr.Length; i++)
				arr[i] = found[i];
			return arr;
		}

		public Animation animation { get { return GetComponent(typeof(Animation)) as Animation; } }
		public AudioSource audio { get { return GetComponent(typeof(AudioSource)) as AudioSource; } }
		public Renderer renderer { get { return GetComponent(typeof(Renderer)) as Renderer; } }
		public Camera camera { get { return GetComponent(typeof(Camera)) as Camera; } }
		public Collider collider { get { return GetComponent(typeof(Collider)) as Collider; } }
		public GUITexture guiTexture { get { return GetComponent(typeof(GUITexture)) as GUITexture; } }

		// ---------- messages ----------

		public void SendMessage(string methodName)
		{
			Send(methodName, Engine.NoArgument, SendMessageOptions.RequireReceiver, false);
		}

		public void SendMessage(string methodName, object value)
		{
			Send(methodName, value, SendMessageOptions.RequireReceiver, false);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			Send(methodName, Engine.NoArgument, options, true);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			Send(methodName, value, options, true);
		}

		// Unity logs an error for a missing receiver unless told not to; RequireReceiver given explicitly throws here.
		void Send(string methodName, object value, SendMessageOptions options, bool explicitOptions)
		{
			bool received = false;
			if (live)
				foreach (var c in components.ToArray())
					received |= Engine.SendTo(c, methodName, value);
			if (received || options != SendMessageOptions.RequireReceiver)
				return;
			if (explicitOptions)
				throw new MissingMethodException("SendMessage " + methodName + " has no receiver!");
			Engine.Report("error", "SendMessage " + methodName + " has no receiver!");
		}

		public void BroadcastMessage(string methodName, object parameter)
		{
			BroadcastMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
		}

		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			var all = new List<GameObject>();
			Engine.Collect(this, all);
			bool received = false;
			foreach (var go in all)
				if (go.live)
					foreach (var c in go.components.ToArray())
						received |= Engine.SendTo(c, methodName, parameter);
			// A broadcast under RequireReceiver that nobody receives throws MissingMethodException
			// here, unlike Unity, which logs an error and carries on.
			if (!received && options == SendMessageOptions.RequireReceiver)
				throw new MissingMethodException("BroadcastMessage " + methodName + " has no receiver!");
		}

		// ---------- find ----------

		public static GameObject Find(string name)
		{
			string[] parts = name.Split('/');
			bool rooted = name.StartsWith("/");
			var segs = new List<string>();
			foreach (var p in parts)
				if (p.Length > 0)
					segs.Add(p);
			if (segs.Count == 0)
				return null;
			foreach (var go in Engine.objects)
			{
				if (!go.activeInHierarchy || go.name != segs[segs.Count - 1])
					continue;
				var t = go.transform;
				bool ok = true;
				for (int i = segs.Count - 2; i >= 0 && ok; i--)
				{
					t = t.parent;
					ok = t != null && t.name == segs[i];
				}
				if (ok && (!rooted || t.parent == null))
					return go;
			}
			return null;
		}

		/// <summary>
		/// A tag that is not defined yields an empty array in this stub, unlike Unity, which throws
		/// for an undefined tag.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			var found = new List<GameObject>();
			foreach (var go in Engine.objects)
				if (go.activeInHierarchy && go.tag == tag)
					found.Add(go);
			return found.ToArray();
		}
	}
}

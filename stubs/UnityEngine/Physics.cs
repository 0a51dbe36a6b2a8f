// Stand-in for Unity's Physics, Ray, RaycastHit, Collider and BoxCollider: rays and trigger contacts test the enabled
// boxes of active objects (a box at its object's position, its size scaled and turned with the object, taken square
// to the world's axes).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Ray
	{
		Vector3 o, d;

		public Ray(Vector3 origin, Vector3 direction)
		{
			o = origin;
			d = direction.normalized;
		}

		public Vector3 origin { get { return o; } set { o = value; } }
		public Vector3 direction { get { return d; } set { d = value.normalized; } }
	}

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public float distance { get; set; }
		public Collider collider { get; set; }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public sealed class Physics
	{
		public static bool Raycast(Vector3 origin, Vector3 direction, float distance, int layerMask)
		{
			return RaycastAll(origin, direction, distance, layerMask).Length > 0;
		}

		public static bool Raycast(Ray ray, float distance, int layerMask)
		{
			return Raycast(ray.origin, ray.direction, distance, layerMask);
		}

		// Every box on the mask's layers that the ray enters within distance (a ray starting inside a box misses it).
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance, int layerMask)
		{
			direction = direction.normalized;
			var hits = new List<RaycastHit>();
			foreach (var box in Boxes())
			{
				float t = (layerMask & (1 << box.gameObject.layer)) != 0 ? box.Enter(origin, direction) : -1;
				if (t >= 0 && t <= distance)
					hits.Add(new RaycastHit { point = origin + direction * t, distance = t, collider = box });
			}
			return hits.ToArray();
		}

		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance)
		{
			return RaycastAll(origin, direction, distance, -5);
		}

		internal static readonly List<BoxCollider> all = new List<BoxCollider>();

		static List<BoxCollider> Boxes()
		{
			all.RemoveAll(b => b.destroyed);
			return all.FindAll(b => b.enabled && b.gameObject.live);
		}

		static HashSet<(BoxCollider, BoxCollider)> touching = new HashSet<(BoxCollider, BoxCollider)>();

		// Once a frame: two boxes, one at least a trigger, that begin to overlap each tell their object OnTriggerEnter
		// with the other's collider.
		internal static void Contacts()
		{
			var boxes = Boxes();
			var now = new HashSet<(BoxCollider, BoxCollider)>();
			if (!boxes.Exists(b => b.isTrigger) && touching.Count == 0)
				return;
			var at = boxes.ConvertAll(b => b.transform.position);
			var half = boxes.ConvertAll(b => b.Half());
			for (int i = 0; i < boxes.Count; i++)
				for (int j = 0; boxes[i].isTrigger && j < boxes.Count; j++)
				{
					Vector3 d = at[j] - at[i], s = half[i] + half[j];
					if (j != i && !(boxes[j].isTrigger && j < i) && Math.Abs(d.x) < s.x && Math.Abs(d.y) < s.y && Math.Abs(d.z) < s.z)
						now.Add((boxes[i], boxes[j]));
				}
			var old = touching;
			touching = now;
			foreach (var (a, b) in now)
				if (!old.Contains((a, b)))
				{
					a.gameObject.SendMessage("OnTriggerEnter", b, SendMessageOptions.DontRequireReceiver);
					b.gameObject.SendMessage("OnTriggerEnter", a, SendMessageOptions.DontRequireReceiver);
				}
		}
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
	}

	public class BoxCollider : Collider
	{
		public Vector3 size { get; set; } = Vector3.one;

		public BoxCollider()
		{
			Physics.all.Add(this);
		}

		// half the box's extent along each world axis
		internal Vector3 Half()
		{
			Vector3 h = Vector3.Scale(transform.lossyScale, size) / 2, e = Vector3.zero;
			for (int i = 0; i < 3; i++)
			{
				Vector3 axis = Vector3.zero;
				axis[i] = h[i];
				axis = transform.rotation * axis;
				e += new Vector3(Math.Abs(axis.x), Math.Abs(axis.y), Math.Abs(axis.z));
			}
			return e;
		}

		// how far along the ray (a unit direction) it enters the box; -1 when it misses or starts inside
		internal float Enter(Vector3 o, Vector3 d)
		{
			Vector3 c = transform.position, h = Half();
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				float a = (c[i] - h[i] - o[i]) / d[i], b = (c[i] + h[i] - o[i]) / d[i];
				near = Math.Max(near, Math.Min(a, b));
				far = Math.Min(far, Math.Max(a, b));
			}
			return near >= 0 && near < far ? near : -1;
		}
	}
}

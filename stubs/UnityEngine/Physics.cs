// Stand-in for Unity's Physics, Ray, RaycastHit, Collider and BoxCollider: the stand-in world has no collision shapes, so rays hit nothing.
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

		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance, int layerMask)
		{
			return new RaycastHit[0];
		}

		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance)
		{
			return RaycastAll(origin, direction, distance, -5);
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
	}
}

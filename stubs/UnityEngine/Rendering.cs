// Stand-in for Unity's rendering types (Renderer kinds, Material, Shader, Texture, Camera, Light, GUIElement/GUITexture,
// ParticleEmitter, Gizmos, GUI, RenderingPath): plain data holders that keep what is set; Camera does the projection math.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		Material shared, instance;

		public bool enabled { get; set; } = true;
		/// <summary>
		/// Here this only tests that the renderer is enabled and its object is live, with no camera
		/// or culling check; Unity's isVisible is true only while some camera renders the object.
		/// </summary>
		public bool isVisible { get { return enabled && gameObject != null && gameObject.live; } }

		// like Unity: the first read of 'material' makes this renderer its own copy of the shared material
		public Material material
		{
			get
			{
				if (instance == null)
				{
					instance = shared != null ? new Material(shared) : new Material();
					shared = instance;
				}
				return instance;
			}
			set
			{
				instance = value;
				shared = value;
			}
		}

		// a copy shares the material; its first 'material' read makes its own
		internal override void OnCloned(Component source, System.Func<object, object> copy)
		{
			instance = null;
		}

		public Material sharedMaterial
		{
			get { return shared; }
			set
			{
				shared = value;
				instance = null;
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
	}

	public class TrailRenderer : Renderer
	{
		public float time { get; set; } = 5f;
	}

	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

		public Shader shader { get; set; }
		public Texture mainTexture { get; set; }

		public Material()
		{
			objName = "Default-Diffuse";
		}

		public Material(Shader shader)
		{
			this.shader = shader;
			objName = shader == null ? "" : shader.name;
		}

		public Material(Material source)
		{
			objName = source.objName;
			shader = source.shader;
			mainTexture = source.mainTexture;
			foreach (var kv in source.colors)
				colors[kv.Key] = kv.Value;
		}

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public void SetColor(string propertyName, Color color)
		{
			colors[propertyName] = color;
		}

		public Color GetColor(string propertyName)
		{
			Color c;
			return colors.TryGetValue(propertyName, out c) ? c : Color.white;
		}
	}

	public sealed class Shader : Object
	{
		static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

		public static Shader Find(string name)
		{
			Shader s;
			// An unknown name always gets a new empty shader here, cached per name, so Find never
			// returns null; Unity returns null when no shader has that name.
			if (!shaders.TryGetValue(name, out s))
			{
				s = new Shader();
				s.objName = name;
				shaders[name] = s;
			}
			return s;
		}
	}

	public class Texture : Object
	{
		public int width { get; set; } = 64;
		public int height { get; set; } = 64;
	}

	public sealed class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60f;
		public float depth { get; set; }
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float nearClipPlane { get; set; } = 0.3f;
		public RenderingPath renderingPath { get; set; } = RenderingPath.UsePlayerSettings;

		public static Camera main
		{
			get
			{
				Camera first = null;
				foreach (var c in Engine.components)
				{
					var cam = c as Camera;
					if (cam == null || cam.destroyed || !cam.enabled || !cam.gameObject.live)
						continue;
					if (cam.gameObject.tag == "MainCamera")
						return cam;
					// This falls back to the first enabled camera with any tag. Unity's
					// Camera.main returns null when no enabled camera is tagged MainCamera.
					if (first == null)
						first = cam;
				}
				return first;
			}
		}

		/// <summary>
		/// This is read-only here and always uses the full screen size, whereas Unity's
		/// Camera.aspect can also be set.
		/// </summary>
		public float aspect { get { return (float)Screen.width / Screen.height; } }

		// half extents of the view at distance 1 (perspective) or in world units (orthographic)
		void HalfSize(float z, out float hw, out float hh)
		{
			hh = orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2) * z;
			hw = hh * aspect;
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float hw, hh;
			HalfSize(local.z, out hw, out hh);
			if (hw == 0 || hh == 0)
				return new Vector3(0, 0, local.z);
			return new Vector3((local.x / hw + 1) / 2 * Screen.width, (local.y / hh + 1) / 2 * Screen.height, local.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float hw, hh;
			HalfSize(position.z, out hw, out hh);
			var local = new Vector3((position.x / Screen.width * 2 - 1) * hw, (position.y / Screen.height * 2 - 1) * hh, position.z);
			return transform.position + transform.rotation * local;
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			if (orthographic)
			{
				Vector3 o = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
				return new Ray(o, transform.forward);
			}
			Vector3 p = ScreenToWorldPoint(new Vector3(position.x, position.y, 1f));
			return new Ray(transform.position, p - transform.position);
		}
	}

	public sealed class Light : Behaviour
	{
		public Color color { get; set; } = Color.white;
	}

	public class GUIElement : Behaviour
	{
	}

	public sealed class GUITexture : GUIElement
	{
		public Color color { get; set; } = new Color(0.5f, 0.5f, 0.5f, 0.5f);
	}

	public class ParticleEmitter : Component
	{
		public bool emit { get; set; } = true;
		public bool enabled { get; set; } = true;
		public int particleCount { get; private set; }

		public void Emit()
		{
			// This only raises a counter, and nothing here ever lowers it; no particles are made,
			// unlike Unity's Emit.
			particleCount++;
		}
	}

	public sealed class Gizmos
	{
		public static Color color { get; set; } = Color.white;

		/// <summary>
		/// The body is empty, so nothing is drawn; in Unity this draws a wire box in the Scene
		/// view.
		/// </summary>
		public static void DrawWireCube(Vector3 center, Vector3 size)
		{
		}
	}

	public class GUI
	{
		// OnGUI is not run by the stand-in; a label drawn anyway is shown as text
		public static void Label(Rect position, string text)
		{
			Engine.Report("gui", text);
		}
	}

	public enum RenderingPath
	{
		UsePlayerSettings = -1,
		VertexLit = 0,
		Forward = 1,
		DeferredLighting = 2
	}
}

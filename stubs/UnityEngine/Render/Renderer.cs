// Stand-in for the Unity engine (UnityEngine): Renderer, MeshRenderer, TrailRenderer, MeshFilter, Light, RenderSettings, Handheld. Plain, for running the game's scripts off-engine.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		[SerializeField] Material[] m_Materials = new Material[0];
		readonly HashSet<Material> instances = new HashSet<Material>();
		[field: SerializeField] public bool enabled { get; set; } = true;

		// First access gives this renderer its own copy ("name (Instance)"); an empty slot gets Unity's default material.
		Material Instance(int i)
		{
			Material m = m_Materials[i];
			if (m == null)
				m = new Material { name = "Default-Material" };
			if (!instances.Contains(m))
			{
				m = new Material(m) { name = m.name + " (Instance)" };
				instances.Add(m);
			}
			return m_Materials[i] = m;
		}

		public Material sharedMaterial
		{
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; }
		}

		public Material material
		{
			get { if (m_Materials.Length == 0) m_Materials = new Material[1]; return Instance(0); }
			set { sharedMaterial = value; }
		}

		// World box of the mesh's bounds (a unit box without a mesh; a text box for a TextMesh) through the transform.
		public Bounds bounds
		{
			get
			{
				var filter = GetComponent<MeshFilter>();
				var text = GetComponent<TextMesh>();
				Bounds local = new Bounds(Vector3.zero, Vector3.one);
				if (filter != null && filter.sharedMesh != null)
					local = filter.sharedMesh.bounds;
				else if (text != null)
					local = text.LocalBounds();
				Vector3 c = local.center, e = local.extents;
				Bounds world = new Bounds(transform.TransformPoint(c - e), Vector3.zero);
				for (int i = 1; i < 8; i++)
					world.Encapsulate(transform.TransformPoint(c + new Vector3((i & 1) != 0 ? -e.x : e.x, (i & 2) != 0 ? -e.y : e.y, (i & 4) != 0 ? -e.z : e.z)));
				return world;
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public class TrailRenderer : Renderer
	{
		[field: SerializeField] public float time { get; set; } = 5f;
	}

	public class MeshFilter : Component
	{
		[SerializeField] Mesh m_Mesh;
		bool own;
		public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; own = false; } }
	}

	/// <summary>
	/// Point has the value 1 in this stub, while in Unity's LightType it is 2 (after Spot 0 and
	/// Directional 1), so casting a LightType to int gives different numbers.
	/// </summary>
	public enum LightType { Spot, Point }

	public class Light : Behaviour
	{
		[field: SerializeField] public LightType type { get; set; } = LightType.Point;
		[field: SerializeField] public Color color { get; set; } = Color.white;
	}

	public enum FogMode { Linear = 1, ExponentialSquared = 3 }

	public sealed class RenderSettings
	{
		public static bool fog { get; set; }
		public static Color fogColor { get; set; }
		public static FogMode fogMode { get; set; }
		public static float fogDensity { get; set; }
		public static float fogStartDistance { get; set; }
		public static float fogEndDistance { get; set; }
		public static Color ambientLight { get; set; }
		public static Material skybox { get; set; }

		static RenderSettings() { ResetState(); }

		internal static void ResetState()
		{
			fog = false;
			fogColor = new Color(0.5f, 0.5f, 0.5f, 1f);
			fogMode = FogMode.ExponentialSquared;
			fogDensity = 0.01f;
			fogStartDistance = 0f;
			fogEndDistance = 300f;
			ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
			skybox = null;
		}
	}

	/// <summary>
	/// Perspective is 0 in this stub, unlike Unity, where 0 is Default and Perspective is 1.
	/// </summary>
	public enum TransparencySortMode { Perspective }
	public enum SpriteAlignment { Center }
	public enum AndroidActivityIndicatorStyle { Large = 0 }

	// No device here: the activity indicator and vibration do nothing.
	public sealed class Handheld
	{
		public static void SetActivityIndicatorStyle(AndroidActivityIndicatorStyle style) { }
		public static void StartActivityIndicator() { }
		public static void StopActivityIndicator() { }
	}
}

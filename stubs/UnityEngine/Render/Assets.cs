// Stand-in for the Unity engine (UnityEngine): Material, Shader, Texture, Texture2D, Mesh, Font. Plain assets, for running the game's scripts off-engine.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();

		/// <summary>
		/// Any name yields a shader, made and cached on first request; Unity returns null for a
		/// shader it cannot find.
		/// </summary>
		public static Shader Find(string name)
		{
			Shader s;
			if (!found.TryGetValue(name, out s))
				found[name] = s = new Shader { name = name };
			return s;
		}
	}

	// Properties live in a table; a new material has those of Unity's built-in shaders (_Color and _MainTex,
	// or _TintColor for the particle shaders).
	public class Material : Object
	{
		readonly Dictionary<string, object> props = new Dictionary<string, object>();
		readonly Dictionary<string, Vector2[]> texST = new Dictionary<string, Vector2[]>();
		public Shader shader { get; set; }

		public Material() : this(Shader.Find("Diffuse")) { }

		public Material(Shader shader)
		{
			this.shader = shader;
			bool particles = shader != null && shader.name != null && shader.name.Contains("Particles");
			props[particles ? "_TintColor" : "_Color"] = particles ? new Color(0.5f, 0.5f, 0.5f, 0.5f) : Color.white;
			props["_MainTex"] = null;
		}

		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			props = new Dictionary<string, object>(source.props);
			foreach (var kv in source.texST)
				texST[kv.Key] = (Vector2[])kv.Value.Clone();
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }

		/// <summary>
		/// True only for properties set here or given by the constructor, whatever the shader;
		/// Unity answers from the shader's property list.
		/// </summary>
		public bool HasProperty(string propertyName) => props.ContainsKey(propertyName);
		T Get<T>(string n) { object v; return props.TryGetValue(n, out v) && v is T t ? t : default(T); }
		public Color GetColor(string propertyName) => Get<Color>(propertyName);
		public void SetColor(string propertyName, Color color) { props[propertyName] = color; }
		public Texture GetTexture(string propertyName) => Get<Texture>(propertyName);
		public void SetTexture(string propertyName, Texture texture) { props[propertyName] = texture; }
		Vector2[] ST(string n) { Vector2[] st; if (!texST.TryGetValue(n, out st)) texST[n] = st = new[] { Vector2.zero, Vector2.one }; return st; }
		public Vector2 GetTextureOffset(string propertyName) => ST(propertyName)[0];
		public void SetTextureOffset(string propertyName, Vector2 offset) { ST(propertyName)[0] = offset; }
	}

	public class Texture : Object
	{
		public int width { get; set; }
		public int height { get; set; }
	}

	// Nothing is drawn here and no pixel is read back, so pixels are not kept.
	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public void SetPixel(int x, int y, Color color) { }
		public void Apply() { }
	}

	public class Font : Object { }

	// Arrays are copied in and out, as Unity does; setting vertices recalculates the bounds.
	public class Mesh : Object
	{
		Vector3[] m_Vertices = new Vector3[0], m_Normals = new Vector3[0];
		Vector2[] m_Uv = new Vector2[0], m_Uv2 = new Vector2[0];
		int[] m_Triangles = new int[0];
		public Bounds bounds { get; set; }

		public Vector3[] vertices { get { return (Vector3[])m_Vertices.Clone(); } set { m_Vertices = (Vector3[])value.Clone(); RecalculateBounds(); } }
		public Vector3[] normals { get { return (Vector3[])m_Normals.Clone(); } set { m_Normals = (Vector3[])value.Clone(); } }
		public Vector2[] uv { get { return (Vector2[])m_Uv.Clone(); } set { m_Uv = (Vector2[])value.Clone(); } }
		public Vector2[] uv2 { get { return (Vector2[])m_Uv2.Clone(); } set { m_Uv2 = (Vector2[])value.Clone(); } }
		/// <summary>
		/// Indices are not checked against the vertex count; Unity rejects triangles that reference
		/// out-of-range vertices.
		/// </summary>
		public int[] triangles { get { return (int[])m_Triangles.Clone(); } set { m_Triangles = (int[])value.Clone(); } }

		public void RecalculateBounds()
		{
			if (m_Vertices.Length == 0) { bounds = new Bounds(); return; }
			var b = new Bounds(m_Vertices[0], Vector3.zero);
			foreach (var v in m_Vertices)
				b.Encapsulate(v);
			bounds = b;
		}
	}
}

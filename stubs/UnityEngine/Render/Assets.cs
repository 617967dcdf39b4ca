// Stand-in for the Unity engine (UnityEngine): Material, Shader, Texture, Texture2D, Mesh, Font. Plain assets, for running the game's scripts off-engine.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();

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
		public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }

		public bool HasProperty(string propertyName) => props.ContainsKey(propertyName);
		T Get<T>(string n) { object v; return props.TryGetValue(n, out v) && v is T t ? t : default(T); }
		public Color GetColor(string propertyName) => Get<Color>(propertyName);
		public void SetColor(string propertyName, Color color) { props[propertyName] = color; }
		public float GetFloat(string propertyName) => Get<float>(propertyName);
		public void SetFloat(string propertyName, float value) { props[propertyName] = value; }
		public int GetInt(string propertyName) => (int)GetFloat(propertyName);
		public void SetInt(string propertyName, int value) { props[propertyName] = (float)value; }
		public Vector4 GetVector(string propertyName) => Get<Vector4>(propertyName);
		public void SetVector(string propertyName, Vector4 vector) { props[propertyName] = vector; }
		public Texture GetTexture(string propertyName) => Get<Texture>(propertyName);
		public void SetTexture(string propertyName, Texture texture) { props[propertyName] = texture; }
		Vector2[] ST(string n) { Vector2[] st; if (!texST.TryGetValue(n, out st)) texST[n] = st = new[] { Vector2.zero, Vector2.one }; return st; }
		public Vector2 GetTextureOffset(string propertyName) => ST(propertyName)[0];
		public void SetTextureOffset(string propertyName, Vector2 offset) { ST(propertyName)[0] = offset; }
		public Vector2 GetTextureScale(string propertyName) => ST(propertyName)[1];
		public void SetTextureScale(string propertyName, Vector2 scale) { ST(propertyName)[1] = scale; }
	}

	public enum TextureWrapMode { Repeat, Clamp }
	public enum FilterMode { Point, Bilinear, Trilinear }

	public class Texture : Object
	{
		public int width { get; set; }
		public int height { get; set; }
		public TextureWrapMode wrapMode { get; set; }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
	}

	public class Texture2D : Texture
	{
		Color[] pixels;

		public Texture2D() : this(1, 1) { }

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
		}

		int Index(int x, int y) => Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1);
		public Color GetPixel(int x, int y) => pixels.Length == 0 ? Color.clear : pixels[Index(x, y)];
		public void SetPixel(int x, int y, Color color) { if (pixels.Length > 0 && x >= 0 && y >= 0 && x < width && y < height) pixels[Index(x, y)] = color; }
		public Color[] GetPixels() => (Color[])pixels.Clone();
		public void SetPixels(Color[] colors) { pixels = (Color[])colors.Clone(); }
		public void Apply() { }
	}

	public class Font : Object
	{
		public Font() { }
		public Font(string name) { this.name = name; }
		public Material material { get; set; }
	}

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
		public int[] triangles { get { return (int[])m_Triangles.Clone(); } set { m_Triangles = (int[])value.Clone(); } }
		public int vertexCount => m_Vertices.Length;

		public void Clear() { m_Vertices = m_Normals = new Vector3[0]; m_Uv = m_Uv2 = new Vector2[0]; m_Triangles = new int[0]; bounds = new Bounds(); }

		public void RecalculateBounds()
		{
			if (m_Vertices.Length == 0) { bounds = new Bounds(); return; }
			var b = new Bounds(m_Vertices[0], Vector3.zero);
			foreach (var v in m_Vertices)
				b.Encapsulate(v);
			bounds = b;
		}

		public void RecalculateNormals()
		{
			var n = new Vector3[m_Vertices.Length];
			for (int i = 0; i + 2 < m_Triangles.Length; i += 3)
			{
				int a = m_Triangles[i], b = m_Triangles[i + 1], c = m_Triangles[i + 2];
				Vector3 f = Vector3.Cross(m_Vertices[b] - m_Vertices[a], m_Vertices[c] - m_Vertices[a]);
				n[a] += f; n[b] += f; n[c] += f;
			}
			for (int i = 0; i < n.Length; i++)
				n[i] = n[i].normalized;
			m_Normals = n;
		}

		internal Mesh Copy() => new Mesh { name = name, m_Vertices = m_Vertices, m_Normals = m_Normals, m_Uv = m_Uv, m_Uv2 = m_Uv2, m_Triangles = m_Triangles, bounds = bounds };
	}
}

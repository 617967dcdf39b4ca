// Stand-in for the Unity engine (UnityEngine): GUIElement, GUITexture, GUIText, TextMesh and their enums. Plain, for running the game's scripts off-engine.
namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public class GUIElement : Behaviour
	{
		// Screen pixels, y up from the bottom. The base element has no size: its rect sits at its viewport position.
		public virtual Rect GetScreenRect(Camera camera = null)
		{
			Vector3 p = transform.position;
			return new Rect(p.x * Screen.width, p.y * Screen.height, 0f, 0f);
		}

		public bool HitTest(Vector3 screenPosition, Camera camera = null) => GetScreenRect(camera).Contains(new Vector2(screenPosition.x, screenPosition.y));
	}

	public class GUITexture : GUIElement
	{
		[field: SerializeField] public Texture texture { get; set; }
		[field: SerializeField] public Color color { get; set; } = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		[field: SerializeField] public Rect pixelInset { get; set; }

		// As Unity: the transform's x, y are the viewport position of the centre, its scale x, y a share of
		// the screen size, and pixelInset is added in pixels.
		public override Rect GetScreenRect(Camera camera = null)
		{
			Vector3 p = transform.position, s = transform.localScale;
			float w = Screen.width, h = Screen.height;
			Rect i = pixelInset;
			return new Rect((p.x - s.x / 2f) * w + i.x, (p.y - s.y / 2f) * h + i.y, s.x * w + i.width, s.y * h + i.height);
		}
	}

	public class GUIText : GUIElement
	{
		Material m_Material;
		[field: SerializeField] public string text { get; set; } = "";
		[field: SerializeField] public Color color { get; set; } = Color.white;

		public Material material
		{
			get { if (m_Material == null) m_Material = new Material { name = "Font Material" }; return m_Material; }
			set { m_Material = value; }
		}
	}

	public class TextMesh : Component
	{
		[field: SerializeField] public string text { get; set; } = "";
		[field: SerializeField] public Color color { get; set; } = Color.white;
		[field: SerializeField] public int fontSize { get; set; }
		[field: SerializeField] public float characterSize { get; set; } = 1f;
		[field: SerializeField] public float lineSpacing { get; set; } = 1f;
		[field: SerializeField] public TextAnchor anchor { get; set; }

		// Estimate of the text's box in local units: glyphs half an em wide, an em being fontSize (default 13) x characterSize / 10.
		internal Bounds LocalBounds()
		{
			string[] lines = (text ?? "").Split('\n');
			int longest = 0;
			foreach (string l in lines)
				longest = Mathf.Max(longest, l.TrimEnd('\r').Length);
			float em = (fontSize > 0 ? fontSize : 13) * characterSize / 10f;
			float w = longest * em / 2f, h = lines.Length * em * lineSpacing;
			int a = (int)anchor;
			return new Bounds(new Vector3(w * (0.5f - (a % 3) / 2f), h * ((a / 3) / 2f - 0.5f), 0f), new Vector3(w, h, 0f));
		}
	}
}

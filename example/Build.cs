using System.Collections.Generic;
using UnityEngine;

// Small helpers shared by the scene builders: objects, buttons, texts, cameras and blank placeholder art.
public static class Build
{
	static readonly Dictionary<string, Texture2D> textures = new Dictionary<string, Texture2D>();
	static readonly Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();
	static List<GameObject> roots;

	// Registers a scene whose builder runs as a Unity scene loads: every root made by Obj stays
	// inactive until the builder is done (fields set first), then all wake in creation order.
	// A root the builder deactivated itself (Hide) stays inactive.
	public static void Scene(string name, System.Action build)
	{
		Application.RegisterLevel(name, () =>
		{
			roots = new List<GameObject>();
			try
			{
				build();
			}
			finally
			{
				var list = roots;
				roots = null;
				foreach (var go in list)
					if (go != null && !hidden.Contains(go))
						go.SetActive(true);
				hidden.Clear();
			}
		});
	}

	static readonly HashSet<GameObject> hidden = new HashSet<GameObject>();

	// Inactive in the scene: a root stays off when the scene wakes, a child is switched off.
	public static GameObject Hide(GameObject go)
	{
		if (roots != null && roots.Contains(go))
			hidden.Add(go);
		else
			go.SetActive(false);
		return go;
	}

	public static GameObject Obj(string name, Transform parent = null)
	{
		var go = new GameObject(name);
		if (parent != null)
			go.transform.parent = parent;
		else if (roots != null)
		{
			go.SetActive(false);
			roots.Add(go);
		}
		return go;
	}

	public static GameObject Obj(string name, Transform parent, Vector3 localPosition)
	{
		var go = Obj(name, parent);
		go.transform.localPosition = localPosition;
		return go;
	}

	public static T Add<T>(GameObject go) where T : Component
	{
		return go.AddComponent<T>();
	}

	// Sets a private [SerializeField] field as the inspector does.
	public static T Field<T>(T component, string field, object value) where T : Component
	{
		var f = typeof(T).GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public);
		f.SetValue(component, value);
		return component;
	}

	// A MoveTo whose inspector target is the given position (world, or local when useLocal).
	public static MoveTo Mover(GameObject go, Vector3 target, bool useLocal = false, float rate = 4)
	{
		var m = go.AddComponent<MoveTo>();
		m.useLocalPosition = useLocal;
		m.rate = rate;
		return Field(m, "targetPosition", target);
	}

	// An inactive root for a prefab asset: parent its children first, add components, then Asset(...).
	public static GameObject Prefab(string name)
	{
		var go = new GameObject(name);
		go.SetActive(false);
		return go;
	}

	public static GameObject Asset(string path, GameObject prefab)
	{
		Resources.Register(path, prefab);
		return prefab;
	}

	// A GUITexture button at viewport (x, y), 80x80 pixels (authored for a 600-high screen) centred.
	public static GUITexture Gui(string name, float x, float y, Transform parent = null, float w = 80, float h = 80)
	{
		var go = Obj(name, parent);
		go.transform.position = new Vector3(x, y, 1);
		go.transform.localScale = Vector3.zero;
		var g = go.AddComponent<GUITexture>();
		g.texture = Tex(name);
		g.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		g.pixelInset = new Rect(-w / 2, -h / 2, w, h);
		return g;
	}

	public static GUITexture Button(string name, float x, float y, Transform parent = null, float w = 80, float h = 80)
	{
		var g = Gui(name, x, y, parent, w, h);
		g.gameObject.AddComponent<Button2D>();
		return g;
	}

	public static GUIText GuiText(string name, string text, float x, float y, Transform parent = null)
	{
		var go = Obj(name, parent);
		go.transform.position = new Vector3(x, y, 2);
		var t = go.AddComponent<GUIText>();
		t.text = text;
		return t;
	}

	public static TextMesh Text(string name, string text, Transform parent = null, Vector3 localPosition = default(Vector3))
	{
		var go = Obj(name, parent, localPosition);
		go.AddComponent<MeshRenderer>();
		var t = go.AddComponent<TextMesh>();
		t.text = text;
		return t;
	}

	// A quad-like box with a collider and a renderer: the 3D buttons and props.
	public static GameObject Quad(string name, Transform parent, Vector3 localPosition, float size = 1)
	{
		var go = Obj(name, parent, localPosition);
		go.transform.localScale = new Vector3(size, size, 0.1f);
		go.AddComponent<MeshFilter>();
		var r = go.AddComponent<MeshRenderer>();
		r.sharedMaterial = Mat(name);
		go.AddComponent<BoxCollider>();
		return go;
	}

	public static ButtonIn3D Button3D(string name, Transform parent, Vector3 localPosition, Camera inputCamera = null, float size = 1)
	{
		var b = Quad(name, parent, localPosition, size).AddComponent<ButtonIn3D>();
		b.inputCamera = inputCamera;
		return b;
	}

	public static Camera MainCamera(Vector3 position, Vector3 euler = default(Vector3), string name = "Main Camera")
	{
		var go = Obj(name);
		go.tag = "MainCamera";
		go.transform.position = position;
		go.transform.eulerAngles = euler;
		var c = go.AddComponent<Camera>();
		go.AddComponent<AudioListener>();
		return c;
	}

	public static Camera Cam(string name, Vector3 position, Vector3 euler = default(Vector3), Transform parent = null)
	{
		var go = Obj(name, parent);
		go.transform.position = position;
		go.transform.eulerAngles = euler;
		return go.AddComponent<Camera>();
	}

	public static AudioSource Audio(GameObject go, AudioClip clip = null, bool loop = false)
	{
		var a = go.AddComponent<AudioSource>();
		a.clip = clip;
		a.loop = loop;
		a.playOnAwake = false;
		return a;
	}

	// Blank placeholder art, one per name, registered in Resources under that name.
	public static Texture2D Tex(string name)
	{
		Texture2D t;
		if (!textures.TryGetValue(name, out t) || t == null)
		{
			t = new Texture2D(4, 4) { name = name };
			textures[name] = t;
		}
		return t;
	}

	public static AudioClip Clip(string name)
	{
		AudioClip c;
		if (!clips.TryGetValue(name, out c) || c == null)
		{
			c = new AudioClip { name = name };
			clips[name] = c;
		}
		return c;
	}

	public static Material Mat(string name, Color? color = null)
	{
		var m = new Material { name = name };
		m.color = color ?? Color.white;
		m.mainTexture = Tex(name);
		return m;
	}

	public static void RegisterTex(params string[] names)
	{
		foreach (var n in names)
			Resources.Register(n, Tex(n));
	}

	public static void RegisterClip(params string[] names)
	{
		foreach (var n in names)
			Resources.Register(n, Clip(n));
	}

	public static void Clear()
	{
		textures.Clear();
		clips.Clear();
	}
}

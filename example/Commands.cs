using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

// The host's commands: drives the frame loop and the input, prints what the screen shows.
public class Commands
{
	readonly TextWriter output;
	readonly List<string> sounds = new List<string>();
	bool stepped, releasePending;

	public Commands(TextWriter output)
	{
		this.output = output;
		LevelWatcher.output = output;
		if (UnityEngine.Object.FindObjectOfType<LevelWatcher>() == null)
		{
			var go = new GameObject("~LevelWatcher");
			UnityEngine.Object.DontDestroyOnLoad(go);
			go.AddComponent<LevelWatcher>();
		}
	}

	public bool quit { get; private set; }

	public void Execute(string line)
	{
		var parts = line.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		if (parts.Length == 0 || parts[0].StartsWith("#"))
			return;
		try
		{
			switch (parts[0])
			{
				case "wait": Run(Num(parts, 1)); break;
				case "tap": Press(Arg(parts), 0); break;
				case "hold": Press(Leading(parts), Num(parts, parts.Length - 1)); break;
				case "key": Key(parts[1], 0); break;
				case "holdkey": Key(parts[1], Num(parts, 2)); break;
				case "show": Show(); break;
				case "where": Where(Arg(parts)); break;
				case "send": Send(Leading(parts), parts[parts.Length - 1]); break;
				case "prefs": Prefs(); break;
				case "quit": quit = true; break;
				default: output.WriteLine("unknown command: " + parts[0] + " (wait S, tap NAME, hold NAME S, key KEY, holdkey KEY S, show, where NAME, send NAME METHOD, prefs, quit)"); break;
			}
		}
		catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
		{
			output.WriteLine("bad command: " + line.Trim() + " (" + e.Message + ")");
		}
	}

	static string Arg(string[] parts)
	{
		return string.Join(" ", parts.Skip(1));
	}

	// The words between the command and its last argument: a NAME that may hold spaces.
	static string Leading(string[] parts)
	{
		return string.Join(" ", parts.Skip(1).Take(parts.Length - 2));
	}

	static float Num(string[] parts, int i)
	{
		return float.Parse(parts[i], CultureInfo.InvariantCulture);
	}

	// NAME, or NAME#k: the k-th active object of that name (1-based, in scene order), for clones sharing a name;
	// an inactive NAME last.
	static GameObject Find(string name)
	{
		var go = GameObject.Find(name);
		if (go != null)
			return go;
		int hashIndex = name.LastIndexOf('#'), k;
		if (hashIndex > 0 && int.TryParse(name.Substring(hashIndex + 1), NumberStyles.None, CultureInfo.InvariantCulture, out k) && k > 0)
			return UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).Where(g => g.name == name.Substring(0, hashIndex)).Skip(k - 1).FirstOrDefault();
		return UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).FirstOrDefault(g => g.name == name)
			?? Resources.FindObjectsOfTypeAll<GameObject>().FirstOrDefault(g => g.name == name);
	}

	// The screen point of an object: a GUITexture's rect centre, else its bounds centre seen by its input camera.
	public static Vector3? ScreenPoint(GameObject go)
	{
		var gui = go.GetComponent<GUITexture>();
		if (gui != null)
		{
			var r = gui.GetScreenRect();
			return new Vector3(r.center.x, r.center.y, 0);
		}
		var button = go.GetComponent<ButtonIn3D>();
		var cam = button != null && button.inputCamera != null ? button.inputCamera : Camera.main;
		if (cam == null)
			return null;
		var centre = go.transform.position;
		if (go.GetComponent<Collider>() != null)
			centre = go.GetComponent<Collider>().bounds.center;
		else if (go.GetComponent<Renderer>() != null)
			centre = go.GetComponent<Renderer>().bounds.center;
		var p = cam.WorldToScreenPoint(centre);
		return new Vector3(p.x, p.y, 0);
	}

	// The sounds of the first scene's load, played before any frame (which would clear them).
	void TakeLoadSounds()
	{
		if (!stepped)
			sounds.AddRange(AudioSource.clipsPlayedLastFrame);
		stepped = true;
	}

	// Frames one at a time, keeping the sounds each frame played for the next show.
	void Step()
	{
		if (Application.quitRequested)
			return;
		TakeLoadSounds();
		PlayerLoop.Step();
		releasePending = false;
		sounds.AddRange(AudioSource.clipsPlayedLastFrame);
	}

	void Run(float seconds)
	{
		for (int i = Mathf.RoundToInt(seconds / PlayerLoop.FrameTime); i > 0; i--)
			Step();
	}

	void Press(string name, float seconds)
	{
		var go = Find(name);
		if (go == null)
		{
			output.WriteLine("no object called " + name);
			return;
		}
		var point = ScreenPoint(go);
		if (point == null)
		{
			output.WriteLine("no camera sees " + name);
			return;
		}
		if (releasePending)
			Step();
		Input.SetMousePosition(point.Value);
		Input.SetMouseButton(0, true);
		Step();
		Run(seconds);
		Input.SetMouseButton(0, false);
		// A tap releases in the next frame; a hold in the next frame that runs, so that a show just after it
		// still sees what holding shows.
		if (seconds > 0)
			releasePending = true;
		else
			Step();
	}

	void Key(string name, float seconds)
	{
		KeyCode key;
		if (!Enum.TryParse(name, true, out key))
		{
			output.WriteLine("no key called " + name);
			return;
		}
		Input.SetKey(key, true);
		Step();
		Run(seconds);
		Input.SetKey(key, false);
		Step();
	}

	void Show()
	{
		TakeLoadSounds();
		output.WriteLine("level: " + Application.loadedLevelName + (Camera.main != null ? ", camera: " + Camera.main.name : ""));
		var guis = UnityEngine.Object.FindObjectsOfType<GUITexture>().Where(g => g.enabled && g.color.a > 0).Select(g => g.name);
		output.WriteLine("buttons: " + string.Join(", ", guis));
		foreach (var t in UnityEngine.Object.FindObjectsOfType<GUIText>().Where(t => t.enabled && !string.IsNullOrEmpty(t.text)))
			output.WriteLine("text " + t.name + ": " + t.text.Replace("\n", " / "));
		foreach (var t in UnityEngine.Object.FindObjectsOfType<TextMesh>().Where(t => !string.IsNullOrEmpty(t.text)))
			output.WriteLine("text " + t.name + ": " + t.text.Replace("\n", " / "));
		if (GUI.labelsLastFrame.Count > 0)
			output.WriteLine("labels: " + string.Join(" | ", GUI.labelsLastFrame.Where(s => !string.IsNullOrEmpty(s))));
		if (sounds.Count > 0)
			output.WriteLine("sounds: " + string.Join(", ", sounds));
		sounds.Clear();
	}

	void Where(string name)
	{
		var go = Find(name);
		if (go == null)
		{
			output.WriteLine("no object called " + name);
			return;
		}
		var body = go.GetComponent<Rigidbody>();
		output.WriteLine(name + ": position " + go.transform.position + " euler " + go.transform.eulerAngles + " active " + go.activeInHierarchy
			+ (body != null ? " velocity " + body.velocity : "") + " scale " + go.transform.localScale + Colour(go));
	}

	// The colour the object shows: its GUITexture's, GUIText's or TextMesh's, else its renderer's material's.
	static string Colour(GameObject go)
	{
		if (go.GetComponent<GUITexture>() != null)
			return " colour " + go.GetComponent<GUITexture>().color;
		if (go.GetComponent<GUIText>() != null)
			return " colour " + go.GetComponent<GUIText>().color;
		if (go.GetComponent<TextMesh>() != null)
			return " colour " + go.GetComponent<TextMesh>().color;
		var r = go.GetComponent<Renderer>();
		return r != null && r.sharedMaterial != null ? " colour " + r.sharedMaterial.color : "";
	}

	// A UI control's event, as a Unity scene wires it: calls METHOD on NAME's components, then runs a frame.
	void Send(string name, string method)
	{
		var go = Find(name);
		if (go == null)
		{
			output.WriteLine("no object called " + name);
			return;
		}
		go.SendMessage(method);
		Step();
	}

	void Prefs()
	{
		foreach (var e in PlayerPrefs.all)
			output.WriteLine(e.Key + " = " + Convert.ToString(e.Value, CultureInfo.InvariantCulture));
	}
}

// Prints each level load; lives across loads.
public class LevelWatcher : MonoBehaviour
{
	public static TextWriter output;

	void OnLevelWasLoaded(int level)
	{
		if (output != null)
			output.WriteLine("[level] " + Application.loadedLevelName);
	}
}

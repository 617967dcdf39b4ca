// Stand-in for the Unity engine (UnityEngine): immediate-mode GUI (GUI, GUIStyle, GUIContent, GUISkin, Event). Plain: draws nothing, records the texts drawn each frame and answers buttons from the mouse.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ScaleMode { StretchToFill }

	public enum EventType { Repaint }

	// The frame loop sends OnGUI once a frame, as the repaint.
	public class Event
	{
		public static Event current { get; } = new Event();
		public EventType type => EventType.Repaint;
	}

	[Serializable]
	public class GUIContent
	{
		public string text = "";
		public Texture image;
		public GUIContent(string text) { this.text = text; }
		public GUIContent(Texture image) { this.image = image; }
	}

	[Serializable]
	public class GUIStyleState
	{
		public Texture2D background;
	}

	[Serializable]
	public class GUIStyle
	{
		public string name = "";
		public Font font;
		public int fontSize;
		public TextAnchor alignment;
		public GUIStyleState normal = new GUIStyleState();

		public GUIStyle() { }
		public static GUIStyle none => new GUIStyle();

		// No font rendering here: glyphs are taken as half an em wide and lines 1.2 em high (default 13 pixels).
		public Vector2 CalcSize(GUIContent content)
		{
			float em = fontSize > 0 ? fontSize : 13;
			string[] lines = (content?.text ?? "").Split('\n');
			int longest = 0;
			foreach (string l in lines)
				longest = Mathf.Max(longest, l.Length);
			Vector2 size = new Vector2(Mathf.Ceil(longest * em / 2f), Mathf.Ceil(lines.Length * em * 1.2f));
			if (content?.image != null)
				size = new Vector2(size.x + content.image.width, Mathf.Max(size.y, content.image.height));
			return size;
		}
	}

	public class GUISkin : Object
	{
		public Font font;
		public GUIStyle label = new GUIStyle { name = "label" };
		public GUIStyle button = new GUIStyle { name = "button", alignment = TextAnchor.MiddleCenter };
		public GUIStyle box = new GUIStyle { name = "box", alignment = TextAnchor.UpperCenter };

		public GUIStyle FindStyle(string styleName)
		{
			foreach (GUIStyle s in new[] { label, button, box })
				if (string.Equals(s.name, styleName, StringComparison.OrdinalIgnoreCase))
					return s;
			return null;
		}

		public GUIStyle GetStyle(string styleName)
		{
			GUIStyle s = FindStyle(styleName);
			if (s == null)
				Debug.LogWarning("Unable to find style '" + styleName + "' in skin '" + name + "'");
			return s ?? GUIStyle.none;
		}
	}

	// Coordinates are GUI ones: pixels, y down from the top, through GUI.matrix and the open groups.
	public class GUI
	{
		public static List<string> labelsLastFrame = new List<string>();
		static readonly List<Rect> groups = new List<Rect>();
		static GUISkin defaultSkin, currentSkin;
		static bool mouseUsed;

		public static Color color { get; set; } = Color.white;
		public static Color backgroundColor { get; set; } = Color.white;
		public static Color contentColor { get; set; } = Color.white;
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
		public static int depth { get; set; }
		public static bool enabled { get; set; } = true;

		public static GUISkin skin
		{
			get { if (defaultSkin == null) defaultSkin = new GUISkin { name = "GameSkin" }; return currentSkin != null ? currentSkin : defaultSkin; }
			set { currentSkin = value; }
		}

		// Called by the frame loop before the frame; as Unity does for each OnGUI, colours, matrix, skin and depth start afresh.
		internal static void BeginFrame()
		{
			labelsLastFrame.Clear();
			AudioSource.clipsPlayedLastFrame.Clear();
			groups.Clear();
			mouseUsed = false;
			color = backgroundColor = contentColor = Color.white;
			matrix = Matrix4x4.identity;
			currentSkin = null;
			depth = 0;
			enabled = true;
		}

		internal static void ResetState()
		{
			BeginFrame();
			defaultSkin = null;
			AudioListener.volume = 1f;
			AudioListener.pause = false;
		}

		static void Draw(GUIContent content)
		{
			if (!string.IsNullOrEmpty(content.text))
				labelsLastFrame.Add(content.text);
		}

		// A button takes the mouse press of this frame when the press falls inside it (and inside the open groups).
		static bool Pressed(Rect position)
		{
			if (mouseUsed || !enabled || !Input.GetMouseButtonDown(0))
				return false;
			Vector3 m = Input.mousePosition;
			Vector3 p = matrix.inverse.MultiplyPoint3x4(new Vector3(m.x, Screen.height - m.y, 0f));
			foreach (Rect g in groups)
				if (!g.Contains(p))
					return false;
			Vector2 o = groups.Count > 0 ? groups[groups.Count - 1].position : Vector2.zero;
			return mouseUsed = position.Contains(new Vector2(p.x - o.x, p.y - o.y));
		}

		public static void Label(Rect position, string text, GUIStyle style = null) { Draw(new GUIContent(text)); }
		public static void Label(Rect position, Texture image, GUIStyle style = null) { Draw(new GUIContent(image)); }
		public static bool Button(Rect position, string text, GUIStyle style = null) => Button(position, new GUIContent(text), style);
		public static bool Button(Rect position, GUIContent content, GUIStyle style = null) { Draw(content); return Pressed(position); }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode = ScaleMode.StretchToFill, bool alphaBlend = true, float imageAspect = 0f) { }

		public static void BeginGroup(Rect position)
		{
			Vector2 o = groups.Count > 0 ? groups[groups.Count - 1].position : Vector2.zero;
			groups.Add(new Rect(position.x + o.x, position.y + o.y, position.width, position.height));
		}

		public static void EndGroup()
		{
			if (groups.Count == 0)
				Debug.LogError("GUI Error: You are popping more GUIClips than you pushed. Make sure they are balanced.");
			else
				groups.RemoveAt(groups.Count - 1);
		}
	}
}

// Stand-in for the Unity engine (UnityEngine): PlayerPrefs, in memory, written to a plain text file once UseFile names one.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// Preferences are held in an ordinally sorted in-memory map of int, float and string values. A
	/// Get of the wrong type gives the default.
	/// </summary>
	public static class PlayerPrefs
	{
		static readonly SortedDictionary<string, object> prefs = new SortedDictionary<string, object>(StringComparer.Ordinal);
		static string file;

		// Host-facing: one line per key, "key<TAB>int|float|string<TAB>value" with \\, \t, \n escaped.
		public static void UseFile(string path)
		{
			file = path;
			if (!File.Exists(path)) return;
			foreach (var line in File.ReadAllLines(path))
			{
				var f = line.Split('\t');
				if (f.Length != 3) continue;
				string key = Unescape(f[0]), v = Unescape(f[2]);
				var inv = CultureInfo.InvariantCulture;
				if (f[1] == "int" && int.TryParse(v, NumberStyles.Integer, inv, out int i)) prefs[key] = i;
				else if (f[1] == "float" && float.TryParse(v, NumberStyles.Float, inv, out float x)) prefs[key] = x;
				else if (f[1] == "string") prefs[key] = v;
			}
		}
		public static void Save()
		{
			// This writes nothing until UseFile names a file, and only an explicit Save writes.
			// Unity saves to its platform store, and also on quit.
			if (file == null) return;
			var sb = new StringBuilder();
			foreach (var kv in prefs)
			{
				string type = kv.Value is int ? "int" : kv.Value is float ? "float" : "string";
				string v = kv.Value is float x ? x.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
				sb.Append(Escape(kv.Key)).Append('\t').Append(type).Append('\t').Append(Escape(v)).Append('\n');
			}
			File.WriteAllText(file, sb.ToString());
		}
		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		static string Unescape(string s)
		{
			var sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length) { c = s[++i]; c = c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c; }
				sb.Append(c);
			}
			return sb.ToString();
		}
		internal static void Reset() { prefs.Clear(); file = null; }
		// Host-facing: every key and value, for the example's prefs command.
		public static IEnumerable<KeyValuePair<string, object>> all { get { return prefs; } }

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { return prefs.TryGetValue(key, out var v) && v is int i ? i : defaultValue; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { return prefs.TryGetValue(key, out var v) && v is float f ? f : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return prefs.TryGetValue(key, out var v) && v is string s ? s : defaultValue; }
		public static void SetInt(string key, int value) { prefs[key] = value; }
		public static void SetFloat(string key, float value) { prefs[key] = value; }
		public static void SetString(string key, string value) { prefs[key] = value ?? ""; }
		public static bool HasKey(string key) { return prefs.ContainsKey(key); }
		public static void DeleteAll() { prefs.Clear(); }
	}
}

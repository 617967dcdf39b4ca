// Stand-in for the Unity engine (UnityEngine): Resources (a registry the host fills) and TextAsset.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public string text { get; set; } = "";
		public override string ToString() { return text; }
	}

	public static class Resources
	{
		internal static readonly List<(string path, Object asset)> registry = new List<(string, Object)>();

		// Host-facing: a GameObject registered becomes a prefab asset with its whole tree.
		public static void Register(string path, Object asset)
		{
			if (asset is GameObject root)
			{
				foreach (var go in root.Tree())
				{
					go.isAsset = true;
					GameObject.sceneObjects.Remove(go);
					foreach (var c in go.components) { c.onEnabled = false; Coroutines.StopAll(c); }
				}
				root.transform.DetachFromParent();
				root.m_Active = true;
				PlayerLoop.liveVersion++;
			}
			registry.Add((path, asset));
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		public static Object Load(string path, Type systemTypeInstance)
		{
			foreach (var (p, a) in registry) if (p == path && systemTypeInstance.IsInstanceOfType(a) && a) return a;
			return null;
		}
		// The scene's objects of a type, inactive ones included (Unity's list also holds the loaded assets).
		public static T[] FindObjectsOfTypeAll<T>() where T : Object { return Array.ConvertAll(Object.FindSceneObjects(typeof(T), true), o => (T)o); }
		public static T[] LoadAll<T>(string path) where T : Object { return Array.ConvertAll(LoadAll(path, typeof(T)), o => (T)o); }
		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			var dir = path.TrimEnd('/');
			var found = new List<Object>();
			foreach (var (p, a) in registry)
				if ((dir.Length == 0 || p == dir || p.StartsWith(dir + "/")) && systemTypeInstance.IsInstanceOfType(a) && a) found.Add(a);
			return found.ToArray();
		}
	}
}

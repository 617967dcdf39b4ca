using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;

// A fresh start for a test, as a new run of the game: the engine world, the game's and the plug-ins'
// static state, then the example's scenes.
public static class GameWorld
{
	public static void Reset()
	{
		Clear();
		Scenes.RegisterAll();
	}

	// The engine world and every static of the game and plug-ins, with no scenes registered.
	public static void Clear()
	{
		PlayerLoop.ResetWorld();
		foreach (var entry in initialStatics)
		{
			(entry.Value as IList)?.Clear();
			(entry.Value as IDictionary)?.Clear();
			if (!entry.Key.IsInitOnly)
				entry.Key.SetValue(null, entry.Value);
		}
	}

	// The statics as the game starts: taken before the first test runs, since every test starts here
	// (a type initializer can't be run again).
	static readonly Dictionary<FieldInfo, object> initialStatics = TakeStatics();

	static Dictionary<FieldInfo, object> TakeStatics()
	{
		var statics = new Dictionary<FieldInfo, object>();
		foreach (var type in typeof(MonoBehaviour).Assembly.GetTypes())
			if (!(type.Namespace ?? "").StartsWith("UnityEngine") && !type.ContainsGenericParameters)
				foreach (var f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsLiteral)
						statics[f] = f.GetValue(null);
		return statics;
	}

	public static Commands Open(string scene, TextWriter output)
	{
		var commands = new Commands(output);
		Application.LoadLevel(scene);
		return commands;
	}

	public static Commands Load(string scene, TextWriter output)
	{
		Reset();
		return Open(scene, output);
	}

	// The text of a TextMesh or GUIText object, or null when there is no such object.
	public static string Text(string name)
	{
		var go = GameObject.Find(name);
		if (go == null)
			return null;
		var mesh = go.GetComponent<TextMesh>();
		return mesh != null ? mesh.text : go.GetComponent<GUIText>().text;
	}
}

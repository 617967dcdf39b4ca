using UnityEngine;

// Registers every scene, prefab and placeholder the game loads by name.
public static class Scenes
{
	public static void RegisterAll()
	{
		Build.Clear();
		Prefabs.Register();
		MenuScenes.Register();
		MapScenes.Register();
	}
}

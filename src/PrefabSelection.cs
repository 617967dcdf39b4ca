using UnityEngine;

/// <summary>
/// Remembers, per Resources path, the name of the prefab the player picked.
/// </summary>
public static class PrefabSelection
{
	static string Key(string path)
	{
		return "SelectedPrefab-" + path;
	}

	public static void Save(string path, string prefabName)
	{
		PlayerPrefs.SetString(Key(path), prefabName);
		PlayerPrefs.Save();
	}

	public static string GetSelectedPrefabName(string path, string defaultName)
	{
		return PlayerPrefs.HasKey(Key(path)) ? PlayerPrefs.GetString(Key(path)) : defaultName;
	}
}

using UnityEngine;
using System.IO;

/// <summary>
/// Stickers placed on a car are saved to a file in the persistent data folder.
/// </summary>
public static class Sticker
{
	public static void ClearStickerFile(string fileName)
	{
		if (string.IsNullOrEmpty(fileName))
		{
			return;
		}
		string path = Path.Combine(Application.persistentDataPath, fileName);
		if (File.Exists(path))
		{
			File.Delete(path);
		}
	}
}

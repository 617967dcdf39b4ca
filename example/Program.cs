using System;
using UnityEngine;

public static class Program
{
	public static void Main(string[] args)
	{
		PlayerPrefs.UseFile(Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "playerprefs.txt");
		Scenes.RegisterAll();
		var commands = new Commands(Console.Out);
		Application.LoadLevel(args.Length > 0 ? args[0] : "SplashScene");
		string line;
		while (!commands.quit && !Application.quitRequested && (line = Console.ReadLine()) != null)
			commands.Execute(line);
		if (!Application.quitRequested)
			Application.Quit();
	}
}

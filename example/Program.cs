using System;
using UnityEngine;

public static class Program
{
	public static void Main(string[] args)
	{
		PlayerPrefs.UseFile(Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "playerprefs.txt");
		Scenes.RegisterAll();
		// What the platform tells the game: EDITION=locked for the locked edition, RUNTIME_PLATFORM=a RuntimePlatform name
		// (not PLATFORM, which dotnet run takes as the build platform).
		if (Environment.GetEnvironmentVariable("EDITION") == "locked")
			EditionManagerInterface.SetUnlocked(false);
		RuntimePlatform platform;
		if (Enum.TryParse(Environment.GetEnvironmentVariable("RUNTIME_PLATFORM"), out platform))
			Application.platform = platform;
		var commands = new Commands(Console.Out);
		Application.LoadLevel(args.Length > 0 ? args[0] : "SplashScene");
		string line;
		while (!commands.quit && !Application.quitRequested && (line = Console.ReadLine()) != null)
			commands.Execute(line);
		if (!Application.quitRequested)
			Application.Quit();
	}
}

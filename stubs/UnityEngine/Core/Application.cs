// Stand-in for the Unity engine (UnityEngine): Application (levels built by host-registered builders), Screen, SystemInfo.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0, IPhonePlayer = 8, LinuxPlayer = 13,
		MetroPlayerX86 = 18, MetroPlayerX64 = 19, MetroPlayerARM = 20,
	}

	public static class Application
	{
		static readonly List<(string name, Action build)> levels = new List<(string, Action)>();
		static (int index, AsyncOperation op)? pendingLoad;

		// Host-facing setter: the platform the host runs the game as.
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
		/// <summary>
		/// This is fixed at false in this stub, while Unity returns true when the game runs inside
		/// the editor.
		/// </summary>
		public static bool isEditor { get { return false; } }
		public static string loadedLevelName { get; private set; } = "";
		public static int loadedLevel { get; private set; } = -1;
		public static bool isLoadingLevel { get; private set; }
		public static bool quitRequested { get; private set; }
		/// <summary>
		/// Unity picks a per-application folder for each platform. This stub uses
		/// PERSISTENT_DATA_PATH or a folder under the temp path, and creates it on every read.
		/// </summary>
		public static string persistentDataPath
		{
			get
			{
				var p = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(p)) p = Path.Combine(Path.GetTempPath(), "unity-standin-data");
				Directory.CreateDirectory(p);
				return p;
			}
		}

		public static void RegisterLevel(string name, Action build) { levels.Add((name, build)); }
		public static void LoadLevel(string name) { Request(levels.FindIndex(l => l.name == name), name, null); }
		public static AsyncOperation LoadLevelAsync(string name) { var op = new AsyncOperation(); Request(levels.FindIndex(l => l.name == name), name, op); return op; }

		static void Request(int index, string what, AsyncOperation op)
		{
			if (index < 0 || index >= levels.Count)
			{
				Debug.LogError("Level '" + what + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			pendingLoad = (index, op);
			if (!PlayerLoop.inFrame && !isLoadingLevel) RunPendingLoad();
		}

		internal static void RunPendingLoad()
		{
			if (pendingLoad == null) return;
			var (index, op) = pendingLoad.Value;
			pendingLoad = null;
			isLoadingLevel = true;
			foreach (var go in GameObject.sceneObjects.ToArray())
				if (go.transform.parent == null && !go.dontDestroy) Object.DestroyNow(go);
			Object.pendingDestroys.RemoveAll(p => !p.obj);
			loadedLevel = index;
			loadedLevelName = levels[index].name;
			Time.levelStart = Time.timeD;
			try { levels[index].build(); }
			catch (Exception e) { Debug.LogException(e); }
			isLoadingLevel = false;
			if (op != null) op.isDone = true;
			foreach (var go in GameObject.sceneObjects.ToArray())
				if (go.Live) foreach (var c in go.components.ToArray()) if (!c.destroyed) Messages.Send(c, "OnLevelWasLoaded", index);
		}

		public static void Quit()
		{
			if (quitRequested) return;
			quitRequested = true;
			foreach (var go in GameObject.sceneObjects.ToArray())
				if (go.Live) foreach (var c in go.components.ToArray()) if (!c.destroyed) Messages.Send(c, "OnApplicationQuit", null);
			PlayerPrefs.Save();
		}

		internal static void Reset()
		{
			levels.Clear();
			pendingLoad = null;
			loadedLevelName = "";
			loadedLevel = -1;
			isLoadingLevel = quitRequested = false;
		}
	}

	public static class Screen
	{
		/// <summary>
		/// The screen size is fixed at 1280 × 720 in this stub, while Unity reports the current
		/// screen or window size.
		/// </summary>
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
	}

	public static class SystemInfo
	{
		public static bool supportsAccelerometer { get { return false; } }
	}
}

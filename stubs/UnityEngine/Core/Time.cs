// Stand-in for the Unity engine (UnityEngine): Time and Debug.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Time moves only through Advance, so realtimeSinceStartup counts simulated frames, not
	/// wall-clock time as in Unity. Debug prints to standard output, and DrawLine draws nothing.
	/// </summary>
	public static class Time
	{
		internal static double timeD, fixedTimeD, unscaledD, levelStart;
		internal static float delta;
		internal static bool inFixed;
		public static int frameCount { get; internal set; }
		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float time { get { return (float)(inFixed ? fixedTimeD : timeD); } }
		public static float deltaTime { get { return inFixed ? fixedDeltaTime : delta; } }
		public static float realtimeSinceStartup { get { return (float)unscaledD; } }
		public static float timeSinceLevelLoad { get { return (float)(timeD - levelStart); } }

		internal static void Advance(float dt)
		{
			frameCount++;
			unscaledD += dt;
			delta = dt * timeScale;
			timeD += delta;
		}
		internal static void Reset()
		{
			timeD = fixedTimeD = unscaledD = levelStart = 0;
			delta = 0f;
			inFixed = false;
			frameCount = 0;
			timeScale = 1f;
			fixedDeltaTime = 0.02f;
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message ?? "Null"); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
		public static void LogException(Exception exception) { LogError(exception); }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
	}
}

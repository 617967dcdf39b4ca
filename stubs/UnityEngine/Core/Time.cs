// Stand-in for the Unity engine (UnityEngine): Time and Debug.
using System;

namespace UnityEngine
{
	public static class Time
	{
		internal static double timeD, fixedTimeD, unscaledD, levelStart;
		internal static float delta, unscaledDelta;
		internal static bool inFixed;
		public static int frameCount { get; internal set; }
		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float time { get { return (float)(inFixed ? fixedTimeD : timeD); } }
		public static float fixedTime { get { return (float)fixedTimeD; } }
		public static float deltaTime { get { return inFixed ? fixedDeltaTime : delta; } }
		public static float unscaledDeltaTime { get { return unscaledDelta; } }
		public static float unscaledTime { get { return (float)unscaledD; } }
		public static float realtimeSinceStartup { get { return (float)unscaledD; } }
		public static float timeSinceLevelLoad { get { return (float)(timeD - levelStart); } }

		internal static void Advance(float dt)
		{
			frameCount++;
			unscaledDelta = dt;
			unscaledD += dt;
			delta = dt * timeScale;
			timeD += delta;
		}
		internal static void Reset()
		{
			timeD = fixedTimeD = unscaledD = levelStart = 0;
			delta = unscaledDelta = 0f;
			inFixed = false;
			frameCount = 0;
			timeScale = 1f;
			fixedDeltaTime = 0.02f;
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message ?? "Null"); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(Exception exception) { LogError(exception); }
		public static void LogException(Exception exception, Object context) { LogError(exception); }
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
		public static void Break() { }
	}
}

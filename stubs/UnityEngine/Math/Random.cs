// Stand-in for the Unity engine's math types (UnityEngine): Random and LayerMask. Plain, for running the game's scripts off-engine.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Random
	{
		static int s_Seed = Environment.TickCount;
		static System.Random s_Rng = new System.Random(s_Seed);

		public static int seed { get { return s_Seed; } set { InitState(value); } }
		public static void InitState(int seed) { s_Seed = seed; s_Rng = new System.Random(seed); }

		// In [0, 1], both ends included as in Unity.
		public static float value => (float)(s_Rng.Next(0, 16777217) / 16777216.0);
		public static float Range(float min, float max) => min + (max - min) * value;

		// max excluded; min returned when max <= min, as in Unity for equal bounds.
		public static int Range(int min, int max)
		{
			if (max > min)
				return min + (int)(s_Rng.NextDouble() * ((long)max - min));
			if (max < min)
				return min - (int)(s_Rng.NextDouble() * ((long)min - max));
			return min;
		}

		public static Vector3 onUnitSphere
		{
			get
			{
				float z = Range(-1f, 1f), a = Range(0f, 2f * Mathf.PI), r = Mathf.Sqrt(Math.Max(0f, 1f - z * z));
				return new Vector3(r * Mathf.Cos(a), r * Mathf.Sin(a), z);
			}
		}

		public static Vector3 insideUnitSphere => onUnitSphere * Mathf.Pow(value, 1f / 3f);

		public static Vector2 insideUnitCircle
		{
			get
			{
				float a = Range(0f, 2f * Mathf.PI), r = Mathf.Sqrt(value);
				return new Vector2(r * Mathf.Cos(a), r * Mathf.Sin(a));
			}
		}

		public static Quaternion rotation => rotationUniform;

		public static Quaternion rotationUniform
		{
			get
			{
				float u1 = value, u2 = Range(0f, 2f * Mathf.PI), u3 = Range(0f, 2f * Mathf.PI);
				float s1 = Mathf.Sqrt(1f - u1), s2 = Mathf.Sqrt(u1);
				return Quaternion.Normalize(new Quaternion(s1 * Mathf.Sin(u2), s1 * Mathf.Cos(u2), s2 * Mathf.Sin(u3), s2 * Mathf.Cos(u3)));
			}
		}
	}

	[Serializable]
	public struct LayerMask
	{
		static readonly Dictionary<int, string> s_Names = new Dictionary<int, string>
		{
			{ 0, "Default" }, { 1, "TransparentFX" }, { 2, "Ignore Raycast" }, { 4, "Water" }, { 5, "UI" }, { 8, "ProximityCollider" }, { 9, "SplatterTarget" },
		};

		public int m_Mask;

		public int value { get { return m_Mask; } set { m_Mask = value; } }

		public static implicit operator int(LayerMask mask) => mask.m_Mask;
		public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };

		public static string LayerToName(int layer) => s_Names.TryGetValue(layer, out string name) ? name : "";

		public static int NameToLayer(string layerName)
		{
			foreach (var pair in s_Names)
				if (pair.Value == layerName)
					return pair.Key;
			return -1;
		}

		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (string name in layerNames)
			{
				int layer = NameToLayer(name);
				if (layer != -1)
					mask |= 1 << layer;
			}
			return mask;
		}
	}
}

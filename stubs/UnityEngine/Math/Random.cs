// Stand-in for the Unity engine's math types (UnityEngine): Random and LayerMask. Plain, for running the game's scripts off-engine.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Random
	{
		static int s_Seed = Environment.TickCount;
		static System.Random s_Rng = new System.Random(s_Seed);

		public static int seed { get { return s_Seed; } set { s_Seed = value; s_Rng = new System.Random(value); } }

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
	}

	[Serializable]
	public struct LayerMask
	{
		static readonly Dictionary<int, string> s_Names = new Dictionary<int, string>
		{
			{ 0, "Default" }, { 2, "Ignore Raycast" }, { 5, "UI" }, { 8, "ProximityCollider" }, { 9, "SplatterTarget" },
		};

		public int m_Mask;

		public static implicit operator int(LayerMask mask) => mask.m_Mask;
		public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };

		public static int NameToLayer(string layerName)
		{
			foreach (var pair in s_Names)
				if (pair.Value == layerName)
					return pair.Key;
			return -1;
		}
	}
}

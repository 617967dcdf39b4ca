// Stand-in for the Unity sample assets' CrossPlatformInputManager: reads the stand-in UnityEngine.Input.
using UnityEngine;

namespace UnitySampleAssets.CrossPlatformInput
{
	public static class CrossPlatformInputManager
	{
		public static float GetAxis(string name)
		{
			return Input.GetAxis(name);
		}

		public static bool GetButtonDown(string name)
		{
			return Input.GetButtonDown(name);
		}
	}
}

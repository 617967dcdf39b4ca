using UnityEngine;

public class CameraHelper : MonoBehaviour {

	public static float GetDistanceToFitLength(float fov, float length) {
		// Aspect ratio, e.g. 1920x1080 gives 1.78.
		float ratio = 1f * Screen.width/Screen.height;
		
		float halfFov = fov / 2;
		
		
		//This is the vertical height, because it most often is the determining factor (instead of the width because we want to always show the full left to right
		float distance = (length / 2) / Mathf.Tan (halfFov * Mathf.Deg2Rad);
		
		// Dividing by the aspect ratio makes a given length span the screen width rather than the
		// height.
		float adjustedDistance = distance / ratio;
		
		return adjustedDistance;
	}
}

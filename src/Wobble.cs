/*
 * Rotates this object with per-axis sine waves over time. Magnitude is the amplitude in degrees,
 * and rate is in radians per second because Time.time is multiplied by it before Mathf.Sin.
 */
using UnityEngine;

public class Wobble : MonoBehaviour {

	public Vector3 rotationMagnitude;
	public Vector3 rotationRate;
	
	void Update () {
		
		Vector3 newRotation = transform.localEulerAngles;
		
		newRotation.x = rotationMagnitude.x * Mathf.Sin( Time.time * rotationRate.x);
		newRotation.y = rotationMagnitude.y * Mathf.Sin( Time.time * rotationRate.y);
		newRotation.z = rotationMagnitude.z * Mathf.Sin( Time.time * rotationRate.z);
		
		// Each angle is overwritten rather than added to, so any other local rotation set on this
		// transform is replaced every frame.
		transform.localEulerAngles = newRotation;
	}
}

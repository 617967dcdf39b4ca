using UnityEngine;

//This program houses the oscillation of an object. Oscillation of an object defines how fast the object moves back and forth between two locations. This program contains the method
//Reset(), which restores the starting rotation and scale of the object (This does not happen if the object has not run--the
//Boolean "hasRun" in the Reset method must be TRUE). 

public class Oscillate : MonoBehaviour {

	public Vector3 oscillationAmount;
	public Vector3 oscillationRate;
	public Vector3 scaleAmount;
	public Vector3 scaleRate;
	public Vector3 positionAmount;
	public Vector3 positionRate;

	Vector3 startingEulers;
	Vector3 startingScale;
	Vector3 startingPosition;

	public bool useLocalTransforms;

	public bool randomizeOffset = true;

	float timeOffset = 0;

	/// <summary>
	/// Unity also calls Reset in the editor when the component is added or reset. hasRun is false
	/// there, so nothing changes.
	/// </summary>
	bool hasRun;

    //This block records the starting rotation, position and scale of the object, and picks a random timeOffset
    //so that several oscillating objects do not move in step. 
    void Start ()
	{
		// World values are read first and then replaced when local transforms are used.
		startingEulers = transform.eulerAngles;
		startingPosition = transform.position;
		if (useLocalTransforms) {
			startingEulers = transform.localEulerAngles;
			startingPosition = transform.localPosition;
		}
		startingScale = transform.localScale;

		if (randomizeOffset) {
			// The offset gives each object a different phase, so several copies do not move
			// together.
			timeOffset = Random.Range (0.001f, 109.999f);
		}

	}

    //This block controls the Euler-Angle positioning of the Oscillate property. It utilizes a variety of different measures to do this. The Vector 3 startingEulers
    //holds the starting eulers, whereas the utilization of sine and time provides the full machinery of the "amounts" (defined as Vector3s) to determine the rate and time
    //of change in Euler-Angle positioning. The same is done for the scale and, when a positionAmount is set, for the position, and the timeOffset
    //adds a bit of randomness. 
	void Update ()
	{
		hasRun = true;
		Vector3 eulers;
		float time = Time.time + timeOffset;
		// Amounts are in degrees and rates in radians per second. A rate of 1 gives a period of
		// about 6.28 seconds.
		eulers.x = startingEulers.x + Mathf.Sin (time * oscillationRate.x) * oscillationAmount.x;
		eulers.y = startingEulers.y + Mathf.Sin (time * oscillationRate.y) * oscillationAmount.y;
		eulers.z = startingEulers.z + Mathf.Sin (time * oscillationRate.z) * oscillationAmount.z;
		if (useLocalTransforms) {
			transform.localEulerAngles = eulers;
		} else {
			transform.eulerAngles = eulers;
		}

		Vector3 scale;
		// scaleAmount is relative to the starting scale. A start of 2 with amount 0.5 swings
		// between 1 and 3.
		scale.x = startingScale.x + startingScale.x * Mathf.Sin (time * scaleRate.x) * scaleAmount.x;
		scale.y = startingScale.y + startingScale.y * Mathf.Sin (time * scaleRate.y) * scaleAmount.y;
		scale.z = startingScale.z + startingScale.z * Mathf.Sin (time * scaleRate.z) * scaleAmount.z;
		transform.localScale = scale;

		// Position is written only if some amount is positive. With all amounts zero or negative,
		// other scripts can move the object.
		if (positionAmount.x > 0 || positionAmount.y > 0 || positionAmount.z > 0) {
			Vector3 position;
			position.x = startingPosition.x + Mathf.Sin (time * positionRate.x) * positionAmount.x;
			position.y = startingPosition.y + Mathf.Sin (time * positionRate.y) * positionAmount.y;
			position.z = startingPosition.z + Mathf.Sin (time * positionRate.z) * positionAmount.z;
			if (useLocalTransforms) {
				transform.localPosition = position;
			} else {
				transform.position = position;
			}
		}
	}

    //This block restores the starting eulerAngles and scale of the transform that were changed in the Update() method.
    //It does nothing if Update() has not run yet. 
    public void Reset ()
	{
		//prevent calls to restore the original rotation if you haven't rotated the target yet
		if (hasRun) {
			// Position is not restored, only rotation and scale.
			if (useLocalTransforms) {
				transform.localEulerAngles = startingEulers;
			} else {
				transform.eulerAngles = startingEulers;
			}
			transform.localScale = startingScale;
		}
	}

}

using UnityEngine;

//This LookAt program offers multiple different ways of looking at the target in game. It determines which transform will be watched by the LookAt method,
//and then goes about its job of determining how to move and utilize that transform to look at it. The bool isInverted
//determines whether the target will be looked at normally or inverted. The difference is that one looks at the target from either the same space it is in
//or looks at it from opposite the object it is looking at. This object uses a timing enum (located below) to determine when it should check to see if it should 
//look at a target. 

public class LookAt : MonoBehaviour {

	public Transform target;
	public bool isInverted;
	public bool useLerp;
	public float lerpRate;
	public Vector3 lookOffset;
	public enum LookAtTiming {FixedUpdate, Update, LateUpdate}
	public LookAtTiming timing = LookAtTiming.LateUpdate;

	void LateUpdate ()
	{
		if (timing == LookAtTiming.LateUpdate) {
			DoLookAt ();
			
		}
	}
	
	void Update ()
	{
		if (timing == LookAtTiming.Update) {
			DoLookAt ();
		}
	}

	void FixedUpdate ()
	{
		if (timing == LookAtTiming.FixedUpdate) {
			DoLookAt ();
		}
	}

	void DoLookAt ()
	{
		// target must be assigned, because its position is read on every call.
		Vector3 lookTarget = target.position + lookOffset;
		if (isInverted) {
			// This mirrors the target through this object before adding the offset. With this
			// object at (0,0,0) and the target at (1,0,0), it looks at (-1,0,0), which faces away
			// from the target.
			lookTarget = 2f * transform.position - target.position + lookOffset;
		}
		
		if (useLerp) {
			Vector3 lookDirection = lookTarget - transform.position;
			Quaternion lookRotation = Quaternion.LookRotation (lookDirection);
			// Each call covers the fraction lerpRate of the remaining turn, so the speed depends
			// on how often the chosen timing runs. A lerpRate of 0 never turns and 1 snaps.
			transform.rotation = Quaternion.Lerp (transform.rotation, lookRotation, lerpRate);

		} else {
			transform.LookAt (lookTarget);
		}
	}

}

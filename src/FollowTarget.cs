/*
 * Each frame copies the chosen axes of a target's position, plus offset, onto this object, and can
 * also copy the target's rotation. When followCamera is set, the target is replaced every frame by
 * the main camera.
 */
using UnityEngine;

public class FollowTarget : MonoBehaviour {
	public 	GameObject		target;
	public 	bool			followCamera = false;
	public 	Vector3			offset = new Vector3( 0, 0, 0 );
	public	bool			followX = true;
	public	bool			followY = false;
	public	bool			followZ = false;
	public	bool			alignToTarget = false;
	
	void Start () {
		
	}
	
	void Update () {
		if( followCamera ) {
			// With no main camera the whole frame is skipped, and the target is left as it was.
			if( Camera.main == null )
				return;
			target = Camera.main.gameObject;
		}
		if( target ) {
			// Starting from this object's own position keeps every axis whose follow flag is false
			// unchanged.
			Vector3	targetPos = transform.position;
			if( followX )	targetPos.x = target.transform.position.x + offset.x;
			if( followY )	targetPos.y = target.transform.position.y + offset.y;
			if( followZ )	targetPos.z = target.transform.position.z + offset.z;
			transform.position = targetPos;
			if( alignToTarget )
				transform.eulerAngles = target.transform.eulerAngles;
		}
	}
}

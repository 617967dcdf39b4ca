/*
 * Fills this object with cloneCount copies of its first child, each copy shifted further along the
 * offset.
 */
using UnityEngine;

public class CloneContainer : MonoBehaviour {
	
	public int cloneCount = 100;
	
	public Vector3 offset = new Vector3(1,1,1);
	
	void Start() {
	
		GameObject sourceObject = transform.GetChild(0).gameObject;			
		
		for (int i = 0; i < cloneCount; i++) {
			// With offset (1,1,1), the clone for i=2 sits at the source position plus (3,3,3).
			GameObject newObject = Instantiate(sourceObject, sourceObject.transform.position + (offset * (i + 1)), sourceObject.transform.rotation) as GameObject;
			newObject.transform.parent = transform;
		}
	}
}

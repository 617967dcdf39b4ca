/*
 * Awards its points to the stunt controller when any collider under the tagged player car hits it,
 * then removes itself so it scores once.
 */
using UnityEngine;

public class StuntPointTrigger : MonoBehaviour {
	StuntGameController controller;
	
	public int points = 1000;
	// Use this for initialization
	void Start () {
		controller = FindObjectOfType<StuntGameController>();
	}
	
	void OnCollisionEnter (Collision info) {
		if(info.collider.transform.root.gameObject.tag == "Player") {
			controller.DoSmashPoints(points);
			Destroy(this);
			enabled = false;
		}
	}
}

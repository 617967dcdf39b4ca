/*
 * Sits on the opponent car and reports each collision from the player's rigidbody above a speed
 * threshold to the chase controller, then ignores hits for three seconds; the controller reads
 * that rest window.
 */
using UnityEngine;

public class CarChaseHitDetector : MonoBehaviour {
	private const float hitRestInterval = 3f;
	
	public CarChaseMissionController chaseController;
	
	private float nextPossibleHitTime;
	
	void OnCollisionEnter (Collision info) {
		if (info.collider.attachedRigidbody && 
			info.collider.attachedRigidbody.tag == "Player" && 
			Time.time > nextPossibleHitTime) {
			
			// A squared speed over 16 means the player is moving faster than 4 units per second.
			if (info.collider.attachedRigidbody.velocity.sqrMagnitude > 16f) {
				chaseController.DoOpponentHit(info.contacts[0].point);
				nextPossibleHitTime = Time.time + hitRestInterval;
			}
		}
	}
	
	public bool isRestingBetweenHits {
		get { return Time.time <= nextPossibleHitTime; }
	}
}

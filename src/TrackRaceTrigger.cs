using UnityEngine;

/// <summary>
/// TRIGGER script
/// 
/// - a position placement object, attached to a trigger that kicks off an event in the TrackRaceController
/// </summary>	
public class TrackRaceTrigger : MonoBehaviour
{
	TrackRaceController raceController;
	
	// Use this for initialization
	void Start () {
		raceController = FindObjectOfType<TrackRaceController>();
	}
	
	void OnTriggerStay(Collider contactCollider) {
		// Forwarding Stay to Enter reports the trigger again on every physics step while the
		// player stays inside it.
		OnTriggerEnter(contactCollider);
	}
	
	void OnTriggerEnter(Collider contactCollider) {
		
		
		
		// Only a rigidbody tagged Player counts, so the untagged opponent never fires it.
		if (contactCollider.attachedRigidbody) {
			if (contactCollider.attachedRigidbody.gameObject.tag == "Player" && raceController) {
				raceController.HandleTrigger(this);
			}
		}
	}
}

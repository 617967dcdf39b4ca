using UnityEngine;

/// <summary>
/// Makes its own object, and optionally its children, pulse in alpha over a two second cycle, and
/// forces alpha to zero when the viewing or distance check fails.
/// </summary>
public class Activate : MonoBehaviour {
	private float offset;						// start time of this game object
	public float proximity;						// determines how close player should be before this game object becomes visible
	public GameObject objectContainingCollider;	// object containing a collider to check - (object's half), probably cube att goal
	public GameObject proximityTrigger;			// object containing a collider to check - (trigger's half), probably cube att player
	public bool softFade = true;				// smooth fading instead of blinking when time is up
	public bool flashChildren = true;			// will flash the children objects as well as the parent object

	void Start () {
		offset = Time.time;
	}

	void Update () {
		FlashGameObject (gameObject);
		if (flashChildren) {
			for (int i = 0; i < transform.childCount; i++) {
				FlashGameObject (transform.GetChild (i).gameObject);
			}
		}
	}

    void OnDestroy() {
        for (int i = 0; i < transform.childCount; i++) {
            TextMesh destroyedMessage = transform.GetChild(i).gameObject.GetComponent<TextMesh>();
            destroyedMessage.text = "DESTROYED!";
            transform.GetChild(i).gameObject.SetActive(false);
            transform.GetChild(i).gameObject.GetComponent<Renderer>().enabled = false;            
            Object.Destroy(transform.GetChild(i).gameObject);
            Object.Destroy(transform.GetChild(i));
            Object.Destroy(transform.GetChild(i).GetComponent<Renderer>());
        }
    }

	/// <summary>
	/// Objects without a Renderer are skipped by the pulse, but the hide branches call
	/// GetComponent&lt;Renderer&gt;() unguarded.
	/// </summary>
	void FlashGameObject(GameObject targetObject) {
		if (objectContainingCollider) {
			if (proximityTrigger) {
				// determine player is facing the goal item by checking if player is between player and goal
				Vector3 closestPointOnObject		= objectContainingCollider.GetComponent<Collider> ().ClosestPointOnBounds (proximityTrigger.GetComponent<Collider> ().bounds.center);
				Vector3 closestPointOnTrigger		= proximityTrigger.GetComponent<Collider> ().ClosestPointOnBounds (closestPointOnObject);
				float triggerToTriggerClosestPoint	= Vector3.Distance (proximityTrigger.GetComponent<Collider> ().bounds.center, closestPointOnTrigger);
				float objectToObjectClosestPoint	= Vector3.Distance (objectContainingCollider.GetComponent<Collider> ().bounds.center, closestPointOnObject);
				// if player is seeing the goal object
				if (Vector3.Distance (objectContainingCollider.GetComponent<Collider> ().bounds.center, proximityTrigger.GetComponent<Collider> ().bounds.center) > triggerToTriggerClosestPoint + objectToObjectClosestPoint) {
					// hide flash target
					Color newColor = targetObject.GetComponent<Renderer> ().material.color;
					newColor.a = 0;
					targetObject.GetComponent<Renderer> ().material.color = newColor;
					return;
				}
			}
		}
		else {
			// Zero or negative proximity turns the distance check off.
			if (proximity > 0) {
				// if player is far away then hide flash target
				if (Mathf.Abs (Vector3.Distance (transform.position, proximityTrigger.transform.position)) > proximity) {
					// hide flash target
					Color newColor = targetObject.GetComponent<Renderer> ().material.color;
					newColor.a = 0;
					targetObject.GetComponent<Renderer> ().material.color = newColor;
					return;
				}
			}
		}

		// flash target by adjusting alpha of the color
		float time = ((Time.time * 1000) - (offset * 1000)) % 2000;
		if (time > 1000) {
			if (targetObject.GetComponent<Renderer> ()) {
				// reset material
				Color newColor = targetObject.GetComponent<Renderer> ().material.color;
				// Alpha falls linearly from 1 at 1000 ms to 0 at 2000 ms; at 1700 it is 0.3.
				if (softFade) newColor.a = (2000 - time) / 1000f;
				else newColor.a = 0;
				targetObject.GetComponent<Renderer> ().material.color = newColor;
			}
		} else {
			if (targetObject.GetComponent<Renderer> ()) {
				// reset material
				Color newColor = targetObject.GetComponent<Renderer> ().material.color;
				// Alpha rises from 0 at 0 ms to 1 at 1000 ms, so the cycle is a triangle wave with
				// no jump at the wrap.
				if (softFade) newColor.a = time / 1000f;
				else newColor.a = 1;
				targetObject.GetComponent<Renderer> ().material.color = newColor;
			}
		}
	}
}

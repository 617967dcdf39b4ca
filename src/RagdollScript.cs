using UnityEngine;

public class RagdollScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Kinematic bodies let the animator drive the bones until the key press.
		SetKinematic(true);
	}
	
	// Update is called once per frame
	void Update () {
	    if(Input.GetKeyDown(KeyCode.Space))
	    {
	        SetKinematic(false);
	        // With the animator off, physics alone moves the bones.
	        GetComponent<Animator>().enabled = false;
	    }
	}

	private void SetKinematic(bool newValue)
	{
		Rigidbody[] bodies = GetComponentsInChildren<Rigidbody>();
		foreach (Rigidbody rb in bodies)
		{
		rb.isKinematic = newValue;
		}

	}
}

/*
 * Passes each collision on this part to OnCollisionEvent subscribers, with this GameObject as
 * sender. It drops collisions with objects that share its root transform.
 */
using UnityEngine;

public class RagdollPartScript : MonoBehaviour 
{
	public RagdollGameController mainScript;

	public delegate void RagdollPartOnCollisionEnterHandler(GameObject sender, Collision collision);
	
	public event RagdollPartOnCollisionEnterHandler OnCollisionEvent;
	
	void OnCollisionEnter(Collision collision)
	{
        if (transform.root != collision.transform.root && OnCollisionEvent != null) //ignore self forces
		    OnCollisionEvent(this.gameObject, collision);
	}
}

/*
 * Activates the target when a Player-tagged rigidbody hits this object, optionally detaching it
 * from its parent.
 */
using UnityEngine;

public class EnableObjectOnCollision : MonoBehaviour
{
	public GameObject target;
	public bool freeTargetFromParent = true;
	
	void OnCollisionEnter(Collision info)
	{
		// The tag is read from the rigidbody's object; colliders without a rigidbody are ignored.
		if (info.collider.attachedRigidbody && info.collider.attachedRigidbody.tag == "Player")
		{
			target.SetActive(true);
			
			if (freeTargetFromParent)
			{
				target.transform.parent = null;
			}
		}
	}
}

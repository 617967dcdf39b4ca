/*
 * The ragdolled property does all the work. Turning it on snapshots the local pose of every child
 * rigidbody's transform, then hands the bodies to physics, enables colliders and disables the
 * Animator. Turning it off restores that snapshot, makes the bodies kinematic, disables colliders
 * and re-enables the Animator. Awake forces the off state because isRagdolled starts true.
 */
using UnityEngine;

// ragdolled true hands the rider's bones to physics; false puts them back in the pose they had
// and gives them to the Animator again.
public class RagdollHelper : MonoBehaviour
{
	bool isRagdolled = true;
	Transform[] bones;
	Vector3[] bonePositions;
	Quaternion[] boneRotations;

	void Awake()
	{
		if (isRagdolled) ragdolled = false;
	}

	public bool ragdolled
	{
		get { return isRagdolled; }
		set
		{
			// Inactive children are included, so hidden bones switch along with the rest.
			Rigidbody[] bodies = GetComponentsInChildren<Rigidbody>(true);
			if (value && !isRagdolled)
			{
				bones = new Transform[bodies.Length];
				bonePositions = new Vector3[bodies.Length];
				boneRotations = new Quaternion[bodies.Length];
				for (int i = 0; i < bodies.Length; i++)
				{
					bones[i] = bodies[i].transform;
					bonePositions[i] = bones[i].localPosition;
					boneRotations[i] = bones[i].localRotation;
				}
			}
			else if (!value && isRagdolled && bones != null)
			{
				// On the first call from Awake, bones is still null, so nothing is restored and
				// only physics is switched off.
				for (int i = 0; i < bones.Length; i++)
				{
					bones[i].localPosition = bonePositions[i];
					bones[i].localRotation = boneRotations[i];
				}
			}
			foreach (Rigidbody body in bodies)
			{
				// Only non-kinematic bodies get their velocity cleared, and this happens before
				// they turn kinematic.
				if (!value && !body.isKinematic) body.velocity = Vector3.zero;
				body.isKinematic = !value;
			}
			foreach (Collider c in GetComponentsInChildren<Collider>(true))
			{
				c.enabled = value;
			}
			Animator animator = GetComponent<Animator>();
			if (animator)
			{
				animator.enabled = !value;
			}
			isRagdolled = value;
		}
	}
}

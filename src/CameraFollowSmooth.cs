/*
 * Each LateUpdate builds a wanted spot behind the target's flattened heading, raised by height
 * plus a rise that grows while a raycast from the camera to the look point is blocked and shrinks
 * otherwise. The camera then eases toward that spot and turns to the look point. The rise lives in
 * a field across frames, so the camera climbs and settles gradually instead of jumping.
 */
using UnityEngine;

// Follows target smoothly from behind and above, looking at it plus lookAtOffset; rises while a
// collider stands between it and the target, when moveUpWhenTargetObstructed.
public class CameraFollowSmooth : MonoBehaviour
{
	public Transform target;
	public Vector3 lookAtOffset = new Vector3(0, 1, 0);
	public bool moveUpWhenTargetObstructed = true;
	[SerializeField] float distance = 10f;
	[SerializeField] float height = 5f;
	[SerializeField] float damping = 3f;
	[SerializeField] float riseSpeed = 10f;
	[SerializeField] float maxRise = 20f;
	float rise;

	void LateUpdate()
	{
		if (!target) return;
		Vector3 lookAt = target.position + lookAtOffset;
		Vector3 back = -target.forward;
		back.y = 0;
		// When the target faces nearly straight up or down, its flattened back vector is close to
		// zero, so the camera's own horizontal offset from the look point is used instead.
		if (back.sqrMagnitude < 0.01f)
		{
			back = transform.position - lookAt;
			back.y = 0;
		}
		bool obstructed = false;
		if (moveUpWhenTargetObstructed)
		{
			Vector3 toTarget = lookAt - transform.position;
			RaycastHit hit;
			int mask = ~((1 << LayerMask.NameToLayer("Ignore Raycast")) | (1 << LayerMask.NameToLayer("ProximityCollider")));
			// Triggers and colliders anywhere in the target's own hierarchy don't count as
			// blocking.
			obstructed = Physics.Raycast(new Ray(transform.position, toTarget), out hit, toTarget.magnitude, mask)
				&& !hit.collider.isTrigger && hit.transform.root != target.root;
		}
		// Example: with riseSpeed 10 at 60 fps, each blocked frame adds about 0.17, so rise
		// reaches maxRise 20 after two seconds.
		rise = Mathf.Clamp(rise + (obstructed ? riseSpeed : -riseSpeed) * Time.deltaTime, 0f, maxRise);
		Vector3 wanted = target.position + back.normalized * distance + Vector3.up * (height + rise);
		// With damping 3 at 60 fps the factor is 0.05, so the camera covers about 5% of the
		// remaining gap each frame.
		transform.position = Vector3.Lerp(transform.position, wanted, damping * Time.deltaTime);
		transform.LookAt(lookAt);
	}
}

using UnityEngine;

namespace UnitySampleAssets.Utility
{
	// Keeps target a little ahead of this object along the circuit, further ahead the faster it goes.
	public class WaypointProgressTracker : MonoBehaviour
	{
		public WaypointCircuit circuit;
		public Transform target;
		[SerializeField] float lookAheadForTarget = 6f;
		[SerializeField] float lookAheadForSpeedFactor = 0.4f;
		float progressDistance;
		bool started;

		void Update()
		{
			if (!circuit || !target || circuit.transform.childCount < 2) return;
			if (!started)
			{
				progressDistance = circuit.GetClosestDistance(transform.position);
				started = true;
			}
			// Progress moves on to the nearest route point up to 20 m ahead, so cutting a corner counts.
			float best = progressDistance, bestGap = (circuit.GetRoutePosition(progressDistance) - transform.position).sqrMagnitude;
			for (float ahead = 0.5f; ahead <= 20f; ahead += 0.5f)
			{
				float gap = (circuit.GetRoutePosition(progressDistance + ahead) - transform.position).sqrMagnitude;
				if (gap < bestGap)
				{
					bestGap = gap;
					best = progressDistance + ahead;
				}
			}
			progressDistance = best;
			Rigidbody rb = GetComponent<Rigidbody>();
			float lookAhead = progressDistance + lookAheadForTarget + (rb ? rb.velocity.magnitude * lookAheadForSpeedFactor : 0f);
			target.position = circuit.GetRoutePosition(lookAhead);
			target.rotation = Quaternion.LookRotation(circuit.GetRouteDirection(lookAhead));
		}
	}
}

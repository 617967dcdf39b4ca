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
			// Moves the progress point on while this object is past it along the route.
			for (int i = 0; i < 200; i++)
			{
				Vector3 point = circuit.GetRoutePosition(progressDistance);
				if (Vector3.Dot(transform.position - point, circuit.GetRouteDirection(progressDistance)) <= 0f) break;
				progressDistance += 0.5f;
			}
			Rigidbody rb = GetComponent<Rigidbody>();
			float ahead = progressDistance + lookAheadForTarget + (rb ? rb.velocity.magnitude * lookAheadForSpeedFactor : 0f);
			target.position = circuit.GetRoutePosition(ahead);
			target.rotation = Quaternion.LookRotation(circuit.GetRouteDirection(ahead));
		}
	}
}

/*
 * Distances along the loop map to points by walking the segments between consecutive children,
 * with the last child joining back to the first. Waypoints and Length are rebuilt on every query,
 * so moved or added children take effect immediately. GetClosestDistance works the other way,
 * projecting a position onto each segment and returning the distance along the loop.
 */
using UnityEngine;

namespace UnitySampleAssets.Utility
{
	// A closed loop through its child transforms, in child order; distances are measured along it.
	public class WaypointCircuit : MonoBehaviour
	{
		Transform[] Waypoints
		{
			get
			{
				Transform[] points = new Transform[transform.childCount];
				for (int i = 0; i < points.Length; i++) points[i] = transform.GetChild(i);
				return points;
			}
		}

		public float Length
		{
			get
			{
				Transform[] points = Waypoints;
				float length = 0f;
				// Example: children at (0,0,0), (10,0,0) and (10,0,10) give 10 + 10 + 14.14 ≈
				// 34.14.
				for (int i = 0; i < points.Length; i++) length += Vector3.Distance(points[i].position, points[(i + 1) % points.Length].position);
				return length;
			}
		}

		public Vector3 GetRoutePosition(float distance)
		{
			Vector3 from, to;
			float t = Segment(distance, out from, out to);
			return Vector3.Lerp(from, to, t);
		}

		public Vector3 GetRouteDirection(float distance)
		{
			Vector3 from, to;
			Segment(distance, out from, out to);
			return (to - from).normalized;
		}

		// The route distance of the point of the loop closest to position.
		public float GetClosestDistance(Vector3 position)
		{
			Transform[] points = Waypoints;
			float best = float.MaxValue, bestDistance = 0f, start = 0f;
			for (int i = 0; i < points.Length; i++)
			{
				Vector3 a = points[i].position, ab = points[(i + 1) % points.Length].position - a;
				// along is the projection's fraction of the segment, clamped to its ends. The
				// 0.0001 floor avoids dividing by zero when two waypoints coincide.
				float along = Mathf.Clamp(Vector3.Dot(position - a, ab) / Mathf.Max(ab.sqrMagnitude, 0.0001f), 0f, 1f);
				float gap = (a + ab * along - position).sqrMagnitude;
				if (gap < best)
				{
					best = gap;
					bestDistance = start + along * ab.magnitude;
				}
				start += ab.magnitude;
			}
			return bestDistance;
		}

		float Segment(float distance, out Vector3 from, out Vector3 to)
		{
			Transform[] points = Waypoints;
			// With fewer than two points, or a zero-length loop, both outputs stay at the first
			// child (or this object) and the fraction is 0.
			from = to = points.Length > 0 ? points[0].position : transform.position;
			float length = Length;
			if (points.Length < 2 || length <= 0f) return 0f;
			// Repeat wraps the distance into [0, length), so negative or overlong distances loop
			// around: 40 on a 34.14 loop becomes 5.86.
			distance = Mathf.Repeat(distance, length);
			for (int i = 0; i < points.Length; i++)
			{
				from = points[i].position;
				to = points[(i + 1) % points.Length].position;
				float segment = Vector3.Distance(from, to);
				// The last segment also absorbs any float leftover. A zero-length segment returns
				// 0 instead of dividing by zero.
				if (distance <= segment || i == points.Length - 1) return segment > 0f ? Mathf.Clamp01(distance / segment) : 0f;
				distance -= segment;
			}
			return 0f;
		}
	}
}

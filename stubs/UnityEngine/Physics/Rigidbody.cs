// Stand-in for the Unity engine (UnityEngine): Rigidbody and its enums. Plain, for running the game's scripts off-engine.
using System;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }
	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
		FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
	}

	public class Rigidbody : Component
	{
		public float mass = 1f, drag, angularDrag = 0.05f, maxAngularVelocity = 7f;
		public bool useGravity = true, isKinematic, detectCollisions = true;
		public RigidbodyConstraints constraints;
		Vector3 m_Velocity, m_AngularVelocity, m_Acc, m_DeltaV, m_MovePos;
		bool m_Moving;

		public Vector3 velocity { get { return m_Velocity; } set { m_Velocity = value; } }
		public Vector3 angularVelocity { get { return m_AngularVelocity; } set { m_AngularVelocity = value; } }
		/// <summary>
		/// The transform position stands in for the centre of mass; Unity derives it from the
		/// attached colliders, so point velocities and explosion directions can differ from
		/// Unity's.
		/// </summary>
		public Vector3 worldCenterOfMass { get { return transform.position; } }

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			switch (mode)
			{
				case ForceMode.Force: m_Acc += force / mass; break;
				case ForceMode.Acceleration: m_Acc += force; break;
				case ForceMode.Impulse: m_DeltaV += force / mass; break;
				default: m_DeltaV += force; break;
			}
		}
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
		{
			Vector3 from = explosionPosition - Vector3.up * upwardsModifier, d = worldCenterOfMass - from;
			float dist = d.magnitude;
			if (explosionRadius > 0f && dist > explosionRadius) return;
			float k = explosionRadius > 0f ? 1f - dist / explosionRadius : 1f;
			AddForce((dist > 0f ? d / dist : Vector3.up) * explosionForce * k, mode);
		}
		public Vector3 GetPointVelocity(Vector3 worldPoint) { return m_Velocity + Vector3.Cross(m_AngularVelocity, worldPoint - worldCenterOfMass); }
		public void MovePosition(Vector3 position) { m_MovePos = position; m_Moving = true; }

		internal bool Frozen(int axis, bool rotation) { return ((int)constraints & ((int)(rotation ? RigidbodyConstraints.FreezeRotationX : RigidbodyConstraints.FreezePositionX) << axis)) != 0; }

		internal void Step(float dt)
		{
			if (m_Moving) transform.position = m_MovePos;
			m_Moving = false;
			if (!isKinematic)
			{
				Vector3 v = m_Velocity + m_Acc * dt + m_DeltaV, w = m_AngularVelocity;
				if (useGravity) v += Physics.gravity * dt;
				v *= Mathf.Clamp01(1f - drag * dt);
				w *= Mathf.Clamp01(1f - angularDrag * dt);
				if (w.magnitude > maxAngularVelocity) w = w.normalized * maxAngularVelocity;
				for (int i = 0; i < 3; i++)
				{
					if (Frozen(i, false)) v[i] = 0f;
					if (Frozen(i, true)) w[i] = 0f;
				}
				m_Velocity = v; m_AngularVelocity = w;
				if (v.sqrMagnitude > 0f) transform.position += v * dt;
				if (w.sqrMagnitude > 0f) transform.rotation = Quaternion.AngleAxis(w.magnitude * dt * Mathf.Rad2Deg, w) * transform.rotation;
			}
			m_Acc = m_DeltaV = Vector3.zero;
		}
	}
}

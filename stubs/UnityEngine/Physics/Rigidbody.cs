// Stand-in for the Unity engine (UnityEngine): Rigidbody and its enums. Plain, for running the game's scripts off-engine.
using System;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }
	public enum RigidbodyInterpolation { None, Interpolate, Extrapolate }
	public enum CollisionDetectionMode { Discrete, Continuous, ContinuousDynamic }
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
		public RigidbodyInterpolation interpolation;
		public CollisionDetectionMode collisionDetectionMode;
		Vector3 m_Velocity, m_AngularVelocity, m_Acc, m_DeltaV, m_AngAcc, m_DeltaW, m_CenterOfMass, m_MovePos;
		Quaternion m_MoveRot;
		bool m_Moving, m_Rotating, m_Sleeping;

		public Vector3 velocity { get { return m_Velocity; } set { m_Velocity = value; m_Sleeping = false; } }
		public Vector3 angularVelocity { get { return m_AngularVelocity; } set { m_AngularVelocity = value; m_Sleeping = false; } }
		public Vector3 centerOfMass { get { return m_CenterOfMass; } set { m_CenterOfMass = value; } }
		public Vector3 worldCenterOfMass { get { return transform.position + transform.rotation * m_CenterOfMass; } }
		public bool freezeRotation
		{
			get { return (constraints & RigidbodyConstraints.FreezeRotation) == RigidbodyConstraints.FreezeRotation; }
			set { constraints = value ? constraints | RigidbodyConstraints.FreezeRotation : constraints & ~RigidbodyConstraints.FreezeRotation; }
		}
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			m_Sleeping = false;
			switch (mode)
			{
				case ForceMode.Force: m_Acc += force / mass; break;
				case ForceMode.Acceleration: m_Acc += force; break;
				case ForceMode.Impulse: m_DeltaV += force / mass; break;
				default: m_DeltaV += force; break;
			}
		}
		public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force) { AddForce(new Vector3(x, y, z), mode); }
		public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force) { AddForce(transform.rotation * force, mode); }
		// The inertia is taken as the mass: torque / mass is the angular acceleration.
		public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
		{
			m_Sleeping = false;
			switch (mode)
			{
				case ForceMode.Force: m_AngAcc += torque / mass; break;
				case ForceMode.Acceleration: m_AngAcc += torque; break;
				case ForceMode.Impulse: m_DeltaW += torque / mass; break;
				default: m_DeltaW += torque; break;
			}
		}
		public void AddTorque(float x, float y, float z, ForceMode mode = ForceMode.Force) { AddTorque(new Vector3(x, y, z), mode); }
		public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { AddTorque(transform.rotation * torque, mode); }
		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
		{
			AddForce(force, mode);
			AddTorque(Vector3.Cross(position - worldCenterOfMass, force), mode);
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
		public Vector3 GetRelativePointVelocity(Vector3 relativePoint) { return GetPointVelocity(transform.TransformPoint(relativePoint)); }
		public void MovePosition(Vector3 position) { m_MovePos = position; m_Moving = true; }
		public void MoveRotation(Quaternion rot) { m_MoveRot = rot; m_Rotating = true; }
		public void Sleep() { m_Sleeping = true; m_Velocity = m_AngularVelocity = Vector3.zero; }
		public void WakeUp() { m_Sleeping = false; }
		public bool IsSleeping() { return m_Sleeping; }

		internal bool Frozen(int axis, bool rotation) { return ((int)constraints & ((rotation ? 16 : 2) << axis)) != 0; }

		internal void Step(float dt)
		{
			if (m_Moving) transform.position = m_MovePos;
			if (m_Rotating) transform.rotation = m_MoveRot;
			m_Moving = m_Rotating = false;
			if (!isKinematic && !m_Sleeping)
			{
				Vector3 v = m_Velocity + m_Acc * dt + m_DeltaV, w = m_AngularVelocity + m_AngAcc * dt + m_DeltaW;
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
			m_Acc = m_DeltaV = m_AngAcc = m_DeltaW = Vector3.zero;
		}
	}
}

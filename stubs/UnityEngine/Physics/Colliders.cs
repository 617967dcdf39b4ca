// Stand-in for the Unity engine (UnityEngine): colliders and wheel colliders. Plain, for running the game's scripts off-engine.
using System;

namespace UnityEngine
{
	// Every collider is a box in the physics stand-in: its world bounds (the AABB of its rotated local box).
	public class Collider : Component
	{
		[SerializeField] bool m_Enabled = true;
		public bool isTrigger;
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
		public virtual Bounds bounds { get { Vector3 c, s; LocalBox(out c, out s); return WorldBox(transform, c, s); } }
		internal virtual void LocalBox(out Vector3 center, out Vector3 size) { center = Vector3.zero; size = Vector3.one; }
		internal bool Usable { get { return this != null && m_Enabled && gameObject.Live; } }

		public Vector3 ClosestPointOnBounds(Vector3 position) { return bounds.ClosestPoint(position); }
		/// <summary>
		/// Tests the ray against the world bounds box, so spheres, capsules and meshes are hit on
		/// their box; Unity tests the collider's true shape.
		/// </summary>
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = default(RaycastHit);
			float t; Vector3 n;
			if (!Physics.RayBox(bounds, ray.origin, ray.direction, maxDistance, out t, out n)) return false;
			hitInfo = new RaycastHit { point = ray.GetPoint(t), normal = n, distance = t, collider = this };
			return true;
		}

		internal static Bounds WorldBox(Transform t, Vector3 center, Vector3 size)
		{
			Vector3 sc = t.lossyScale, e = Vector3.zero;
			Quaternion q = t.rotation;
			for (int i = 0; i < 3; i++)
			{
				Vector3 a = Vector3.zero;
				a[i] = size[i] * sc[i] * 0.5f;
				a = q * a;
				e += new Vector3(Mathf.Abs(a.x), Mathf.Abs(a.y), Mathf.Abs(a.z));
			}
			return new Bounds(t.position + q * Vector3.Scale(center, sc), e * 2f);
		}
		internal static Bounds WorldSphere(Transform t, Vector3 center, float radius)
		{
			Vector3 sc = t.lossyScale;
			float r = radius * Mathf.Max(Mathf.Abs(sc.x), Mathf.Max(Mathf.Abs(sc.y), Mathf.Abs(sc.z)));
			return new Bounds(t.position + t.rotation * Vector3.Scale(center, sc), Vector3.one * (2f * r));
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
		internal override void LocalBox(out Vector3 c, out Vector3 s) { c = center; s = size; }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		public override Bounds bounds { get { return WorldSphere(transform, center, radius); } }
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f, height = 2f;
		public int direction = 1;
		internal override void LocalBox(out Vector3 c, out Vector3 s)
		{
			c = center;
			s = Vector3.one * (2f * radius);
			s[direction] = Mathf.Max(height, 2f * radius);
		}
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;
		internal override void LocalBox(out Vector3 c, out Vector3 s)
		{
			MeshFilter f = GetComponent<MeshFilter>();
			Mesh m = sharedMesh != null ? sharedMesh : f != null ? f.sharedMesh : null;
			// A missing or empty mesh becomes a unit box here, while Unity's mesh collider without
			// a mesh has nothing to collide with.
			Bounds b = m != null && m.bounds.size.sqrMagnitude > 0f ? m.bounds : new Bounds(Vector3.zero, Vector3.one);
			c = b.center; s = b.size;
		}
	}

	[Serializable]
	public struct JointSpring
	{
		public float spring, damper, targetPosition;
	}

	public struct WheelHit
	{
		public Collider collider;
		public Vector3 point, normal, forwardDir, sidewaysDir;
		public float force;
	}

	// A downward ray of radius + suspensionDistance from the wheel's centre, ignoring its own rigidbody's colliders, cast by
	// each physics step. Not a solid box: Physics.Simulate holds the body up on its grounded wheels instead.
	public class WheelCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f, suspensionDistance = 0.3f;
		public JointSpring suspensionSpring = new JointSpring { spring = 35000f, damper = 4500f, targetPosition = 0.5f };
		/// <summary>
		/// Physics.Simulate reads neither torque, so motorTorque and brakeTorque never move or slow
		/// the body, unlike Unity's wheels.
		/// </summary>
		float m_MotorTorque, m_BrakeTorque, m_SteerAngle;
		public float motorTorque { get { return m_MotorTorque; } set { m_MotorTorque = value; } }
		public float brakeTorque { get { return m_BrakeTorque; } set { m_BrakeTorque = value; } }
		public float steerAngle { get { return m_SteerAngle; } set { m_SteerAngle = value; } }
		public override Bounds bounds { get { return WorldSphere(transform, center, radius); } }
		public bool isGrounded { get { WheelHit h; return GetGroundHit(out h); } }
		public float rpm
		{
			get
			{
				WheelHit h;
				Rigidbody body = attachedRigidbody;
				if (body == null || !GetGroundHit(out h)) return 0f;
				return Vector3.Dot(body.GetPointVelocity(worldCenter), h.forwardDir) / (2f * Mathf.PI * radius) * 60f;
			}
		}
		internal Vector3 worldCenter { get { return transform.position + transform.rotation * Vector3.Scale(center, transform.lossyScale); } }
		internal float restDistance { get { return radius + suspensionDistance * suspensionSpring.targetPosition; } }

		bool m_Grounded;
		RaycastHit m_Ground;
		float m_Distance;
		// Set by each physics step: distance from the wheel's centre down to the ground (negative when sunk into it).
		internal void SetGround(bool grounded, RaycastHit hit, float distance) { m_Grounded = grounded; m_Ground = hit; m_Distance = distance; }

		public bool GetGroundHit(out WheelHit hit)
		{
			hit = default(WheelHit);
			RaycastHit rh = m_Ground;
			if (!m_Grounded || !Usable || rh.collider == null) return false;
			Quaternion steer = Quaternion.AngleAxis(m_SteerAngle, transform.up);
			// force is spring stiffness times compression, with no damper term; Unity reports the
			// suspension force actually applied.
			hit = new WheelHit
			{
				collider = rh.collider, point = rh.point, normal = rh.normal, forwardDir = steer * transform.forward, sidewaysDir = steer * transform.right,
				force = suspensionSpring.spring * Mathf.Max(0f, radius + suspensionDistance - m_Distance)
			};
			return true;
		}
	}
}

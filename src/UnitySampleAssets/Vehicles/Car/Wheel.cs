/*
 * CarController uses OnGround for its ground tests and steers to pick which colliders get the
 * steer angle, while this class reads CurrentSteerAngle back to turn the model. The car is found
 * by walking up the parents and is cached once found.
 */
using UnityEngine;

namespace UnitySampleAssets.Vehicles.Car
{
	// Sits beside a WheelCollider; reads its ground ray and turns, springs and spins the visible wheel.
	public class Wheel : MonoBehaviour
	{
		public Transform wheelModel;
		CarController m_Car;
		WheelCollider m_Collider;
		float spin, lastSpringPos;
		Quaternion modelRotation;

		public CarController car
		{
			get
			{
				for (Transform t = transform; !m_Car && t; t = t.parent) m_Car = t.GetComponent<CarController>();
				return m_Car;
			}
		}

		public WheelCollider wheelCollider
		{
			get { return m_Collider ? m_Collider : (m_Collider = GetComponent<WheelCollider>()); }
		}

		public bool OnGround { get { return wheelCollider && wheelCollider.enabled && wheelCollider.isGrounded; } }
		public float Rpm { get; private set; }
		public float suspensionSpringPos { get; private set; }
		// Front wheels (ahead of the car's centre) steer.
		public bool steers
		{
			get { return car && Vector3.Dot(transform.position - car.transform.position, car.transform.forward) > 0f; }
		}

		void Start()
		{
			if (wheelModel)
			{
				modelRotation = wheelModel.localRotation;
			}
		}

		void Update()
		{
			WheelCollider wc = wheelCollider;
			if (!wc) return;
			WheelHit hit;
			bool grounded = wc.GetGroundHit(out hit);
			// In the air the spin winds down by 60 rpm per second.
			Rpm = grounded ? wc.rpm : Mathf.MoveTowards(Rpm, 0f, 60f * Time.deltaTime);
			// The offset is the radius minus the distance to the hit, clamped: a radius of 0.4
			// with the hit 0.3 away gives 0.1. An airborne wheel is fully extended.
			suspensionSpringPos = grounded ? Mathf.Clamp(wc.radius - Vector3.Distance(transform.position, hit.point), -wc.suspensionDistance, wc.suspensionDistance) : -wc.suspensionDistance;
			if (!wheelModel) return;
			spin = Mathf.Repeat(spin + Rpm * 6f * Time.deltaTime, 360f);
			// The model moves only by the change in offset, so its own offset is kept.
			wheelModel.position += transform.up * (suspensionSpringPos - lastSpringPos);
			lastSpringPos = suspensionSpringPos;
			wheelModel.localRotation = Quaternion.Euler(0f, steers ? car.CurrentSteerAngle : 0f, 0f) * modelRotation * Quaternion.Euler(spin, 0f, 0f);
		}
	}
}

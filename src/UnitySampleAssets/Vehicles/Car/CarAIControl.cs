/*
 * Each FixedUpdate turns the target's flattened offset, shifted sideways by a wander or evade
 * offset, into a steering angle. It then derives a desired speed capped by that angle, the turn
 * radius, the distance to a stop target and any evasion, and passes clamped steer and accel to
 * CarController.Move. Without a target, or once stopped, the car brakes against its current
 * forward speed. OnCollisionStay opens a one-second evade window that FixedUpdate reads through
 * evadeUntil and evadeOffset.
 */
using UnityEngine;

namespace UnitySampleAssets.Vehicles.Car
{
	// Steers and accelerates its CarController toward the target given to SetTarget.
	[RequireComponent(typeof(CarController))]
	public class CarAIControl : MonoBehaviour
	{
		public float cautiousSpeedFactor = 0.5f;
		public float speedMultiplier = 1f;
		public float accelSensitivity = 0.2f;
		public float accelWanderAmount = 0.1f;
		public float lateralWanderDistance = 2f;
		public float lateralWanderSpeed = 0.1f;
		public float reachTargetThreshold = 2f;
		public bool stopWhenTargetReached;
		public bool doHardStop;
		public bool lockSteering;
		public bool driveInReverse;
		public bool evadeOtherCars = true;
		const float steerSensitivity = 0.05f, cautiousMaxAngle = 50f, evadeDistance = 4f, maxTurnRate = 1.4f;
		Transform target;
		bool driving;
		float wanderPhase, evadeUntil, evadeOffset;

		void Awake()
		{
			// A random phase keeps the wander of different cars out of step.
			wanderPhase = Random.value * 100f;
		}

		public void SetTarget(Transform newTarget)
		{
			target = newTarget;
			driving = true;
		}

		void FixedUpdate()
		{
			CarController car = GetComponent<CarController>();
			Rigidbody rb = GetComponent<Rigidbody>();
			// This is signed speed along the car's forward axis; it is negative while rolling
			// backward.
			float speed = Vector3.Dot(rb.velocity, transform.forward);
			Vector3 toTarget = target ? target.position - transform.position : Vector3.zero;
			toTarget.y = 0f;
			if (driving && target && stopWhenTargetReached && toTarget.magnitude < reachTargetThreshold)
			{
				driving = false;
				if (doHardStop)
				{
					rb.velocity = Vector3.zero;
				}
			}
			if (!driving || !target)
			{
				// The car brakes by pushing against its motion; within ±0.5 it applies no input.
				car.Move(0f, speed > 0.5f ? -1f : speed < -0.5f ? 1f : 0f);
				return;
			}
			float direction = driveInReverse ? -1f : 1f;
			float lateral = Time.time < evadeUntil ? evadeOffset : stopWhenTargetReached ? 0f : Mathf.Sin(Time.time * lateralWanderSpeed * 2f * Mathf.PI + wanderPhase) * lateralWanderDistance;
			// In reverse the local vector is flipped, so a target behind the car reads as straight
			// ahead.
			Vector3 local = transform.InverseTransformDirection(toTarget + target.right * lateral) * direction;
			float angle = Mathf.Atan2(local.x, local.z) * Mathf.Rad2Deg;
			// Example: 10° off gives steer 0.5; anything past 20° saturates at full lock.
			float steer = lockSteering ? 0f : Mathf.Clamp(angle * steerSensitivity, -1f, 1f) * direction;

			float desiredSpeed = car.MaxSpeed * speedMultiplier;
			// Desired speed is full straight ahead and falls to cautiousSpeedFactor times that at
			// 50°; Lerp clamps, so wider angles stay at the floor.
			desiredSpeed = Mathf.Lerp(desiredSpeed, desiredSpeed * cautiousSpeedFactor, Mathf.Abs(angle) / cautiousMaxAngle);
			// No faster than the turn through the target allows (radius d^2 / 2x at maxTurnRate rad/s).
			if (!lockSteering && Mathf.Abs(local.x) > 0.01f)
			{
				// Example: a target 10 to the side and 10 ahead gives radius 200 / 20 = 10 and a
				// cap of 14. The cap never drops below 3.
				desiredSpeed = Mathf.Min(desiredSpeed, Mathf.Max(3f, maxTurnRate * (local.x * local.x + local.z * local.z) / (2f * Mathf.Abs(local.x))));
			}
			if (stopWhenTargetReached)
			{
				// Near a stop target the cap is 1 plus 1.5 per unit of distance, which gives 4 at
				// 2 units.
				desiredSpeed = Mathf.Min(desiredSpeed, 1f + toTarget.magnitude * 1.5f);
			}
			if (Time.time < evadeUntil)
			{
				desiredSpeed *= 0.5f;
			}
			// Example: desired 20, current 10 and sensitivity 0.2 give 2, clamped to full throttle
			// 1.
			float accel = Mathf.Clamp((desiredSpeed - speed * direction) * accelSensitivity, -1f, 1f);
			// This cuts acceleration by up to accelWanderAmount, cycling over time.
			accel *= 1f - accelWanderAmount * (0.5f + 0.5f * Mathf.Sin(Time.time + wanderPhase));
			car.Move(steer, accel * direction);
		}

		// Another car bumped ahead: slow down and pass it on the far side for a second.
		void OnCollisionStay(Collision collision)
		{
			Rigidbody other = collision.collider.attachedRigidbody;
			if (!evadeOtherCars || !other || !other.GetComponent<CarController>()) return;
			Vector3 local = transform.InverseTransformDirection(other.transform.position - transform.position);
			// Only cars ahead in the driving direction trigger an evasion.
			if (local.z * (driveInReverse ? -1f : 1f) <= 0f) return;
			evadeUntil = Time.time + 1f;
			// The evade offset steers to the side opposite the other car.
			evadeOffset = local.x > 0 ? -evadeDistance : evadeDistance;
		}
	}
}

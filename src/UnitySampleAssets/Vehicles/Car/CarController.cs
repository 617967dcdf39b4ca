/*
 * Move stores the clamped steer and throttle, and FixedUpdate then rebuilds the Rigidbody velocity
 * on each physics step. It splits the velocity into forward, up and sideways parts, passes the
 * forward speed through a brake, limit, accelerate, reverse or coast chain, yaws the car by a
 * bicycle-model rate and bleeds off sideways slip. Turbo, slow motion, stunts and the reverse
 * delay are end times checked against Time.time, so they lapse with no further call.
 * DoResetVehicle clears the inputs and timers and resets the rider and the crash tracking.
 */
using UnityEngine;

namespace UnitySampleAssets.Vehicles.Car
{
	// Drives its Rigidbody itself: wheels only report ground contact. Move sets the inputs, which
	// apply on every physics step until the next Move, like torque left on Unity's wheels.
	public class CarController : DynamicObject
	{
		[SerializeField] float maxSteerAngle = 25f;
		[SerializeField] float maxSpeed = 25f;
		[SerializeField] float maxTorque = 40f;
		[SerializeField] float minTorque = 10f;
		[SerializeField] float accelPerTorque = 0.25f;
		[SerializeField] float brakeDeceleration = 30f;
		[SerializeField] float coastDeceleration = 2f;
		[SerializeField] float reverseSpeedFactor = 0.3f;
		[SerializeField] float reverseDelay = 0.5f;
		[SerializeField] float maxYawRate = 110f;
		/// <summary>
		/// Each step keeps 1 − lateralGrip·dt of the sideways velocity. With 10 and a 0.02 s step
		/// that is 80%, and with 50 or more none is kept.
		/// </summary>
		[SerializeField] float lateralGrip = 10f;
		[SerializeField] float turboSpeedFactor = 1.5f;
		[SerializeField] float turboDuration = 2f;
		[SerializeField] float slowMotionDuration = 3f;
		[SerializeField] float jumpSpeed = 8f;
		[SerializeField] AudioClip hornClip;
		public bool useAnalogAccelerateButton;
		public string stickerFileName = string.Empty;

		float steerInput, accelInput, turboEndTime, slowMotionEndTime, stuntEndTime, stuntYawRate, reverseTime;
		/// <summary>
		/// The −10 starting values keep holdAtStop and isBodyOnGround false until the first
		/// HoldAtStop call or collision.
		/// </summary>
		int holdFrame = -10, physicsStep, bodyContactStep = -10;
		bool sirenSearched;
		Wheel[] m_Wheels;
		SirenContainer m_Siren;

		public float MaxSpeed { get { return maxSpeed; } }
		public float MaxTorque { get { return maxTorque; } }
		public float MaxSteerAngle { get { return maxSteerAngle; } }
		public float CurrentSteerAngle { get; private set; }
		public void SetMaxSpeed(float speed) { maxSpeed = speed; }
		public void SetMaxTorque(float torque) { maxTorque = torque; }
		public void SetMinTorque(float torque) { minTorque = torque; }

		public Wheel[] wheels
		{
			get { return m_Wheels ?? (m_Wheels = GetComponentsInChildren<Wheel>(true)); }
		}

		public bool allWheelsOnGround
		{
			get
			{
				foreach (Wheel w in wheels) if (!w.OnGround) return false;
				// With no wheels the loop finds no airborne wheel, so this check makes a wheelless
				// car count as not grounded.
				return wheels.Length > 0;
			}
		}

		public bool anyWheelOnGround
		{
			get
			{
				foreach (Wheel w in wheels) if (w.OnGround) return true;
				return false;
			}
		}

		/// <summary>
		/// The collision callbacks stamp the current step, so this stays true for that step and the
		/// next one, then lapses unless contact continues.
		/// </summary>
		public bool isBodyOnGround { get { return physicsStep - bodyContactStep <= 1; } }
		/// <summary>
		/// True only in the frame of a HoldAtStop call and the frame after it, so callers must
		/// repeat the call to keep the car held.
		/// </summary>
		public bool holdAtStop { get { return Time.frameCount <= holdFrame + 1; } }
		public bool isTurboing { get { return Time.time < turboEndTime; } }
		public bool isInSlowMotion { get { return Time.time < slowMotionEndTime; } }
		public new bool isDoingStunt { get { return base.isDoingStunt; } }

		public SirenContainer sirenContainer
		{
			get
			{
				if (!sirenSearched)
				{
					// sirenSearched caches even a null result, so a car without sirens is searched
					// only once.
					SirenContainer[] found = GetComponentsInChildren<SirenContainer>(true);
					m_Siren = found.Length > 0 ? found[0] : null;
					sirenSearched = true;
				}
				return m_Siren;
			}
		}

		Rigidbody body { get { return GetComponent<Rigidbody>(); } }

		public void Move(float steer, float accel)
		{
			steerInput = Mathf.Clamp(steer, -1f, 1f);
			accelInput = Mathf.Clamp(accel, -1f, 1f);
			CurrentSteerAngle = steerInput * maxSteerAngle;
			if (isTurboItem)
			{
				isTurboItem = false;
				DoTurbo(turboDuration);
			}
			if (isTurboRamp)
			{
				isTurboRamp = false;
				Vector3 v = body.velocity;
				// The forward speed becomes at least maxSpeed × turboSpeedFactor (37.5 with the
				// defaults), and sideways and vertical motion are dropped. No turbo timer starts,
				// so on the ground FixedUpdate sheds the excess: 37.5 falls to 25 at 30 per second
				// in about 0.42 s.
				body.velocity = transform.forward * Mathf.Max(Vector3.Dot(v, transform.forward), maxSpeed * turboSpeedFactor);
			}
			if (!isTurboing)
			{
				speedInputState = accelInput > 0 ? SpeedInputState.Accelerating : accelInput < 0 ? SpeedInputState.Braking : SpeedInputState.None;
			}
			foreach (Wheel w in wheels)
			{
				WheelCollider wc = w.wheelCollider;
				if (!wc) continue;
				// Only wheels ahead of the car's centre steer. Positive throttle becomes motor
				// torque and negative throttle becomes brake torque, so −0.5 gives 20 with a
				// maxTorque of 40.
				wc.steerAngle = w.steers ? CurrentSteerAngle : 0f;
				wc.motorTorque = accelInput > 0 ? accelInput * maxTorque : 0f;
				wc.brakeTorque = accelInput < 0 ? -accelInput * maxTorque : 0f;
			}
			RiderMount rider = GetComponent<RiderMount>();
			if (rider)
			{
				rider.Lean(steerInput);
			}
		}

		void FixedUpdate()
		{
			physicsStep++;
			Rigidbody rb = body;
			if (!rb || rb.isKinematic) return;
			if (holdAtStop)
			{
				rb.velocity = new Vector3(0f, Mathf.Min(rb.velocity.y, 0f), 0f);
				return;
			}
			float dt = Time.fixedDeltaTime;
			bool rotationFree = (rb.constraints & RigidbodyConstraints.FreezeRotationY) == 0;
			if (base.isDoingStunt)
			{
				if (Time.time >= stuntEndTime) base.isDoingStunt = false;
				else if (rotationFree) transform.Rotate(0f, stuntYawRate * dt, 0f);
				return;
			}
			// There is no control in the air. A car with wheels needs one of them grounded, while
			// a wheelless car drives whenever its body touched anything within the last step.
			if (!anyWheelOnGround && (wheels.Length > 0 || !isBodyOnGround)) return;

			Vector3 v = rb.velocity;
			Vector3 forward = transform.forward, up = transform.up;
			float speed = Vector3.Dot(v, forward), rise = Vector3.Dot(v, up);
			Vector3 side = v - forward * speed - up * rise;
			float top = (isTurboing ? maxSpeed * turboSpeedFactor : maxSpeed) * (isInSlowMotion ? 0.5f : 1f);
			float accel = isTurboing ? 1f : accelInput;
			// Torque falls linearly from maxTorque at rest to minTorque at maxSpeed. At 12.5 of 25
			// it is 25, so full throttle adds 25 × 0.25 × 0.02 = 0.125 per 0.02 s step.
			float push = (isTurboing ? 2f * maxTorque : Mathf.Lerp(maxTorque, minTorque, Mathf.Abs(speed) / Mathf.Max(maxSpeed, 0.01f))) * accelPerTorque * dt;
			// Braking to a stop holds the car there for reverseDelay before it backs up.
			if (accel >= 0 || speed > 0.1f) reverseTime = Time.time + reverseDelay;
			// The first matching branch wins. Braking above 0.1 forward cuts the speed by
			// brakeDeceleration × input per second, stopping at 0. Above top speed the car sheds
			// the excess. Throttle first brakes off any reverse motion, then accelerates up to top
			// speed. A brake held at rest waits until reverseTime, which the line above keeps
			// pushing ahead while the car rolls forward or the brake is not held. After that the
			// car reverses down to −maxSpeed × reverseSpeedFactor (−7.5 with the defaults). With
			// no input it coasts to 0.
			if (accel < 0 && speed > 0.1f) speed = Mathf.Max(0f, speed + brakeDeceleration * accel * dt);
			else if (speed > top) speed = Mathf.Max(top, speed - brakeDeceleration * dt);
			else if (accel > 0) speed = speed < 0 ? Mathf.Min(0f, speed + brakeDeceleration * accel * dt) : Mathf.Min(top, speed + accel * push);
			else if (accel < 0 && Time.time < reverseTime) speed = Mathf.MoveTowards(speed, 0f, brakeDeceleration * dt);
			else if (accel < 0) speed = Mathf.Max(-maxSpeed * reverseSpeedFactor, speed + accel * push);
			else speed = Mathf.MoveTowards(speed, 0f, coastDeceleration * dt);

			if (rotationFree)
			{
				// This is the bicycle model in degrees per second: 10 at 25° over a 2.5 wheel base
				// gives about 107, just under the 110 cap, and reversing turns the other way.
				float yawRate = speed * Mathf.Tan(CurrentSteerAngle * Mathf.Deg2Rad) / WheelBase() * Mathf.Rad2Deg;
				transform.Rotate(0f, Mathf.Clamp(yawRate, -maxYawRate, maxYawRate) * dt, 0f);
				Quaternion upright = Quaternion.Euler(0f, transform.eulerAngles.y, 0f);
				transform.rotation = Quaternion.Lerp(transform.rotation, upright, 8f * dt);
			}
			// The velocity is rebuilt along the rotated forward axis so the motion follows the new
			// heading. The sideways slip, measured before the turn, shrinks by the grip factor.
			rb.velocity = transform.forward * speed + transform.up * rise + side * Mathf.Clamp01(1f - lateralGrip * dt);
		}

		float WheelBase()
		{
			// Both bounds start at 0, so the car's origin always counts: wheels at +1.3 and −1.2
			// give 2.5. Anything under 1.5, or no wheels at all, gives 1.5, which keeps the yaw
			// division away from zero.
			float front = 0f, back = 0f;
			foreach (Wheel w in wheels)
			{
				float z = Vector3.Dot(w.transform.position - transform.position, transform.forward);
				front = Mathf.Max(front, z);
				back = Mathf.Min(back, z);
			}
			return Mathf.Max(front - back, 1.5f);
		}

		void OnCollisionEnter(Collision collision)
		{
			bodyContactStep = physicsStep;
		}

		void OnCollisionStay(Collision collision)
		{
			bodyContactStep = physicsStep;
			// Only a Ground-tagged contact sets the base isOnGround flag, and nothing in this
			// class clears it.
			if (collision.transform.tag == "Ground")
			{
				isOnGround = true;
			}
		}

		public void HoldAtStop()
		{
			holdFrame = Time.frameCount;
			Rigidbody rb = body;
			if (rb && !rb.isKinematic)
			{
				rb.velocity = new Vector3(0f, Mathf.Min(rb.velocity.y, 0f), 0f);
			}
		}

		public override void DoTurbo()
		{
			DoTurbo(turboDuration);
		}

		public void DoTurbo(float seconds)
		{
			// This replaces a running turbo's end time rather than extending it: with 1 s left,
			// DoTurbo(2) ends the turbo 2 s from now.
			turboEndTime = Time.time + seconds;
			speedInputState = SpeedInputState.Turbo;
		}

		// Half the top speed for slowMotionDuration.
		public override void DoSlowMotion()
		{
			slowMotionEndTime = Time.time + slowMotionDuration;
		}

		public override void Brake()
		{
			turboEndTime = 0f;
			base.Brake();
		}

		public bool DoJump()
		{
			if (!anyWheelOnGround) return false;
			body.velocity += Vector3.up * jumpSpeed;
			return true;
		}

		public override void DoStunt()
		{
			DoStunt(3f);
		}

		// A hop and one full turn about the car's up axis over the given time.
		public void DoStunt(float seconds)
		{
			if (base.isDoingStunt) return;
			DoJump();
			base.isDoingStunt = true;
			stuntEndTime = Time.time + seconds;
			// The stunt makes one full turn over the given time, so 3 s gives 120° per second, and
			// the 0.1 s floor caps the rate at 3600.
			stuntYawRate = 360f / Mathf.Max(seconds, 0.1f);
		}

		public void Honk()
		{
			if (hornClip)
			{
				AudioSource.PlayClipAtPoint(hornClip, transform.position);
			}
		}

		public void ToggleLights()
		{
			foreach (Light l in GetComponentsInChildren<Light>(true))
			{
				// The walk goes all the way to the scene root, past the car, so lights under any
				// SirenContainer are left to the sirens and only the other lights flip.
				Transform t = l.transform;
				while (t && !t.GetComponent<SirenContainer>()) t = t.parent;
				if (!t)
				{
					l.enabled = !l.enabled;
				}
			}
		}

		public void ToggleSirens()
		{
			if (sirenContainer && sirenContainer.gameObject.activeSelf) TurnSirensOff();
			else TurnSirensOn();
		}

		public void TurnSirensOn()
		{
			SetSirens(true);
		}

		public void TurnSirensOff()
		{
			SetSirens(false);
		}

		void SetSirens(bool on)
		{
			if (!sirenContainer) return;
			sirenContainer.gameObject.SetActive(on);
			AudioSource sound = sirenContainer.GetComponent<AudioSource>();
			if (!sound) return;
			if (on)
			{
				sound.loop = true;
				sound.Play();
			}
			else
			{
				sound.Stop();
			}
		}

		public void DoResetVehicle(Vector3 position, Vector3 eulers)
		{
			transform.position = position;
			transform.eulerAngles = eulers;
			Rigidbody rb = body;
			if (rb && !rb.isKinematic)
			{
				rb.velocity = rb.angularVelocity = Vector3.zero;
			}
			steerInput = accelInput = turboEndTime = slowMotionEndTime = 0f;
			isTurboItem = isTurboRamp = base.isDoingStunt = false;
			speedInputState = SpeedInputState.None;
			RiderMount rider = GetComponent<RiderMount>();
			if (rider && rider.riderInstance)
			{
				rider.Reset();
			}
			CarCrashDetection crash = GetComponent<CarCrashDetection>();
			if (crash)
			{
				crash.ResetVelocityTracking();
			}
		}
	}
}

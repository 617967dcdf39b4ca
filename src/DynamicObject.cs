/*
 * Base for physics-driven movers: callers push axis values and speed commands into protected
 * state, and subclasses override the virtual methods to read and act on it. Speed commands
 * overwrite a single SpeedInputState, so the last of Brake, Accelerate or DoTurbo wins until
 * ResetInput clears it. Invincibility is time-based, and the velocity helpers read the attached
 * Rigidbody.
 */
using UnityEngine;

public class DynamicObject : MonoBehaviour
{
   public enum SpeedInputState { None = 0, Braking = 1, Accelerating = 2, Turbo = 3 };
   public Vector3 startPosition{ get; protected set;}
   public Vector3 startRotation {get; protected set;}

   protected SpeedInputState speedInputState;
   protected float horizontalInput = 0f;
   protected float verticalInput = 0f;
   protected Vector3 targetEulers;
   protected bool isTurboRamp;
   protected bool isTurboItem;
   protected bool isDoingStunt;
   protected bool isAttacking;

   public bool isOnGround;

   protected Vector3 rotationBasis;
   /// <summary>
   /// Starting far in the past keeps isInvincible false at launch: Time.time 0 is past -1000 + 6 =
   /// -994.
   /// </summary>
   protected float invincibilityStartTime = -1000;
   public float invincibilityDuration = 6;

   /// <summary>
   /// Holds -1 on every axis until SetRotationLimits replaces it.
   /// </summary>
   protected Vector3 rotationLimits = new Vector3(-1,-1,-1);

   public virtual void AssignAxisInputValues(float horizontal, float vertical)
   {
      horizontalInput = horizontal;
      verticalInput = vertical;
   }
   
   /// <summary>
   /// Clears axes, speed state and attacking, but leaves the turbo, stunt and ground flags as they
   /// were.
   /// </summary>
   public virtual void ResetInput()
   {
      horizontalInput = 0;
      verticalInput = 0;

      speedInputState = SpeedInputState.None;
      isAttacking = false;
   }

   public virtual void UpdateInput()
   {
      ResetInput();
   }

   public virtual void Brake()
   {
      speedInputState = SpeedInputState.Braking;
   }

   public virtual void Accelerate()
   {
      speedInputState = SpeedInputState.Accelerating;
   }

   public virtual void DoTurbo()
   {
      speedInputState = SpeedInputState.Turbo;
   }
   
   public void DoTurboRamp(Quaternion rotation)
   {
      transform.rotation = rotation;

      isTurboItem = true;
      isTurboRamp = true;

      speedInputState = SpeedInputState.Turbo;

      // The ramp rotation is applied immediately and also kept in targetEulers.
      targetEulers = rotation.eulerAngles;
   }

   public bool isInvincible
   {
      get { return Time.time <= invincibilityStartTime + invincibilityDuration; }
   }

   public virtual void DoInvincibility()
   {
      invincibilityStartTime = Time.time;
      DoTurboItem();
   }
   
   public virtual void DoSlowMotion()
   {
   }
   
   public void DoTurboItem()
   {
      isTurboItem = true;
      speedInputState = SpeedInputState.Turbo;
   }
   
   public virtual void DoStunt()
   {
      isDoingStunt = true;
   }
   
   public virtual void Attack()
   {
      isAttacking = true;
   }
   
   public virtual void DoExplosionImpact(float explosionForce, Vector3 explosionOrigin, float explosionMaxDistance)
   {
      Brake();
      GetComponent<Rigidbody>().AddExplosionForce(explosionForce, explosionOrigin, explosionMaxDistance);
   }
   
   void OnCollisionStay(Collision collision)
	{
		if(collision.transform.tag == "Ground")
			isOnGround = true;
	}
   
   public void SetRotationLimits(Vector3 newBasis, Vector3 newLimits)
   {
      rotationBasis = newBasis;
      rotationLimits = newLimits;
   }

   /// <summary>
   /// The parameters shadow the fields of the same name and are passed straight on to
   /// SetRotationLimits.
   /// </summary>
   public void SetRigidbodyLimits(Vector3 rotationBasis, Vector3 rotationLimits, RigidbodyConstraints constraints)
   {
      SetRotationLimits(rotationBasis, rotationLimits);
      
      if(GetComponent<Rigidbody>().constraints != constraints)
         GetComponent<Rigidbody>().constraints = constraints;
   }
   
   public Vector3 forwardVelocityVector
   {
      get
      {
	      return transform.InverseTransformDirection(GetComponent<Rigidbody>().velocity);
      }
   }
   
   public float forwardVelocityMagnitude
   {
      get
      {
	      // InverseTransformDirection keeps a vector's length, so this is the full speed including
	      // sideways and vertical motion, not just the forward part.
	      return transform.InverseTransformDirection(GetComponent<Rigidbody>().velocity).magnitude;
      }
   }
}

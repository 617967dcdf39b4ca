/*
 * Detects crashes for a car in two ways and reports each one to a RiderMount on the same object,
 * if there is one, passing the velocity from the previous physics step. The first way is a drop in
 * squared speed between two FixedUpdate steps that exceeds the threshold squared. The second is a
 * hit on the collider named "RiderCollider" while no wheel touches the ground.
 */
using UnityEngine;
using UnitySampleAssets.Vehicles.Car;

public class CarCrashDetection : MonoBehaviour {

    CarController car;

    Vector3 oldVelocityVector;

    /// <summary>
    /// float.MinValue marks tracking as uninitialised, so FixedUpdate takes a fresh baseline and
    /// skips the crash check for that step.
    /// </summary>
    float oldVelocity = float.MinValue;
    float crashThreshold = 16;

    void OnEnable()
    {
        ResetVelocityTracking();
    }

    void Start()
    {
        ResetVelocityTracking();
    }

    void Awake()
    {
        ResetVelocityTracking();
    }

    public void ResetVelocityTracking()
    {
        car = GetComponent<CarController>();
        oldVelocity = GetComponent<Rigidbody>().velocity.sqrMagnitude;
        oldVelocityVector = GetComponent<Rigidbody>().velocity;
    }

    void FixedUpdate()
    {
        if (oldVelocity == float.MinValue)
        {
            ResetVelocityTracking();
            return;
        }
        // Compares squared speeds, not speeds: going from 20 to 10 gives 400 - 100 = 300, which is
        // over 256, so it counts as a crash.
        if (oldVelocity - GetComponent<Rigidbody>().velocity.sqrMagnitude > crashThreshold * crashThreshold)
        {
            Debug.Log("Crash from velocity");

            RiderMount mount = GetComponent<RiderMount>();
            if (mount)
            {
                mount.DoCrash(oldVelocityVector);
            }
        }
        // Stored after the check, so the next step compares against this step's velocity.
        oldVelocityVector = GetComponent<Rigidbody>().velocity;
        oldVelocity = GetComponent<Rigidbody>().velocity.sqrMagnitude;
    }

    void OnCollisionEnter(Collision collision)
    {
        if (!car.anyWheelOnGround)
        {
            // Only the first contact point is examined.
            if (collision.contacts[0].thisCollider.name == "RiderCollider")
            {
                Debug.Log("Crash from rider hit while not on the ground");

                RiderMount mount = GetComponent<RiderMount>();
                if (mount)
                {
                    mount.DoCrash(oldVelocityVector);
                }
            }
        }
    }
}

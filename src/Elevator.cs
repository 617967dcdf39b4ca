/*
 * Moves the attached Rigidbody each physics step along a looping path around where it started,
 * each axis swinging by motionRange at its own cycleRate.
 */
using UnityEngine;

public class Elevator : MonoBehaviour
{
    private Vector3 startPosition;
    public Vector3 motionRange = new Vector3(0, 10, 0);
    public Vector3 cycleRate = new Vector3(1, 1, 1);
    public float cycleOffset = 0;

    void Start()
    {
        startPosition = transform.position;
    }

    void FixedUpdate()
    {
        // X uses sine but Y and Z use cosine, so with cycleOffset 0 the body starts offset by
        // motionRange.y and motionRange.z.
        GetComponent<Rigidbody>().MovePosition(startPosition + new Vector3(
            motionRange.x * Mathf.Sin(Time.time*cycleRate.x + cycleOffset),
            motionRange.y * Mathf.Cos(Time.time*cycleRate.y + cycleOffset),
            motionRange.z * Mathf.Cos(Time.time*cycleRate.z + cycleOffset)
            ));
    }
}

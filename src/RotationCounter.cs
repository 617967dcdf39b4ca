/*
 * Sums signed turning about each axis in degrees. Each frame it projects forward (for X and Y) or
 * up (for Z) onto the plane of that axis, takes the angle to the previous projection, and signs it
 * by that axis component of their cross product. Reset zeroes the totals and seeds all three
 * references; Start seeds only Y.
 */
using UnityEngine;

/** Counts how much a vehicle has turned each way for rider leaning calculation */
public class RotationCounter : MonoBehaviour 
{
    float totalRotationX = 0.0f;
    float totalRotationY = 0.0f;
    float totalRotationZ = 0.0f;

    Vector3 lastPointY;
    Vector3 lastPointX;
    Vector3 lastPointZ;

	void Start () 
    {
		lastPointY = transform.TransformDirection(Vector3.forward);
		lastPointY.y = 0.0f;
	}

    public Vector3 rotationCounter
    {
        get { return new Vector3(totalRotationX, totalRotationY, totalRotationZ); }
    }

    public void Reset()
    {
        totalRotationX = totalRotationY = totalRotationZ = 0.0f;

        lastPointX = transform.forward;
        lastPointX.x = 0.0f;

        lastPointY = transform.forward;
        lastPointY.y = 0.0f;

        lastPointZ = transform.up;
        lastPointZ.z = 0.0f;
    }
	
	void Update () 
    {
        UpdateRotationX();
        UpdateRotationY();
        UpdateRotationZ();
	}
	
    void UpdateRotationX()
	{
        Debug.DrawLine(transform.position, transform.position + transform.forward * 2.0f, Color.red);

        Vector3 newPoint = transform.forward;
		newPoint.x = 0;
		
		// Angle returns 0 to 180, so the check below skips only a +180 step. Example: forward
		// moving from (0,0,1) to (0,0.1,1) gives a cross of (-0.1,0,0), so about -5.7 degrees is
		// added to X.
		float delta = Vector3.Angle(lastPointX, newPoint);
        if (Vector3.Cross(lastPointX, newPoint).x < 0) // check if the angle is positive or negative
			delta *= -1; //negative angle	
	
		if( delta < 180 )
		    totalRotationX += delta;
		
		lastPointX = newPoint;
    }

    void UpdateRotationY()
    {
        Vector3 newPoint = transform.forward;
        newPoint.y = 0;

        // Turning forward from (0,0,1) to (1,0,1) gives a cross y of 1, adding +45.
        float delta = Vector3.Angle(lastPointY, newPoint);
        if (Vector3.Cross(lastPointY, newPoint).y < 0) // check if the angle is positive or negative
            delta *= -1; //negative angle	

        if (delta < 180)
            totalRotationY += delta;

        lastPointY = newPoint;
    }

    void UpdateRotationZ()
    {
        Debug.DrawLine(transform.position, transform.position + transform.up * 2.0f, Color.yellow);

        Vector3 newPoint = transform.up;
        newPoint.z = 0;

        float delta = Vector3.Angle(lastPointZ, newPoint);
        if (Vector3.Cross(lastPointZ, newPoint).z < 0) // check if the angle is positive or negative
            delta *= -1; //negative angle	

        if (delta < 180)
            totalRotationZ += delta;

        lastPointZ = newPoint;
    }

	void OnGUI()
    {
	}
}

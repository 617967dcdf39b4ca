using UnityEngine;

//The LerpAngle class utilizes the LerpAngle method from the Mathf class to assign a Euler-Angle to an object. The Vector3 eulerTarget is utilized in the LerpAngle method
//to take on the value that the eulerTarget Vector3 takes on.
public class LerpAngle : MonoBehaviour {

    public Vector3 eulerTarget;

    public float lerpRate = 0.1F;


	void Update ()
    {
        Vector3 target = eulerTarget;

        // LerpAngle takes the shorter way round, so from 350 toward 10 it returns 352 (a tenth of
        // the 20-degree gap) instead of turning back through 180.
        target.x = Mathf.LerpAngle(transform.eulerAngles.x, eulerTarget.x, lerpRate);
        target.y = Mathf.LerpAngle(transform.eulerAngles.y, eulerTarget.y, lerpRate);
        target.z = Mathf.LerpAngle(transform.eulerAngles.z, eulerTarget.z, lerpRate);

        transform.eulerAngles = target;
	}

}

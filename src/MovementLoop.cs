/*
 * Moves the object at a constant velocity. On each axis with a nonzero range, the object wraps
 * back by that range once it strays more than the range from its start, so it sweeps over the same
 * stretch repeatedly.
 */
using UnityEngine;

public class MovementLoop : MonoBehaviour {
    public Vector3 velocity;
    public Vector3 movementRange;

    private Vector3 startPosition;

    // Use this for initialization
    void Start () {
	    startPosition = transform.position;
	}
	
	// Update is called once per frame
	void Update () {
	    transform.position += velocity * Time.deltaTime;
        Vector3 position = transform.position;

        // Example: with a range of 4 and a start x of 0, reaching x 4.1 wraps the object to 0.1; a
        // zero range skips the axis, so the object drifts along it freely.
        if (movementRange.x != 0)
        {
            if (position.x - startPosition.x > movementRange.x)
                position.x -= movementRange.x;
            if (position.x - startPosition.x < -movementRange.x)
                position.x += movementRange.x;
        }
        if (movementRange.y != 0)
        {
            if (position.y - startPosition.y > movementRange.y)
                position.y -= movementRange.y;
            if (position.y - startPosition.y < -movementRange.y)
                position.y += movementRange.y;
        }
        if (movementRange.z != 0)
        {
            if (position.z - startPosition.z > movementRange.z)
                position.z -= movementRange.z;
            if (position.z - startPosition.z < -movementRange.z)
                position.z += movementRange.z;
        }

        transform.position = position;
    }
}

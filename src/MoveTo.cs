using UnityEngine;

//This MoveTo class gives the target of its attention a variety of different ways of moving in the game space. The enum Timing defines
//in which update loop the movement is calculated. The target object can easily switch
//to a different space it moves toward by using the public void MoveInToNewPosition(), and it can either use local position or 
//global positioning--this is determined by the bool useLocalPosition. 

public class MoveTo : MonoBehaviour {

	public enum Timing {Update, LateUpdate, FixedUpdate}
	public float rate = 1;
	public bool smooth;
	public bool useLocalPosition;
	public Timing timing;

	Vector3 _moveBackPosition;
	public Vector3 moveBackPosition {
		get {
			return _moveBackPosition;
		}
		set {
			// If the object is heading for the old back position, it follows the new value.
			// Otherwise its current destination is kept.
			if (_moveBackPosition == movingToPosition) {
				movingToPosition = value;
			}
			_moveBackPosition = value;
		}
	}
	Vector3 _moveToTargetPosition;
	public Vector3 moveToTargetPosition {
		get {
			return _moveToTargetPosition;
		}
		set {
			// This uses the same rule as moveBackPosition: only a destination equal to the old
			// value is redirected.
			if (_moveToTargetPosition == movingToPosition) {
				movingToPosition = value;
			}
			_moveToTargetPosition = value;
		}
	}
	/// <summary>
	/// This is read only in Awake. Later changes go through moveToTargetPosition.
	/// </summary>
	[SerializeField]
	Vector3 targetPosition;
	Vector3 movingToPosition;

	float moveBackTime = 0f;

	Vector3 velocity;

	void Awake ()
	{
		// All stored positions are in the space chosen here, so useLocalPosition should stay as it
		// was at Awake.
		if (useLocalPosition) {
			moveBackPosition = transform.localPosition;
		} else {
			moveBackPosition = transform.position;
		}
		moveToTargetPosition = targetPosition;
		// -1 means no timed return, so the object heads for targetPosition and stays there.
		MoveIn (-1);
	}

	void Update ()
	{
		if (timing == Timing.Update) {
			UpdateMoveTo ();
		}
	}
	
	void FixedUpdate ()
	{
		if (timing == Timing.FixedUpdate) {
			UpdateMoveTo ();
		}
	}
	
	void LateUpdate ()
	{
		if (timing == Timing.LateUpdate) {
			UpdateMoveTo ();
		}
	}

    //This method is used to return to the previously assigned moveBackPosition
	public void MoveBackToStart ()
	{
		movingToPosition = moveBackPosition;
	}

    //This method is used to change the space that the object will move toward from the origin. 
	public void MoveInToNewPosition (Vector3 newPosition, float moveOutDuration = -1)
	{
		moveToTargetPosition = newPosition;
		MoveIn (moveOutDuration);
	}

    //This method sets the moveBackTime in order to determine how long to wait before moving back
    //to the (assigned) position it originally moved from. Once it has been determined that moveOutDuration is larger than
    //0, it takes the current time in the game and adds it to the moveOutDuration, giving the time at which
    //the object moves back. 
	public void MoveIn (float moveOutDuration = -1)
	{
		movingToPosition = moveToTargetPosition;
		// This clears any pending return, so a new MoveIn cancels an earlier timer.
		moveBackTime = -1;

		// A duration of zero or less means the object never returns on its own.
		if (moveOutDuration > 0) {
			moveBackTime = Time.time + moveOutDuration;
		}
	}

    //This method is the meat of the program. It moves the object back once the moveBackTime has passed, and then
    //moves the object toward movingToPosition, either smoothly with SmoothDamp or with Lerp, in local or
    //global space. 
    void UpdateMoveTo ()
	{
		// A moveBackTime above 0 marks an armed timer, and it fires only once.
		if (moveBackTime > 0 && Time.time > moveBackTime) {
			moveBackTime = -1;
			MoveBackToStart ();
		}

		if (useLocalPosition) {
			if (smooth) {
				// rate is the SmoothDamp smoothing time in seconds. velocity carries over between
				// calls and is shared by both spaces.
				transform.localPosition = Vector3.SmoothDamp (transform.localPosition, movingToPosition, ref velocity, rate);
			} else {
				// Each step closes rate*deltaTime of the remaining gap. For example, rate 1 at 60
				// fps closes 1/60 per frame, and a product of 1 or more snaps to the target.
				transform.localPosition = Vector3.Lerp (transform.localPosition, movingToPosition, rate * Time.deltaTime);
			}
		} else {
			if (smooth) {
				transform.position = Vector3.SmoothDamp (transform.position, movingToPosition, ref velocity, rate);
			} else {
				transform.position = Vector3.Lerp (transform.position, movingToPosition, rate * Time.deltaTime);
			}
		}

	}

}

/*
 * Turns a 3D object with a collider into a screen button that can also be dragged. IsHeld is the
 * core test: it checks that the object is active and not fully transparent, then looks at touches,
 * the left mouse button and an optional named input button, and records where on the object the
 * press began. IsTapped wraps IsHeld, and IsMouseOver wraps the hit test
 * IsScreenPointInColliderXY, which pairs an enlarged XY bounds check with a raycast. Each frame
 * Update clears the shared Button2D.externalTapHeld flag once nothing is pressed. For draggable
 * objects it also moves the object under the pointer, while the static buttonBeingDragged keeps
 * drags to one object at a time.
 */
using UnityEngine;
using System;

public class ButtonIn3D : MonoBehaviour {
	public bool isDragable;
	/// <summary>
	/// Shared by all instances: it holds the object being dragged when isOneAtATimeDrag is set, and
	/// other such objects ignore their own hold while it is set.
	/// </summary>
	static ButtonIn3D buttonBeingDragged;
	public bool isOneAtATimeDrag = true;
	public Camera inputCamera;
	/// <summary>
	/// True while a press that started on this object goes on. IsHeld only clears it up front when
	/// isDragable is false, so a draggable object keeps its hold after the pointer leaves the
	/// collider.
	/// </summary>
	private bool wasHeld;
	/// <summary>
	/// World XY offset from the object's position to where the press first landed, with z zeroed.
	/// UpdateDragPosition subtracts it so the object keeps its grip point and does not jump to
	/// centre.
	/// </summary>
	private Vector3 holdOffset;
	private Vector3 holdPosition;
	/// <summary>
	/// Index of the touch that started the hold; only that touch keeps updating holdPosition.
	/// </summary>
	private int wasHeldIndex = -1;
	/// <summary>
	/// Name of an input manager button that also counts as a press; an empty string turns the check
	/// off.
	/// </summary>
	public string keyMappingName = string.Empty;
	void Start() {
		if (inputCamera == null) {
			inputCamera = Camera.main;
		}
	}


	//This function takes a 3d collider object, checks it's bounds on the XY plane, and sees if a
	//point on that XY plane is inside the object
	public bool IsScreenPointInColliderXY(Collider test, Vector3 screenPoint, bool showDebug) {
				
		//Double size tap zones
		Bounds testBounds = new Bounds(test.bounds.center, test.bounds.size * 2);
		
		
		if (inputCamera == null) {
			inputCamera = Camera.main;
		}


		// Sets the depth to the straight-line distance from the camera to the bounds centre, so
		// the converted world point lies about as far away as the object.
		screenPoint.z = (test.bounds.center - inputCamera.transform.position).magnitude;
						
		Vector3 worldPoint = inputCamera.ScreenToWorldPoint(screenPoint);

		// The enlarged bounds are a quick first filter. Doubling the size doubles the extents, so
		// a 1x1 box at the origin accepts X and Y from -1 to 1. A point that passes still needs
		// the raycast below.
		if (IsWorldPointInColliderXY(test, testBounds, worldPoint, showDebug)) {
			RaycastHit hit;
			// Bit shift the index of the object's layer to get a bit mask
			
			int layerMask = 1 << gameObject.layer;
			
			
			// The ray sees only colliders on this object's layer. An object in front on another
			// layer does not block the press, but one in front on the same layer makes it miss.
			if (Physics.Raycast(inputCamera.ScreenPointToRay(screenPoint), out hit, Mathf.Infinity, layerMask)) {
				if (hit.collider.gameObject == this.gameObject) {
					if (showDebug) {
						Debug.Log("ButtonIn3D::IsScreenPointInColliderXY - button hit!");
					}
					return true;
				}
				else if (showDebug) {
					Debug.Log("ButtonIn3D::IsScreenPointInColliderXY - button miss.  Hit '" + hit.collider.name + "' instead.");
				}
			}
		}

		return false;
	}
	
	/// <summary>
	/// Compares only X and Y with the given bounds, so depth never changes the result, and points
	/// exactly on an edge count as inside. The debug messages print the collider's own bounds, not
	/// the enlarged bounds passed in.
	/// </summary>
	public static bool IsWorldPointInColliderXY(Collider test, Bounds bounds, Vector3 worldPoint, bool showDebug) {

		if (worldPoint.x < bounds.min.x) {
			if (showDebug) {
				Debug.Log("ButtonIn3D::IsWorldPointInColliderXY point is OUTSIDE collider '" + test.name + "' in -X direction.\nWorld point: " + worldPoint + " - bounds: " + test.bounds);
			}
						return false;
		}
		if (worldPoint.y < bounds.min.y) {
			if (showDebug) {
				Debug.Log("ButtonIn3D::IsWorldPointInColliderXY point is OUTSIDE collider '" + test.name + "' in -Y direction.\nWorld point: " + worldPoint + " - bounds: " + test.bounds);
			}
						return false;
		}
		if (worldPoint.x > bounds.max.x) {
			if (showDebug) {
				Debug.Log("ButtonIn3D::IsWorldPointInColliderXY point is OUTSIDE collider '" + test.name + "' in +X direction.\nWorld point: " + worldPoint + " - bounds: " + test.bounds);
			}
			return false;
		}
		if (worldPoint.y > bounds.max.y) {
			if (showDebug) {
				Debug.Log("ButtonIn3D::IsWorldPointInColliderXY point is OUTSIDE collider '" + test.name + "' in +Y direction.\nWorld point: " + worldPoint + " - bounds: " + test.bounds);
			}
			return false;
		}
		
		if (showDebug) {
			Debug.Log("ButtonIn3D::IsWorldPointInColliderXY point is in collider '" + test.name + "'");
		}
		return true;
	}

	//Given a point in 3D space, this determines whether it is within the collider space
	public static bool IsInside(Collider test, Vector3 point) {
		Vector3 center;
		Vector3 direction; 
		Ray ray;
		RaycastHit hitInfo;
		bool hit;
		
		// Use the bounds instead of the actual collider, for better performance.
		center = test.bounds.center;
		direction = center - point; 
		ray = new Ray(point, direction); 
		// Casts from the point towards the bounds centre, no farther than that distance. It
		// returns true when the collider is not crossed on the way.
		hit = test.Raycast(ray, out hitInfo, direction.magnitude);
		return !hit;
	}
	public void Update() {		
		if (inputCamera == null) {
			inputCamera = Camera.main;
		}
	
		// Releases the shared flag only when no touch is present and the left mouse button is up,
		// so in a later frame any button can start a new press.
		if (Button2D.externalTapHeld) {
			bool anyTouchOrMouseHeld = false;
			for (int i = 0; i < Input.touchCount; ++i) {
				anyTouchOrMouseHeld = true;
			}
			if (Input.GetMouseButton(0)) {
				anyTouchOrMouseHeld = true;
			}
			if (anyTouchOrMouseHeld == false) {
				Button2D.externalTapHeld = false;
			}
		
		}
		
		// Draggable objects run their own hold test here every frame.
		if (isDragable) {
			UpdateDragPosition();
		}
	}
	
	//This helps if you want to pin an object to touch, like if you are touching a screen
	//and dragging a cup/card etc. This will help it stay pinned to your touch (or mouse)
	public void PinToInput() {
				
		if (GetComponent<Rigidbody>()) {
			if (!GetComponent<Rigidbody>().isKinematic) {
				GetComponent<Rigidbody>().velocity = Vector3.zero;
			}
			GetComponent<Rigidbody>().useGravity = false;
		}
		
		
		
		// When any touch is present, the first touch is used instead of the mouse.
		Vector3 inputPoint = Input.mousePosition;
		if (Input.touchCount > 0) {
			Touch first = Input.GetTouch(0);
			inputPoint = first.position;
		}
		
		// The depth given to ScreenToWorldPoint is the z difference between the object and the
		// camera, so the point lands on the object's z plane.
		inputPoint.z = transform.position.z - inputCamera.transform.position.z;
		inputPoint = inputCamera.ScreenToWorldPoint(inputPoint);
		
		//Restore the object's own depth
		inputPoint.z = transform.position.z;
		
		// A zero offset centres the object on the pointer. Setting wasHeld lets the next IsHeld
		// call on a draggable object keep following.
		holdOffset = Vector3.zero;
		holdPosition = transform.position = inputPoint;
		
		wasHeld = true;
	}
	
	//This provides simpler "ismouse over functionality"
	public bool IsMouseOver( bool showDebug = false ) {
		return IsScreenPointInColliderXY(GetComponent<Collider>(), Input.mousePosition, showDebug);
	}
	
	public bool IsTapped(bool showDebug = false) {
		if (gameObject.activeSelf == false) {
			return false;
		}
		
		// With setOnlyOnDown, IsHeld starts a hold only on the frame a touch begins or the mouse
		// button goes down.
		if (IsHeld(true, showDebug)) {
			Button2D.externalTapHeld = true;
			return true;
		}
		else {
			return false;
		}
	}
	
	public bool IsHeld(bool setOnlyOnDown = false, bool showDebug = false) {
		
		if (gameObject.activeSelf == false) {
			if (showDebug) {
				Debug.Log ("ButtonIn3D::IsHeld '" + name + "' - gameobject is disabled.  Returning false");
			}
			wasHeld = false;
			return false;
		}
		
		Color currentColor = Color.white;
		
		if (GetComponent<Renderer>()) {
			if (GetComponent<Renderer>().material.HasProperty("_Color")) {
				currentColor = GetComponent<Renderer>().material.color;
			}
			else if (GetComponent<Renderer>().material.HasProperty("_TintColor")) {
				currentColor = GetComponent<Renderer>().material.GetColor("_TintColor");
			}
		}
		
		// A renderer whose colour alpha is 0 counts as hidden and never reports a press. An object
		// without a renderer skips this check.
		if (GetComponent<Renderer>() && currentColor.a == 0) {
			if (showDebug) {
				Debug.Log ("ButtonIn3D::IsHeld '" + name + "' - gameobject is transparent.  Returning false");
			}
			wasHeld = false;
			return false;
		}
		
		// Another button already owns the current press, so this one cannot start a hold. A hold
		// that this object already has still passes.
		if (Button2D.externalTapHeld && !wasHeld) {
			if (showDebug) {
				Debug.Log ("ButtonIn3D::IsHeld '" + name + "' - externalTapHeld.  Returning false");
			}
			wasHeld = false;
			return false;
		}
		
		// Non-draggable objects test the collider again on each call, so their hold ends as soon
		// as the pointer leaves.
		if (!isDragable) {
			wasHeld = false;
		}
		
		for(int i = 0; i < Input.touchCount; ++i) {

			if(IsScreenPointInColliderXY(GetComponent<Collider>(), Input.GetTouch(i).position, showDebug) && wasHeld == false) {
				if (Input.GetTouch(i).phase == TouchPhase.Began || setOnlyOnDown == false) {
					// Example: the object is at (2,0,5) and the touch maps to world (2.5,1,5), so
					// the offset becomes (0.5,1,0). A later touch at world (4,2) then places the
					// object at (3.5,1,5).
					holdOffset = Input.GetTouch(i).position;
					holdOffset.z = transform.position.z - inputCamera.transform.position.z;
					holdOffset = inputCamera.ScreenToWorldPoint(holdOffset);
					holdOffset = holdOffset - transform.position;
					holdOffset.z = 0;
					wasHeld = true;
					wasHeldIndex = i;
				}
			}
			
			// Keeps the hold for the recorded touch and returns at once, so the mouse and key
			// checks are skipped while it lasts.
			if (i == wasHeldIndex && wasHeld) {
				holdPosition = Input.GetTouch(i).position;
				holdPosition.z = transform.position.z - inputCamera.transform.position.z;
				holdPosition = inputCamera.ScreenToWorldPoint(holdPosition);
				//Restore the object's own depth
				holdPosition.z = transform.position.z;
				Button2D.externalTapHeld = true;
				return true;
			}
		}
		
		// With setOnlyOnDown only the frame the button goes down counts; otherwise every frame it
		// is held counts.
		if ((setOnlyOnDown && Input.GetMouseButtonDown(0)) ||
		    (!setOnlyOnDown && Input.GetMouseButton(0))) {
			
			if (IsScreenPointInColliderXY(GetComponent<Collider>(), Input.mousePosition, showDebug) && wasHeld == false) {
				if (showDebug) {
					Debug.Log ("ButtonIn3D - WASCLICKED: " + name + " - setOnlyOnDown: " + setOnlyOnDown + " - MouseButtonDown: " + Input.GetMouseButtonDown(0));
				}
				holdOffset = Input.mousePosition;
				holdOffset.z = transform.position.z - inputCamera.transform.position.z;
				holdOffset = inputCamera.ScreenToWorldPoint(holdOffset);
				holdOffset = holdOffset - transform.position;
				holdOffset.z = 0;
				
				wasHeld = true;
				
			}
			else if (showDebug){
				Debug.Log ("ButtonIn3D - CLICK OUTSIDE COLLIDER OR WAS HELD: " + name + " - wasHeld: " + wasHeld + " - setOnlyOnDown: " + setOnlyOnDown + " - MouseButtonDown: " + Input.GetMouseButtonDown(0));
				
			}
			
			if (wasHeld) {
				holdPosition = Input.mousePosition;
				holdPosition.z = transform.position.z - inputCamera.transform.position.z;
				holdPosition = inputCamera.ScreenToWorldPoint(holdPosition);
				//Restore the object's own depth
				holdPosition.z = transform.position.z;
				Button2D.externalTapHeld = true;
				return true;
			}
		}
		// A key press sets no offset or position, so a drag by key uses whatever holdPosition was
		// last set.
		if (keyMappingName != string.Empty) {
			if ((setOnlyOnDown && Input.GetButtonDown(keyMappingName)) ||
			    (!setOnlyOnDown && Input.GetButton(keyMappingName))) {
				if (showDebug) {
					Debug.Log ("ButtonIn3D::IsHeld '" + name + "' - keyMappingName was HIT! Returning TRUE");
				}
				Button2D.externalTapHeld = true;
				wasHeld = true;
				return true;
			}
		}
		
		// Nothing is pressed, so the hold ends and the next press must start on the collider
		// again.
		wasHeld = false;
		return false;
	}
	
	public void UpdateDragPosition() {
		bool didDrag = false;
		if (isDragable) {
			
			if (IsHeld()) {
				// Another object owns the single drag slot, so this object stays where it is.
				if (isOneAtATimeDrag && buttonBeingDragged != this && buttonBeingDragged != null) {
					//We're already dragging something. Ignore.
				}
				else {
					if (isOneAtATimeDrag) {
						buttonBeingDragged = this;
					}
				
					if (GetComponent<Rigidbody>()) {
						if (!GetComponent<Rigidbody>().isKinematic) {
							GetComponent<Rigidbody>().velocity = Vector3.zero;
						}
						GetComponent<Rigidbody>().useGravity = false;
					}
					// The IsHeld call just above has refreshed holdPosition.
					transform.position = holdPosition - holdOffset;
					didDrag = true;
				}
			}
			else {
				if (buttonBeingDragged == this) {
					buttonBeingDragged = null;
				}
			}
		}
		// Gravity is turned on every frame the object is not dragged, including objects that were
		// never dragged. Velocity is left unchanged.
		if (!didDrag && GetComponent<Rigidbody>()) {
				GetComponent<Rigidbody>().useGravity = true;
		}
	}
}

/*
 * Turns a row of Button2D prefabs into a scrolling dock: Awake clones each prefab, stores the
 * clone back in the array and, if asked, starts an animated rewind to position zero. Each frame
 * Update either runs the rewind or reads mouse and touch drags on the dock's own GUITexture, then
 * places every button from the shared scrollPosition and scrolls the optional background quad.
 * Callers poll IsAnyButtonTapped, IsAnyButtonHeld and IsAnyButtonDraggedOut to react to the docked
 * clones.
 */
using UnityEngine;

public class ButtonDock : MonoBehaviour {
	
	public enum Orientation {
		Vertical,
		Horizontal
	}

	[System.Serializable]
	public class DockedButton {
		public Button2D button;
	}
	
	public DockedButton[] dockedButtonArray;
	public Orientation orientation;
	public SpriteAlignment alignment;
	public float buttonOffset = 0;
	public bool rewindOnStart = false;
	public GameObject scrollingBackgroundQuad = null; 
	
	private float scrollPosition;
	/// <summary>
	/// Screen-pixel edge taken from the last cloned button's rect (xMax when vertical, yMax when
	/// horizontal); a held button only counts as dragged out once the pointer reaches or passes it.
	/// </summary>
	private float buttonEdge;
	private bool isRewinding = false;
	private Button2D lastHeldButton = null;
	private bool wasTouchHeld = false;
	private bool wasMouseHeld = false;
	private float velocity = 0;
	private float lastVelocity = 0;
	private bool wasDragMouseHeld = false;
	private float lastSlowDownTime = 0;
	/// <summary>
	/// A z of -1 means no earlier mouse sample, so the first frame of a press only records the
	/// position and scrolls nothing.
	/// </summary>
	private Vector3 lastMousePosition = new Vector3(-1,-1,-1);
	private Vector2 lastTouchPosition = new Vector2(-1,-1);
	private int lastDragTouchIndex = -1;

	void Awake () {
		for (int i = 0; i < dockedButtonArray.Length; i++) {
			// make copy
			GameObject buttonCopy = Instantiate(dockedButtonArray[i].button.gameObject) as GameObject;

			// After this call the array holds the clone, not the prefab, so GetButton and the Is*
			// queries work on scene objects.
			AddButtonToDock (i, buttonCopy.GetComponent<Button2D>());
			
			if (orientation == Orientation.Vertical) {
				// update button edge
				buttonEdge = buttonCopy.GetComponent<GUITexture>().GetScreenRect().xMax;
			} else 
			if (orientation == Orientation.Horizontal) {
				// update button edge
				buttonEdge = buttonCopy.GetComponent<GUITexture>().GetScreenRect().yMax;
			}
		}

		if (rewindOnStart) {
			isRewinding = true;
			if (orientation == Orientation.Vertical) {
				// Rewind starts at the far end of the range and moves at half the content length
				// per second; 4 buttons at offset 0.5 give scrollPosition 1 and velocity -1,
				// reaching 0 in about one second.
				scrollPosition = dockedButtonArray.Length * buttonOffset - 1;
				velocity = -(dockedButtonArray.Length * buttonOffset) / 2;
			}
			else {
				scrollPosition = -(dockedButtonArray.Length * buttonOffset - 1);
				velocity = (dockedButtonArray.Length * buttonOffset) / 2;
			}
		}
	}
	
	public void AddButtonToDock(int i, Button2D button) {
		dockedButtonArray[i].button = button;
		UpdateButtonPosition(i);
		dockedButtonArray [i].button.isDragable = false;
	}
	
	public Button2D GetButton(int i) {
		return dockedButtonArray[i].button;
	}

	void Update () {
		if (isRewinding) {
			UpdateRewind();
		} else {
			UpdateDragPosition();
		}

		for (int i = 0; i < dockedButtonArray.Length; i++) {
			UpdateButtonPosition(i);
		}

		UpdateBackgroundQuad();
	}

	private void UpdateBackgroundQuad() {
		if (scrollingBackgroundQuad) {
			// calculate uv for material
			Vector2 uv = scrollingBackgroundQuad.GetComponent<Renderer>().material.mainTextureOffset;
			// C# remainder keeps the sign, so scrollPosition 0.5 gives -1.3 % 1 = -0.3 and the
			// offset stays within (-1, 1).
			uv.y = -scrollPosition * 2.6f;
			uv.y = uv.y % 1;
			scrollingBackgroundQuad.GetComponent<Renderer>().material.mainTextureOffset = uv;
			
			// update quad position to match the menu dock
			if (orientation == Orientation.Vertical) {
				Vector3 newPos = scrollingBackgroundQuad.transform.position;
				// The dock's position is scaled by the screen size and turned into a world point,
				// so the quad follows the dock horizontally at its own depth.
				Vector3 convertedPos = Camera.main.ScreenToWorldPoint (new Vector3 (transform.position.x*Screen.width, transform.position.y*Screen.height, newPos.z - Camera.main.transform.position.z));
				newPos.x = convertedPos.x;
				scrollingBackgroundQuad.transform.position = newPos;
			}
		}
	}
	
	private void UpdateButtonPosition(int i) {
		Vector3 newPos = transform.localPosition;

		// to make it appear in front of the quad
		newPos.z ++;
		
		if (orientation == Orientation.Vertical) {
			// Buttons are centred in slots of buttonOffset; with scrollPosition 0 and offset 0.25,
			// button 0 sits at y 0.875 and button 1 at 0.625, counting down from the top.
			// Horizontal docks count right from 0 instead.
			newPos.y = scrollPosition + 1 - buttonOffset * i - buttonOffset / 2;
		}
		else {
			newPos.x = scrollPosition + buttonOffset * i + buttonOffset / 2;
		}
		
		dockedButtonArray[i].button.transform.localPosition = newPos;
	}
	
	/// <summary>
	/// Expects at least one docked button, because element 0 is read before the loop; when nothing
	/// is tapped it returns false with that first button in the out value.
	/// </summary>
	public bool IsAnyButtonTapped(out Button2D selectedButton) {
		selectedButton = dockedButtonArray[0].button;
		for (int i = 0; i < dockedButtonArray.Length; i++) {
			if (dockedButtonArray[i].button.IsTapped()) {
				selectedButton = dockedButtonArray[i].button;
				return true;
			}
		}
		return false;
	}
	
	public bool IsAnyButtonHeld(out Button2D selectedButton) {
		selectedButton = dockedButtonArray[0].button;
		for (int i = 0; i < dockedButtonArray.Length; i++) {
			if (dockedButtonArray[i].button.IsHeld(false)) {
				selectedButton = dockedButtonArray[i].button;
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Works over several frames: while a button is held it records the button and whether mouse or
	/// touch held it and returns false; once the hold ends with input still down beyond buttonEdge,
	/// it returns true once with that button and the pointer position.
	/// </summary>
	public bool IsAnyButtonDraggedOut(out Button2D selectedButton, out Vector3 dragOutPosition) {
		selectedButton = null;
		dragOutPosition = Vector3.zero;
		// start dragging if button is held
		Button2D heldOutButton;
		if (IsAnyButtonHeld(out heldOutButton)) {
			lastHeldButton = heldOutButton;
			if (Input.GetMouseButton(0)) {
				wasMouseHeld = true;
			} else {
				wasTouchHeld = true;
			}
			return false;
		} else 
		if (wasMouseHeld || wasTouchHeld) {
			if (orientation == Orientation.Vertical) {
				if (wasMouseHeld) {
					if (Input.mousePosition.x < buttonEdge) {
						lastHeldButton = null;
						return false;
					}
				}
				if (wasTouchHeld && Input.touchCount > 0) {
					if (Input.touches[0].position.x < buttonEdge) {
						lastHeldButton = null;
						return false;
					}
				}
			} else
			if (orientation == Orientation.Horizontal) {
				if (wasMouseHeld) {
					if (Input.mousePosition.y < buttonEdge) {
						lastHeldButton = null;
						return false;
					}
				}
				if (wasTouchHeld && Input.touchCount > 0) {
					if (Input.touches[0].position.y < buttonEdge) {
						lastHeldButton = null;
						return false;
					}
				}
			}
			// Reaching here means the pointer is at or past the edge, so the drag counts as
			// leaving the dock.
			if (lastHeldButton != null) {
				if (Input.GetMouseButton(0) || Input.touchCount > 0) {
					selectedButton = lastHeldButton;
					dragOutPosition = Input.mousePosition;
					if (wasTouchHeld) {
						dragOutPosition = Input.touches[0].position;
					}
					lastHeldButton = null;
					return true;
				}
			}
			
			// The mouse and touch flags are cleared only after the input is released, so one hold
			// can still be reported on a later frame.
			if (!Input.GetMouseButton(0)) {
				wasMouseHeld = false;
			}
			if (Input.touchCount == 0) {
				wasTouchHeld = false;
			}
		}
		lastHeldButton = null;
		return false;
	}
	
	/// <summary>
	/// Pixel deltas are divided by the screen size, so a 48 pixel drag on a 480 pixel high screen
	/// scrolls a vertical dock by 0.1.
	/// </summary>
	void UpdateScrolling(Vector3 screenRelativeDelta) {
		screenRelativeDelta.x = screenRelativeDelta.x / Screen.width;
		screenRelativeDelta.y = screenRelativeDelta.y / Screen.height;
		
		float amount;
		if (orientation == Orientation.Vertical) {
			amount = screenRelativeDelta.y;
			scrollPosition += screenRelativeDelta.y;
		}
		else {
			amount = screenRelativeDelta.x;
			scrollPosition += screenRelativeDelta.x;
		}
		
		// Velocity takes the previous frame's amount, not this one, so on release the dock coasts
		// with the delta from one frame before.
		velocity = lastVelocity;
		lastVelocity = amount;
	}
	
	void UpdateRewind() {
		// Unlike drag coasting, rewind velocity is scaled by deltaTime, so it is in units per
		// second.
		scrollPosition += velocity * Time.deltaTime;
		if (orientation == Orientation.Vertical) {
			scrollPosition = Mathf.Clamp(scrollPosition, 0, Mathf.Max(0, dockedButtonArray.Length * buttonOffset - 1));
		} else {
			scrollPosition = Mathf.Clamp(scrollPosition, -Mathf.Max(0, dockedButtonArray.Length * buttonOffset - 1), 0);
		}
		
		
		// Rewind ends only when the clamp lands exactly on zero, the end both orientations move
		// toward.
		if (scrollPosition == 0) {
			isRewinding = false;
		}
	}
	
	void UpdateDragPosition() {
		bool isScrolling = false;

		// handle if the drag was initiated from a touch within the menu bar
		if (lastDragTouchIndex != -1) {
			// The drag follows one touch index; when fewer touches remain the drag ends and the
			// touch sentinel is restored.
			if (Input.touchCount > lastDragTouchIndex) {
				if (lastTouchPosition.x == -1) {
					lastTouchPosition = Input.GetTouch(lastDragTouchIndex).position;
				}
				Vector3 deltaTouchVector = new Vector3(Input.GetTouch(lastDragTouchIndex).position.x - lastTouchPosition.x, 
				                                       Input.GetTouch(lastDragTouchIndex).position.y - lastTouchPosition.y,
				                                       0);
				UpdateScrolling(deltaTouchVector);
				isScrolling = true;
				lastTouchPosition = Input.GetTouch(lastDragTouchIndex).position;
			} else {
				lastDragTouchIndex = -1;
				lastTouchPosition = new Vector2(-1,-1);
			}
		} else 
		// handle if the drag was initiated from a held down mouse within the menu bar
		if (wasDragMouseHeld) {
			if (Input.GetMouseButton(0)) {
				// delta = currentPosition - lastPosition
				Vector3 deltaMouseVector = Input.mousePosition - lastMousePosition;
				UpdateScrolling(deltaMouseVector);
				isScrolling = true;
			} else {
				wasDragMouseHeld = false;
			}
			lastMousePosition = Input.mousePosition;
		} else
		{
			bool containsTouch = false;
			int touchContainedIndex = -1;
			// If several touches hit the dock, the last one in the list is the one followed.
			for (int i = 0; i < Input.touchCount; i++){
				if (GetComponent<GUITexture>().HitTest(Input.GetTouch(i).position)) {
					containsTouch = true;
					touchContainedIndex = i;
				}
			}
			
			// initiate drag if a touch began in the menu bar
			if (containsTouch) {
				lastDragTouchIndex = touchContainedIndex;
				if (lastTouchPosition.x == -1) {
					lastTouchPosition = new Vector2(Input.GetTouch(lastDragTouchIndex).position.x - lastTouchPosition.x, 
					                                Input.GetTouch(lastDragTouchIndex).position.y - lastTouchPosition.y);
				}
				Vector3 deltaTouchVector = new Vector3(Input.GetTouch(lastDragTouchIndex).position.x - lastTouchPosition.x, 
				                                       Input.GetTouch(lastDragTouchIndex).position.y - lastTouchPosition.y,
				                                       0);
				UpdateScrolling(deltaTouchVector);
				isScrolling = true;
				lastTouchPosition = Input.GetTouch(lastDragTouchIndex).position;
			} else {
				lastTouchPosition = new Vector2(-1,-1);
			}
			
			// initiate drag if mouse held began in the menu bar
			if (Input.GetMouseButton(0)) {
				if (GetComponent<GUITexture>().HitTest(Input.mousePosition)) {
					// Mouse dragging only begins from the second held frame over the dock, once an
					// earlier sample exists.
					if (lastMousePosition.z != -1) {
						wasDragMouseHeld = true;
						// delta = currentPosition - lastPosition
						Vector3 deltaMouseVector = Input.mousePosition - lastMousePosition;
						UpdateScrolling(deltaMouseVector);
						isScrolling = true;
					}
					lastMousePosition = Input.mousePosition;
				} else {
					lastMousePosition = new Vector3(-1,-1,-1);
				}
			} else {
				lastMousePosition = new Vector3(-1,-1,-1);
			}
		}

		if (!isScrolling) {
			// While coasting, velocity is added once per frame, without deltaTime.
			scrollPosition += velocity;

			// gradually reducing velocity if not being dragged
			if (Time.time > lastSlowDownTime + .1f) {
				lastSlowDownTime = Time.time;
				if (Mathf.Abs(velocity) > .0001f) {
					if (velocity > 0) {
						velocity -= 0.05f * Time.deltaTime;
						if (velocity < 0) {
							// reset velocity
							velocity = 0;
						}
					} else if (velocity < 0) {
						velocity += 0.05f * Time.deltaTime;
						if (velocity > 0) {
							// reset velocity
							velocity = 0;
						}
					}
				} else {
					velocity = 0;
				}
			}
		}

		if (orientation == Orientation.Vertical) {
			// Vertical range is 0 to length * offset - 1; if the buttons fit within one unit, the
			// upper bound is held at zero and Clamp gives 0.
			scrollPosition = Mathf.Clamp(scrollPosition, 0, Mathf.Max(0, dockedButtonArray.Length * buttonOffset - 1));
		} else {
			// Horizontal docks mirror the vertical range, from -(length * offset - 1) up to 0, so
			// they scroll in negative x.
			scrollPosition = Mathf.Clamp(scrollPosition, -Mathf.Max(0, dockedButtonArray.Length * buttonOffset - 1), 0);
		}
	}
}

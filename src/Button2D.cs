/*
 * Turns a GUITexture into a screen button that reports taps and holds from touches, from the left
 * mouse button when no touch is active, or from a named input button, and can be dragged. Drag
 * state lives in a static list shared by all instances: UpdateDragPosition, run from Update each
 * frame, adds the button while it moves and removes it otherwise. IsTapped and IsHeld reject input
 * that also lands on another button in that list. The static externalTapHeld flag silences every
 * button until all touches and the mouse are released.
 */
using UnityEngine;
using System.Collections.Generic;

public class Button2D : MonoBehaviour
{
	public bool isDragable;
	public string keyMappingName = string.Empty;
	
	public bool scaleToScreenSize = true;
	/// <summary>
	/// A z of -1 marks "no previous mouse sample", so the first frame of a mouse press over the
	/// button records a position without moving it.
	/// </summary>
	Vector3 lastMousePosition = new Vector3(-1, -1, -1);
	/// <summary>
	/// -1 means the current drag, if any, follows the mouse rather than a touch.
	/// </summary>
	int dragTouchIndex = -1;
	static public bool externalTapHeld = false; //used for in game menus

	static List<Button2D> draggingButtonsList = new List<Button2D>();

	
	// Use this for initialization
	void Start()
	{
		if(scaleToScreenSize)
		{
			// Sizes authored for a 600-pixel-high screen are scaled once; on a 1200-pixel screen a
			// 100x50 inset at (10,20) becomes 200x100 at (20,40).
			float scaleFactor = (float)Screen.height*1f/600f;
			Rect inset = GetComponent<GUITexture>().pixelInset;
			inset.width *= scaleFactor;
			inset.height *= scaleFactor;
			inset.x *= scaleFactor;
			inset.y *= scaleFactor;
			GetComponent<GUITexture>().pixelInset = inset;
		}
	}
	bool IsPointInButton(Vector2 point)
	{
		return GetComponent<GUITexture>().GetScreenRect().Contains(point);
	}


	public void Trace()
	{
		IsHeld(true);
		for(int touci = 0; touci < Input.touchCount; touci++)
		{
			
			Debug.Log("AFTER ISHELD TRACE Name: " + name + " - touch: " + touci + " - point: " + Input.GetTouch(touci) + " - ScreenRect: " + GetComponent<GUITexture>().GetScreenRect() + " - contains: " + GetComponent<GUITexture>().GetScreenRect().Contains(Input.GetTouch(touci).position ));
		}
	}
	
	// Update is called once per frame
	void Update()
	{
		if(Button2D.externalTapHeld)
		{
			// The loop sets the flag whenever any touch exists, so the flag clears only on a frame
			// with no touch and no mouse button.
			bool buttonStillHeld = false;
			for(int touci = 0; touci < Input.touchCount; touci++)
			{
				buttonStillHeld = true;
			}
			if(Input.GetMouseButton(0))
			{
				buttonStillHeld = true;
			}
			if(!buttonStillHeld)
			{
				Button2D.externalTapHeld = false;
			}
		}
		UpdateDragPosition();
	}
	string GetDebugText(Vector2 position)
	{
		string debugText = this.gameObject.name + "\n";
		debugText += "position: " + position.ToString()+ "\n";
		debugText += "text pixel inset: " + GetComponent<GUITexture>().pixelInset + "\n";
		debugText += "text screen rect: " + GetComponent<GUITexture>().GetScreenRect()+ "\n";
		
		return debugText;
	}
	public bool IsTapped()
	{
		if(!GetComponent<GUITexture>())
		{
			return false;
		}
		if(!gameObject.activeSelf)
		{
			return false;
		}
		if(GetComponent<GUITexture>().color.a == 0)
		{
			return false;
		}
		if(externalTapHeld)
		{
			return false;
		}
		// Only a touch in its Began phase counts, so a finger resting on the button does not tap
		// again each frame.
		for(int touci = 0; touci < Input.touchCount; touci++)
		{
			if(IsPointInButton(Input.GetTouch(touci).position))
			{
				if(Input.GetTouch(touci).phase == TouchPhase.Began)
				{
					if(IntersectsDraggingButtons(Input.GetTouch(touci).position))
					{
						return false;
					}
					return true;
				}
			}
		}
		
		// The mouse is ignored while any touch is active.
		if(Input.touchCount == 0 && Input.GetMouseButtonDown(0) && IsPointInButton(Input.mousePosition))
		{
			if(IntersectsDraggingButtons(Input.mousePosition))
			{
				return false;
			}
			return true;
		}
		if(keyMappingName != string.Empty)
		{
			return Input.GetButtonDown(keyMappingName);
		}
		
		return false;
	}
	/// <summary>
	/// The button's own entry is skipped so a dragged button never blocks itself.
	/// </summary>
	bool IntersectsDraggingButtons(Vector2 position)
	{
		if(draggingButtonsList.Count > 0)
		{
			foreach(Button2D curButton in draggingButtonsList)
			{
				if(curButton != this)
				{
					if(curButton.IsPointInButton(position))
					{
						return true;
					}
				}
			}
		}
		return false;
	}
	void OnLevelWasLoaded(int level)
	{
		draggingButtonsList = new List<Button2D>();
	}
	void OnDestroy()
	{
		ClearFromDraggingButtons();
	}
	/// <summary>
	/// Always returns false, letting callers leave the drag list and report "not held" in one
	/// return.
	/// </summary>
	bool ClearFromDraggingButtons()
	{
		draggingButtonsList.Remove(this);
		return false;
	}
	/// <summary>
	/// Checks run in order: missing texture, inactive, invisible, external hold, then touches,
	/// mouse, key. An inactive object returns false without leaving the drag list. The first touch
	/// over the button decides the result.
	/// </summary>
	public bool IsHeld(bool showDebug = false)
	{
		if(!GetComponent<GUITexture>())
		{
			return ClearFromDraggingButtons();
		}
		if(!gameObject.activeSelf)
		{
			return false;
		}
		if(GetComponent<GUITexture>().color.a == 0)
		{
			return ClearFromDraggingButtons();
		}
		if(externalTapHeld)
		{
			return ClearFromDraggingButtons();
		}
		for(int touci = 0; touci < Input.touchCount; touci++)
		{
			if(IsPointInButton(Input.GetTouch(touci).position))
			{
				if(IsBeingDragged() )
				{
					if(showDebug)
					{
						Debug.Log(this.name + " IsHeld True - touch dragged"  + Input.mousePosition);
					}
					return true;
				}
				if(IntersectsDraggingButtons(Input.GetTouch(touci).position))
				{
					return ClearFromDraggingButtons();
				}

				if(showDebug)
				{
					Debug.Log(name + " IsHeld True - touch NOT DRAGGED" + Input.mousePosition );
				}
				return true;
			}
		}
		
		// A button already being dragged stays held even if the cursor has slipped outside its
		// rect during a fast move.
		if(Input.touchCount == 0 && Input.GetMouseButton(0))
		{
			if(IsBeingDragged())
			{
				if(showDebug)
				{
					Debug.Log(this.name + " IsHeld True - mouse dragged" + Input.mousePosition );
					
				}
				return true;
			}
			if(GetComponent<GUITexture>() == null)
			{
				print("wtf");
			}
			if(IsPointInButton(Input.mousePosition))
			{
				if(IntersectsDraggingButtons(Input.mousePosition))
				{
					return ClearFromDraggingButtons();
				}
				if(showDebug)
				{
					Debug.Log(this.name + " IsHeld True - NOT HELD mouse position" + Input.mousePosition);
				}
				return true;
			}
		}
		
		if(keyMappingName != string.Empty)
		{
			if(Input.GetButton(keyMappingName))
			{
				if(showDebug)
				{
					Debug.Log(this.name + " IsHeld True - keyMappingName" + keyMappingName );
				}
				return true;
			}
		}
		
		return ClearFromDraggingButtons();
	}
	public bool IsBeingDragged()
	{
		// Find yields the matching instance or null, which Unity's object-to-bool conversion turns
		// into true or false.
		return isDragable && draggingButtonsList.Find(x => x.gameObject == this.gameObject);
	}
	/// <summary>
	/// Pixel deltas are divided by screen size because the transform position is in viewport units:
	/// a 48-pixel move on a 960-wide screen shifts x by 0.05.
	/// </summary>
	public virtual void UpdateDragPosition()
	{	
		bool beingDragged = false;
		if(!isDragable)
		{
			ClearFromDraggingButtons();
			return;
		}
		if(IsBeingDragged())
		{
			if(dragTouchIndex != -1)
			{
				// If the tracked touch index no longer exists, nothing moves and the button drops
				// out of the list below.
				if(Input.touchCount > dragTouchIndex)
				{
					Vector3 dragDelta = new Vector3(Input.GetTouch(dragTouchIndex).deltaPosition.x, Input.GetTouch(dragTouchIndex).deltaPosition.y, 0);
					dragDelta.x /= Screen.width;
					dragDelta.y /= Screen.height;
					transform.position += dragDelta;
					beingDragged = true;
				}
			}
			else if(Input.GetMouseButton(0))
			{
				Vector3 dragDelta = Input.mousePosition - lastMousePosition;
				dragDelta.x /= Screen.width;
				dragDelta.y /= Screen.height;
				transform.position += dragDelta;
				lastMousePosition = Input.mousePosition;
				beingDragged = true;
			}
		}
		else if(isDragable)
		{
			dragTouchIndex = -1;
			// When several touches cover the button, the highest index wins.
			for(int touci = 0; touci < Input.touchCount; touci++)
			{
				if(IsPointInButton(Input.GetTouch(touci).position))
				{
					dragTouchIndex = touci;
				}
			}
			if(dragTouchIndex >= 0)
			{
				if(!IntersectsDraggingButtons(Input.GetTouch(dragTouchIndex).position))
				{
					Vector3 dragDelta = new Vector3(Input.GetTouch(dragTouchIndex).deltaPosition.x, Input.GetTouch(dragTouchIndex).deltaPosition.y, 0);
					dragDelta.x /= Screen.width;
					dragDelta.y /= Screen.height;
					transform.position += dragDelta;
					beingDragged = true;
				}
			}
			// The mouse is still checked after a touch drag, so both deltas can apply in one
			// frame.
			if(Input.GetMouseButton(0))
			{
				if(IsPointInButton(Input.mousePosition))
				{
					if(lastMousePosition.z != -1 && !IntersectsDraggingButtons(Input.mousePosition))
					{
						Vector3 dragDelta = Input.mousePosition - lastMousePosition;
						dragDelta.x /= Screen.width;
						dragDelta.y /= Screen.height;
						transform.position += dragDelta;
						lastMousePosition = Input.mousePosition;
						beingDragged = true;
					}
					lastMousePosition = Input.mousePosition;
				}
				else
				{
					lastMousePosition = new Vector3(-1, -1, -1);
				}
			}
			else
			{
				lastMousePosition = new Vector3(-1, -1, -1);
			}
		}
		// List membership mirrors whether the button moved this frame.
		if(beingDragged)
		{
			if(draggingButtonsList.Find(x => x.gameObject == this.gameObject) == null)
			{
				draggingButtonsList.Add(this);
			}
		}
		else
		{
			ClearFromDraggingButtons();
		}
	}
	float GetYPercentage(Vector2 point)
	{
		Rect screenRect = GetComponent<GUITexture>().GetScreenRect();
		// With a rect starting at y=100 and 200 high, a point at y=150 gives 0.25.
		float heightPixelsAboveGround = point.y-screenRect.min.y;
		return heightPixelsAboveGround/screenRect.height;
	}
	public float GetTouchHeightPercentage()
	{
		for(int touci = 0; touci < Input.touchCount; touci++)
		{
			if(IsPointInButton(Input.GetTouch(touci).position))
			{
				return GetYPercentage(Input.GetTouch(touci).position);
			}
		}
		if(Input.touchCount == 0 && Input.GetMouseButton(0) && IsPointInButton(Input.mousePosition))
		{
			return GetYPercentage(Input.mousePosition);
		}
		// 1 is returned when nothing is pressing the button.
		return 1;
	}
}

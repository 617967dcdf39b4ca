using UnityEngine;

/// <summary>
/// Loads one prefab per button for each overlay set and parents it to that button in ButtonDock.
/// </summary>
public class ButtonDockOverlay : MonoBehaviour {
	
	[System.Serializable]
	public class OverlayCollection
	{
		public string overlayBaseName;
		public string[] overlayNames;	// must have a matching count to number of buttons docked
	}
	public OverlayCollection[] overlays;
	
	void Start () {
		// setup dock structure
		ButtonDock buttonDock = GetComponent<ButtonDock>();

		// iterate all overlays (one for each orientation)
		for (int overlayCounter = 0; overlayCounter < overlays.Length; overlayCounter += 1) {
			OverlayCollection currentOverlay = overlays[overlayCounter];
			
			// iterate all overlayNames (one for each button)
			for (int buttonCounter = 0; buttonCounter < currentOverlay.overlayNames.Length; buttonCounter += 1) {
				// get each button subcomponent
				Button2D button2D = buttonDock.GetButton(buttonCounter);
				
				// make a copy of resource
				GameObject resourceRef = Resources.Load(currentOverlay.overlayBaseName + currentOverlay.overlayNames[buttonCounter]) as GameObject;
				if (!resourceRef)
				{
					Debug.LogError ("ERROR: ButtonDockOverlay could not load " + currentOverlay.overlayBaseName + currentOverlay.overlayNames[buttonCounter]);
					// A missing resource stops the rest of this set, but later sets still load.
					break;
				}
				
				GameObject overlayCopy = Instantiate(resourceRef) as GameObject;
				Button2D copy2D = overlayCopy.GetComponent<Button2D>();
				copy2D.isDragable = false;
				
				// match the position overlay to the container button
				overlayCopy.transform.parent = button2D.transform;
				
				Vector3 zeroPos = Vector3.zero;
				// Each later set sits one unit further in z, so sets remain distinct in depth; all
				// are 2 or more above the button.
				zeroPos.z += 2 + overlayCounter;
				// Setting world position after local position leaves the overlay at world z = 2 +
				// set index, with x and y at the world origin.
				overlayCopy.transform.localPosition = overlayCopy.transform.position = zeroPos;
			}
		}
	}
}

/*
 * Base flow shared by the missions. Enabling the object finds the map controller, runs the
 * subclass setup, hides its HUD and slides in an overlay. While the overlay shows, the car is held
 * and the overlay camera updates; Continue starts the timer and HUD, Cancel restores the map and
 * ends the mission as cancelled. After that, each frame goes to UpdateMission until the mission is
 * marked ended.
 */
using UnityEngine;


public abstract class MissionController : MonoBehaviour {
	
	public enum EndMissionState {
		Win, Cancel, OutOfTime
	}
	
	public GameObject missionOverlay;
	public Button2D continueButton;
	public Button2D cancelButton;

	public Texture markerTexture;
	
	protected MainMapController mapController;
	
	/// <summary>
	/// Static, so one level index is shared by every mission type.
	/// </summary>
	protected static int currentLevelIndex = 0;
	
	public bool isOverlayShowing { get; private set; }
	
	/// <summary>
	/// Cleared on enable and set by the subclass EndMission; it stops per-frame mission updates.
	/// </summary>
	protected bool isMissionEnded = false;

	protected float missionTimeLimit = 3f;
	
	protected abstract void SetupMission ();
	
	protected abstract void EndMission (EndMissionState state);

	protected abstract void UpdateMission ();
	
	protected abstract void ShowMissionHUD ();
	
	protected abstract void HideMissionHUD ();
	
	protected virtual void UpdateOverlayCamera () { }
	
	void OnEnable () {
		isMissionEnded = false;
		
		mapController = FindObjectOfType(typeof(MainMapController)) as MainMapController;
		mapController.HideButtons();
		
		MainMapController.TurnOffPortals();
		
		// Setup runs before the HUD is hidden so the subclass has its level and objects ready.
		SetupMission();
		
		HideMissionHUD();
		
		isOverlayShowing = true;
		missionOverlay.SetActive(true);
		missionOverlay.GetComponent<MoveTo>().MoveIn();
		
		MainMapController.SetCameraOverview(Camera.main.transform.position + new Vector3(0f, 25f, 0f), this.transform);
		MainMapController.SetTargetMarker(markerTexture, transform.transform.position + new Vector3(0f, 7f, 0f), true, true);
	}
	
	void OnDisable () {
		// Disabling counts as running out of time unless EndMission already ran; on cancel the
		// flag set in EndMission makes this call return early.
		EndMission(EndMissionState.OutOfTime);
	}
	
	void Update () {
		if (continueButton.IsTapped()) {
			mapController.ShowButtons();
			
			missionOverlay.GetComponent<MoveTo>().MoveBackToStart();
			isOverlayShowing = false;
			MainMapController.SetCameraFollowVehicle();
			mapController.StartMissionTimer(missionTimeLimit, false, this.gameObject);
			
			ShowMissionHUD();
		}
			
		if (cancelButton.IsTapped()) {
			mapController.ShowButtons();
			
			missionOverlay.GetComponent<MoveTo>().MoveBackToStart();
			isOverlayShowing = false;
			MainMapController.SetTargetPortalToStartupTarget();
			MainMapController.SetCameraFollowVehicle();
			MainMapController.TurnOnPortals();
			mapController.SetPlayerPositionFromLastPortalUsed();
			
			HideMissionHUD();
			
			// EndMission must come before deactivation so OnDisable finds the mission already
			// ended.
			EndMission(EndMissionState.Cancel);
			
			this.gameObject.SetActive(false);
		}
		
		// While the overlay is up no mission logic runs, so timers and win checks wait for
		// Continue.
		if (isOverlayShowing) {
			UpdateOverlayCamera();
			mapController.HoldCarAtStop();
			return;
		} else {
			if (isMissionEnded) {
				return;
			} else {
				UpdateMission();
			}
		}
	}
}

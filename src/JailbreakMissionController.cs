/*
 * Runs the jailbreak mission on top of the shared mission flow. Setup spawns the level's number of
 * convicts in a row and keeps them in an array; each frame the array is scanned to count captures,
 * mark the next free convict and end in a win when none remain. Mouse clicks and new touches are
 * raycast against the convicts' collider layer to capture them.
 */
using UnityEngine;
using UnitySampleAssets.Vehicles.Car;

public class JailbreakMissionController : MissionController {
	public Convict convictPrefab;
	
	public TextMesh remainingCountText;
	public GameObject countImage;
	public TextMesh capturedCountText;
	
	public ParticleSystem gameWinParticles;
	public TextMesh missionCompleteText;
	
	private Convict[] convictArray;
	
	private JailbreakLevel currentLevel;
	/// <summary>
	/// Overwritten from the level during setup; the array, the loops and the remaining count all
	/// rely on it.
	/// </summary>
	private int convictCount = 10;
	
	protected override void SetupMission () {
		// The shared level index wraps over the level children, as in the chase mission.
		currentLevel = transform.GetChild(MissionController.currentLevelIndex % transform.childCount).gameObject.GetComponent<JailbreakLevel>();
			
		missionTimeLimit = currentLevel.timeLimit;
		
		convictCount = currentLevel.convictCount;
		convictArray = new Convict[convictCount];
		
		for (int i = 0; i < convictCount; i++) {
			GameObject newConvictGO = (GameObject)Instantiate(convictPrefab.gameObject);
			
			newConvictGO.transform.parent = this.transform;
			// Convicts are spaced 5 units apart along x from the level's position: 0, 5, 10 and so
			// on.
			newConvictGO.transform.position = currentLevel.transform.position + new Vector3(i * 5, 0f, 0f);
			newConvictGO.GetComponent<Convict>().animSpeed = currentLevel.convictSpeed;
			
			convictArray[i] = newConvictGO.GetComponent<Convict>();
		}
	}

	protected override void ShowMissionHUD () {
		CarController playerCarController = CarLoader.playerGameObject.GetComponent<CarController>();
		playerCarController.TurnSirensOn();
		
		mapController.ShowButtons();
		
		countImage.SetActive(true);
		capturedCountText.gameObject.SetActive(true);
		remainingCountText.gameObject.SetActive(true);
	}

	protected override void HideMissionHUD () {
		countImage.SetActive(false);
		capturedCountText.gameObject.SetActive(false);
		remainingCountText.gameObject.SetActive(false);
	}
	
	protected override void EndMission (MissionController.EndMissionState state) {
		// Repeat calls, including the one from OnDisable, just keep holding the player's car.
		if (isMissionEnded) {
			//prevents from being called again
			if (CarLoader.playerCarComponent) {
				CarLoader.playerCarComponent.HoldAtStop();
			}
			return;
		}
		//prevents from being called again
		isMissionEnded = true;
		
		if (state == MissionController.EndMissionState.Win || state == MissionController.EndMissionState.OutOfTime) {
			string prefsKey = "JailbreakMissionCompleted";
			PlayerPrefs.SetFloat(prefsKey, PlayerPrefs.GetFloat(prefsKey) + 1f);
			if (state == MissionController.EndMissionState.Win) {
				WinSceneControllerV2.RecordContestResult("JailBreakLevel" + MissionController.currentLevelIndex, missionTimeLimit - mapController.remainingMissionTime, true);
				gameWinParticles.gameObject.SetActive(true);
				missionCompleteText.text = "Mission Complete!";
				MissionController.currentLevelIndex++;
			} else {
				// A timeout records a partial result such as "Captured 4 of 10" instead of a time.
				WinSceneControllerV2.SetForcedResult("Captured " + capturedConvictCount + " of " + convictCount);
				missionCompleteText.text = "Out Of Time!";
			}
			mapController.DoTransitionFromMission();
		} else {
			// Only a cancel reaches here, and it destroys every spawned convict.
			for (int i = 0; i < convictCount; i++) {
				Destroy(convictArray[i].gameObject);
			}
		}
	}
	
	protected override void UpdateMission () {
		if (isMissionEnded) {
			return;
		}
		
		// A level with zero convicts has nothing left, so it ends as a win on the first update.
		if (remainingConvictCount == 0) {
			EndMission(MissionController.EndMissionState.Win);
			return;
		}
		
		Vector3 firstAvailableConvict = convictArray[0].transform.position;
		// Scanning from last to first, the final assignment is the lowest-index uncaptured
		// convict; the win check above ensures at least one exists.
		for (int i = convictArray.Length - 1; i >= 0; i--) {
			if (!convictArray[i].isCaptured) {
				firstAvailableConvict = convictArray[i].transform.position;
			}
		}
		
		MainMapController.SetTargetMarker(markerTexture, firstAvailableConvict + new Vector3(0f, 7f, 0f), true, true);
		
		capturedCountText.text = "X "+capturedConvictCount;
		remainingCountText.text = "X "+remainingConvictCount;
		
		if (Input.GetMouseButtonDown(0)) {
			CheckScreenPointForCapture(Input.mousePosition);
		}

		// Touches are checked separately so each new touch can capture, alongside the mouse click.
		for (int i=0; i<Input.touchCount; i++) {
		    if (Input.touches[i].phase == TouchPhase.Began) {
				CheckScreenPointForCapture(Input.touches[i].position);
			}
		}
	}
	
	private void CheckScreenPointForCapture (Vector3 screenPoint) {
		Ray rayOfDestruction = Camera.main.ScreenPointToRay(screenPoint);
		RaycastHit hitObj;
		// Builds a one-bit mask for the named layer so the ray, limited to 100 units, only hits
		// proximity colliders.
		LayerMask convictLayerMask = 1 << LayerMask.NameToLayer("ProximityCollider");
		if (Physics.Raycast(rayOfDestruction, out hitObj, 100.0f, convictLayerMask)) {
			foreach (Convict convict in convictArray) {
				// Only a collider on the convict's own object counts; a hit on a child object
				// captures nothing.
				if (hitObj.collider.gameObject == convict.gameObject) {
					convict.DoCapture();
				}
			}
		}
	}
	
	private int remainingConvictCount {
		get { return convictCount - capturedConvictCount; }
	}
	
	/// <summary>
	/// Recounted by scanning all convicts on each read, so it stays in step with captures made
	/// through Convict's own click handler.
	/// </summary>
	private int capturedConvictCount {
		get {
			int count = 0;
			foreach (Convict convict in convictArray) {
				if (convict.isCaptured) {
					count++;
				}
			}
			return count;
		}
	}
}

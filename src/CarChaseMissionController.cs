/*
 * Runs the car chase mission on top of the shared mission flow. Setup picks a level child, loads a
 * random opponent car, gives it AI steering along the level's waypoint circuit, and attaches a hit
 * detector that calls back into DoOpponentHit. Each hit adds smoke, steam, sparks, text and sound
 * and bumps a counter. Each frame the counter is compared with the level's hit capacity to end in
 * a win, and the damage bars are drawn from it. Ending records a result and advances the level, or
 * clears the opponent on cancel.
 */
using UnityEngine;
using UnitySampleAssets.Utility;
using UnitySampleAssets.Vehicles.Car;

public class CarChaseMissionController : MissionController {
	public EnergyBar overviewBar;
	public EnergyBar opponentBar;
	
	public ParticleSystem sparks;
	public ParticleSystem steam;
	public ParticleSystem smoke;
	public TextMesh risingHitText;
	
	public AudioClip crashSound;
	
	public ParticleSystem gameWinParticles;
	public TextMesh missionCompleteText;
	
	/// <summary>
	/// Counts qualifying hits; it only goes up and is compared with the level's
	/// opponentHitCapacity.
	/// </summary>
	private int hitsOnOpponent = 0;
	
	private CarChaseLevel currentLevel;
	
	private CarAIControl aiControl;
	private GameObject waypointTarget;
	
	private bool isSmoking = false;
	private bool isSteaming = false;
	
	protected override void SetupMission () {
		// The static level index wraps over the children, so index 4 with 3 level children selects
		// child 1.
		currentLevel = transform.GetChild(MissionController.currentLevelIndex % transform.childCount).gameObject.GetComponent<CarChaseLevel>();
		
		missionTimeLimit = currentLevel.timeLimit;
		
		
		// The integer Random.Range excludes its upper bound, so any car name in the array can be
		// chosen.
		CarLoader.LoadOpponent(false, "CriminalCars/", currentLevel.carNames[Random.Range(0, currentLevel.carNames.Length)]);
		
		CarLoader.opponentGameObject.GetComponent<ColorSwitcher>().Randomize();
		
		// When the random opponent color index equals the player's, Increment is called on the
		// opponent's switcher so the two are not left on the same index.
		if (CarLoader.opponentGameObject.GetComponent<ColorSwitcher>().currentColorIndex == 
			CarLoader.playerGameObject.GetComponent<ColorSwitcher>().currentColorIndex) {
			CarLoader.opponentGameObject.GetComponent<ColorSwitcher>().Increment();
		}
		
		// An empty child object serves as the progress tracker's target and as the point the AI is
		// told to drive toward.
		waypointTarget = new GameObject();
		waypointTarget.transform.parent = CarLoader.opponentGameObject.transform;
		aiControl = CarLoader.opponentGameObject.AddComponent<CarAIControl>();
		aiControl.cautiousSpeedFactor = 1f;
		aiControl.speedMultiplier = currentLevel.opponentSpeedMultiplier;
		WaypointProgressTracker progress = CarLoader.opponentGameObject.AddComponent<WaypointProgressTracker>();
		progress.circuit = currentLevel.waypointCircuit;
		progress.target = waypointTarget.transform;
		// The opponent starts at the circuit object's position with zero rotation.
		CarLoader.opponentGameObject.transform.eulerAngles = new Vector3(0, 0, 0);
		CarLoader.opponentGameObject.transform.position = currentLevel.waypointCircuit.transform.position;
		
		CarChaseHitDetector hitDetector = CarLoader.opponentGameObject.AddComponent<CarChaseHitDetector>();
		hitDetector.chaseController = this;
		
		aiControl.SetTarget(waypointTarget.transform);
	}

	protected override void ShowMissionHUD () {
		CarController playerCarController = CarLoader.playerGameObject.GetComponent<CarController>();
		playerCarController.TurnSirensOn();
		
		mapController.ShowButtons();
		
		opponentBar.gameObject.SetActive(true);
	}

	protected override void HideMissionHUD () {
		overviewBar.gameObject.SetActive(false);
		opponentBar.gameObject.SetActive(false);
	}
	
	protected override void EndMission (MissionController.EndMissionState state) {
		// Reached a second time from OnDisable after a cancel or a win; the early return keeps
		// results from being recorded twice.
		if (isMissionEnded) {
			//prevents from being called again
			return;
		}
		//prevents from being called again
		isMissionEnded = true;
		
		if (state == MissionController.EndMissionState.Win || state == MissionController.EndMissionState.OutOfTime) {
			string prefsKey = "ChaseMissionCompleted";
			// Both a win and a timeout add one to a stored completion counter.
			PlayerPrefs.SetFloat(prefsKey, PlayerPrefs.GetFloat(prefsKey) + 1f);
			if (state == MissionController.EndMissionState.OutOfTime) {
				// opponentDamageAmount falls from 1 toward 0, so with 1 hit out of 3 this reads
				// about 33.3% damaged.
				WinSceneControllerV2.SetForcedResult("" + ((1.0f - opponentDamageAmount) * 100) + "% damaged");
				missionCompleteText.text = "Out Of Time!";
			} else {
				// Records elapsed time, the limit minus what is left, then moves the shared level
				// index on.
				WinSceneControllerV2.RecordContestResult("CarChaseLevel" + MissionController.currentLevelIndex, missionTimeLimit - mapController.remainingMissionTime, true);
				
				MissionController.currentLevelIndex++;
				missionCompleteText.text = "Mission Complete!";
				gameWinParticles.gameObject.SetActive(true);
			}
			mapController.DoTransitionFromMission();
		} else {
			// Only a cancel reaches here, and it removes the opponent without recording anything.
			CarLoader.ClearOpponent();
		}
	}
	
	protected override void UpdateOverlayCamera () {
		MainMapController.SetCameraOverview(CarLoader.playerGameObject.transform.position + new Vector3(0f, 25f, 0f), 
			CarLoader.opponentGameObject.transform);
	}
	
	protected override void UpdateMission () {
		if (isMissionEnded) {
			// After the mission ends the player's car is kept held at a stop every frame.
			if (CarLoader.playerCarComponent) {
				CarLoader.playerCarComponent.HoldAtStop();
			}
			return;
		}
		
		// The win is checked one frame after the hit that reaches capacity, since DoOpponentHit
		// only bumps the counter.
		if (hitsOnOpponent >= currentLevel.opponentHitCapacity) {
			EndMission(EndMissionState.Win);
			
			return;
		}
		
		MainMapController.SetTargetMarker(markerTexture, CarLoader.opponentGameObject.transform.position + new Vector3(0f, 7f, 0f), true, true);
		
		overviewBar.percentageToDraw = opponentBar.percentageToDraw = opponentDamageAmount;
		
		// Projects a point 3 units above the opponent to the screen, then into the UI camera's
		// space so the bar floats over the car.
		Vector3 opponentPosition = Camera.main.WorldToScreenPoint(CarLoader.opponentGameObject.transform.position + new Vector3(0, 3f, 0));
		opponentBar.transform.position = mapController.uiCamera.ScreenToWorldPoint(opponentPosition);
		opponentBar.gameObject.SetActive(true);
		overviewBar.gameObject.SetActive(true);
		
		if (CarLoader.opponentGameObject.GetComponent<CarChaseHitDetector>().isRestingBetweenHits) {
			// During the rest window the bars are hidden for the first 250 ms of every 500 ms, so
			// they blink twice a second.
			if ((Time.time*1000) % 500f < 250) {
				overviewBar.gameObject.SetActive(false);
				opponentBar.gameObject.SetActive(false);
			}
		}
	}
	
	public float opponentDamageAmount {
		// Multiplying by 1f forces float division; with capacity 3 and 2 hits this gives 1 - 2/3,
		// about 0.33.
		get { return 1.0f - (1f * hitsOnOpponent / currentLevel.opponentHitCapacity); }
	}
	
	public void DoOpponentHit (Vector3 collisionPoint) {
		// The first hit starts smoke and the second starts steam, both attached to the opponent at
		// local (0, 1, 2); later hits add only sparks.
		if (!isSmoking) {
			smoke.gameObject.SetActive(true);
			smoke.transform.parent = CarLoader.opponentGameObject.transform;
			smoke.transform.localPosition = new Vector3(0f, 1f, 2f);
			isSmoking = true;
		} else if (isSmoking && !isSteaming) {
			steam.gameObject.SetActive(true);
			steam.transform.parent = CarLoader.opponentGameObject.transform;
			steam.transform.localPosition = new Vector3(0f, 1f, 2f);
			isSteaming = true;
		}
		
		sparks.transform.position = collisionPoint;
		sparks.gameObject.SetActive(true);
		// Rewinding to time 0 restarts the sparks at the new point even if the previous burst is
		// still playing.
		sparks.time = 0f;
		sparks.Play();
		
		risingHitText.gameObject.SetActive(true);
		Fade[] fadeComponents = risingHitText.gameObject.GetComponents<Fade>();
		// Resets and enables every Fade on the text so it plays again from the start on each hit.
		foreach (Fade fade in fadeComponents) {
			fade.Reset();
			fade.enabled = true;
		}
		
		AudioSource.PlayClipAtPoint(crashSound, collisionPoint);
		
		hitsOnOpponent++;
	}
}

using UnityEngine;
using System.Collections;
using UnitySampleAssets.Utility;
using UnitySampleAssets.Vehicles.Car;


/// <summary>
/// base CONTROLLER script
/// 
/// - a CONTROLLER script attached to a GameObject with all the other related game objects and conditions 
/// 
/// - call SceneTransitionManager.StartFadeToNextScreen("SceneName"); to go to the next scene
///   
/// - call WinSceneControllerV2.RecordContestResult() before going to the WinScene, to update player prefs data for daily and alltime best times and scores.
/// </summary>

public class TrackRaceController : MonoBehaviour
{
	public TrackRaceTrigger midTrigger;
	public TrackRaceTrigger endTrigger;
	public TextMesh timerText;
	public Transform startingPosition;
	public WaypointCircuit waypointCircuit;	
	public TextMesh countdownText;
	public ParticleSystem gameWinParticles;
	
	bool hasHitMidpoint;
	bool contestEnded;
	
	float elapsedTime;

	public Button2D cancelButton;
	public Button2D continueButton;
	
	public GameObject introOverlay;

	CarController carController;
	CarAIControl aiControl;
	GameObject waypointTarget;
	
	float countdownStartTime;
	bool hasRaceStarted;
	bool isLoading;

	public float maxCourseTime = 120;
	bool isOverlayShowing = true;
	
	// Use this for initialization
	void Start () {
		// Race against an AI opponent. The finish time is recorded with lower counting as better.
		carController = CarLoader.playerGameObject.GetComponent <CarController>();
		CarLoader.LoadOpponent();

		// current viable solution is to randomize the color and that is it
		CarLoader.opponentGameObject.GetComponent<ColorSwitcher>().Randomize();

		// if they still have the same color, switch it
		if ( CarLoader.opponentGameObject.GetComponent<ColorSwitcher>().currentColorIndex 
			== 
			CarLoader.playerGameObject.GetComponent<ColorSwitcher>().currentColorIndex 
		) {
			// The opponent steps to another color if the random pick matches the player's color.
			CarLoader.opponentGameObject.GetComponent<ColorSwitcher>().Increment();
		}
		// create a waypoint target object to be a child of the opponent
		// this is used to keep track of progress on the racetrack
		waypointTarget = new GameObject ();
		waypointTarget.transform.parent = CarLoader.opponentGameObject.transform;

		aiControl = CarLoader.opponentGameObject.AddComponent<CarAIControl> ();
		aiControl.cautiousSpeedFactor = 1; // 1.0f is top speed, 
		WaypointProgressTracker waypointTracker = CarLoader.opponentGameObject.AddComponent<WaypointProgressTracker> ();

		waypointTracker.circuit = waypointCircuit;
		waypointTracker.target = waypointTarget.transform;


		CarLoader.opponentGameObject.transform.eulerAngles = new Vector3 (0, 0, 0);
		CarLoader.opponentGameObject.transform.position = startingPosition.position + new Vector3 (3, 0, 0);
		CarLoader.opponentGameObject.transform.eulerAngles = startingPosition.eulerAngles;

		//check to see if the colors are the same as the opponent, if the opponent is the new default color, change the opponent
		ColorSwitcher playerColorSwitch = CarLoader.playerGameObject.GetComponent<ColorSwitcher> ();
		ColorSwitcher opponentColorSwitch = CarLoader.opponentGameObject.GetComponent<ColorSwitcher> ();
		// If the player already has the opponent's forced start color, the opponent takes the
		// player's color and then steps one past it.
		if(playerColorSwitch.currentColorIndex == opponentColorSwitch.forceColorIndexAtStart) {
			opponentColorSwitch.SwitchColor(playerColorSwitch.currentColorIndex);
			opponentColorSwitch.Increment ();
		}

		// don't track the opponent as the active player
		CarLoader.opponentGameObject.tag = "Untagged";
		
		Debug.Log("Load Opponent Complete");

		// CONFIGURE THE PLAYER
		
		CarLoader.playerGameObject.AddComponent<CarPlayerController>();
		// setup the starting location of the track
		CarLoader.playerGameObject.GetComponent<CarPlayerController>().SetStartingLocation(startingPosition.position, startingPosition.eulerAngles);
		
		// track the player
		CarLoader.playerGameObject.tag = "Player";
		carController.DoResetVehicle(startingPosition.position, startingPosition.eulerAngles);
		
		Camera.main.GetComponent <CameraFollowSmooth>().target = CarLoader.playerGameObject.transform;

        // hide win particles
		gameWinParticles.gameObject.SetActive(false);
	}
	
	void Update () {
		if (Input.GetKeyDown(KeyCode.Escape)){
			SceneTransitionManager.StartFadeToNextScreen("MapScene");
		}
		if (isOverlayShowing) {
			if (cancelButton && cancelButton.IsTapped()){
				SceneTransitionManager.StartFadeToNextScreen("MapScene");
			}
		
			if (continueButton && continueButton.IsTapped()){
				isOverlayShowing = false;
				introOverlay.GetComponent<MoveTo>().moveToTargetPosition = new Vector3(0.5f,12,0);
				introOverlay.GetComponent<MoveTo>().MoveIn(-1);
			}
			
			countdownText.text = string.Empty;
			countdownStartTime = Time.time;
			
			HideButtons();
			// track the elapsed time if overlay is showing
			elapsedTime = 0;
		} else if (!hasRaceStarted) {
			ShowButtons();
			
			Camera.main.GetComponent<CameraFollowSmooth>().enabled = false;
			
			Camera.main.transform.position+=new Vector3(Time.deltaTime*3,Time.deltaTime,0);
			Camera.main.transform.LookAt(CarLoader.playerGameObject.transform);
			
			// Shows 3, 2 and 1 for a second each. The race starts once 3 s have passed.
			int seconds = (int)(Time.time-countdownStartTime);
			countdownText.text = string.Empty + (3-seconds);
			
			if (Time.time - countdownStartTime >= 3) {
				StartRace();
			}
		} else if (contestEnded) {
			
			HideButtons();
			
		} else {
			// track time
			elapsedTime+=Time.deltaTime;
		    // For example, 75.3 s displays as "01:15.30".
		    int minutes = (int)elapsedTime/60;
		    float seconds = elapsedTime-(minutes*60);
	        timerText.text = minutes.ToString("00") + ":" +seconds.ToString("00.00");
			
			// A timeout also goes through DoRaceWin, so the time that ran past the limit is
			// recorded and WinScene loads.
			if (elapsedTime > maxCourseTime) {
				timerText.text = "Time's Up!";
				DoRaceWin();
			}
		}
	}
	
	void FixedUpdate() {
		// HoldAtStop runs every physics step while the race is not running.
		if (isOverlayShowing || !hasRaceStarted || contestEnded) {
			// lock the car
			carController.HoldAtStop();
		}
	}

	void StartRace() {
		ShowButtons();
		aiControl.SetTarget (waypointTarget.transform);
			
			Camera.main.GetComponent<CameraFollowSmooth>().enabled = true;
			hasRaceStarted = true;
			// clear the 3-2-1 timer
			if (countdownText){
				countdownText.gameObject.GetComponent<Fade>().enabled = true;
				countdownText.text = "GO!";
			}
	}
	
	void DoRaceWin() {
		if (contestEnded) {
			return;
		}
		
		contestEnded = true;
		gameWinParticles.gameObject.SetActive(true);
		// Passing true marks lower results as best for this level.
		WinSceneControllerV2.RecordContestResult(Application.loadedLevelName, elapsedTime, true);
		StartCoroutine(LoadLevelAfterDelay(3));
	}
	
	IEnumerator LoadLevelAfterDelay(float delay) {
		// The isLoading guard keeps repeated calls from scheduling more than one scene change.
		if (!isLoading){
			isLoading = true;
			yield return new WaitForSeconds(delay);
			
			SceneTransitionManager.StartFadeToNextScreen("WinScene");
		}
	}
	
	/*
	 * Trigger events are connected to the mid and end triggers
 	 */
	public void HandleTrigger(TrackRaceTrigger trackRaceTrigger) {
		// respawn in the previous trigger if the player hits it
		this.startingPosition = trackRaceTrigger.transform;

		// the player must hit the midpoint if this is a loop track
		if (!hasHitMidpoint) {
			// Until the mid trigger is hit, the end trigger is ignored. This stops the finish line
			// from counting at the start of a loop.
			if (trackRaceTrigger == midTrigger) {
				hasHitMidpoint = true;
			}
		} else if (trackRaceTrigger == endTrigger) {
			// This is reached every physics step while the player stays in the end trigger. The
			// contestEnded guard keeps it to one recorded result.
			DoRaceWin();
		}
	}
	
	public void HideButtons(){
		carController.gameObject.GetComponent<CarPlayerController>().HideButtons();
	}
	
	public void ShowButtons(){
		carController.gameObject.GetComponent<CarPlayerController>().ShowButtons();
	}
}

/*
 * Runs a timed stunt contest for the car held by CarLoader.playerGameObject. Start attaches a
 * RotationCounter and a player controller to that car and builds a pool of five achievement
 * overlays under the main camera. Update steps through intro overlay, a three-second countdown,
 * the running event and contest end, while FixedUpdate holds the car still in every state except
 * the running one. During the run, airtime and rotation counts award points through
 * DoStuntAchievement, and at timeout the score is recorded through WinSceneControllerV2 before
 * WinScene loads.
 */
using UnityEngine;
using System.Collections;
using UnitySampleAssets.Vehicles.Car;

public class StuntGameController : MonoBehaviour
{
	public bool showDebug;
	public TextMesh timerText;
	public Transform startingPosition;
	public TextMesh countdownText;
	public TextMesh airtimeText;
	public TextMesh scoreText;
	public ParticleSystem gameWinParticles;
	public EnergyBar timeBar;
	public TrailRenderer airborneTrail;
	/// <summary>
	/// Seconds of running time; held at 0 while the intro overlay shows and advanced only by
	/// UpdateRunningEvent.
	/// </summary>
	float currentTime;

	public Button2D cancelButton;
	public Button2D continueButton;
	public GameObject introOverlay;

	CarController carController;
	RotationCounter countRotations;
	GameObject[] achievementOverlays;
	/// <summary>
	/// Next pool slot to use, cycling 0 to 4.
	/// </summary>
	int overlayIndex;
	int score;
	/// <summary>
	/// Written on landing and read only by the debug labels.
	/// </summary>
	Vector3 lastLandedRotation;
	float countdownStartTime;
	bool hasRaceStarted;
	float airtime;
	/// <summary>
	/// These stunt flags are only ever set true, so each stunt pays at most once per contest even
	/// though the rotation counter resets on every landing.
	/// </summary>
	bool didRoll;
	bool didForwardFlip;
	bool didBackFlip;
	bool did90;
	bool did180;
	bool did360;
	bool contestEnded;
	bool isLoading;

	public float levelDuration = 120;
	/// <summary>
	/// Local position under the camera, one unit below centre, where overlays wait unseen.
	/// </summary>
	Vector3 achievementOffscreenPosition = new Vector3(0, -1, 0.1f);
	bool isOverlayShowing = true;

	void Start () {
		carController = CarLoader.playerGameObject.GetComponent<CarController>();
		// A zero trail time draws no trail until the car leaves the ground.
		airborneTrail.time = 0;
		airborneTrail.transform.position = CarLoader.playerGameObject.transform.position + new Vector3(0,1,0);
		airborneTrail.transform.parent = CarLoader.playerGameObject.transform;
	
		// The counter is added at runtime and read each airborne frame by UpdateRotationTracking.
		countRotations = CarLoader.playerGameObject.AddComponent<RotationCounter>();
        achievementOverlays = new GameObject[5];
        GameObject OverlayResource = Resources.Load("AchievementOverlay") as GameObject;
		for (int i = 0;i < achievementOverlays.Length; i++) {
			achievementOverlays[i] = Instantiate(OverlayResource) as GameObject;
			achievementOverlays[i].transform.parent = Camera.main.transform;
			achievementOverlays[i].transform.localPosition = achievementOffscreenPosition;
			// MoveTo stays off until DoStuntAchievement first uses the slot.
			achievementOverlays[i].GetComponent<MoveTo>().enabled = false;
		}
			
		gameWinParticles.gameObject.SetActive(false);

		// The controller must be added here, because the next line and HideButtons or ShowButtons
		// fetch it from the car.
		CarLoader.playerGameObject.AddComponent<CarPlayerController>();
		// setup the starting location of the track
		CarLoader.playerGameObject.GetComponent<CarPlayerController>().SetStartingLocation(startingPosition.position, startingPosition.eulerAngles);

		// track the player
		CarLoader.playerGameObject.tag = "Player";
		carController.DoResetVehicle(startingPosition.position, startingPosition.eulerAngles);

		Camera.main.GetComponent<CameraFollowSmooth>().target = CarLoader.playerGameObject.transform;

		SetupIntroOverlay();
	}

	void SetupIntroOverlay() {
		// Uses the scene name as the key prefix, the same prefix DoContestEnd records under, so
		// the intro shows this level's records; the int cast drops fractions.
		int alltimeBest = (int)WinSceneControllerV2.GetAlltimeBestResult(Application.loadedLevelName);
		int dailyBest = (int)WinSceneControllerV2.GetDailyBestResult(Application.loadedLevelName);
		Transform alltimeBestLabel = introOverlay.transform.FindChild("AlltimeBestResult");
		Transform dailyBestLabel = introOverlay.transform.FindChild("DailyBestResult");
		alltimeBestLabel.GetComponent<GUIText>().text = "Alltime Best: " + alltimeBest;
		dailyBestLabel.GetComponent<GUIText>().text = "Today's Best: " + dailyBest;
	}

	void OnGUI() {
		if (showDebug) {
			GUI.Label(new Rect(0, 0, 1000, 200), "Rotation: " + countRotations.rotationCounter);
			GUI.Label(new Rect(0, 25, 1000, 200), "Last Landed Rotation: " + lastLandedRotation);
		}
	}
	
	/// <summary>
	/// After the delay, slides the overlay to the offscreen spot plus 1.5 up, which is local (0,
	/// 0.5, 0.1).
	/// </summary>
	IEnumerator HideStuntAchievement(int index, float delay) {
		yield return new WaitForSeconds(delay);
		achievementOverlays[index].GetComponent<MoveTo>().moveToTargetPosition = achievementOffscreenPosition + new Vector3(0,1.5f, 0);
		achievementOverlays[index].GetComponent<MoveTo>().MoveIn(-1);
	}
	
	/// <summary>
	/// Adds the points and shows them on the next pooled overlay, then schedules it to leave after
	/// one second; does nothing once the contest has ended.
	/// </summary>
	void DoStuntAchievement(string achievement, int points) {
		if (contestEnded) {
			return;
		}
		
		score+=points;
		GameObject currentoverlay = achievementOverlays[overlayIndex];
    	currentoverlay.transform.localPosition = achievementOffscreenPosition;
		currentoverlay.GetComponent<TextMesh>().text = achievement +"\n+ " + points + "!";
        float offset = 0.05f;
		// Even slots sit at x -0.05 and odd slots at +0.05, so successive popups alternate sides.
		if (overlayIndex % 2 == 0) {
			offset = -1*offset;
		}	
		currentoverlay.GetComponent<MoveTo>().moveToTargetPosition = new Vector3(offset,0,0.5f);
		currentoverlay.GetComponent<MoveTo>().enabled = true;
		currentoverlay.GetComponent<MoveTo>().MoveIn(-1);
	
		StartCoroutine(HideStuntAchievement(overlayIndex, 1f));

		
		overlayIndex++;
		if (overlayIndex >= achievementOverlays.Length) {
			overlayIndex = 0;
		}
	}
	
	/// <summary>
	/// Axes map to stunts: x beyond 180 either way is a roll, z at -180 or less a flip, z at 180 or
	/// more a back flip. The spin tiers are exclusive in one frame, so a jump that reaches 95
	/// degrees and later one that reaches 200 pay 200 and then 500 points.
	/// </summary>
	void UpdateRotationTracking() {
		if (Mathf.Abs(countRotations.rotationCounter.x) >= 180) {
			if (!didRoll) {
				DoStuntAchievement("Roll!", 500);
			}
			didRoll = true;
		} 
		
		if (countRotations.rotationCounter.z <= -180) {
			if (!didForwardFlip) {
				DoStuntAchievement("Flip!", 500);
			}
			didForwardFlip = true;
		} 
		
		if (countRotations.rotationCounter.z >= 180) {
			if (!didBackFlip) {
				DoStuntAchievement("Back Flip!", 500);
			}	
			didBackFlip = true;
		} 		

		if (Mathf.Abs(countRotations.rotationCounter.y) >= 360) {
			if (!did360) {
				DoStuntAchievement("360 Spin!", 1000);
			}	
			did360 = true;
		} else if (Mathf.Abs(countRotations.rotationCounter.y) >= 180) {
			if (!did180) {
				DoStuntAchievement("180 Spin!", 500);
			}	
			did180 = true;
		} else if (Mathf.Abs(countRotations.rotationCounter.y) >= 90) {
			if (!did90) {
				DoStuntAchievement("90 Spin!", 200);
			}	
			did90 = true;
		} 
	}
	
	/// <summary>
	/// Formats whole seconds as m:ss, for example 125.7 gives minutes 2 and seconds 125 - 120 = 5,
	/// shown as "2:05".
	/// </summary>
	void UpdateTimer(float remainingTime) {
		int minutes = (int) (remainingTime/60f);
		float seconds = ((int)remainingTime - (minutes*60));
		timerText.text = minutes.ToString("0") + ":" +seconds.ToString("00");
	}
	
	void UpdateRunningEvent() {
		// update 
		currentTime+=Time.deltaTime;
		// Fraction of time left, for example 30 of 120 seconds gives 0.75.
		timeBar.percentageToDraw = Mathf.Clamp(1-(currentTime/levelDuration), 0,1);
		
		// Ends the contest once, since DoContestEnd returns early after the first call; the rest
		// of this frame still runs.
		if (currentTime > levelDuration) {
			// timeout 
			DoContestEnd();
		}
		
		// update timer
		float remainingTime = Mathf.Max(levelDuration-currentTime,0);
		UpdateTimer(remainingTime);

		// Counts as grounded if any wheel or the body touches the ground.
		if (carController.anyWheelOnGround || carController.isBodyOnGround) {
			if (airtime > 0.1f) {
				lastLandedRotation = countRotations.rotationCounter;
			}
			if (airtime > 0.5f) {
				// Pays (airtime*10) squared, truncated, for example 1.5 s gives 15*15 = 225 and
				// 0.8 s gives 64; exactly 0.5 s pays nothing.
				DoStuntAchievement(airtime.ToString("0.00") + "s Air!", (int)(airtime*10f*(airtime*10f)));
			}
			airtime = 0;
			// Clears rotations on every grounded frame, so each jump counts from zero.
			countRotations.Reset();
			// Shrinks the trail by twice the frame time, so a 2-second trail is gone in about one
			// second.
			airborneTrail.time = Mathf.Max(airborneTrail.time - Time.deltaTime*2,0);
		} else {
			airborneTrail.time = 2;
			airtime+=Time.deltaTime;	
			
			if (airtime > 0.1f) {
				// Restarted on every airborne frame past 0.1 s, so the airtime text keeps being
				// refreshed while the car is in the air.
				airtimeText.gameObject.GetComponent<Fade>().ResetAndStart();
				airtimeText.text = "Air Time!\n"+airtime.ToString("00.00");
			}	
		}
		
		// Stunts are checked only while no wheel touches the ground.
		if (!carController.anyWheelOnGround) {
			UpdateRotationTracking();
		}
	}

	/// <summary>
	/// Turns the follow camera back on and sets hasRaceStarted, which moves Update into the running
	/// branch and stops FixedUpdate holding the car.
	/// </summary>
	void StartCompetition() {
		ShowButtons();
			
			Camera.main.GetComponent<CameraFollowSmooth>().enabled = true;
			hasRaceStarted = true;
			// clear the 3-2-1 timer
			countdownText.gameObject.GetComponent<Fade>().enabled = true;
			countdownText.text = "GO!";
	}

	/// <summary>
	/// One-shot end of contest that bumps a stunt completion counter and records the score under
	/// the scene name, then loads WinScene after five seconds. A score of 0 is treated as no result
	/// by the win scene.
	/// </summary>
	void DoContestEnd() {
		if (contestEnded) {
			return;
		}
		
		contestEnded = true;	
		gameWinParticles.gameObject.SetActive(true);
		
		StartCoroutine(LoadLevelAfterDelay(5));
		
		// track contest finished
		string key = "StuntCompleted";
		PlayerPrefs.SetFloat(key,PlayerPrefs.GetFloat(key)+1);
		WinSceneControllerV2.RecordContestResult(Application.loadedLevelName, score);
	}

	IEnumerator LoadLevelAfterDelay(float delay) {
		// The isLoading guard makes any later coroutine finish without loading again.
		if (!isLoading){
			isLoading = true;
			yield return new WaitForSeconds(delay);
			
			SceneTransitionManager.StartFadeToNextScreen("WinScene");
		}
	}

    void Update()
    {
		// Escape leaves for MapScene from any state.
		if (Input.GetKeyDown(KeyCode.Escape)){
			SceneTransitionManager.StartFadeToNextScreen("MapScene");
		}

        scoreText.text = "Score: "+score;
		// States are checked in order: intro overlay, countdown, ended, running.
		if (isOverlayShowing) {
			
			if (cancelButton && cancelButton.IsTapped()){
				SceneTransitionManager.StartFadeToNextScreen("MapScene");
			}
		
			if (continueButton && continueButton.IsTapped()){
				isOverlayShowing = false;
				introOverlay.GetComponent<MoveTo>().moveToTargetPosition = new Vector3(0.5f,12,0);
				introOverlay.GetComponent<MoveTo>().MoveIn(-1);
			}
			
			UpdateTimer(levelDuration);
			countdownText.text = string.Empty;
			// Re-stamped every intro frame, including the frame Continue is tapped, so the
			// countdown starts from that tap.
			countdownStartTime = Time.time;
			HideButtons();
			
			// track the elapsed time if overlay is showing
			currentTime = 0;
		} else if (!hasRaceStarted) {
			Camera.main.GetComponent<CameraFollowSmooth>().enabled = false;
			
			Camera.main.transform.position+=new Vector3(Time.deltaTime*3,Time.deltaTime,0);
			Camera.main.transform.LookAt(CarLoader.playerGameObject.transform);
			
			// For example 1.4 s after the tap gives 1 and shows "2", so the text reads 3, 2, 1
			// before the competition starts at 3 seconds.
			int seconds = (int)(Time.time-countdownStartTime);
			countdownText.text = string.Empty + (3-seconds);

			if (Time.time - countdownStartTime >= 3) {
				StartCompetition();
		    }
	    
		} else if (contestEnded) {
			// UpdateRunningEvent no longer runs after the end, so the timer and scoring stop.
			HideButtons();
		} else {
			UpdateRunningEvent();
		}
	}
		
	void FixedUpdate(){
		// Holds the car in every state except the running event.
		if (isOverlayShowing || !hasRaceStarted || contestEnded) {
			carController.HoldAtStop();
		}
	}

	public void HandleTrigger(TrackRaceTrigger trackRaceTrigger) {
	}

	public void HideButtons(){
		carController.gameObject.GetComponent<CarPlayerController>().HideButtons();
	}
	
	public void ShowButtons(){
		carController.gameObject.GetComponent<CarPlayerController>().ShowButtons();
	}

	/// <summary>
	/// Entry point for StuntPointTrigger, sharing the contest-ended guard and the overlay pool.
	/// </summary>
	public void DoSmashPoints(int points) {
		DoStuntAchievement("SMASH!", points);
	}
}

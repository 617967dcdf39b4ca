/*
 * Runs one rescue mission from a map portal. On enable it picks a fever or accident event, places
 * the portal and a boy or girl patient at the next stored location, and slides a briefing overlay
 * in. Update then steps through three phases (overlay, camera overview, timed drive), and
 * FixedUpdate holds the car still until driving starts. When the player reaches the portal, a
 * coroutine loads PickupScene and sets a PlayerPrefs flag, so the next OnEnable counts a
 * completion and fades to CheckinScene instead. Cancelling or running out of time deactivates the
 * portal and destroys the patient.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using AltaNix;
using UnitySampleAssets.Vehicles.Car;

public class HospitalMissionPortal : MonoBehaviour
{		  
	/// <summary>
	/// Set to 1 just before leaving for PickupScene and back to 0 before CheckinScene; OnEnable
	/// branches on it.
	/// </summary>
	const string returnKey = "IsMissionReturning";	
	public float missionTimeLimit = 60.0f;
	bool isFever, isBoy;	
	public Transform[] feverLocations;		
	public Transform[] accidentLocations;
	public GameObject[] accidentObjectSets;
	public GameObject boyPrefab, girlPrefab;
	public Texture alertMarker;
	public GameObject nurseOverlay;
	GUIText nurseText;
	string[] nurseIntro = { "Little", "Oh No!", "Ouch!" };
	string[] boyNames = { "Tommy", "Billy", "Ben", "Garrett", "Jackson", "Aiden", "Jacob", "Ethan", "Ryan", "Matthew", "Tyler", "Joshua", "Johnny", "Riley" };
	string[] girlNames = { "Elise", "Elizabeth", "Emma", "Emily", "Madison", "Kaitlyn", "Sophia", "Anna", "Elsa", "Isabella", "Ella", "Sarah", "Grace", "Chloe" };
	string[] nurseConclusions = { "We have to rescue ^^^!", "Get ^^^ to the hospital!", "Hurry & pick ^^^ up!", "Get to ^^^ - quick!" };
	public string[] accidentEvents = { "has been in an accident!" };
	public string[] feverEvents = { "is very sick!" };
	string currentEventText = "has been in an accident!";
	/// <summary>
	/// The location indices are static and loaded from PlayerPrefs in Awake, so the rotation
	/// through locations carries over between instances and sessions. They are saved only when the
	/// player accepts a mission.
	/// </summary>
	static int feverIndex = 0;
	static int accidentIndex = 0;
	public GameObject missionOverlay;
	public Transform missionStartCameraLocation;
	Button2D continueButton, cancelButton;
	public Button2D overviewContinueButton;
	public EnergyBar timeBar;
	public TextMesh timerText;
	public bool useOnlyFeverEvents;
	GameObject patientInstance;
	bool isOverlayShowing;
	bool isOverviewShowing;
	float overviewEndTime;
	float elapsedMissionTime;
	
	CarController carController;
	MainMapController mapController;
	
	/// <summary>
	/// Not saved to PlayerPrefs. It advances only when a mission is accepted, which makes fever and
	/// accident missions alternate.
	/// </summary>
	static int eventIndex;

	void Awake()
	{
		mapController = FindObjectOfType(typeof(MainMapController)) as MainMapController;
		feverIndex = PlayerPrefs.GetInt("FeverIndex");
		accidentIndex = PlayerPrefs.GetInt("AccidentIndex");
	}

	void OnEnable()
	{	
		// Assumes CarLoader.playerGameObject is already set when the portal is enabled.
		carController = CarLoader.playerGameObject.GetComponent(typeof(CarController)) as CarController;
		
		// A value of 1 means this enable follows a return from PickupScene, so the mission is
		// finished here rather than started.
		if(PlayerPrefs.GetInt(returnKey) == 1)
		{
			TransitionToCheckinScene();
			
			string completedFlag = "HospitalMissionCompleted";			
			// The completion count is stored as a float. A missing key reads as 0, so the first
			// completion stores 1.
			PlayerPrefs.SetFloat(completedFlag, PlayerPrefs.GetFloat(completedFlag) + 1);
			
			mapController.TurnOffMissionTimer(false, false);
		}
		else
		{
			mapController.HideButtons();
			mapController.TurnOffMissionTimer(false, false);
			
			// perform checks in case better assets are created later
			if(feverLocations.Length != feverEvents.Length || accidentEvents.Length != accidentLocations.Length)
			{
				Debug.LogError("ERROR: accident or fever locations and events are not the same number!");
			}
			
			if(accidentObjectSets.Length != accidentLocations.Length)
			{
				Debug.LogError("ERROR: accident object sets != accident locations!");
			}
			
			nurseText = nurseOverlay.transform.FindChild("NurseText").GetComponent(typeof(GUIText)) as GUIText;
			
			// Must run after nurseText is found, because it ends by writing the nurse text.
			GenerateRandomEvent();
			
			// overlay
			missionOverlay.SetActive(true);			
			// The show path targets (0.5, 0.5, 0); both hide paths reuse MoveTo with y = 12
			// instead.
			missionOverlay.GetComponent<MoveTo>().moveToTargetPosition = new Vector3(0.5f, 0.5f, 0.0f);		
			missionOverlay.GetComponent<MoveTo>().MoveIn(-1.0f);		
			continueButton = missionOverlay.transform.FindChild("ContinueButton").GetComponent(typeof(Button2D)) as Button2D;
			cancelButton = missionOverlay.transform.FindChild("CancelButton").GetComponent(typeof(Button2D)) as Button2D;
			// Starts the first of the three Update phases. FixedUpdate holds the car while this is
			// true.
			isOverlayShowing = true;
			
			carController.TurnSirensOff();
		}
	}

	void Update()
	{
		if(isOverlayShowing)
		{			
			MainMapController.SetCameraOverview(missionStartCameraLocation.position, CarLoader.playerGameObject.transform);
			MainMapController.HideTargetMarker();
			
			if(continueButton.IsTapped())
			{
				// The event index advances here, not in GenerateRandomEvent, so a cancelled
				// mission leaves the next mission with the same type. The location indices saved
				// next were already moved past this mission's location by GenerateRandomEvent.
				eventIndex++;
				
				// save to prefs
				PlayerPrefs.SetInt("FeverIndex", feverIndex);
				PlayerPrefs.SetInt("AccidentIndex", accidentIndex);

				MainMapController.TurnOffPortals();
				MainMapController.ShowTargetMarker();
				
				isOverlayShowing = false;
				isOverviewShowing = true;
				// The overview's continue button appears only after two seconds.
				overviewEndTime = Time.time + 2.0f;
				overviewContinueButton.gameObject.SetActive(false);
				missionOverlay.GetComponent<MoveTo>().moveToTargetPosition = new Vector3(0.5f, 12.0f, 0.0f);		
				missionOverlay.GetComponent<MoveTo>().MoveIn(-1.0f);
				
				// The marker floats 2 units above the portal.
				MainMapController.SetTargetMarker(alertMarker, transform.position + new Vector3(0, 2, 0), true, true);
				
				nurseOverlay.SetActive(true);
			}
			
			if(cancelButton.IsTapped())
			{
				isOverlayShowing = false;
				
				// hide overlay
				missionOverlay.GetComponent<MoveTo>().moveToTargetPosition = new Vector3(0.5f, 12.0f, 0.0f);		
				missionOverlay.GetComponent<MoveTo>().MoveIn(-1.0f);
				
				// Deactivating the portal stops Update. The patient was instantiated separately,
				// so it has to be destroyed explicitly.
				gameObject.SetActive(false);
				Destroy(patientInstance);
				
				MainMapController.SetCameraFollowVehicle();
				mapController.ShowButtons();
				mapController.TurnOffMissionTimer(false, false);
			}
		}
		else if(isOverviewShowing)
		{			
			// Holding Space rebuilds the text every frame with a new random intro, name and
			// conclusion, while the event stays the same.
			if(Input.GetKey(KeyCode.Space))
			{
				GenerateNurseText();
			}
			
			if(Time.time > overviewEndTime)
			{
				overviewContinueButton.gameObject.SetActive(true);
			}
			
			// The camera frames the midpoint between the mission start view and the portal.
			MainMapController.SetCameraOverview((missionStartCameraLocation.position + transform.position) / 2.0f, transform);			
			
			if(overviewContinueButton.IsTapped())
			{
				overviewContinueButton.gameObject.SetActive(false);
				nurseOverlay.SetActive(false);
				isOverviewShowing = false;
				mapController.ShowButtons();
				
				carController.TurnSirensOn();
				
				MainMapController.SetCameraFollowVehicle();
				
				timeBar.gameObject.SetActive(true);
				timerText.gameObject.SetActive(true);
				
				// Resets the clock. With both phase flags now false, the next frames run the drive
				// branch.
				elapsedMissionTime = 0.0f;
			}
		}
		else if(!isTransitioning)
		{	
			// Drive phase: runs whenever neither the overlay nor the overview is showing and no
			// scene transition is under way.
			timeBar.gameObject.SetActive(true);
			timerText.gameObject.SetActive(true);
			
			elapsedMissionTime += Time.deltaTime;
			// Clamped at 0 so the equality test below can fire; for example, a limit of 60 with
			// 60.02 elapsed gives 0.
			float remainingTime = Mathf.Max(missionTimeLimit - elapsedMissionTime, 0);
			UpdateTimer(remainingTime);
			
			if(remainingTime == 0)
			{
				// fail mission - the patient was not reached in time: back to the last portal, as a
				// cancelled mission does
				timeBar.gameObject.SetActive(false);
				timerText.gameObject.SetActive(false);
				gameObject.SetActive(false);
				Destroy(patientInstance);
				mapController.TurnOffMissionTimer(false, false);
				MainMapController.TurnOnPortals();
				mapController.SetPlayerPositionFromLastPortalUsed();
			}
		}
	}
	
	void FixedUpdate()
	{
		if(isOverlayShowing || isOverviewShowing || isTransitioning)
		{
			// disable acceleration until overlays/transition ends
			carController.HoldAtStop();
		}
	}
	
	void UpdateTimer(float remainingTime)
	{
		// Example: 75.4 s gives minutes 1 and seconds 75 - 60 = 15, shown as "1:15". Fractions are
		// truncated, not rounded. The bar uses the unrounded value, e.g. 45.7 / 60 ≈ 0.76.
		int minutes = (int)(remainingTime / 60);
		float seconds = (int)remainingTime - (minutes * 60);
				
		timerText.text = minutes.ToString("0") + ":" + seconds.ToString("00");
				
		timeBar.percentageToDraw = remainingTime / missionTimeLimit;
	}
	
	void GenerateRandomEvent()
	{
		// turn off each event object set
		foreach(GameObject eventObject in accidentObjectSets)
		{
			if(eventObject)
			{
				eventObject.SetActive(false);
			}
		}
		
		// even = fever mission, odd = accident mission
		isFever = (eventIndex % 2) == 0;
		
		if(useOnlyFeverEvents)
		{
			isFever = true;
		}
		
		// With int arguments Random.Range excludes the upper bound, so this is an even choice
		// between 0 and 1.
		isBoy = Random.Range(0, 2) == 0;
		
		if(isBoy)
		{
			// The patient spawns at its prefab position; the event generator below moves it onto
			// the chosen location.
			patientInstance = Instantiate(boyPrefab) as GameObject;
		}
		else
		{
			patientInstance = Instantiate(girlPrefab) as GameObject;
		}
		
		if(isFever)
		{
			GenerateFeverEvent();
		}
		else
		{
			GenerateAccidentEvent();
		}
		
		GenerateNurseText();
	}
	
	void GenerateNurseText()
	{
		// Example result before wrapping: "Oh No! Emma has been in an accident! Get her to the
		// hospital!"
		nurseText.text = nurseIntro[Random.Range(0, nurseIntro.Length)] + " ";
		
		string name;
		
		if(isBoy)
		{
			name = boyNames[Random.Range(0, boyNames.Length)];
		}
		else
		{
			name = girlNames[Random.Range(0, girlNames.Length)];
		}
		
		nurseText.text += name + " ";			
		nurseText.text += currentEventText + " ";
		
		string conclusionText = nurseConclusions[Random.Range(0, nurseConclusions.Length)];
		if(isBoy)
		{
			// ^^^ is the placeholder for the patient's pronoun.
			conclusionText = conclusionText.Replace("^^^", "him");
		}
		else
		{
			conclusionText = conclusionText.Replace("^^^", "her");
		}
		
		nurseText.text += conclusionText;
		
		// The whole string is rebuilt on each call and then passed to Utilities.WrapText with 25.
		nurseText.text = Utilities.WrapText(nurseText.text, 25);
	}

	void GenerateFeverEvent()
	{		
		// The portal itself moves to the location, so the trigger that starts the pickup sits
		// where the patient stands.
		transform.position = feverLocations[feverIndex].position;
		patientInstance.transform.position = feverLocations[feverIndex].position;
		patientInstance.transform.eulerAngles = feverLocations[feverIndex].eulerAngles;
		
		currentEventText = feverEvents[feverIndex];
		
		feverIndex++;
		// Wraps on the location count; with 4 locations, index 3 goes back to 0.
		if(feverIndex >= feverLocations.Length)
		{
			feverIndex = 0;
		}
	}

	void GenerateAccidentEvent()
	{
		transform.position = accidentLocations[accidentIndex].position;
		patientInstance.transform.position = accidentLocations[accidentIndex].position;
		patientInstance.transform.eulerAngles = accidentLocations[accidentIndex].eulerAngles;
		
		currentEventText = accidentEvents[accidentIndex];
		
		// turn on the accident object set
		if(accidentObjectSets[accidentIndex])
		{		
			accidentObjectSets[accidentIndex].SetActive(true);
			accidentObjectSets[accidentIndex].transform.position = accidentLocations[accidentIndex].position;

			accidentObjectSets[accidentIndex].transform.eulerAngles = accidentLocations[accidentIndex].eulerAngles;			
		}
		
		accidentIndex++;
		if(accidentIndex >= accidentLocations.Length)
		{
			accidentIndex = 0;
		}
	}
		
	void OnTriggerEnter(Collider otherCollider)
	{
		if(isTransitioning)
			return;//dont trigger more than once while screen transitions
		
		// Colliders without a rigidbody are ignored. The tag checked belongs to the rigidbody's
		// GameObject, not to the collider's.
		if(null == otherCollider.attachedRigidbody)
		{
			return;
		}
	
		if(otherCollider.attachedRigidbody.gameObject.tag == "Player")
		{						
			TransitionToPickupScene();
		}	
	}	
	
	/// <summary>
	/// Set by either transition and not reset anywhere in this class. Once true, it blocks further
	/// triggers, skips the timer branch in Update and keeps the car held in FixedUpdate.
	/// </summary>
	bool isTransitioning;
	void TransitionToPickupScene()
	{
		if(!isTransitioning)
		{
			isTransitioning = true;
			
			StartCoroutine(PickupSceneTransitionThread());
		}
	}
	
	IEnumerator PickupSceneTransitionThread()
	{
		mapController.HideButtons();
		
		// The camera looks at the portal from halfway between the car and the portal, raised 5
		// units.
		Vector3 targetPosition = carController.transform.position + (transform.position - carController.transform.position) / 2.0f;
		targetPosition.y += 5;
		MainMapController.SetCameraOverview(targetPosition, transform);
		
		yield return new WaitForSeconds(3.0f);
		
		// Passes the patient's gender, the event type and a random bool to the next scene.
		LevelLoaderScript.SetProcedureData(isBoy, isFever, (Random.Range(0, 2) == 0));
		
		MainMapController.SetStartFromLastLocation();
		// Looks up the portal named HospitalPortal as the target for the next load, along with the
		// mission time limit.
		MainMapController.SetTargetPortalForNextLoad(System.Array.Find(MainMapController.portals, w => w.name == "HospitalPortal"), missionTimeLimit, true);
		
		// Written before the fade so that the next OnEnable of this portal takes the check-in
		// branch.
		PlayerPrefs.SetInt(returnKey, 1);
		SceneTransitionManager.StartFadeToNextScreen("PickupScene", false);
	}
	
	void TransitionToCheckinScene()
	{
		if(!isTransitioning)
		{
			isTransitioning = true;
			
			StartCoroutine(CheckinSceneTransitionThread());
		}
	}
	
	IEnumerator CheckinSceneTransitionThread()
	{
		mapController.HideButtons();
		
		// A higher view, 15 units up, centred between the car and the portal and following the
		// car.
		Vector3 targetPosition = carController.transform.position + (transform.position - carController.transform.position) / 2.0f;
		targetPosition.y += 15;
		MainMapController.SetCameraOverview(targetPosition, carController.transform);
		
		yield return new WaitForSeconds(3.0f);
				
		// Clearing the flag first means the next enable starts a new mission instead of going to
		// check-in again.
		PlayerPrefs.SetInt(returnKey, 0);
		SceneTransitionManager.StartFadeToNextScreen("CheckinScene", false);
	}
}

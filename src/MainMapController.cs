/*
 * Runs the world-map scene for the player's car. Start places the car from saved PlayerPrefs
 * state, picks a target portal and begins a 3.5-second overhead camera shot. After the shot, the
 * follow camera and HUD return. Each frame, Update advances that shot, clears the camera's look
 * offset during stunts, runs an optional mission countdown and calls UpdateMapMakers, which places
 * portal and target markers through DrawTargetMaker. Target state is static so it can be changed
 * through SetTargetPortal and SetTargetMarker. Awake must fill portals before Start or any static
 * portal call. Values meant for the next scene load go through PlayerPrefs keys and are read once
 * in SetPlayerPositionFromLastPortalUsed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using UnitySampleAssets.Vehicles.Car;
using AltaNix;

public class MainMapController : MonoBehaviour
{
	public bool useDebugKeys;

	CarController carController;
	public Button2D continueButton;
	GameObject tiltIndicator;

	public Texture2D boulderCollectHighlight;

	public AudioClip mechanicalSoundClip;

	public GameObject stadiumSelectHud;

	public GUITexture mapMarker;
	public EnergyBar timerBar;
	public TextMesh timerText;
	public ButtonIn3D cancelTimerButton;

	public GameObject jailbreakMission;
	public GameObject carChaseMission;

	/// <summary>
	/// If the target marker has not been set again within this many seconds, UpdateMapMakers
	/// switches to the single mission marker and starts a cancellable countdown of the same length.
	/// </summary>
	const float autoTargetSelectionDuration = 60f;
	const float testScoreMax = 250f;
	/// <summary>
	/// These statics outlive a scene reload, so Start resets them before the target is chosen
	/// again.
	/// </summary>
	static Texture targetMarkerTexture;
	static Vector3 targetMarkerPosition;
	static float lastMarkerTargetTime;

	public static MapPortal targetPortal{get;private set;}

	/// <summary>
	/// Awake fills this from every MapPortal in the scene. portalMarkers uses the same indexes, and
	/// portalToSelectAtStartup indexes into it.
	/// </summary>
	public static MapPortal[] portals;
	GUITexture[] portalMarkers;

	bool hidePortalMarkers;

	/// <summary>
	/// Update ends the mission when this reaches exactly 0, which the floor makes possible. Pushing
	/// missionEndTime forward pauses the countdown.
	/// </summary>
	public float remainingMissionTime
	{
		get
		{
			return Mathf.Max(missionEndTime - Time.time, 0);
		}
	}

	bool isMissionTimerRunning;
	float missionTimeLimit;

	/// <summary>
	/// Awake runs before Start, so portals is ready when Start builds one marker per portal.
	/// </summary>
	void Awake()
	{
		portals = FindObjectsOfType<MapPortal>();
		HideTimer();

	}

	public GameObject overviewCameraCenter;
	public GameObject overviewCameraHolder;
	bool hasOverviewCameraFinished;

	public ButtonIn3D missionMarkerButton;

	public Camera uiCamera;

	static bool useSingleMissionMarker;
	bool wasDoingStunt;
	Vector3 originalCameraOffset;
	/// <summary>
	/// Counts up to the 3.5-second startup overview. It only advances while no overlay sequence is
	/// running.
	/// </summary>
	float startupOverviewCameraTime;
	void Start()
	{
		CheckForNewUnlocks();
		MusicManager.PauseMusic();

		targetMarkerTexture = null;
		targetPortal = null;
		useSingleMissionMarker = false;
		lastMarkerTargetTime = Time.time;

		// The CarPlayerController has to exist before SetPlayerPositionFromLastPortalUsed calls
		// SetStartingLocation on it, and before ShowHUD calls its ShowButtons.
		CarLoader.playerGameObject.AddComponent<CarPlayerController>();

		carController = CarLoader.playerGameObject.GetComponent<CarController>();

		//set player starting position after carController has been created (SetStartingLocation may call carController.Sleep depending on where we're coming from)
		portalMarkers = new GUITexture[portals.Length];
		// Makes one copy of mapMarker per portal, textured with that portal's map marker texture.
		for (int i=0; i<portals.Length; i++)
		{
			GameObject newMapMarker = Instantiate(mapMarker.gameObject) as GameObject;
			newMapMarker.GetComponent<GUITexture>().texture = portals[i].mapMarkerTexture;
			portalMarkers[i] = newMapMarker.GetComponent<GUITexture>();
		}

		SetPlayerPositionFromLastPortalUsed();

		tiltIndicator = GameObject.Find("TiltIndicator");

		if(tiltIndicator)
		{
			// Without an accelerometer, the indicator shows the texture loaded from Resources as
			// ArrowKeys and is stretched to twice its height.
			if(!SystemInfo.supportsAccelerometer)
			{
				tiltIndicator.GetComponent<Renderer>().material.mainTexture = Resources.Load("ArrowKeys") as Texture;
				tiltIndicator.transform.localScale = Vector3.Scale(tiltIndicator.transform.localScale, new Vector3(1,2,1));
			}
		}
		else
		{
			Debug.LogError("Missing tilt indicator!!!");
		}

		//setup camera defaults
		CameraFollowSmooth camScript = Camera.main.gameObject.GetComponent<CameraFollowSmooth>();
		camScript.target = CarLoader.playerGameObject.transform;

		GameObject gameWinParticles = GameObject.Find ("GameWinParticles");
		gameWinParticles.SetActive(false);

		// hasOverviewCameraFinished is still false here, so ShowHUD leaves the tilt indicator
		// hidden. The overview in Update hides the HUD again each frame anyway.
		ShowHUD();

		startupOverviewCameraTime = 0;
	}

	public LockedItemManager lockedItemManagerPrefab;
	LockedItemManager lockedItemManager;
	public GameObject unlockOverlay;
	/// <summary>
	/// If the new LockedItemManager reports a matched unlock, the overlay slides in and slides back
	/// to its start after 3 seconds.
	/// </summary>
	void CheckForNewUnlocks()
	{
		lockedItemManager = Instantiate(lockedItemManagerPrefab) as LockedItemManager;
		var unlockedItem = lockedItemManager.GetCurrentMatchedUnlock();
		if(unlockedItem)
		{
			unlockOverlay.SetActive(true);
			unlockOverlay.GetComponent<MoveTo>().MoveIn();

			StartCoroutine(HideUnlockOverlay(3));
		}
	}

	IEnumerator HideUnlockOverlay(float delay)
	{
		yield return new WaitForSeconds(delay);
		unlockOverlay.GetComponent<MoveTo>().MoveBackToStart();
	}

	/// <summary>
	/// Being static, this persists across scene loads and moves one step each time no target was
	/// saved, so the default marker changes between visits.
	/// </summary>
	static int portalToSelectAtStartup = 0;
	public static void SetTargetPortalToStartupTarget()
	{
		SetTargetPortal(portals[portalToSelectAtStartup]);
	}

	const string UseLastLocationKey = "UseLastMapLocation";
	const string nextPortalKey = "NextTargetPortal";
	/// <summary>
	/// When the UseLastMapLocation flag is 1, the flag is cleared and the saved pose is restored.
	/// Otherwise the car goes to the return point of the portal named by
	/// MapPortal.lastSavedPortalForThisLevel, or to lastPortalName if that name is empty. After
	/// that, the target portal is chosen.
	/// </summary>
	public void SetPlayerPositionFromLastPortalUsed()
	{
		if(PlayerPrefs.GetInt(UseLastLocationKey) == 1)
		{
			PlayerPrefs.SetInt(UseLastLocationKey,0);
			CarLoader.playerGameObject.transform.position = Utilities.PlayerPrefsGetVector3("LastMapPosition");
			CarLoader.playerGameObject.transform.eulerAngles = Utilities.PlayerPrefsGetVector3("LastMapEulers");
			CarLoader.playerGameObject.GetComponent<CarPlayerController>().SetStartingLocation(CarLoader.playerGameObject.transform.position, CarLoader.playerGameObject.transform.eulerAngles);
		}
		else
		{
			string lastSavedPortal = MapPortal.lastSavedPortalForThisLevel;
			// The portal has to exist in the scene under this name, because the result of
			// GameObject.Find is used without a check.
			if(lastSavedPortal != string.Empty)
			{
				lastPortalName = lastSavedPortal;
			}
			
			GameObject lastPortal = GameObject.Find(lastPortalName);
			MapPortal portalScript = lastPortal.GetComponent<MapPortal>();
			
			CarLoader.playerGameObject.transform.position = portalScript.returnPosition;
			CarLoader.playerGameObject.transform.eulerAngles = portalScript.returnEulers;
			CarLoader.playerGameObject.GetComponent<CarPlayerController>().SetStartingLocation(portalScript.returnPosition,portalScript.returnEulers);
		}

		//reset target portal
		string targetName = PlayerPrefs.GetString(nextPortalKey);
		// With no saved target, the startup portal is used and the index wraps. For example, with
		// 3 portals, successive loads select 0, 1, 2, then 0.
		if(targetName == string.Empty)
		{
			SetTargetPortalToStartupTarget();
			
			//just increment this sucker for next time so marker changes
			portalToSelectAtStartup ++;
			if(portalToSelectAtStartup >= portals.Length)
			{
				portalToSelectAtStartup = 0;
			}
		}
		else
		{
			// Portals are matched by GameObject name. This local hides the static property, and
			// SetTargetPortal sets the static one.
			MapPortal targetPortal = Array.Find(portals,(w)=> w.name == targetName);
			if(targetPortal == null)
			{
				Debug.LogError("InitializeLocationFromLastPortalUsed: targetPortal not found: "+targetName);
			}
			else
			{
				SetTargetPortal(targetPortal);
			}
			// Clearing the key sends the next load to the default branch unless
			// SetTargetPortalForNextLoad is called again.
			PlayerPrefs.SetString(nextPortalKey,string.Empty);


			//timed mission stuff
			float timeLimit = PlayerPrefs.GetFloat(nextTimeLimitKey);
			// This has to follow SetTargetPortal, because SetTargetMarker resets
			// useSingleMissionMarker to false.
			if(PlayerPrefs.GetInt(nextPortalIsMissionKey) == 1)
			{
				useSingleMissionMarker = true;
			}
			if(timeLimit > 0)
			{
				StartMissionTimer(timeLimit);
			}
		}
	}

	public float goldPercentage = 0.80f;
	public float silverPercentage = 0.65f;
	public float bronzePercentage = 0.50f;

	float missionEndTime;
	GameObject timedMissionObject;
	/// <summary>
	/// The end time is the current time plus the limit. For example, at Time.time 100 with a limit
	/// of 60, missionEndTime is 160. The saved limit is zeroed so a reload does not restart the
	/// timer. The cancel button appears only when allowCancellation is true.
	/// </summary>
	public void StartMissionTimer(float timeLimit, bool allowCancellation = false, GameObject targetTimedMissionObject = null)
	{
		timedMissionObject = targetTimedMissionObject;
		isMissionTimerRunning = true;
		missionTimeLimit = timeLimit;
		missionEndTime = Time.time + missionTimeLimit;
		
		PlayerPrefs.SetFloat(nextTimeLimitKey,0);
		
		timerText.gameObject.SetActive(true);
		timerBar.gameObject.SetActive(true);

		if(allowCancellation)
		{
			cancelTimerButton.gameObject.SetActive(true);
		}
	}

	public static void TurnOnPortals()
	{
		foreach(MapPortal p in portals)
		{
			p.gameObject.SetActive(true);
		}
	}

	public static void TurnOffPortals()
	{
		foreach(MapPortal p in portals)
		{
			p.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Saves the car's pose and sets the flag, so the next SetPlayerPositionFromLastPortalUsed
	/// restores this spot instead of a portal's return point.
	/// </summary>
	public static void SetStartFromLastLocation()
	{
		PlayerPrefs.SetInt(UseLastLocationKey, 1);
		Utilities.PlayerPrefsSetVector3("LastMapPosition",CarLoader.playerGameObject.transform.position);
		Utilities.PlayerPrefsSetVector3("LastMapEulers",CarLoader.playerGameObject.transform.eulerAngles);
	}

	const string nextPortalIsMissionKey = "NextTargetPortalIsMission";
	const string nextTimeLimitKey = "NextTargetPortalTimeLimit";
	/// <summary>
	/// Saves the target for the next scene load. SetPlayerPositionFromLastPortalUsed reads these
	/// three keys and then clears the name and time limit.
	/// </summary>
	public static void SetTargetPortalForNextLoad(MapPortal portal, float timeLimit = 0, bool isMission = false)
	{
		PlayerPrefs.SetString(nextPortalKey, portal.name);
		PlayerPrefs.SetFloat(nextTimeLimitKey,timeLimit);
		PlayerPrefs.SetInt(nextPortalIsMissionKey,isMission?1:0);
	}

	/// <summary>
	/// Re-enables the portal in case it was switched off, makes it the target and puts the marker 2
	/// units above it. The default SetTargetMarker arguments turn off single-marker mode and
	/// restart the auto-selection clock.
	/// </summary>
	public static void SetTargetPortal(MapPortal portal)
	{
		//this might be possible from another script... reactivate target portal
		portal.gameObject.SetActive(true);

		targetPortal = portal;
		SetTargetMarker(portal.mapMarkerTexture, portal.transform.position + new Vector3(0,2,0));
	}

	/// <summary>
	/// Every call restarts the 60-second auto-selection clock. targetPortal is cleared only on
	/// request, and that decides whether a timer expiring in Update warps the car to a portal or to
	/// this position.
	/// </summary>
	public static void SetTargetMarker(Texture markerTexture, Vector3 worldPosition, bool useAsSingleMissionMarker = false, bool clearExistingTargetPortal = false)
	{
		targetMarkerTexture = markerTexture;
		targetMarkerPosition = worldPosition;
		useSingleMissionMarker = useAsSingleMissionMarker;
		lastMarkerTargetTime = Time.time;

		if(clearExistingTargetPortal)
		{
			targetPortal = null;
		}
	}

	static bool showTargetMarker = true;

	/// <summary>
	/// Projects a world point into the 0–1 screen space a GUITexture uses, marks it offscreen when
	/// it lies beyond the screen edges or behind the camera, and can pin it to an edge. It then
	/// optionally aims an arrow and moves the GUITexture toward the result. The marker position
	/// comes from Camera.main, while the arrow is projected with the camera argument.
	/// </summary>
	public void DrawTargetMaker(Camera camera, GUITexture targetGuiTexture, Vector3 worldPosition, GameObject arrow = null, bool showOffscreenMarker = true, bool onlyUpdateArrow = false)
	{
		float z = targetGuiTexture.transform.position.z;
		
		Vector3 screenPosition = Camera.main.WorldToScreenPoint (worldPosition);
		
		Vector3 cameraForward = Camera.main.transform.forward;
		cameraForward.y = 0;
		cameraForward = Vector3.Normalize(cameraForward);
		
		Vector3 directionToTarget = worldPosition - Camera.main.transform.position;
		directionToTarget.y = 0;
		directionToTarget = Vector3.Normalize(directionToTarget);
		
		float dirToTargetAngle = Mathf.Atan2(directionToTarget.x, directionToTarget.z) * Mathf.Rad2Deg;
		float camForwardAngle = Mathf.Atan2(cameraForward.x, cameraForward.z) * Mathf.Rad2Deg;
		
		// Horizontal angle from camera forward to target, in degrees from -180 to 180; beyond ±90
		// the target is behind and the marker is pinned to the right or left edge at mid height.
		float totalAngle = Mathf.DeltaAngle(camForwardAngle, dirToTargetAngle);
		
		// Half the marker's pixel width is allowed as slack. For example, a 64-pixel marker counts
		// as offscreen only once its center is more than 32 pixels past an edge.
		int offset = (int)targetGuiTexture.pixelInset.width/2;
		bool offscreen = false;
		if(screenPosition.x < -offset || screenPosition.x > Screen.width+offset || screenPosition.y < -offset || screenPosition.y > Screen.height+offset || screenPosition.z < 0)
		{
			offscreen = true;
		}
		
		screenPosition.x/= Screen.width;
		screenPosition.y/= Screen.height;
		
		// In front of the camera, the GUITexture keeps its own z, which sets its layering.
		if(screenPosition.z >= 0)
		{
			screenPosition.z = z;
		}
		
		if(offscreen && showOffscreenMarker)
		{
			screenPosition.x = Mathf.Clamp(screenPosition.x,0,1);
			screenPosition.y = Mathf.Clamp(screenPosition.y,0,1);
			
			// A target beyond 90 degrees either side is behind the camera. For example, 120
			// degrees to the right pins the marker at x=1, y=0.5.
			if(totalAngle > 90)
			{
				screenPosition.x = 1;
				screenPosition.y = 0.5f;
			}
			else if(totalAngle < -90)
			{
				screenPosition.x = 0;
				screenPosition.y = 0.5f;
			}
		}
		
		if(arrow)
		{
			// While offscreen, the arrow points only right (0) or left (180), depending on the
			// sign of totalAngle.
			float bearingAngle = 0;
			if(totalAngle < 0 || totalAngle > 180)
			{
				bearingAngle = 180;
			}
			
			if(offscreen)
			{
			}
			else
			{
				// On screen, the arrow turns to point from its own viewport position toward the
				// marker position.
				Vector3 arrowScreenPosition = camera.WorldToScreenPoint(arrow.transform.position);
				
				arrowScreenPosition.x/= Screen.width;
				arrowScreenPosition.y/= Screen.height;
				
				Vector3 markerDir = screenPosition - arrowScreenPosition;
				bearingAngle = Mathf.Atan2(markerDir.y, markerDir.x) * Mathf.Rad2Deg;
				
			}
			
			arrow.transform.localEulerAngles = new Vector3(0,0,bearingAngle);
		}

		// Portal markers use this mode, so only their arrows are aimed and the GUITexture stays
		// hidden.
		if(onlyUpdateArrow)
		{
			targetGuiTexture.gameObject.SetActive(false);
			return;
		}
		
		if(!offscreen || showOffscreenMarker)
		{
			targetGuiTexture.gameObject.SetActive(true);
			// Each frame covers 20% of the remaining distance, so the motion depends on frame
			// rate. For example, going from 0 to 1 reaches 0.2, then 0.36.
			targetGuiTexture.transform.position = Vector3.Lerp(targetGuiTexture.transform.position,screenPosition,0.2f);
		}
		else
		{
			targetGuiTexture.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// A touch that began this frame takes priority over a left mouse press. The position is in
	/// screen pixels.
	/// </summary>
	bool GetScreenTap(out Vector3 position)
	{	
		position = Vector3.zero;

		for (int i=0;i<Input.touchCount;i++)
		{
			if(Input.GetTouch(i).phase == TouchPhase.Began)
			{
				position = Input.GetTouch(i).position;
				return true;
			}
		}

		if (Input.GetMouseButtonDown(0))
		{
			position = Input.mousePosition;

			return true;
		}

		return false;
	}

	void HideTimer()
	{
		timerBar.gameObject.SetActive(false);
		timerText.gameObject.SetActive(false);
		cancelTimerButton.gameObject.SetActive(false);
	}

	void Update()
	{
		if(useDebugKeys)
		{
			if(jailbreakMission && Input.GetKeyDown(KeyCode.J))
			{
				jailbreakMission.SetActive(true);
			}
			
			if(carChaseMission && Input.GetKeyDown(KeyCode.C))
			{
				carChaseMission.SetActive(true);
			}

			if(Input.GetKeyDown(KeyCode.Delete))
			{
				PlayerPrefs.DeleteAll();
				Application.LoadLevel(Application.loadedLevelName);
			}
		}

		if(Input.GetKeyDown(KeyCode.Escape))
		{
			SceneTransitionManager.StartFadeToNextScreen("GarageScene");
		}

		// For the first 3.5 seconds of counted time, the camera is steered each frame toward the
		// overview holder, looking at the car, with the HUD hidden. Follow mode and the HUD come
		// back only once.
		if(startupOverviewCameraTime < 3.5f)
		{
			overviewCameraCenter.transform.position = carController.transform.position + new Vector3(0,25,0);
			Camera.main.transform.LookAt(carController.transform);

			SetCameraOverview(overviewCameraHolder.transform.position, CarLoader.playerGameObject.transform);
			HideHUD();
		}
		else if(!hasOverviewCameraFinished)
		{
			hasOverviewCameraFinished = true;
			SetCameraFollowVehicle();
			ShowHUD();
		}

		// During a stunt the look offset is zeroed each frame; the value saved on its first frame is
		// put back on the first frame after.
		if(carController.isDoingStunt)
		{
			if(!wasDoingStunt)
				originalCameraOffset = Camera.main.GetComponent<CameraFollowSmooth>().lookAtOffset;
			Camera.main.GetComponent<CameraFollowSmooth>().lookAtOffset = Vector3.zero;
			wasDoingStunt = true;
		}
		else if(wasDoingStunt)
		{
			wasDoingStunt = false;
			Camera.main.GetComponent<CameraFollowSmooth>().lookAtOffset = originalCameraOffset;
		}

		// While an overlay sequence runs, the end time moves forward by each frame's duration,
		// which pauses the countdown. The return also skips the timer, buttons, markers and
		// startup counter.
		if(GameOverlayManager.isSequenceRunning)
		{
			missionEndTime += Time.deltaTime;
			HideHUD();
			return;
		}

		startupOverviewCameraTime += Time.deltaTime;

		//timer
		if(isMissionTimerRunning)
		{
			UpdateTimer(remainingMissionTime);
			// When time runs out, the car is moved onto the target portal (turned 90 degrees) and
			// the portal's transition starts. If there is no target portal, the timed mission
			// object is deactivated instead. If neither exists, the car is moved to the marker
			// position.
			if(remainingMissionTime == 0)
			{
				if(targetPortal)
				{
					CarLoader.playerGameObject.transform.position = targetPortal.transform.position;
					CarLoader.playerGameObject.transform.localEulerAngles = targetPortal.transform.eulerAngles + new Vector3(0,90,0);
					targetPortal.DoPortalTransition();
				}
				else if(timedMissionObject)
				{
					timedMissionObject.SetActive(false);
					timedMissionObject = null;
				}
				else
				{
					CarLoader.playerGameObject.transform.position = targetMarkerPosition;
				}
				
				HideTimer();
				isMissionTimerRunning = false;
			}
		}

		if(continueButton && continueButton.IsTapped())
		{
			SceneTransitionManager.StartFadeToNextScreen(nextLevelName);
		}

		if(cancelTimerButton && cancelTimerButton.IsTapped(false))
		{
			// Cancelling selects the current startup portal without advancing the index.
			TurnOffMissionTimer(true,true);
		}

		UpdateMapMakers();
	}

	/// <summary>
	/// Draws arrows for active portals, then handles the target marker in one of three ways: single
	/// mission marker, highlighted portal button, or no target.
	/// </summary>
	void UpdateMapMakers()
	{
		for (int i=0; i<portals.Length; i++)
		{
			// Active portals get a button at normal size and an arrow-only marker. While the HUD
			// is hidden, their GUITexture markers stay off.
			if(portals[i].gameObject.activeSelf && !hidePortalMarkers)
			{
				portals[i].markerButton.gameObject.SetActive(true);
				portals[i].markerButton.transform.localScale = new Vector3(1,1,1);

				portalMarkers[i].gameObject.SetActive(true);
				DrawTargetMaker(uiCamera,portalMarkers[i],portals[i].transform.position + new Vector3(0,0,0),portals[i].markerButton.transform.GetChild(0).gameObject,false,true);
			}
			else
			{
				portalMarkers[i].gameObject.SetActive(false);
			}
		}


		if(targetMarkerTexture)
		{
			// For example, a marker set at Time.time 10 switches to single-marker mode after 70
			// and starts a 60-second cancellable timer. Setting the flag keeps this from firing
			// again.
			if(Time.time > lastMarkerTargetTime + autoTargetSelectionDuration && !useSingleMissionMarker)
			{
				useSingleMissionMarker = true;
				StartMissionTimer(autoTargetSelectionDuration,true);
			}

			if(showTargetMarker)
			{
				mapMarker.gameObject.SetActive(true);
			}
			else
			{
				mapMarker.gameObject.SetActive(false);
			}
			mapMarker.texture = targetMarkerTexture;

			// In single-marker mode, the mission button carries the target texture and every
			// portal button is hidden.
			if(useSingleMissionMarker)
			{
				missionMarkerButton.gameObject.SetActive(true);
				if(missionMarkerButton.GetComponent<Renderer>().material.mainTexture != targetMarkerTexture)
				{
					missionMarkerButton.GetComponent<Renderer>().material.mainTexture = targetMarkerTexture;
				}

				if(showTargetMarker)
				{
					DrawTargetMaker(uiCamera,mapMarker,targetMarkerPosition,missionMarkerButton.transform.GetChild(0).gameObject);
				}
				else
				{
					mapMarker.gameObject.SetActive(false);
				}

				foreach(MapPortal p in portals)
				{
					p.markerButton.gameObject.SetActive(false);
				}
			}
			else
			{
				missionMarkerButton.gameObject.SetActive(false);

				DrawTargetMaker(uiCamera,mapMarker,targetMarkerPosition);

				foreach(MapPortal p in portals)
				{
					p.markerButton.gameObject.SetActive(true);
					// A portal whose button uses the target texture is drawn at 1.5 times size. If
					// the portal is active, the next call sets it back to 1.
					if(p.markerButton.GetComponent<Renderer>().material.mainTexture == targetMarkerTexture)
					{
						p.markerButton.transform.localScale = new Vector3(1.5f,1.5f,1.5f);
					}
				}
			}
		}
		else
		{
			mapMarker.gameObject.SetActive(false);
			missionMarkerButton.gameObject.SetActive(false);
			
			foreach(MapPortal p in portals)
			{
				p.markerButton.gameObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Clears the target marker, restarts the auto-selection clock and hides the timer. It then
	/// either targets the startup portal or clears targetPortal.
	/// </summary>
	public void TurnOffMissionTimer(bool selectDefaultPortal = false, bool cancelRunningMission = false)
	{
		ShowHUD();
		
		targetMarkerTexture = null;
		useSingleMissionMarker = false;
		HideTimer();
		lastMarkerTargetTime = Time.time;

		if(selectDefaultPortal)
		{
			SetTargetPortal(portals[portalToSelectAtStartup]);
		}
		else
		{
			targetPortal = null;
		}
		isMissionTimerRunning = false;
	}

	void UpdateTimer(float remainingTime)
	{
		// For example, 125.7 seconds gives minutes 2 and seconds 125 − 120 = 5, shown as "2:05".
		// The bar fill is remainingTime divided by missionTimeLimit.
		int minutes = (int) (remainingTime/60f);
		float seconds = ( (int)remainingTime - (minutes * 60f) );

		timerText.text = minutes.ToString("0")+":"+seconds.ToString("00");

		timerBar.percentageToDraw = remainingTime/ missionTimeLimit;
	}

	/// <summary>
	/// Casts a ray from the main camera through this frame's tap. It returns true when the hit
	/// collider's root transform is the player's car.
	/// </summary>
	bool IsScreenTapOnVehicle()
	{
		Vector3 tapPosition = Vector3.zero;
		if(GetScreenTap(out tapPosition))
		{
			Ray tapRay = Camera.main.ScreenPointToRay(tapPosition);
			RaycastHit tapHit = new RaycastHit();
			if (Physics.Raycast( tapRay, out tapHit ))
			{
				if(tapHit.collider.transform.root == CarLoader.playerGameObject.transform)
				{
					return true;
				}
			}
		}
		return false;
	}

	static bool hasShownTiltIndicator;
	/// <summary>
	/// hidePortalMarkers keeps UpdateMapMakers from switching the portal GUITexture markers back on
	/// until ShowHUD clears it.
	/// </summary>
	public void HideHUD()
	{
		tiltIndicator.SetActive(false);
		HideButtons();
		hidePortalMarkers = true;
		foreach(GUITexture marker in portalMarkers)
		{
			marker.gameObject.SetActive(false);
		}
		mapMarker.gameObject.SetActive(false);
		for(int i=0; i<portals.Length; i++)
		{
			portals[i].markerButton.gameObject.SetActive(false);
		}
	}
	public void ShowHUD()
	{
		// The tilt indicator is shown only on the first ShowHUD of the app's run after the startup
		// overview, since the flag is static.
		if(!hasShownTiltIndicator && hasOverviewCameraFinished)
		{
			hasShownTiltIndicator = true;
			tiltIndicator.SetActive(true);
		}
		ShowButtons();
		hidePortalMarkers = false;
		foreach(GUITexture marker in portalMarkers)
		{
			marker.gameObject.SetActive(true);
		}
		mapMarker.gameObject.SetActive(true);
	}

	public void HideButtons()
	{
		CarLoader.playerGameObject.GetComponent<CarPlayerController>().HideButtons();
	}

	public void ShowButtons()
	{
		CarLoader.playerGameObject.GetComponent<CarPlayerController>().ShowButtons();
	}

	/// <summary>
	/// Destroys the first Collider found on this transform and on each of its descendants, depth
	/// first.
	/// </summary>
	void RemoveCollidersRecursive(Transform targetTransform)
	{
		if(targetTransform.GetComponent<Collider>())
		{
			Destroy (targetTransform.GetComponent<Collider>());
		}
		foreach(Transform child in targetTransform)
		{
			RemoveCollidersRecursive(child);
		}
	}

	public string nextLevelName = "TitleScene";

	string lastPortalName = "GaragePortal";

	bool isGameOver ;

	/// <summary>
	/// isGameOver makes sure only one win or lose sequence ever starts. After the first, both
	/// methods do nothing.
	/// </summary>
	void DoGameWin()
	{
		if(!isGameOver)
		{
			isGameOver = true;
			StartCoroutine(DoGameWinThread());
		}
	}

	void DoGameLose()
	{
		if(!isGameOver)
		{
			isGameOver = true;
			StartCoroutine(DoGameLoseThread());
		}
	}

	/// <summary>
	/// Plays the win overlay with empty text and a zero award, then fades to WinScene.
	/// </summary>
	IEnumerator DoGameWinThread()
	{
		string winText = string.Empty;

		int award = 0;

		yield return StartCoroutine(GameOverlayManager.DoWinSequence(winText,award));

		SceneTransitionManager.StartFadeToNextScreen("WinScene");
	}

	/// <summary>
	/// Sets the WinScreenBetterLuck flag and removes a life before the lose overlay, then fades to
	/// WinScene.
	/// </summary>
	IEnumerator DoGameLoseThread()
	{
		PlayerPrefs.SetInt("WinScreenBetterLuck",1);
		LifeManager.DecrementLives();
		yield return StartCoroutine(GameOverlayManager.DoLoseSequence());

		SceneTransitionManager.StartFadeToNextScreen("WinScene");
	}

	public void HoldCarAtStop()
	{
		carController.HoldAtStop();
		HideHUD();
	}

	/// <summary>
	/// Switches the camera from following to a scripted move toward a position while looking at a
	/// target. SetCameraFollowVehicle undoes this.
	/// </summary>
	public static void SetCameraOverview(Vector3 moveToTarget, Transform lookAtTarget)
	{
		Camera.main.GetComponent<CameraFollowSmooth>().enabled = false;
		MoveTo camMoveTo = Camera.main.GetComponent<MoveTo>();
		camMoveTo.enabled = true;
		camMoveTo.moveToTargetPosition = moveToTarget;
		camMoveTo.MoveIn();

		LookAt camLookAt = Camera.main.GetComponent<LookAt>();
		camLookAt.enabled = true;
		camLookAt.target = lookAtTarget;
	}

	public static void SetCameraFollowVehicle()
	{
		Camera.main.GetComponent<CameraFollowSmooth>().enabled = true;
		Camera.main.GetComponent<MoveTo>().enabled = false;
		Camera.main.GetComponent<LookAt>().enabled = false;
	}

	/// <summary>
	/// UpdateMapMakers reads this static flag each frame to hide the target marker.
	/// </summary>
	public static void HideTargetMarker()
	{
		showTargetMarker = false;
	}

	public static void ShowTargetMarker()
	{
		showTargetMarker = true;
	}

	bool isEndMissionThreadRunning;
	/// <summary>
	/// Waits 3 seconds, then fades to WinScene.
	/// </summary>
	public void DoTransitionFromMission()
	{
		StartCoroutine(EndMissionThread());
	}

	IEnumerator EndMissionThread()
	{
		// A second call while the first waits does nothing; the flag clears once the fade starts.
		if(!isEndMissionThreadRunning)
		{
			isEndMissionThreadRunning = true;

			yield return new WaitForSeconds(3);

			SceneTransitionManager.StartFadeToNextScreen("WinScene");
			isEndMissionThreadRunning = false;
		}
	}
}

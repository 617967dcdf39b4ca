/*
 * Runs the garage scene, where the player picks a car, its colour and, when present, a driver.
 * Awake builds five fixed slots along z and spawns every car prefab inactive. It fits each car
 * with an AI controller that just drives to a slot and stops. IncrementSelectedIndex and
 * DecrementSelectedIndex shift four cars one slot forward or backward, so the chosen car always
 * ends at the middle slot. While areVehiclesMoving is set, Update hides the UI and ignores input
 * until the cars settle. Go saves the car name and either enables DriverSelection on the same
 * object, after which Update stops handling input, or fades to the map.
 */
using UnityEngine;
using UnitySampleAssets.Vehicles.Car;
using System;

public class GarageSceneController : MonoBehaviour {
	public string prefabResourcePath = "RaceCars/";
	private GameObject[] prefabArray;
	private GameObject[] vehicleArray;
	private GameObject[] targets;

	/// <summary>
	/// Distance between neighbouring slots along z.
	/// </summary>
	private float offsetZ = 10;

	public Button2D forwardButton;
	public Button2D backButton;
	public Button2D goButton;
	public Button2D buyButton;
    public TextMesh parentGateMessage;

	public Button2D rateButton;

	public Button2D[] colorButtons;

	public IapInterface iapInterface;

	public GameObject statsOverlay;
	public TextMesh itemNameText;

	public GameObject titleLogo;

	private int selectedVehicle;
	private bool areVehiclesMoving = false;

	private DriverSelection driverSelection;

	public LockedItemManager lockedItemManagerPrefab;
	private LockedItemManager lockedItemManager;

	public GameObject purchaseResultOverlay;

	private float parentGateHoldTime = 0;
	private bool hasAttemptedPurchase = false;

	private float moveStartTime;

	void Awake() {
		lockedItemManager = Instantiate(lockedItemManagerPrefab) as LockedItemManager;

		// The five slots sit at -2 to +2 times offsetZ from this transform (-20 to +20 for 10), so
		// targets[2] is the centre slot where the selected car stops.
		targets = new GameObject[5];
		for (int i = 0; i < 5; i++) {
			targets[i] = new GameObject();
			targets[i].name = "Target " + i;
			targets[i].transform.position = this.transform.position;
			targets[i].transform.position += new Vector3(0, 0, -2 * offsetZ + i * offsetZ);
		}

		prefabArray = Resources.LoadAll<GameObject>(prefabResourcePath);
		vehicleArray = new GameObject[prefabArray.Length];

		for (int i = 0; i < prefabArray.Length; i++) {
			vehicleArray[i] = Instantiate(prefabArray[i]) as GameObject;
			vehicleArray[i].name = vehicleArray[i].name.Replace("(Clone)", string.Empty);

			// No wander, no avoidance and locked steering make the car drive straight to its
			// target and brake hard within 1 unit.
			CarAIControl controller = vehicleArray[i].AddComponent<CarAIControl>();
			controller.stopWhenTargetReached = true;
			controller.accelWanderAmount = 0;
			controller.lateralWanderDistance = 0;
			controller.lateralWanderSpeed = 0;
			controller.accelSensitivity = 0.1f;
			controller.reachTargetThreshold = 1;
			controller.evadeOtherCars = false;
			controller.doHardStop = true;
			controller.lockSteering = true;

			CarController carController = vehicleArray[i].GetComponent<CarController>();
			// The instances are set to 100 speed and torque here, which is why UpdateStats reads
			// those values from the prefab instead.
			carController.SetMaxSpeed(100);
			carController.SetMaxTorque(100);
			carController.SetMinTorque(100);

			vehicleArray[i].SetActive(false);
			// Freezing X position and all rotation keeps each car on the line of slots.
			vehicleArray[i].GetComponent<Rigidbody>().constraints = 
				RigidbodyConstraints.FreezePositionX | 
				RigidbodyConstraints.FreezeRotationX |
				RigidbodyConstraints.FreezeRotationY |
				RigidbodyConstraints.FreezeRotationZ;

			if(vehicleArray[i].GetComponent<RiderMount>()) {
				vehicleArray[i].GetComponent<RiderMount>().autoLoad = false;
			}

			// Set the color scheme to an initial value.
			vehicleArray[i].GetComponent<ColorSwitcher>().SwitchColor(0); 
		}

		string selectedVehicleName = PrefabSelection.GetSelectedPrefabName(prefabResourcePath, "AmbulanceV2");
		int initialVehicleSelectionIndex = 0;

		// If several names contain the saved name, the last one wins; if none does, the index
		// stays 0.
		for(int a=0; a< vehicleArray.Length; ++a) {
			if(vehicleArray[a].name.Contains(selectedVehicleName)){
				initialVehicleSelectionIndex = a;
			}
		}

		SetupInitialVehicleSelection(initialVehicleSelectionIndex);
		
		// The colour is stored as index+1, so 0, the value when no key exists, means keep colour
		// 0.
		int savedColorIndex = PlayerPrefs.GetInt("VehicleColor");
		if (savedColorIndex > 0) {
			vehicleArray[selectedVehicle].GetComponent<ColorSwitcher>().SwitchColor(savedColorIndex - 1);
		}

		MapPortal.SavePortalForLevel("GaragePortal", "MapScene");
	}
	
	void Start () {
		UniRate.Instance.OnUserAttemptToRate += LockedItemChecker.DoRatingAttempt;
		driverSelection = GetComponent<DriverSelection>();
		if (driverSelection) {
			// Kept off until Go hands over control, because its Update would otherwise read input
			// at the same time.
			driverSelection.enabled = false;
		}
	}

	/// <summary>
	/// Places index at targets[1], index-1 at targets[2] and index-2 at targets[3], then selects
	/// index-1 and increments. That drives each car one slot up, brings index+1 in from targets[0],
	/// and makes index the selection at the centre.
	/// </summary>
	void SetupInitialVehicleSelection(int index) {
		int selectedVehicle = index;
		int leftVehicle = index - 1;
		int secondLeftVehicle = index - 2;

		ClampToArray(ref selectedVehicle);
		ClampToArray(ref leftVehicle);
		ClampToArray(ref secondLeftVehicle);

		vehicleArray[index].transform.position = targets[1].transform.position;
		vehicleArray[index].SetActive(true);

		vehicleArray[leftVehicle].transform.position = targets[2].transform.position;
		vehicleArray[leftVehicle].SetActive(true);

		vehicleArray[secondLeftVehicle].transform.position = targets[3].transform.position;
		vehicleArray[secondLeftVehicle].SetActive(true);

		this.selectedVehicle = leftVehicle;
		IncrementSelectedIndex();
	}

	/// <summary>
	/// Any exception during the search is logged and treated as no locked item.
	/// </summary>
	LockedItem lockedItemFromSelectedVehicle {
		get {
            try {
    			foreach(LockedItem lockedItem in lockedItemManager.lockedItemArray) {
    				if (vehicleArray[selectedVehicle].name == lockedItem.target.name) {
    					return lockedItem;
    				}
    			}
            }
				catch(Exception exp)
			{
				UnityEngine.Debug.Log("FIX ----> lockedItemFromSelectedVehicle: " + exp.Message);
			}
			
			return null;
		}
	}

	void Update () {
        LockedItemChecker.lockedItem = lockedItemFromSelectedVehicle;

        if (Input.GetKeyDown (KeyCode.Escape)) {
			Application.Quit();
		}

		// While drivers are being chosen, only the lockedItem update and Escape run here.
		if (driverSelection && driverSelection.enabled) {
			// Wait until driver selection is finished.
			return;
		}

		// Go to the next car.
		if (backButton.IsTapped() || Input.GetKeyDown(KeyCode.Z)) {
			IncrementSelectedIndex();
		}

		// Go back to the last car.
		if (forwardButton.IsTapped() || Input.GetKeyDown(KeyCode.X)) {
			DecrementSelectedIndex();
		}

		// Colour buttons are shown only when the current item is unlocked.
		if (LockedItemChecker.isLocked) {
			foreach(Button2D button in colorButtons) {
				button.gameObject.SetActive(false);
			}
		}
		else {
			foreach(Button2D button in colorButtons) {
				button.gameObject.SetActive(true);
			}
		}

		if (goButton.IsTapped()) {
			PrefabSelection.Save(
				prefabResourcePath, 
				vehicleArray[selectedVehicle].name);

			if (driverSelection) {
				statsOverlay.SetActive(false);

				foreach(Button2D button in colorButtons) {
					button.gameObject.SetActive(false);
				}

				driverSelection.BeginDriverSelection();

				// Input is no longer handled here while the 
				// driver selection is enabled.
				return;
			}
			else {
				SceneTransitionManager.StartFadeToNextScreen("MapScene", false);
				return;
			}
		}
		
		// Same parent gate as in DriverSelection: 5 seconds on iPhone and in the editor, otherwise
		// immediate, and one purchase per hold.
		if (buyButton.IsHeld(false)) { 
			bool isWaitingAtParentGate = false;
			if (Application.platform == RuntimePlatform.IPhonePlayer || Application.isEditor) {
				if (parentGateHoldTime < 5) {
	                parentGateHoldTime += Time.deltaTime;
	                float buyParentGateTimeToPass = 6 - parentGateHoldTime;
	                parentGateMessage.gameObject.SetActive(true);
	                parentGateMessage.text = "Hold to purchase\n" + (int)buyParentGateTimeToPass; 
					isWaitingAtParentGate = true;
				}
			}
			
            if (!isWaitingAtParentGate && !hasAttemptedPurchase) {
                hasAttemptedPurchase = true;
                iapInterface.DoPurchase();
                purchaseResultOverlay.SetActive(true);
                purchaseResultOverlay.GetComponent<Fade>().ResetAndStart();
            }
		}
		else {
			hasAttemptedPurchase = false;
			parentGateMessage.gameObject.SetActive(false);
			parentGateHoldTime = 0;
		}

		if(rateButton.IsTapped()) {
			if(UnityEngine.Application.isEditor) {
				LockedItemChecker.DoRatingAttempt();
			}
			
			UniRate.Instance.PromptIfNetworkAvailable();
		}
		
		// Update the result overlay.
		purchaseResultOverlay.transform.GetChild(0).GetComponent<TextMesh>().text = 
			IapInterface.iapStatus;

		// During a move the stats, name, overlays and colour input are skipped and the logo is
		// shown instead.
		if (areVehiclesMoving) {
			GetComponent<LockedItemChecker>().HideOverlays();
			GetComponent<LockedItemChecker>().HideButtons();
			statsOverlay.SetActive(false);
			itemNameText.gameObject.SetActive(false);
			titleLogo.SetActive(true);

			// The 0.5 s grace lets the cars start moving. After that the move ends once no active
			// car is faster than about 0.32 units/s (squared speed 0.1), or after 3 seconds at
			// most.
			if (Time.time > moveStartTime + 0.5f) {
				bool foundActiveMovingRigidbody = false;

				foreach(GameObject vehicle in vehicleArray) {
					if (vehicle.gameObject.activeSelf) {
						if(vehicle.GetComponent<Rigidbody>().velocity.sqrMagnitude > 0.1f)
						{
							foundActiveMovingRigidbody = true;
						}
					}
				}

				if(Time.time > moveStartTime + 3) {
					areVehiclesMoving = false;
				}

				else if(!foundActiveMovingRigidbody) {
					areVehiclesMoving = false;
				}
			}

			return;
		}
		else {
			UpdateStats();
			statsOverlay.SetActive(true);
			itemNameText.gameObject.SetActive(true);

			if (lockedItemFromSelectedVehicle) {
				itemNameText.text = lockedItemFromSelectedVehicle.title;
			}

			titleLogo.SetActive(false);
		}

		GetComponent<LockedItemChecker>().UpdateOverlays();

		UpdateColorButtonInput();
	}

	void UpdateStats() {
		statsOverlay.transform.GetChild(0).GetChild(0).GetComponent<TextMesh>().text = "Acceleration";
		statsOverlay.transform.GetChild(1).GetChild(0).GetComponent<TextMesh>().text = "Top Speed";
		statsOverlay.transform.GetChild(2).GetChild(0).GetComponent<TextMesh>().text = "Handling";
		statsOverlay.transform.GetChild(3).GetChild(0).GetComponent<TextMesh>().text = "Suspension";

		// The prefab holds the real speed, torque and steer values, since Awake overwrote speed
		// and torque on the instance.
		CarController carController = prefabArray[selectedVehicle].GetComponent<CarController>();
		CarController selectedCarController = vehicleArray[selectedVehicle].GetComponent<CarController>();

		statsOverlay.transform.GetChild(0).GetChild(1).GetComponent<EnergyBar>().percentageToDraw =
			carController.MaxTorque / 50;

		float minSpeed = 20;
		float maxSpeed = 35;

		// Maps MaxSpeed 20..35 to 0..1, e.g. 27.5 gives (27.5-20)/15 = 0.5; torque and steer angle
		// are divided by 50, e.g. 25 gives 0.5.
		float speedPercentage = (carController.MaxSpeed - minSpeed) / (maxSpeed - minSpeed);
		statsOverlay.transform.GetChild(1).GetChild(1).GetComponent<EnergyBar>().
			percentageToDraw = speedPercentage;

		statsOverlay.transform.GetChild(2).GetChild(1).GetComponent<EnergyBar>().percentageToDraw =
			carController.MaxSteerAngle / 50;

		statsOverlay.transform.GetChild(3).GetChild(1).GetComponent<EnergyBar>().percentageToDraw =
			selectedCarController.wheels[0].GetComponent<WheelCollider>().suspensionDistance / 0.7f;
	}

	/// <summary>
	/// True only in the free version when the current locked item needs an in-app purchase.
	/// </summary>
	private bool mustBePurchased {
		get {
			return FreeVsPaidManager.isFreeVersion &&
				LockedItemChecker.lockedItem &&
				LockedItemChecker.lockedItem.mustBeInAppPurchased;
		}
	}

	void UpdateColorButtonInput() {		
		for(int i=0; i<colorButtons.Length; ++i) {
			if(colorButtons[i].IsTapped()){
				
				// Tapping the colour already shown does nothing, so PlayerPrefs is not rewritten.
				if(i == vehicleArray[selectedVehicle].GetComponent<ColorSwitcher>().currentColorIndex) {
					continue;
				}
				
				vehicleArray[selectedVehicle].GetComponent<ColorSwitcher>().SwitchColor(i);
				PlayerPrefs.SetInt("VehicleColor", i+1);
			}
		}
	}

	/// <summary>
	/// Wraps only once, e.g. with 6 cars -2 becomes 4 and 7 becomes 1, so offsets must stay within
	/// one array length.
	/// </summary>
	void ClampToArray(ref int index) {
		if (index < 0) {
			index += vehicleArray.Length;}
		if (index >= vehicleArray.Length) {
			index -=  vehicleArray.Length;
		}
	}

	/// <summary>
	/// Guarded by areVehiclesMoving so a second tap cannot start an overlapping move.
	/// </summary>
	void IncrementSelectedIndex() {
		if (areVehiclesMoving) {
			return;
		}
		
		areVehiclesMoving = true;
		moveStartTime = Time.time;

		foreach(GameObject vehicle in vehicleArray) {
			vehicle.SetActive(false);
			vehicle.GetComponent<CarAIControl>().driveInReverse = false;
		}

		int leftService = selectedVehicle + 1;
		int leftLeftService = selectedVehicle + 2;
		int rightService = selectedVehicle - 1;
		
		ClampToArray(ref rightService);
		ClampToArray(ref leftService);
		ClampToArray(ref leftLeftService);

		// The selected car moves from the centre to targets[3], selected-1 goes to targets[4] and
		// selected+1 comes into the centre.
		vehicleArray[selectedVehicle].GetComponent<CarAIControl>().SetTarget(targets[3].transform); 
		vehicleArray[selectedVehicle].SetActive(true);
		
		vehicleArray[rightService].GetComponent<CarAIControl>().SetTarget(targets[4].transform);
		vehicleArray[rightService].SetActive(true);
		
		vehicleArray[leftService].GetComponent<CarAIControl>().SetTarget(targets[2].transform);
		vehicleArray[leftService].SetActive(true);
		
		// selected+2 enters from outside the row, so it is teleported to targets[0] with zero
		// rotation before driving to targets[1].
		vehicleArray[leftLeftService].transform.position = targets[0].transform.position;
		vehicleArray[leftLeftService].transform.eulerAngles = Vector3.zero;
		vehicleArray[leftLeftService].GetComponent<CarAIControl>().SetTarget(targets[1].transform);
		vehicleArray[leftLeftService].SetActive(true);

		// The selection moves to the car now heading for the centre slot.
		selectedVehicle++;

		ClampToArray(ref selectedVehicle);

		Camera.main.GetComponent<LookAt>().target = vehicleArray[selectedVehicle].transform;
		AudioSource.PlayClipAtPoint(vehicleArray[selectedVehicle].GetComponent<CarAudio>().highAccelClip, Vector3.zero);

		LockedItemChecker.UpdateLockedStatus(lockedItemFromSelectedVehicle);
	}

	/// <summary>
	/// Mirror of IncrementSelectedIndex: the cars reverse one slot toward lower z, and selected-1
	/// becomes the new centre car.
	/// </summary>
	void DecrementSelectedIndex() {
		if (areVehiclesMoving) {
			return;
		}
		
		areVehiclesMoving = true;
		moveStartTime = Time.time;

		foreach(GameObject vehicle in vehicleArray) {
			vehicle.SetActive(false);
			vehicle.GetComponent<CarAIControl>().driveInReverse = true;
		}

		int rightService = selectedVehicle + 1;
		int leftService = selectedVehicle - 1;
		int rightRightService = selectedVehicle - 2;

		ClampToArray(ref rightRightService);
		ClampToArray(ref leftService);
		ClampToArray(ref rightService);

		vehicleArray[selectedVehicle].GetComponent<CarAIControl>().SetTarget(targets[1].transform); 
		vehicleArray[selectedVehicle].SetActive(true);
		
		vehicleArray[leftService].GetComponent<CarAIControl>().SetTarget(targets[2].transform);
		vehicleArray[leftService].SetActive(true);
		
		// selected-2 is teleported to targets[4] with zero rotation and backs into targets[3].
		vehicleArray[rightRightService].transform.position = targets[4].transform.position;
		vehicleArray[rightRightService].transform.eulerAngles = Vector3.zero;
		vehicleArray[rightRightService].GetComponent<CarAIControl>().SetTarget(targets[3].transform);
		vehicleArray[rightRightService].SetActive(true);
		
		// selected+1 backs from targets[1] out to the end slot, targets[0].
		vehicleArray[rightService].GetComponent<CarAIControl>().SetTarget(targets[0].transform);
		vehicleArray[rightService].SetActive(true);

		selectedVehicle--;

		ClampToArray(ref selectedVehicle);

		Camera.main.GetComponent<LookAt>().target = vehicleArray[selectedVehicle].transform;
		AudioSource.PlayClipAtPoint(vehicleArray[selectedVehicle].GetComponent<CarAudio>().highAccelClip, Vector3.zero);

		LockedItemChecker.UpdateLockedStatus(lockedItemFromSelectedVehicle);
	}

}

/*
 * Spawns every driver prefab from a Resources folder in a row, lets the player step through them
 * and saves the choice for the map scene. Start loads the prefabs once and picks the first driver.
 * After that, Update reads the buttons and SelectDriver wraps the index, points and slides the
 * camera, and restarts the gesture cycle. FixedUpdate and StartWaitForNextAnimation share
 * nextSetTime and animationIndex to play Wave, Cheer and Stretch in turn on whichever driver is
 * selected. Update only runs once BeginDriverSelection enables the component, which
 * GarageSceneController does when Go is tapped.
 */
using UnityEngine;
using UnitySampleAssets.Vehicles.Car;
using System;

public class DriverSelection : MonoBehaviour {
	/// <summary>
	/// Resources folder that Start loads the drivers from; SaveSelectedDriver also puts it in front
	/// of the chosen driver's name.
	/// </summary>
	public string driverResourcePath;
	public GameObject[] prefabArray;
	public GameObject[] driverArray;

	public Transform cameraLocation;
	public Transform driverSpawnLocation;

	public RuntimeAnimatorController targetAnimController;

	public Button2D forwardButton;
	public Button2D backButton;
	public Button2D goButton;
	public Button2D buyButton;

	public TextMesh parentGateMessage;
	public Button2D rateButton;
	public Button2D[] colorButtons;

	public LockedItemManager lockedItemManager;
	public TextMesh itemNameText;

    public IapInterface iapInterface;
    public GameObject purchaseResultOverlay;

	private Animator animator;
	/// <summary>
	/// Between a button tap and SelectDriver this can be -1 or equal to the driver count;
	/// SelectDriver wraps it back into range.
	/// </summary>
	private int selectedIndex = 0;
	/// <summary>
	/// Seconds the buy button has been held in a row; it is reset to 0 as soon as the button is
	/// released.
	/// </summary>
	private float parentGateHoldTime;

    /// <summary>
    /// Set when a purchase fires so a long hold buys only once; it is cleared on release.
    /// </summary>
    bool hasAttemptedPurchase;

	void Start() {
		prefabArray = Resources.LoadAll<GameObject>(driverResourcePath);
		driverArray = new GameObject[prefabArray.Length];

		for (int i = 0; i < prefabArray.Length; i++) {
			driverArray[i] = Instantiate(prefabArray[i]) as GameObject;
			// Removing "(Clone)" lets the name match locked item targets and form the resource
			// path that SaveSelectedDriver stores.
			driverArray[i].name = driverArray[i].name.Replace("(Clone)", string.Empty);
			// Drivers stand 4 units apart along z from the spawn point, e.g. driver i=2 is 8 units
			// further; SelectDriver moves the camera to the same z.
			driverArray[i].transform.position = driverSpawnLocation.position + new Vector3(0, 0, i * 4);
			driverArray[i].transform.eulerAngles = driverSpawnLocation.eulerAngles;

			animator = driverArray[i].GetComponent<Animator>();
			animator.runtimeAnimatorController = targetAnimController;
			// The ragdoll is turned off so the animator drives the pose while the driver is on
			// display.
			driverArray[i].GetComponent<RagdollHelper>().ragdolled = false;
			driverArray[i].GetComponent<RagdollHelper>().enabled = false;
		}

		SelectDriver();
	}

	/// <summary>
	/// Linear search by object name; returns null when the selected driver has no locked item
	/// entry.
	/// </summary>
	LockedItem lockedItemFromSelectedDriver {
		get {
			foreach(LockedItem lockedItem in lockedItemManager.lockedItemArray) {
				if (driverArray[selectedIndex].name == lockedItem.target.name) {
					return lockedItem;
				}
			}
			
			return null;
		}
	}

	public void BeginDriverSelection() {
		this.enabled = true;
		Camera.main.GetComponent<MoveTo>().moveToTargetPosition = cameraLocation.transform.position;
		Camera.main.GetComponent<MoveTo>().enabled = true;
		Camera.main.GetComponent<MoveTo>().MoveIn();
	}

	void Update() {
		// Publishes the selected driver's locked item each frame for the shared LockedItemChecker.
		LockedItemChecker.lockedItem = lockedItemFromSelectedDriver;

		// Hide the color buttons.
		foreach(Button2D button in colorButtons) {
			button.gameObject.SetActive(false);
		}

		// Go to the next driver.
		if (forwardButton.IsTapped()) {
			selectedIndex++;
			SelectDriver();
		}

		// Go back to the last driver.
		if (backButton.IsTapped()) {
			selectedIndex--;
			SelectDriver();
		}

		if (goButton.IsTapped()) {
			SaveSelectedDriver();
			SceneTransitionManager.StartFadeToNextScreen("MapScene", false);
		}

		// Parent gate: on iPhone and in the editor the button must be held 5 seconds, and the
		// countdown shows (int)(6 - held), going from 5 down to 1. On other platforms the purchase
		// fires on the first held frame.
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

		if (lockedItemFromSelectedDriver) {
			itemNameText.text = lockedItemFromSelectedDriver.title;
		}

		GetComponent<LockedItemChecker>().UpdateOverlays();
		GetComponent<LockedItemChecker>().HideColorPanel();
	}

	void SaveSelectedDriver() {
		RiderMount.SetRiderLoadResource(
			driverResourcePath + "/" + driverArray[selectedIndex].name);
	}

	/// <summary>
	/// Wraps the index, e.g. with 3 drivers -1 becomes 2 and 3 becomes 0, then targets the camera,
	/// resets that driver to Idle and restarts the gestures.
	/// </summary>
	void SelectDriver() {
		GetComponent<LockedItemChecker>().HideOverlays();

		if (selectedIndex < 0) {
			selectedIndex += driverArray.Length;
		}

		selectedIndex = selectedIndex % driverArray.Length;
		Camera.main.GetComponent<LookAt>().target = driverArray[selectedIndex].transform;
		animator = driverArray[selectedIndex].GetComponent<Animator>();
		animator.Play("Idle");
		// Starting at -1 means StartWaitForNextAnimation raises it to 0, so Wave is the first
		// gesture.
		animationIndex = -1;
		StartWaitForNextAnimation();

		// Move the camera to a new position.
		MoveTo moveToCamera = Camera.main.GetComponent<MoveTo>();
		Vector3 cameraTarget = cameraLocation.transform.position;
		cameraTarget = cameraLocation.transform.position;
		// The camera keeps cameraLocation's x and y and takes only the driver's z, because drivers
		// differ only along z.
		cameraTarget.z = driverArray[selectedIndex].transform.position.z;
		moveToCamera.moveToTargetPosition = cameraTarget;
		moveToCamera.enabled = true;
		moveToCamera.MoveIn();

		LockedItemChecker.UpdateLockedStatus(lockedItemFromSelectedDriver);
	}

	private float nextSetTime;
	private int animationIndex;
	private static int waveState = Animator.StringToHash("Base Layer.Wave");
	private static int jumpState = Animator.StringToHash("Base Layer.Jump");
	private static int cheerState = Animator.StringToHash("Base Layer.Cheer");
	private static int stretchState = Animator.StringToHash("Base Layer.Stretch");

	/// <summary>
	/// Three seconds after a wait starts, this sets the bool picked by animationIndex % 3 and
	/// pushes nextSetTime 100 seconds ahead so nothing else is set. When the animator reaches that
	/// state, StartWaitForNextAnimation clears the bools and schedules the next gesture.
	/// </summary>
	void FixedUpdate() 
	{
		AnimatorStateInfo currentState = animator.GetCurrentAnimatorStateInfo(0);

		if (Time.time >= nextSetTime) {
			if(animationIndex % 3 == 0) {
				animator.SetBool("Wave", true);
			}
			else if(animationIndex % 3 == 1) {
				animator.SetBool("Cheer", true);
			}
			else {
				animator.SetBool("Stretch", true);
			}
			nextSetTime = Time.time + 100;
		}
		else if (animator.GetBool("Wave") && currentState.nameHash == waveState) {
			StartWaitForNextAnimation();
		}
		else if (animator.GetBool("Stretch") && currentState.nameHash == stretchState) {
			StartWaitForNextAnimation();
		}
		else if (animator.GetBool("Cheer") && currentState.nameHash == cheerState) {
			StartWaitForNextAnimation();
		}
		else if (animator.GetBool("Jump") && currentState.nameHash == jumpState) {
			StartWaitForNextAnimation();
		}
    }

	void StartWaitForNextAnimation() {
		animator.SetBool("Jump", false);
		animator.SetBool("Stretch", false);
		animator.SetBool("Wave", false);
		animator.SetBool("Cheer", false);
		animationIndex++;
		nextSetTime = Time.time + 3;
	}
}

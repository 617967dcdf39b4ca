/*
 * Turns player input into steering and throttle for the CarController on the same object, and runs
 * the on-screen buttons, turbo particles and reset logic around it. Update reads keyboard axes,
 * tilt, mouse or touch buttons into the target values h and v and handles button taps. FixedUpdate
 * then smooths h toward that target before calling car.Move. A trigger box made in Awake follows
 * the car, and each physics step with nothing inside it, all wheels grounded and enough speed
 * records a safe reset pose. DoPlayerReset returns the car to that pose or, if none exists, to the
 * pose from SetStartingLocation; the reset button grows and flashes after five seconds of standing
 * still.
 */
using UnityEngine;
using UnitySampleAssets.Vehicles.Car;
using UnitySampleAssets.CrossPlatformInput;

[RequireComponent(typeof (CarController))]
public class CarPlayerController : MonoBehaviour
{
	/// <summary>
	/// Applied to the reset button's pixelInset when highlighted and divided back out when
	/// unhighlighted; e.g. an inset width of 128 becomes 192.
	/// </summary>
	private const float resetButtonScaleFactor = 1.5f;
	/// <summary>
	/// Tilt magnitudes up to this count as zero; larger ones are rescaled so that 0.15..1 maps to
	/// 0..1.
	/// </summary>
	private const float deadZoneRange = 0.15f;
	/// <summary>
	/// After dead-zone rescaling, magnitudes up to this go through the squared slow-zone curve in
	/// AdjustAccelerometerInput.
	/// </summary>
	private const float slowZoneRange = 0.6f;
	private const float multiplier = 1.5f;

	public bool showDebug;
	private CarController car;
	private Button2D accelerateButton;
	private Button2D brakeButton;
	private Button2D stuntButton;
	private Button2D jumpButton;
	private Button2D turboButton;
	private Button2D hornButton;
	private Button2D lightsButton;
	private Button2D sirenButton;
	private EnergyBar throttleBar;
	private Button2D leftButton;
	private Button2D rightButton;
	private Button2D resetButton;
	private GameObject turboParticles;
	/// <summary>
	/// Seconds the player car has been nearly stationary; once this passes showResetDuration, the
	/// reset button is highlighted.
	/// </summary>
	private float showResetAccumulator = 0.0f;
	private float showResetDuration = 5.0f;
	/// <summary>
	/// Static, so the texture is loaded from Resources once and shared by every instance.
	/// </summary>
	private static Texture analogAccelerateButtonTexture = null;
	private RiderMount riderMount = null;

	// Offmap reset support
	private Vector3 startPosition;
	private Vector3 startEulers;
	public bool offmap = false;
	private Vector3 proximityColliderOffset = new Vector3(0,3.1f,0);
	/// <summary>
	/// Starts true so that no safe reset pose is recorded before the first physics step clears it.
	/// </summary>
	private bool isObjectInProximity = true;
	private GameObject proximityColliderObject = null;
	private Vector3 safeResetPosition = Vector3.zero;
	private Vector3 safeResetAngles = Vector3.zero;
	/// <summary>
	/// Update writes the raw target steering and throttle here; FixedUpdate overwrites h with the
	/// smoothed value it passes to the car.
	/// </summary>
	private float h,v;
	private float lastH;
	/// <summary>
	/// While Time.time is below this, the flashed button stays transparent and action taps are
	/// ignored; the negative start leaves it expired at launch.
	/// </summary>
	private float buttonFlashEndTime = -100.0f;
	private bool areButtonsFaded = false;
	private bool useSlowLerpRate = false;
	private bool hasSafeReset = false;
	private string accelStatus = "No accelerometer";
	private string resetStatusMessage = "";
	private bool useMouseAsAccelerometer = false;
	private bool forceResetHighlight = false;

	private Button2D buttonToFlash = null;
	private bool areDrivingButtonsHidden = false;

	void Awake()
	{
		car = GetComponent<CarController>();
		riderMount = GetComponent<RiderMount>();

		// Each button is optional; a missing object leaves its field null, and the null checks in
		// Update skip it.
		GameObject button = GameObject.Find("AccelerateButton");
		if (button)
		{
			accelerateButton = button.GetComponent<Button2D>();
		}
		if (accelerateButton && car.useAnalogAccelerateButton)
		{
			if(analogAccelerateButtonTexture == null)
			{
				analogAccelerateButtonTexture = Resources.Load("AnalogAccelerateButtonTexture") as Texture;
			}
			accelerateButton.GetComponent<GUITexture>().texture = analogAccelerateButtonTexture;
		}

		button = GameObject.Find("BrakeButton");
		if (button)
		{
			brakeButton = button.GetComponent<Button2D>();
		}
		
		button = GameObject.Find("LeftButton");
		if (button)
		{
			leftButton = button.GetComponent<Button2D>();
		}
		
		button = GameObject.Find("RightButton");
		if (button)
		{
			rightButton = button.GetComponent<Button2D>();
		}
		
		resetButton = AltaNix.Utilities.FindObjectOfType<Button2D>("ResetButton");
		
		button = GameObject.Find("StuntButton");
		if (button)
		{
			stuntButton = button.GetComponent<Button2D>();
		}
		
		button = GameObject.Find("JumpButton");
		if (button)
		{
			jumpButton = button.GetComponent<Button2D>();
		}

		button = GameObject.Find("TurboButton");
		if (button)
		{
			turboButton = button.GetComponent<Button2D>();
		}

		button = GameObject.Find("HornButton");
		if (button)
		{
			hornButton = button.GetComponent<Button2D>();
		}

		button = GameObject.Find("LightsButton");
		if (button)
		{
			lightsButton = button.GetComponent<Button2D>();
		}

		sirenButton = AltaNix.Utilities.FindObjectOfType<Button2D>("SirenButton");
		if (!car.sirenContainer)
		{
			sirenButton.gameObject.SetActive(false);
		}

		button = GameObject.Find("ThrottleBar");
		if (button)
		{
			throttleBar = button.GetComponent<EnergyBar>();
		}
		
		// The particles stay stopped, cleared and inactive until Update sees the car turboing, and
		// they are parented so they travel with the car.
		GameObject turboParticlesPrefab = Resources.Load("TurboParticles") as GameObject;
		if (turboParticlesPrefab)
		{
			turboParticles = Instantiate(turboParticlesPrefab) as GameObject;
		}
		if (turboParticles)
		{
			turboParticles.GetComponent<ParticleSystem>().Stop();
			turboParticles.GetComponent<ParticleSystem>().Clear();
			turboParticles.SetActive(false);
			Transform dummyParticlesPosition = transform.FindChild("TurboParticlesLocation");
			if (dummyParticlesPosition)
			{
				turboParticles.transform.position = dummyParticlesPosition.position;
			}
			else
			{
				Debug.LogError("No TurboParticlesLocation found on " + name);
			}
			turboParticles.transform.eulerAngles = new Vector3(0,-90,0);
			turboParticles.transform.parent = transform;
		}

		CreateProximityCollider();
	}

	private void CreateProximityCollider()
	{
		// The box is not parented to the car, so Update moves and rotates it each frame and
		// OnDestroy has to remove it.
		proximityColliderObject = GameObject.CreatePrimitive(PrimitiveType.Cube);
		proximityColliderObject.transform.localScale = new Vector3(8,4,20);
		proximityColliderObject.transform.position = transform.position + proximityColliderOffset;
		proximityColliderObject.GetComponent<Collider>().isTrigger = true;
		proximityColliderObject.name = name + " ProximityCollider";
		proximityColliderObject.tag = "ProximityCollider";
		proximityColliderObject.layer = LayerMask.NameToLayer("ProximityCollider");
		// Removing the renderer leaves an invisible trigger volume.
		Destroy(proximityColliderObject.GetComponent<Renderer>());
		// The box ignores the car's own colliders, or they would count as something in proximity;
		// disabled or inactive colliders cannot be ignored here and are logged instead.
		Collider [] colliders = gameObject.GetComponentsInChildren<Collider>();
		foreach (Collider col in colliders)
		{
			if (col.enabled && col.gameObject.activeInHierarchy && col.gameObject.activeSelf)
			{
				Physics.IgnoreCollision(proximityColliderObject.GetComponent<Collider>(), col);
			}
			else
			{
				Debug.LogError("Car Collider not active when ignoring, may cause errors later: "+col.name);
			}
		}
		// Set up to notify this object on trigger enter and stay, which reaches the OnRemote
		// handlers below.
		ColliderNotify colNotify = proximityColliderObject.AddComponent<ColliderNotify>();
		colNotify.objectToNotify = gameObject;
		colNotify.notifyOnTriggerStay = colNotify.notifyOnTriggerEnter = true;
	}
	
	/// <summary>
	/// Any overlap marks proximity; FixedUpdate clears the flag after each step, so it stays true
	/// only while contacts keep being reported.
	/// </summary>
	private void OnRemoteTriggerEnter(ColliderNotify.ColliderNotifyData data)
	{
		isObjectInProximity = true;
	}
	
	private void OnRemoteTriggerStay(ColliderNotify.ColliderNotifyData data)
	{
		isObjectInProximity = true;
	}

	/// <summary>
	/// Fallback pose for DoPlayerReset when no safe pose has been recorded.
	/// </summary>
	public void SetStartingLocation(Vector3 position, Vector3 eulerAngles)
	{
		startPosition = position;
		startEulers = eulerAngles;
	}

	private bool isCrashed
	{
		get
		{
			// False when no RiderMount is attached.
			return riderMount && riderMount.isCrashed;
		}
	}

	void FixedUpdate()
	{
		// While crashed, the last smoothed steering is held with zero throttle, and reset tracking
		// and the flag clearing are skipped.
		if (isCrashed)
		{
			car.Move(lastH, 0f);
		}
		else
		{
			// Moves the steering toward the target by a fraction per step. With a fixedDeltaTime
			// of 0.02 that fraction is 0.24, or 0.08 while a steering button is held, so full lock
			// from 0 gives 0.24 and then about 0.42.
			float lerpPercentage = Time.fixedDeltaTime * 12f;
			if (useSlowLerpRate)
			{
				lerpPercentage /= 3;
			}
			h = Mathf.Lerp (lastH, h, lerpPercentage);
			car.Move(h, v);
			lastH = h;
		
			UpdateResetPosition();
		
			// Cleared after use, so the next step's trigger contacts and off-map reports decide
			// these afresh.
			offmap = false;
			isObjectInProximity = false;
		}
	}

	private void UpdateResetPosition()
	{
		// A pose is recorded only when the squared speed is above 2 (about 1.41 units per second),
		// all wheels are grounded, nothing is near and the car is not off the map.
		if (GetComponent<Rigidbody>().velocity.sqrMagnitude > 2.0f && car.allWheelsOnGround && !isObjectInProximity && !offmap)
		{
			safeResetPosition = transform.position;
			safeResetAngles = transform.eulerAngles;
			hasSafeReset = true;
		}
		// Debug text shown by OnGUI when showDebug is set.
		resetStatusMessage = "Fast enough? " + (GetComponent<Rigidbody>().velocity.sqrMagnitude > 2);
		resetStatusMessage += " - on ground? " + car.allWheelsOnGround;
		resetStatusMessage += " - proximity clear? " + (!isObjectInProximity);
	}

	private void OnDestroy()
	{
		if (proximityColliderObject)
		{
			Destroy(proximityColliderObject);
		}
	}
	
	private void Update()
	{
		// The offset is added in world space, so the box stays 3.1 above the car's pivot whatever
		// its tilt, while its rotation copies the car's.
		proximityColliderObject.transform.position = transform.position + proximityColliderOffset;
		proximityColliderObject.transform.eulerAngles = transform.eulerAngles;

		// During a flash the chosen button is made fully transparent and every action tap below is
		// ignored; it returns to neutral grey only once the car is not held at a stop.
		if (Time.time < buttonFlashEndTime)
		{
			if (buttonToFlash && !areDrivingButtonsHidden)
			{
				buttonToFlash.gameObject.SetActive(true);
				buttonToFlash.GetComponent<GUITexture>().color = new Color(0,0,0,0);
			}
			areButtonsFaded = true;
		}
		else if (!car.holdAtStop && areButtonsFaded)
		{
			areButtonsFaded = false;
			if (buttonToFlash)
			{
				buttonToFlash.GetComponent<GUITexture>().color = new Color(0.5f,0.5f,0.5f,1.0f);
			}
		}
		h = Input.GetAxis("Horizontal");
		v = Input.GetAxis("Vertical");

		// Tilt replaces the keyboard axis only for non-zero readings; Metro players read the y
		// axis, and other platforms read x.
		if (TiltToggleButton.isTiltEnabled && SystemInfo.supportsAccelerometer)
		{
			if (Application.platform == RuntimePlatform.MetroPlayerARM ||
			    Application.platform == RuntimePlatform.MetroPlayerX64 ||
			    Application.platform == RuntimePlatform.MetroPlayerX86)
			{
				if (Input.acceleration.y != 0)
				{
					h = Input.acceleration.y;
					AdjustAccelerometerInput();
				}
			}
			else
			{
				if (Input.acceleration.x != 0)
				{
					h = Input.acceleration.x;
					AdjustAccelerometerInput();
				}
			}
			// Maps mouse x across the screen to -1..1; e.g. on a 1280-wide screen, x 640 gives 0
			// and x 960 gives 0.5.
			if (useMouseAsAccelerometer)
			{
				h = (Input.mousePosition.x - (Screen.width / 2)) / (Screen.width / 2);
				h = Mathf.Clamp(h, -1.0f, 1.0f);
				AdjustAccelerometerInput();
			}
		}
		useSlowLerpRate = false;
		// The steering buttons override tilt with full lock and the slower smoothing.
		if (leftButton && leftButton.IsHeld())
		{
			useSlowLerpRate = true;
			h = -1.0f;
		}
		if (rightButton && rightButton.IsHeld())
		{
			useSlowLerpRate = true;
			h = 1.0f;
		}
		if (accelerateButton && accelerateButton.IsHeld())
		{
			if (car.useAnalogAccelerateButton)
			{
				// Touch height is clamped to 0.25..0.75 and then divided by 0.75, so throttle runs
				// from one third to full; a touch halfway up gives about 0.67.
				v = Mathf.Clamp(accelerateButton.GetTouchHeightPercentage(), 0.25f, 0.75f);
				v /= 0.75f;
			}
			else
			{
				v = 1.0f;
			}
		}
		// The bar is placed at the accelerate button's screen centre, through a camera whose name
		// contains "ui" or else the main camera, and it shows v before braking overrides it.
		if (throttleBar)
		{
			throttleBar.gameObject.SetActive(car.useAnalogAccelerateButton);
			Camera uiCamera = System.Array.Find<Camera>(Camera.allCameras, (Camera cam) => cam.name.ToLower().Contains("ui"));
			if (uiCamera == null)
			{
				uiCamera = Camera.main;
			}
			Vector3 position = accelerateButton.GetComponent<GUITexture>().GetScreenRect().center;
			position.x = accelerateButton.GetComponent<GUITexture>().GetScreenRect().center.x;
			position.z = throttleBar.transform.position.z - uiCamera.transform.position.z;
			throttleBar.transform.position = uiCamera.ScreenToWorldPoint(position);
			throttleBar.percentageToDraw = v;
		}
		
		// Applied after the throttle bar, so braking wins over accelerating without the bar ever
		// showing -1.
		if (brakeButton && brakeButton.IsHeld())
		{
			v = -1.0f;
		}
		
		if (resetButton && resetButton.IsTapped())
		{
			DoPlayerReset();
		}

		if (!areButtonsFaded)
		{
			if (turboButton && turboButton.IsTapped() && !isCrashed)
			{
				car.DoTurbo(2.0f);
				FlashButton(turboButton);
			}
			// The jump button flashes only when DoJump reports success.
			if (jumpButton && jumpButton.IsTapped() && !isCrashed && car.DoJump())
			{
				FlashButton(jumpButton);
			}
			if (hornButton && hornButton.IsTapped())
			{
				car.Honk();
			}
			if (stuntButton && stuntButton.IsTapped() && !isCrashed)
			{
				car.DoStunt(3.0f);
				FlashButton(stuntButton);
			}
			if (lightsButton && lightsButton.IsTapped())
			{
				car.ToggleLights();
			}
			if (sirenButton && sirenButton.IsTapped())
			{
				car.ToggleSirens();
			}
		}
		
		if (turboParticles)
		{
			if (car.isTurboing)
			{
				turboParticles.SetActive(true);
				turboParticles.GetComponent<ParticleSystem>().Play();
			}
			else
			{
				turboParticles.GetComponent<ParticleSystem>().Stop();
			}
		}
		
		// Steering with no throttle while nearly still adds a forward throttle of 0.2, so the car
		// can turn.
		if (Mathf.Abs(h) > 0.1f && v == 0.0f)
		{
			if (GetComponent<Rigidbody>().velocity.sqrMagnitude < 2.0f)
			{
				v = 0.2f;
			}
		}
		
		UpdateResetButton();
	}

	/// <summary>
	/// A safe pose is used once and then discarded, so a second reset with no new qualifying
	/// driving falls back to the starting pose.
	/// </summary>
	public void DoPlayerReset()
	{
		if (hasSafeReset)
		{
			hasSafeReset = false;
			car.DoResetVehicle(safeResetPosition, safeResetAngles);
		}
		else
		{
			car.DoResetVehicle(startPosition, startEulers);
		}
		showResetAccumulator = 0.0f;
		UnhighlightResetButton();
	}
	
	public void HighlightResetButton(bool forceResetHighlight = false)
	{
		// A forced highlight survives UpdateResetButton's unhighlighting until
		// UnhighlightResetButton clears it.
		if (forceResetHighlight)
		{
			this.forceResetHighlight = forceResetHighlight;
		}
		// The scale is applied only when Flash is off and undone only when it is on, so repeated
		// calls do not keep growing the inset.
		if (!resetButton.gameObject.GetComponent<Flash>().enabled)
		{
			resetButton.gameObject.GetComponent<Flash>().enabled = true;
			Rect resetButtonRect = resetButton.GetComponent<GUITexture>().pixelInset;
			resetButtonRect.x *= resetButtonScaleFactor;
			resetButtonRect.y *= resetButtonScaleFactor;
			resetButtonRect.width *= resetButtonScaleFactor;
			resetButtonRect.height *= resetButtonScaleFactor;
			resetButton.GetComponent<GUITexture>().pixelInset = resetButtonRect;
		}
	}

	public void UnhighlightResetButton()
	{
		showResetAccumulator = 0.0f;
		forceResetHighlight = false;
		if (resetButton.gameObject.GetComponent<Flash>().enabled)
		{
			resetButton.gameObject.GetComponent<Flash>().Reset();
			resetButton.gameObject.GetComponent<Flash>().enabled = false;
			Rect resetButtonRect = resetButton.GetComponent<GUITexture>().pixelInset;
			resetButtonRect.x /= resetButtonScaleFactor;
			resetButtonRect.y /= resetButtonScaleFactor;
			resetButtonRect.width /= resetButtonScaleFactor;
			resetButtonRect.height /= resetButtonScaleFactor;
			resetButton.GetComponent<GUITexture>().pixelInset = resetButtonRect;
		}
	}

	private void UpdateResetButton()
	{
		// This measures CarLoader's player object, not this car's own body; a squared speed above
		// 0.1 restarts the count.
		if (CarLoader.playerGameObject.GetComponent<Rigidbody>().velocity.sqrMagnitude > 0.1f)
		{
			showResetAccumulator = 0.0f;
		}
		else
		{
			showResetAccumulator += Time.deltaTime;
		}

		if (showResetAccumulator > showResetDuration)
		{
			HighlightResetButton();
		}
		else if (!forceResetHighlight && resetButton.gameObject.GetComponent<Flash>().enabled)
		{
			UnhighlightResetButton();
		}
	}

	void OnGUI()
	{
		if (showDebug)
		{
			// The text is drawn twice, black and then white two pixels up and left, which gives it
			// a shadow.
			Rect rect = new Rect(10,Screen.height/2,2000,2000);
			string message = accelStatus;
			message += "\n"+resetStatusMessage;
			GUI.skin.label.fontSize = 32;
			GUI.color = new Color(0,0,0,1);
			GUI.Label(rect,message);
			rect.x -= 2;
			rect.y -= 2;
			GUI.color = new Color(1,1,1,1);
			GUI.Label(rect,message);
		}
	}
	
	/// <summary>
	/// Rescales a magnitude so the dead-zone edge maps to 0 and 1 stays 1, keeping the sign; e.g.
	/// 0.5 becomes 0.35 / 0.85, about 0.41.
	/// </summary>
	private float AdjustRangeForDeadZone(float input)
	{
		bool isNegative = input < 0;
		input = Mathf.Abs(input);
		input -= deadZoneRange;
		input /= (1.0f - deadZoneRange);
		if (isNegative)
		{
			input = -input;
		}
		return input;
	}
	
	private void AdjustAccelerometerInput()
	{
		accelStatus = " (dead, slow, mult) : ("+deadZoneRange+", "+slowZoneRange+", "+multiplier+")\n";
		accelStatus += "Starting h: " + h + "\n"; 
		accelStatus += "dead zone adjusted h: " + AdjustRangeForDeadZone(h) + "\n"; 
		if (Mathf.Abs(h) <= deadZoneRange)
		{
			accelStatus += "DEAD ZONE\n";
			h = 0.0f;
		}
		else
		{
			h = AdjustRangeForDeadZone(h);
			// if we're between the deadzone and the slow zone, take it easy.
			// remember, everything here is adjusted down by the deadzone.
			if (Mathf.Abs(h) <= (slowZoneRange))
			{
				accelStatus += "SLOW ZONE\n";
				// Computes h² × 100 / 36 × 0.6, which meets the linear range exactly at 0.6; e.g.
				// 0.3 becomes 3, then 0.25, then 0.15.
				bool isNegative = (h < 0.0f);
				h *= 10.0f;
				h = (h * h)/36.0f;
				h *= (slowZoneRange);
				if (isNegative)
				{
					h = -h;
				}
			}
			else
			{
				accelStatus += "NORMAL ZONE\n";
			}
		}
		accelStatus += "Ending h: " + h + "\n"; 
		h = Mathf.Clamp(h, -1.0f, 1.0f);
	}

	/// <summary>
	/// Opens a four-second window in which Update hides targetButton and blocks action taps.
	/// </summary>
	private void FlashButton(Button2D targetButton)
	{
		buttonToFlash = targetButton;
		buttonFlashEndTime = Time.time + 4.0f;
	}

	private void HideDrivingButtons()
	{
		// While this is set, Update does not reactivate a flashed button.
		areDrivingButtonsHidden = true;
		if (jumpButton)
		{
			jumpButton.gameObject.SetActive(false);
		}
		if(turboButton)
		{
			turboButton.gameObject.SetActive(false);
		}
		if(accelerateButton)
		{
			accelerateButton.gameObject.SetActive(false);
		}
		if(brakeButton)
		{
			brakeButton.gameObject.SetActive(false);
		}
		if(leftButton)
		{
			leftButton.gameObject.SetActive(false);
		}
		if(rightButton)
		{
			rightButton.gameObject.SetActive(false);
		}
		if(stuntButton)
		{
			stuntButton.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Hides the driving buttons plus horn, lights and siren.
	/// </summary>
	public void HideButtons()
	{
		HideDrivingButtons();
		if (hornButton)
		{
			hornButton.gameObject.SetActive(false);
		}
		if (lightsButton)
		{
			lightsButton.gameObject.SetActive(false);
		}
		if (sirenButton)
		{
			sirenButton.gameObject.SetActive(false);
		}
	}

	private void ShowDrivingButtons()
	{
		areDrivingButtonsHidden = false;
		if (jumpButton)
		{
			jumpButton.gameObject.SetActive(true);
		}
		if(turboButton)
		{
			turboButton.gameObject.SetActive(true);
		}
		if(accelerateButton)
		{
			accelerateButton.gameObject.SetActive(true);
		}
		if(brakeButton)
		{
			brakeButton.gameObject.SetActive(true);
		}
		if(leftButton)
		{
			leftButton.gameObject.SetActive(true);
		}
		if(rightButton)
		{
			rightButton.gameObject.SetActive(true);
		}
		if (stuntButton)
		{
			stuntButton.gameObject.SetActive(true);
		}
		// The siren returns only if the car has a siren container, matching the check in Awake.
		if (sirenButton && car.sirenContainer)
		{
			sirenButton.gameObject.SetActive(true);
		}
	}

	public void ShowButtons()
	{
		ShowDrivingButtons();
		if (hornButton)
		{
			hornButton.gameObject.SetActive(true);
		}
		if (lightsButton)
		{
			lightsButton.gameObject.SetActive(true);
		}
	}
}

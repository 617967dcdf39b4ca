/*
 * Runs a car-wash scene as a state machine on the player's car. Trigger volumes reported to
 * OnRemoteCollisionEnter start each stage, and Update runs the work for the current state each
 * frame. The soap, water and air stages freeze the car and run sprayers while the screen is held,
 * or on their own after a wait. When a sprayer stage ends, EndSprayerStage frees the car so it
 * drives on. The showoff stage pins the car to a turning pedestal and shows a continue button that
 * loads nextLevelName. Taps anywhere are raycast into the scene and passed to any TapTarget that
 * is hit.
 */
using ColliderNotifyData = ColliderNotify.ColliderNotifyData;
using CarAudio = UnitySampleAssets.Vehicles.Car.CarAudio;

public class CarWashController : UnityEngine.MonoBehaviour {

    /// <summary>
    /// Soap goes to Rollers when its timer ends; the other sprayer stages go back to Moving. Moving
    /// and Rollers both drive the car forward, and trigger volumes start the next stage.
    /// </summary>
    public enum CarWashState
    {
        Moving ,
        Soap,
        Rollers,
        Water,
        Air,
        Showoff,
    }
    /// <summary>
    /// Seconds from a stage's start until EndSprayerStage runs, whatever the input.
    /// </summary>
    const float StageTotalDuration = 8.0f;
    /// <summary>
    /// Seconds after a stage's start before the sprayers run without any touch or mouse press.
    /// </summary>
    const float StageWaitForInputDuration = 5.0f;
    CarWashState state = CarWashState.Moving;

    public Button2D continueButton;
    
    UnityEngine.GameObject touchIndicator;

	public string nextLevelName;
	
    public UnityEngine.AudioClip sprayClip;
    public UnityEngine.AudioClip blowClip;
    public UnityEngine.AudioClip touchIndicatorClip;
    public UnityEngine.AudioClip backgroundMachineryClip;
    public UnityEngine.AudioClip showoffClip;

    UnitySampleAssets.Vehicles.Car.CarController carController;
    UnityEngine.GameObject soapSprayers;
    UnityEngine.GameObject waterSprayers;
    UnityEngine.GameObject airSprayers;
    UnityEngine.GameObject sparkles;
    UnityEngine.GameObject pedastal;

    public bool showDebug = false;

    /// <summary>
    /// Set from Time.time by each Begin method, and read by Update to time the stage.
    /// </summary>
    float stageStartTime;

    /// <summary>
    /// World X position past which RemoveStickersRollers sends pooled children of the car back to
    /// their pool.
    /// </summary>
    public float stickerRemovalX = 12.4f;

    void Start()
    {
        // The car comes from CarLoader, so it must already be loaded when this scene starts.
        carController = CarLoader.playerCarComponent;
        carController.SetMaxSpeed(3);

        CarLoader.playerGameObject.GetComponent<CarAudio>().KillAllAudio();

        // A yaw of 90 degrees faces the car the way it drives through the wash.
        CarLoader.playerGameObject.transform.eulerAngles = new UnityEngine.Vector3(0, 90, 0);

        // Moves every collider on the car and its children to the SplatterTarget layer.
        UnityEngine.Collider[] allChildrenColliders = CarLoader.playerGameObject.GetComponentsInChildren<UnityEngine.Collider>();

        foreach(UnityEngine.Collider child in allChildrenColliders)
        {
            child.gameObject.layer = UnityEngine.LayerMask.NameToLayer("SplatterTarget");
        }

        soapSprayers = UnityEngine.GameObject.Find("SoapSprayers");
        waterSprayers = UnityEngine.GameObject.Find("WaterSprayers");
        airSprayers = UnityEngine.GameObject.Find("AirSprayers");
        sparkles = UnityEngine.GameObject.Find("Sparkles");
        pedastal = UnityEngine.GameObject.Find("Pedastal");

        // Uses the camera's own smooth follow if it has one; otherwise adds a FollowTarget and
        // points the camera at the car.
        CameraFollowSmooth camFollow = UnityEngine.Camera.main.GetComponent<CameraFollowSmooth>();
        if (camFollow) {
            camFollow.target = CarLoader.playerGameObject.transform;
        }
        else {
            FollowTarget follow = UnityEngine.Camera.main.gameObject.AddComponent<FollowTarget>();
            follow.target = CarLoader.playerGameObject;
            follow.transform.LookAt(CarLoader.playerGameObject.transform);
        }

        touchIndicator = UnityEngine.GameObject.Find("TouchIndicator");

        if (backgroundMachineryClip) {
            UnityEngine.AudioSource.PlayClipAtPoint(backgroundMachineryClip, UnityEngine.Vector3.zero);
        }
    }

    void OnGUI()
    {
        if (showDebug)
        {
            UnityEngine.GUI.Label(new UnityEngine.Rect(0, 0, 200, 200), "State: " + state);        
        }
    }

    /// <summary>
    /// Returns the position of the first touch that began this frame, or of a left mouse click made
    /// this frame; held touches don't count.
    /// </summary>
    bool GetScreenTap(out UnityEngine.Vector3 position)
    {
        position = UnityEngine.Vector3.zero;

        for (int i=0; i < UnityEngine.Input.touchCount; i++)
        {
            if(UnityEngine.Input.GetTouch(i).phase == UnityEngine.TouchPhase.Began)
            {
                position = UnityEngine.Input.GetTouch(i).position;
                return true;
            }
        }

        if(UnityEngine.Input.GetMouseButtonDown(0))
        {
            position = UnityEngine.Input.mousePosition;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Goes depth first, so children are checked before their parent. Only objects with a
    /// PooledGameObject whose X is greater than stickerRemovalX go back to the pool.
    /// </summary>
    void RemoveStickersRollers(UnityEngine.GameObject gameObject)
    {
        foreach(UnityEngine.Transform childTransform in gameObject.transform)
        {
            RemoveStickersRollers(childTransform.gameObject);
        }

        PooledGameObject pooledGameObject = gameObject.GetComponent<PooledGameObject>();
        if(pooledGameObject)
        {
            if( pooledGameObject.transform.position.x > stickerRemovalX)
            {
                pooledGameObject.ReturnToPool();
            }
        }
    }

    
    /// <summary>
    /// Called every frame in the Moving and Rollers states. It keeps the soap sprayers off and the
    /// indicator hidden, stops the car from turning on any axis, and drives it with Move(0, 1).
    /// </summary>
    void MoveToNextArea()
    {
		TurnOffSprayers(soapSprayers);

        if (touchIndicator) {
            touchIndicator.SetActive(false);
        }
        
        // This replaces the FreezePositionZ and FreezeRotationY constraints that EndSprayerStage
        // sets.
        CarLoader.playerGameObject.GetComponent<UnityEngine.Rigidbody>().constraints = UnityEngine.RigidbodyConstraints.FreezeRotationX | UnityEngine.RigidbodyConstraints.FreezeRotationY | UnityEngine.RigidbodyConstraints.FreezeRotationZ;
        if (carController) {
            carController.Move(0, 1);
        }
    }

    void Update()
    {
		if(UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.Escape))
			SceneTransitionManager.StartFadeToNextScreen("MapScene", false);
        // Only one state branch runs per frame. Tap and continue-button handling below run in
        // every state.
        if(state == CarWashState.Moving)
        {
            MoveToNextArea();
        }
        else if(state == CarWashState.Rollers)
        {
            MoveToNextArea();
            RemoveStickersRollers(CarLoader.playerGameObject);
        }
        else if(state == CarWashState.Soap)
        {
            // Sprayers are stopped first each frame, so they run only on frames where a branch
            // below starts them again. For example, with stageStartTime 10, they spray only while
            // the screen is held until 15. From 15 to 18 they always spray, and after 18 the stage
            // ends.
            TurnOffSprayers(soapSprayers);

            if(UnityEngine.Time.time > stageStartTime + StageTotalDuration)
            {
                EndSprayerStage();
            }
            else if(UnityEngine.Input.GetMouseButton(0) || UnityEngine.Input.touchCount > 0)
            {
                TurnOnSprayers(soapSprayers);
            }
            else if( UnityEngine.Time.time > stageStartTime + StageWaitForInputDuration)
            {
                TurnOnSprayers(soapSprayers);
            }
        }
        else if(state == CarWashState.Water)
        {
            // Clears the car's sticker file on every frame of the water stage, not only once.
            Sticker.ClearStickerFile(carController.stickerFileName);
            TurnOffSprayers(waterSprayers);

            if(UnityEngine.Time.time > stageStartTime + StageTotalDuration)
            {
                EndSprayerStage();
            }
            else if(UnityEngine.Input.GetMouseButton(0) || UnityEngine.Input.touchCount > 0)
            {
                TurnOnSprayers(waterSprayers);
            }
            else if ( UnityEngine.Time.time > stageStartTime + StageWaitForInputDuration)
            {
                TurnOnSprayers(waterSprayers);
            }
        }
        else if(state == CarWashState.Air)
        {
            TurnOffSprayers(airSprayers);

            // Stickers removed per frame scale with frame time. At deltaTime 0.0167, numToClear is
            // about 3.33, so the loop below runs 4 times (0 through 3).
            float numToClear = 200*UnityEngine.Time.deltaTime;

            if(UnityEngine.Time.time > stageStartTime + StageTotalDuration)
            {
                EndSprayerStage();
            }
            else if(UnityEngine.Input.GetMouseButton(0) || UnityEngine.Input.touchCount > 0)
            {
                TurnOnSprayers(airSprayers, blowClip);
                for(int numCleared = 0; numCleared < numToClear; numCleared++)
                {
                    RemoveNextSticker(CarLoader.playerGameObject.transform);
                }
            }
            else if ( UnityEngine.Time.time > stageStartTime + StageWaitForInputDuration)
            {
                TurnOnSprayers(airSprayers, blowClip);
                for(int numCleared = 0; numCleared < numToClear; numCleared++)
                {
                    RemoveNextSticker(CarLoader.playerGameObject.transform);
                }
            }
        }
        else if(state == CarWashState.Showoff)
        {
            PinVehicleToPedastal();
            
            // The continue button starts flashing 3 seconds into the showoff stage.
            if(UnityEngine.Time.time > stageStartTime + 3)
            {
                if (continueButton && continueButton.GetComponent<FlashText>()) {
                    continueButton.GetComponent<FlashText>().enabled = true;
                }
            }
        }

        // touching
        UnityEngine.Vector3 touchPosition = UnityEngine.Vector3.zero;
        // A hit TapTarget is told it was tapped; misses and hits with no TapTarget are ignored.
        if (GetScreenTap(out touchPosition))
        {
            UnityEngine.Ray ray = UnityEngine.Camera.main.ScreenPointToRay(touchPosition);
            UnityEngine.RaycastHit hit = new UnityEngine.RaycastHit();

            // notify any tap target that the ray hits
            if (UnityEngine.Physics.Raycast(ray, out hit))
            {
                TapTarget tapTarget = hit.collider.GetComponent<TapTarget>();
                if (tapTarget) {
                    tapTarget.DoTapped();
                }
            }
        }

        // The continue button loads nextLevelName in any state once it reports a tap.
        if (continueButton && continueButton.IsTapped())
        {

			SceneTransitionManager.StartFadeToNextScreen(nextLevelName, false);
        }
    }

    /// <summary>
    /// The pin runs here and in Update, so the pedestal's turning doesn't leave the car behind
    /// between physics steps.
    /// </summary>
    void FixedUpdate(){
        if(state == CarWashState.Showoff){
            PinVehicleToPedastal();
        }
    }

    /// <summary>
    /// Only hits whose rigidbody belongs to the player's car count. The trigger that fired is
    /// destroyed after its stage starts, so each trigger starts its stage once.
    /// </summary>
    void OnRemoteCollisionEnter(ColliderNotifyData data)
    {
        // Ignore collisions without a rigidbody.
        if(!data.incomingCollider.attachedRigidbody) {
            return;
        }

        // Ignore collisions with anything but the player.
        if(data.incomingCollider.attachedRigidbody.gameObject != CarLoader.playerGameObject.GetComponent<UnityEngine.Rigidbody>().gameObject) {
            return;
        }


        // Matches are by substring of the source's name and are tested in this order, so a name
        // holding more than one of them starts only the first.
        if(data.source.name.Contains("SoapStage"))
        {
            BeginSoapStage();
            UnityEngine.Object.Destroy(data.source);
        }
        else if(data.source.name.Contains("WaterStage"))
        {
            BeginWaterStage();
            UnityEngine.Object.Destroy(data.source);
        }
        else if(data.source.name.Contains("AirStage"))
        {
            BeginAirStage();
            UnityEngine.Object.Destroy(data.source);
        }
        else if(data.source.name.Contains("Roller"))
        {
            if(data.incomingCollider.attachedRigidbody)
            {
                if(data.incomingCollider.attachedRigidbody.gameObject == CarLoader.playerGameObject)
                {
                    BeginRollerStage();
                    UnityEngine.Object.Destroy(data.source);
                }
            }
        }
        else if(data.source.name.Contains("ShowoffStage")){
            BeginShowoffStage();
            UnityEngine.Object.Destroy(data.source);
        }
    }


    /// <summary>
    /// With no clip given, sprayClip is used. A null or missing sprayers object does nothing, and
    /// the sound doesn't start either.
    /// </summary>
    void TurnOnSprayers(UnityEngine.GameObject sprayers, UnityEngine.AudioClip clip = null)
    {
        if(clip == null)
            clip = sprayClip;
        if(sprayers)
        {
            // restart the sound only if the clip changed or the AudioSource isn't already playing
            if (GetComponent<UnityEngine.AudioSource>().clip != clip || !GetComponent<UnityEngine.AudioSource>().isPlaying) {
                GetComponent<UnityEngine.AudioSource>().clip = clip;
                GetComponent<UnityEngine.AudioSource>().loop = false;
                GetComponent<UnityEngine.AudioSource>().Play();
            }

            foreach(UnityEngine.Transform childTransform in sprayers.transform)
            {
                childTransform.gameObject.GetComponent<UnityEngine.ParticleSystem>().Play();
            }
        }
    }

    void TurnOffSprayers(UnityEngine.GameObject sprayers)
    {
        if(sprayers)
        {
            foreach(UnityEngine.Transform childTransform in sprayers.transform)
            {
                childTransform.gameObject.GetComponent<UnityEngine.ParticleSystem>().Stop();
            }
        }
    }

    /// <summary>
    /// Deactivates the first active object with a PooledGameObject, found depth first from
    /// targetTransform, and returns true. Returns false if none is left, so each call removes at
    /// most one sticker.
    /// </summary>
    static bool RemoveNextSticker(UnityEngine.Transform targetTransform)
    {
        // Deactivated stickers fail the activeSelf check, which lets later calls move on to the
        // next one.
        if (targetTransform.gameObject.activeSelf && targetTransform.gameObject.GetComponent<PooledGameObject>()) {
            targetTransform.gameObject.SetActive(false);
            return true;
        }

        foreach (UnityEngine.Transform childTransform in targetTransform) {
            if (RemoveNextSticker(childTransform)) {
                return true;
            }
        }

        return false;
    }

    void BeginRollerStage()
    {
    }

    void DisplayTouchIndicator()
    {
        if(touchIndicator)
        {
            touchIndicator.SetActive(true);
        }
        UnityEngine.AudioSource.PlayClipAtPoint(touchIndicatorClip, UnityEngine.Vector3.zero);
    }

    void BeginSoapStage()
    {
        DisplayTouchIndicator();

        state = CarWashState.Soap;

        stageStartTime = UnityEngine.Time.time;

        // Freezing all movement and zeroing velocity holds the car still until EndSprayerStage
        // loosens the constraints.
        CarLoader.playerGameObject.GetComponent<UnityEngine.Rigidbody>().constraints = UnityEngine.RigidbodyConstraints.FreezeAll;
        CarLoader.playerGameObject.GetComponent<UnityEngine.Rigidbody>().velocity = UnityEngine.Vector3.zero;
    }

    /// <summary>
    /// Must run while state is still the ending sprayer stage, because both the sound choice and
    /// the next state depend on it.
    /// </summary>
    void EndSprayerStage()
    {
        // The machinery plays on after every stage but the air stage.
        if (state != CarWashState.Air) {
            UnityEngine.AudioSource.PlayClipAtPoint(backgroundMachineryClip, UnityEngine.Vector3.zero);
        }

        if(state == CarWashState.Soap)
        {
            state = CarWashState.Rollers;
        }
        else
        {
            state = CarWashState.Moving;
        }

        // Leaves the car free to move except along Z and to turn except about Y.
        CarLoader.playerGameObject.GetComponent<UnityEngine.Rigidbody>().constraints = UnityEngine.RigidbodyConstraints.FreezePositionZ | UnityEngine.RigidbodyConstraints.FreezeRotationY;
    }

    void BeginWaterStage()
    {
        DisplayTouchIndicator();

        state = CarWashState.Water;

        stageStartTime = UnityEngine.Time.time;

        CarLoader.playerGameObject.GetComponent<UnityEngine.Rigidbody>().constraints = UnityEngine.RigidbodyConstraints.FreezeAll;
        CarLoader.playerGameObject.GetComponent<UnityEngine.Rigidbody>().velocity = UnityEngine.Vector3.zero;
    }

    void BeginAirStage()
    {
        DisplayTouchIndicator();

        state = CarWashState.Air;

        stageStartTime = UnityEngine.Time.time;

        CarLoader.playerGameObject.GetComponent<UnityEngine.Rigidbody>().constraints = UnityEngine.RigidbodyConstraints.FreezeAll;
        CarLoader.playerGameObject.GetComponent<UnityEngine.Rigidbody>().velocity = UnityEngine.Vector3.zero;
    }

    void RemoveCollidersRecursive(UnityEngine.Transform targetTransform)
    {
        if(targetTransform.GetComponent<UnityEngine.Collider>())
        {
            UnityEngine.Object.Destroy(targetTransform.GetComponent<UnityEngine.Collider>());
        }

        foreach(UnityEngine.Transform childTransform in targetTransform)
        {
            RemoveCollidersRecursive(childTransform);
        }
    }

    /// <summary>
    /// Needs continueButton, pedastal and sparkles to be present in the scene.
    /// </summary>
    void BeginShowoffStage(){
        if (touchIndicator) {
            touchIndicator.SetActive(false);
        }

        continueButton.gameObject.SetActive(true);
        continueButton.enabled = true;

        UnityEngine.AudioSource.PlayClipAtPoint(showoffClip, UnityEngine.Vector3.zero);

        state = CarWashState.Showoff;

        stageStartTime = UnityEngine.Time.time;

        pedastal.GetComponent<Rotate>().enabled = true;

        PinVehicleToPedastal();

        sparkles.GetComponent<UnityEngine.ParticleSystem>().Play();
    }

    void PinVehicleToPedastal(){
        carController.HoldAtStop();

        // Turns the car with the pedestal, offset by the same 90-degree yaw that Start gives it.
        carController.gameObject.transform.localEulerAngles = pedastal.transform.eulerAngles + new UnityEngine.Vector3(0, 90, 0);
    }
}

/*
 * Builds the open map scene. A follow camera shows the world, and a second, orthographic UI camera
 * draws a HUD of 3D buttons over it. Map creates the UI camera first and keeps it in a static
 * field that UiButton reads, so every HUD button, portal marker and mission element is made after
 * it. The jailbreak, chase and hospital mission roots are built hidden, and each is handed to its
 * portal as that portal's activation object. The jail and chase roots also go to
 * MainMapController, which is created near the end and takes most of the scene's wiring. Pickups
 * and scenery add self-contained behaviours around the roads.
 */
using UnityEngine;
using UnitySampleAssets.Utility;

// The open map: the car starts at the garage portal's return point facing +z; portals ring the centre
// (car wash ahead, stadium east, jail south-west, chase north-east, hospital north-west).
public static partial class MapScenes
{
	/// <summary>
	/// Set by Map before the first UiButton call; UiButton hands it to each button as its input
	/// camera.
	/// </summary>
	static Camera uiCamera;

	static void Map()
	{
		// The main camera is 16 behind and 8 above the origin, pitched 20° down. Its Mover targets
		// its own start position and, like LookAt, starts disabled.
		var cam = Build.MainCamera(new Vector3(0, 8, -16), new Vector3(20, 0, 0));
		Build.Add<CameraFollowSmooth>(cam.gameObject);
		Build.Mover(cam.gameObject, cam.transform.position, false, 1.5f).enabled = false;
		Build.Add<LookAt>(cam.gameObject).enabled = false;
		Build.Add<GradientBackground>(cam.gameObject);
		uiCamera = Build.Cam("UICamera", new Vector3(UiX, 0, 0));
		uiCamera.depth = 1;
		// Orthographic, showing the plane z = 10 as the default perspective would, so that a tap unprojected at
		// any depth (ButtonIn3D) lands on the button under it.
		uiCamera.orthographic = true;
		// 10 × tan 30° ≈ 5.77, which is half the height that Unity's default 60° vertical field of
		// view spans at distance 10. At z 10 both cameras place things the same way, and the
		// marker row at y 4.5 lies near the top of the ±5.77 view.
		uiCamera.orthographicSize = 10 * Mathf.Tan(30 * Mathf.Deg2Rad);
		// Clearing only depth keeps the image already drawn beneath, so the HUD lands on top of
		// it.
		uiCamera.clearFlags = CameraClearFlags.Depth;
		var ui = uiCamera.transform;
		Ground("Ground", 400);
		// The car loads at (0, 1, −4), which is the garage portal's return point. That portal
		// stands at z −12 with yaw 0, and its return point is 8 ahead.
		Build.Add<CarLoader>(Build.Obj("CarLoader", null, new Vector3(0, 1, -4))).resourcesPath = "RaceCars/";
		DrivingHud(ui, new Vector3(0, 0, 10));
		Shape("TiltIndicator", ui, new Vector3(-8.5f, -2, 10), new Vector3(1.2f, 0.8f, 0.1f));
		Build.Add<TiltToggleButton>(Build.Button("TiltButton", 0.05f, 0.8f, null, 60, 60).gameObject);

		var music = Build.Obj("MapMusic");
		Build.Audio(music, Build.Clip("MapMusic"), true);
		music.AddComponent<MusicSingleton>();

		// This particle system and this completion text are shared by the jailbreak and chase
		// controllers.
		var winParticles = Particles("GameWinParticles", null, new Vector3(0, 2, 0));
		var missionComplete = Build.Text("MissionCompleteText", "", ui, new Vector3(0, 1.5f, 10));
		var jail = JailbreakMission(ui, winParticles, missionComplete);
		var chase = ChaseMission(ui, winParticles, missionComplete);
		var hospital = HospitalMission(ui);
		// The same overlay becomes the stadium portal's activation object and the controller's
		// stadiumSelectHud.
		var stadium = Overlay("StadiumSelectHud", "Stadium: pick a contest", true, "StuntArenaButton", "RaceTrackButton");
		var select = Build.Add<LevelSelectHud>(stadium);
		// Each option pairs one of the overlay's named buttons, fetched back by Child, with the
		// scene it loads.
		select.selectOptions = new[]
		{
			new LevelSelectHud.SelectOption { buttons = new[] { Child(stadium, "StuntArenaButton") }, levelToLoad = "StuntScene" },
			new LevelSelectHud.SelectOption { buttons = new[] { Child(stadium, "RaceTrackButton") }, levelToLoad = "RaceScene" },
		};

		// Portal markers: a row of 3D buttons at the top of the UI camera's view.
		Portal("GaragePortal", new Vector3(0, 0, -12), 0, "GarageScene", null, ui, -3.75f);
		// Marker x runs from −3.75 to 3.75 in steps of 1.5. That gives six evenly spaced markers,
		// centred on the UI camera's axis.
		Portal("CarWashPortal", new Vector3(0, 0, 40), 180, "CarWashScene", null, ui, -2.25f);
		Portal("StadiumPortal", new Vector3(40, 0, 0), 270, "StuntScene", stadium, ui, -0.75f);
		// The jail, chase and hospital portals lead back to MapScene itself and carry their hidden
		// mission root as activation object. The garage and car wash portals pass null.
		Portal("JailPortal", new Vector3(-60, 0, -40), 0, "MapScene", jail, ui, 0.75f);
		Portal("ChasePortal", new Vector3(40, 0, 40), 270, "MapScene", chase, ui, 2.25f);
		Portal("HospitalPortal", new Vector3(-40, 0, 40), 135, "MapScene", hospital, ui, 3.75f);

		MapEffects();
		Scenery(ui);

		var center = Build.Obj("OverviewCameraCenter");
		Build.Add<SwarmCenter>(center).speed = 20;
		// As a child, the holder keeps its place 18 behind the centre (local z −18) wherever the
		// centre goes.
		var holder = Build.Obj("OverviewCameraHolder", center.transform, new Vector3(0, 0, -18));
		var unlock = Overlay("UnlockOverlay", "New vehicle unlocked in the garage!", true);

		var map = Build.Add<MainMapController>(Build.Obj("MainMapController"));
		map.useDebugKeys = true;
		map.continueButton = Build.Button("HomeButton", 0.88f, 0.92f, null, 60, 60).GetComponent<Button2D>();
		map.boulderCollectHighlight = Build.Tex("BoulderHighlight");
		map.mechanicalSoundClip = Build.Clip("Mechanical");
		map.stadiumSelectHud = stadium;
		map.mapMarker = Build.Gui("MapMarker", 0.5f, 0.5f, null, 48, 48);
		map.timerText = Build.Text("TimerText", "", ui, new Vector3(7.5f, 5, 10));
		// The shadow child sits 0.05 right, 0.05 down and 0.01 farther along the UI camera's
		// unrotated +z view, which places it just behind the timer text.
		Build.Add<ShadowText>(Build.Text("TimerTextShadow", "", map.timerText.transform, new Vector3(0.05f, -0.05f, 0.01f)).gameObject);
		map.timerBar = Bar("TimerBar", ui, new Vector3(7.5f, 4.4f, 10));
		// The cancel button has no arrow; the mission marker button below has one.
		map.cancelTimerButton = UiButton("CancelTimerButton", ui, new Vector3(9.3f, 4.7f, 10), false);
		map.jailbreakMission = jail;
		map.carChaseMission = chase;
		map.overviewCameraCenter = center;
		map.overviewCameraHolder = holder;
		map.missionMarkerButton = UiButton("MissionMarkerButton", ui, new Vector3(0, 3.1f, 10), true);
		map.uiCamera = uiCamera;
		map.lockedItemManagerPrefab = Prefabs.LockedItems;
		map.unlockOverlay = unlock;
	}

	// A 3D button on the UI layer, seen and tapped through the UI camera; with an arrow as first child.
	static ButtonIn3D UiButton(string name, Transform ui, Vector3 localPosition, bool arrow)
	{
		// Quad scales the button to (0.9, 0.9, 0.1).
		var b = Build.Button3D(name, ui, localPosition, uiCamera, 0.9f);
		b.gameObject.layer = LayerMask.NameToLayer("UI");
		if (arrow)
			Shape(name + "Arrow", b.transform, new Vector3(0, -0.8f, 0), new Vector3(0.4f, 0.4f, 1));
		return b;
	}

	// A portal: its return point first (8 ahead, facing away), a trigger, and its marker in the HUD row.
	static MapPortal Portal(string name, Vector3 position, float yaw, string next, GameObject activation, Transform ui, float markerX)
	{
		var go = Build.Obj(name, null, position);
		go.transform.eulerAngles = new Vector3(0, yaw, 0);
		// With identity local rotation, the return point faces along the portal's own forward. For
		// example, the stadium portal at (40, 0, 0) with yaw 270 faces −x, so its return point
		// lies at (32, 1, 0).
		Build.Obj(name + "Return", go.transform, new Vector3(0, 1, 8)).transform.localRotation = Quaternion.identity;
		Shape(name + "Arch", go.transform, new Vector3(0, 4.5f, 0), new Vector3(7, 1, 1));
		var trigger = go.AddComponent<BoxCollider>();
		trigger.isTrigger = true;
		trigger.center = new Vector3(0, 2, 0);
		// Centred 2 up with height 4, the trigger spans y 0 to 4. The arch at y 4.5, 1 high, spans
		// 4 to 5 and sits right on top of it.
		trigger.size = new Vector3(6, 4, 2);
		var portal = go.AddComponent<MapPortal>();
		portal.nextSceneName = next;
		portal.activationObject = activation;
		// Every portal's marker goes at y 4.5 and z 10 under the UI camera, at its own x.
		portal.markerButton = UiButton(name + "Marker", ui, new Vector3(markerX, 4.5f, 10), true);
		return portal;
	}

	static GameObject JailbreakMission(Transform ui, ParticleSystem winParticles, TextMesh missionComplete)
	{
		var go = Build.Obj("JailbreakMission", null, new Vector3(-70, 0, -65));
		var levels = new[] { Vector3.zero, new Vector3(-5, 0, -6) };
		for (int i = 0; i < levels.Length; i++)
		{
			var level = Build.Add<JailbreakLevel>(Build.Obj("JailbreakLevel" + (i + 1), go.transform, levels[i]));
			// Level 1 (i = 0) has 4 convicts, 45 s and speed 1.5. Level 2 has 6 convicts, 60 s and
			// speed 2.0.
			level.convictCount = 4 + 2 * i;
			level.timeLimit = 45 + 15 * i;
			level.convictSpeed = 1.5f + 0.5f * i;
		}
		var jail = Build.Add<JailbreakMissionController>(go);
		// The overlay is built with these two named buttons, which Child then fetches back for the
		// controller.
		jail.missionOverlay = Overlay("JailbreakOverlay", "Jailbreak! Tap every convict to catch them.", true, "JailCancelButton", "JailContinueButton");
		jail.continueButton = Child(jail.missionOverlay, "JailContinueButton");
		jail.cancelButton = Child(jail.missionOverlay, "JailCancelButton");
		jail.markerTexture = Build.Tex("JailMarker");
		jail.convictPrefab = convict.GetComponent<Convict>();
		jail.countImage = Shape("ConvictCountImage", ui, new Vector3(-8.5f, 3, 10), new Vector3(0.8f, 0.8f, 0.1f));
		jail.capturedCountText = Build.Text("CapturedCountText", "", ui, new Vector3(-7.5f, 3.2f, 10));
		jail.remainingCountText = Build.Text("RemainingCountText", "", ui, new Vector3(-7.5f, 2.6f, 10));
		jail.gameWinParticles = winParticles;
		jail.missionCompleteText = missionComplete;
		// The mission root has no parent, so Hide keeps it inactive when the scene wakes rather
		// than switching it off now.
		Build.Hide(go);
		return go;
	}

	static GameObject ChaseMission(Transform ui, ParticleSystem winParticles, TextMesh missionComplete)
	{
		// The getaway car starts 10 north of the chase portal and first runs straight north, on the
		// line of a car dropped at the portal by the mission timer (facing north).
		var go = Build.Obj("CarChaseMission", null, new Vector3(40, 0, 50));
		// Waypoints are offsets from the root at (40, 0, 50). On level 1 the car runs north to z
		// 140, east to x 70, then south to z 40.
		var routes = new[]
		{
			new[] { Vector3.zero, new Vector3(0, 0, 90), new Vector3(30, 0, 90), new Vector3(30, 0, -10) },
			new[] { Vector3.zero, new Vector3(0, 0, 95), new Vector3(40, 0, 95), new Vector3(40, 0, -20) },
		};
		for (int i = 0; i < routes.Length; i++)
		{
			var level = Build.Add<CarChaseLevel>(Build.Obj("CarChaseLevel" + (i + 1), go.transform, Vector3.zero));
			var circuit = Build.Obj("ChaseCircuit" + (i + 1), level.transform, Vector3.zero);
			for (int w = 0; w < routes[i].Length; w++)
				Build.Obj("Waypoint" + w, circuit.transform, routes[i][w]);
			level.waypointCircuit = circuit.AddComponent<WaypointCircuit>();
			// Level 2 adds the RobberVan and raises hits to 4, speed multiplier to 0.4 and time to
			// 120 s.
			level.carNames = i == 0 ? new[] { "GetawayCar" } : new[] { "GetawayCar", "RobberVan" };
			level.opponentHitCapacity = 3 + i;
			level.opponentSpeedMultiplier = 0.3f + 0.1f * i;
			level.timeLimit = 90 + 30 * i;
		}
		var chase = Build.Add<CarChaseMissionController>(go);
		chase.missionOverlay = Overlay("ChaseOverlay", "Car chase! Ram the getaway car to stop it.", true, "ChaseCancelButton", "ChaseContinueButton");
		chase.continueButton = Child(chase.missionOverlay, "ChaseContinueButton");
		chase.cancelButton = Child(chase.missionOverlay, "ChaseCancelButton");
		chase.markerTexture = Build.Tex("ChaseMarker");
		chase.overviewBar = Bar("OverviewBar", ui, new Vector3(-7.5f, 3, 10));
		chase.opponentBar = Bar("OpponentBar", ui, new Vector3(0, 0, 10), 1.2f);
		chase.sparks = Particles("Sparks", null, Vector3.zero, true);
		chase.steam = Particles("Steam", null, Vector3.zero, true);
		chase.smoke = Particles("Smoke", null, Vector3.zero, true);
		chase.risingHitText = Build.Text("RisingHitText", "HIT!", ui, new Vector3(0, 2, 10));
		FadeOut(chase.risingHitText.gameObject, 1.5f);
		// The hit text is a child of the UI camera, so Hide switches it off at once.
		Build.Hide(chase.risingHitText.gameObject);
		chase.crashSound = Build.Clip("CrashSound");
		chase.gameWinParticles = winParticles;
		chase.missionCompleteText = missionComplete;
		Build.Hide(go);
		return go;
	}

	static GameObject HospitalMission(Transform ui)
	{
		var go = Build.Obj("HospitalMission", null, new Vector3(-60, 0, 60));
		var trigger = go.AddComponent<BoxCollider>();
		trigger.isTrigger = true;
		trigger.center = new Vector3(0, 2, 0);
		// A 5×4×5 trigger, centred 2 up, stands at (−60, 0, 60), the same point as FeverHouse1.
		trigger.size = new Vector3(5, 4, 5);
		var hospital = Build.Add<HospitalMissionPortal>(go);
		// The two fever arrays each hold two entries, while the accident locations, events and
		// object sets hold one each.
		hospital.feverLocations = new[] { Build.Obj("FeverHouse1", null, new Vector3(-60, 0, 60)).transform, Build.Obj("FeverHouse2", null, new Vector3(-20, 0, 80)).transform };
		hospital.feverEvents = new[] { "is very sick!", "has a high fever!" };
		hospital.accidentLocations = new[] { Build.Obj("AccidentCorner", null, new Vector3(-75, 0, 25)).transform };
		hospital.accidentEvents = new[] { "fell off a bike!" };
		var cones = Build.Obj("AccidentCones");
		Shape("Cone1", cones.transform, new Vector3(-2, 0.5f, 0), new Vector3(0.5f, 1, 0.5f), new Color(1, 0.5f, 0));
		Shape("Cone2", cones.transform, new Vector3(2, 0.5f, 0), new Vector3(0.5f, 1, 0.5f), new Color(1, 0.5f, 0));
		hospital.accidentObjectSets = new[] { cones };
		hospital.boyPrefab = boyPatient;
		hospital.girlPrefab = girlPatient;
		hospital.alertMarker = Build.Tex("AlertMarker");
		hospital.nurseOverlay = Build.Obj("NurseOverlay");
		Build.Gui("NursePicture", 0.15f, 0.75f, hospital.nurseOverlay.transform, 140, 180);
		Build.GuiText("NurseText", "", 0.3f, 0.8f, hospital.nurseOverlay.transform);
		// The nurse overlay is a root, so it stays inactive when the scene wakes, along with its
		// picture and text children.
		Build.Hide(hospital.nurseOverlay);
		hospital.missionOverlay = Overlay("HospitalOverlay", "Emergency! A child needs the ambulance.", true, "CancelButton", "ContinueButton");
		hospital.missionStartCameraLocation = Build.Obj("MissionStartCameraLocation", null, new Vector3(-40, 35, 10)).transform;
		hospital.overviewContinueButton = Build.Button("OverviewContinueButton", 0.85f, 0.3f, null, 160, 70).GetComponent<Button2D>();
		// The continue button is a root, so Hide defers it; the bar and timer text below are UI
		// children and go off at once.
		Build.Hide(hospital.overviewContinueButton.gameObject);
		hospital.timeBar = Bar("HospitalTimeBar", ui, new Vector3(7.5f, 3.6f, 10));
		hospital.timerText = Build.Text("HospitalTimerText", "", ui, new Vector3(7.5f, 4, 10));
		Build.Hide(hospital.timeBar.gameObject);
		Build.Hide(hospital.timerText.gameObject);
		Build.Hide(go);
		return go;
	}

	// Pickups, a ramp, a mine and crates near the start, with the sounds and prefabs EffectTrigger loads.
	static void MapEffects()
	{
		// The turbo pickup at z 12 lies 16 ahead of the car's start at z −4, on its +z heading.
		Effect("TurboPickup", EffectTrigger.Effect.TurboItem, new Vector3(0, 1, 12), new Vector3(3, 2, 1), "TURBO!");
		// The ramp is turned 60° about x.
		Effect("TurboRamp", EffectTrigger.Effect.TurboRamp, new Vector3(20, 0.5f, 15), new Vector3(4, 0.5f, 3), "JUMP!").transform.eulerAngles = new Vector3(60, 0, 0);
		Effect("Mine", EffectTrigger.Effect.Mine, new Vector3(-15, 0.5f, 15), new Vector3(1.5f, 1, 1.5f), "BOOM!");
		Effect("InvincibilityStar", EffectTrigger.Effect.Invincibility, new Vector3(-8, 1, 25), new Vector3(1.5f, 1.5f, 1.5f), "SUPER!");
		Effect("SlowMotionClock", EffectTrigger.Effect.SlowMotion, new Vector3(8, 1, 25), new Vector3(1.5f, 1.5f, 1.5f), "SLOW!");
		// Crates sit at x 20, 21.2 and 22.4: unit boxes with 0.2 gaps. Passing false for the
		// trigger flag gives each an ordinary collider.
		for (int i = 0; i < 3; i++)
			Effect("Crate" + (i + 1), EffectTrigger.Effect.FadeOnCollision, new Vector3(20 + 1.2f * i, 0.5f, -10), Vector3.one, "", false);
	}

	static GameObject Effect(string name, EffectTrigger.Effect type, Vector3 position, Vector3 scale, string text, bool trigger = true, Transform parent = null)
	{
		// FadeOut is added before EffectTrigger, so each effect object carries both components.
		var go = Box(name, parent, position, scale, trigger);
		FadeOut(go);
		var effect = go.AddComponent<EffectTrigger>();
		effect.type = type;
		effect.effectText = text;
		return go;
	}

	// Scenery with the map's small behaviours, away from the roads between the portals.
	static void Scenery(Transform ui)
	{
		// The station is 6 tall and centred at y 3, so it spans y 0 to 6. The sirens at 6.5 sit
		// half a unit above its roof.
		var station = Box("PoliceStation", null, new Vector3(-95, 3, -30), new Vector3(12, 6, 10));
		var bar = Build.Obj("RoofSirens", null, new Vector3(-95, 6.5f, -30));
		var blue = Build.Obj("RoofSirenBlue", bar.transform, new Vector3(-1, 0, 0));
		var red = Build.Obj("RoofSirenRed", bar.transform, new Vector3(1, 0, 0));
		blue.AddComponent<Light>().color = Color.blue;
		red.AddComponent<Light>().color = Color.red;
		// Blue sits 1 left of the bar's centre and red 1 right; both lights are handed to the
		// container.
		bar.AddComponent<SirenContainer>().sirenLights = new[] { blue, red };

		var sign = Build.Obj("CarWashSign", null, new Vector3(6, 5, 42));
		Shape("CarWashSignBoard", sign.transform, Vector3.zero, new Vector3(4, 1.5f, 0.2f));
		// The text sits 1 toward −z, on the side of the board facing the map centre.
		Build.Text("CarWashSignText", "CAR WASH", sign.transform, new Vector3(0, 0, -1));
		// The beacon hangs 7 above the car wash portal at (0, 0, 40).
		Build.Add<Activate>(Shape("CarWashBeacon", null, new Vector3(0, 7, 40), new Vector3(1.5f, 1.5f, 0.2f), Color.yellow)).softFade = true;

		var balloon = Box("Balloon", null, new Vector3(12, 6, 20), new Vector3(1.5f, 2, 1.5f));
		var bob = Build.Add<Oscillate>(balloon);
		bob.positionAmount = new Vector3(0, 0.5f, 0);
		bob.positionRate = new Vector3(0, 1.5f, 0);
		bob.oscillationAmount = new Vector3(0, 0, 10);
		bob.oscillationRate = new Vector3(0, 0, 1);
		Build.Add<Test>(balloon);
		var flag = Build.Add<Wobble>(Shape("Flag", null, new Vector3(-6, 6, -12), new Vector3(2, 1.2f, 0.1f)));
		flag.rotationMagnitude = new Vector3(0, 15, 5);
		flag.rotationRate = new Vector3(0, 2, 3);
		Build.Add<LerpAngle>(Shape("Windsock", null, new Vector3(-10, 5, 30), new Vector3(0.4f, 0.4f, 2))).eulerTarget = new Vector3(0, 45, 0);

		var swarm = Build.Obj("BirdSwarm", null, new Vector3(30, 15, 60));
		Build.Add<SwarmCenter>(swarm).speed = 45;
		for (int i = 0; i < 3; i++)
			Shape("Bird" + (i + 1), swarm.transform, new Vector3(4 + i, i * 0.5f, 0), new Vector3(0.6f, 0.2f, 0.4f));
		var cloud = Build.Add<MovementLoop>(Shape("Cloud", null, new Vector3(0, 30, 80), new Vector3(12, 3, 6)));
		cloud.velocity = new Vector3(2, 0, 0);
		cloud.movementRange = new Vector3(100, 0, 0);
		Build.Add<ScrollTexture>(Shape("River", null, new Vector3(0, 0.02f, 120), new Vector3(300, 0.02f, 12), new Color(0.3f, 0.5f, 1))).scrollSpeed = new Vector2(0.1f, 0);

		var lift = Box("Elevator", null, new Vector3(-90, 1, -80), new Vector3(6, 0.5f, 6));
		lift.AddComponent<Rigidbody>().isKinematic = true;
		lift.AddComponent<Elevator>().motionRange = new Vector3(0, 4, 0);

		var sky = Build.Obj("SkyDome", null, new Vector3(0, 0, 0));
		// The mesh is a single triangle, 600 wide at y 0 and z 300, rising to an apex 300 above
		// the origin. It has upward normals and corner UVs.
		sky.AddComponent<MeshFilter>().sharedMesh = new Mesh
		{
			vertices = new[] { new Vector3(-300, 0, 300), new Vector3(300, 0, 300), new Vector3(0, 300, 0) },
			triangles = new[] { 0, 1, 2 },
			normals = new[] { Vector3.up, Vector3.up, Vector3.up },
			uv = new[] { Vector2.zero, Vector2.right, Vector2.up },
		};
		sky.AddComponent<MeshRenderer>().sharedMaterial = Build.Mat("Sky", new Color(0.6f, 0.8f, 1));
		sky.AddComponent<InvertMesh>();
		var follow = sky.AddComponent<FollowTarget>();
		follow.followCamera = true;
		follow.followZ = true;

		for (int i = 0; i < 4; i++)
			Build.Add<ColorRandomizer>(Box("House" + (i + 1), null, new Vector3(-100 + 14 * i, 3, 100), new Vector3(10, 6, 10)));
		var fence = Build.Obj("Fence", null, new Vector3(60, 0, -80));
		Box("FencePost", fence.transform, new Vector3(0, 1, 0), new Vector3(0.3f, 2, 0.3f));
		var clones = Build.Add<CloneContainer>(fence);
		clones.cloneCount = 10;
		clones.offset = new Vector3(3, 0, 0);

		Build.Add<DeactivateColliders>(Box("BallCatcher", null, new Vector3(30, 0.25f, -40), new Vector3(3, 0.5f, 3))).targetNames = new[] { "Ball" };
		// The ball starts 5 above the catcher's x and z and has a non-kinematic rigidbody. Its
		// name matches the catcher's target name "Ball".
		Box("Ball", null, new Vector3(30, 5, -40), Vector3.one).AddComponent<Rigidbody>();
		var surprise = Box("SurpriseBox", null, new Vector3(-20, 0.75f, -20), new Vector3(1.5f, 1.5f, 1.5f));
		var confetti = Particles("Confetti", surprise.transform, new Vector3(0, 1, 0), true);
		// The confetti is a child of the box, so it stays at (0, 1, 0) above the box wherever the
		// box goes.
		Build.Add<EnableObjectOnCollision>(surprise).target = confetti.gameObject;

		var edgeText = Build.Text("AtMapEdgeText", "", ui, new Vector3(0, -1, 10));
		// The edge text is a child of the UI camera, so Hide switches it off at once.
		Build.Hide(edgeText.gameObject);
		// The last 50 m of the 400 m ground on each side, corners included.
		var edges = new[] { new Vector3(0, 5, 175), new Vector3(0, 5, -175), new Vector3(175, 5, 0), new Vector3(-175, 5, 0) };
		for (int i = 0; i < edges.Length; i++)
		{
			var edge = Build.Obj("MapEdge" + (i + 1), null, edges[i]);
			var box = edge.AddComponent<BoxCollider>();
			box.isTrigger = true;
			// For i = 0, the box is centred at z 175 and 50 deep, covering z 150 to 200 across the
			// full 400 width. The x edges (i ≥ 2) swap the two sizes.
			box.size = i < 2 ? new Vector3(400, 10, 50) : new Vector3(50, 10, 400);
			edge.AddComponent<MapEdgeCollider>().atMapEdgeText = edgeText;
		}

		var fogVolume = Shape("LakeFogVolume", null, new Vector3(80, 1, -60), new Vector3(30, 2, 30), new Color(1, 1, 1, 0.3f));
		// The trigger object sits 3 below the centre of the translucent 30×2×30 volume it is
		// given.
		var fog = Build.Add<FogTriggerObject>(Build.Obj("LakeFogTrigger", null, new Vector3(80, -2, -60)));
		fog.volumeFogObject = fogVolume;
		fog.fogColor = new Color(0.5f, 0.6f, 0.7f);

		var gauge = Build.Add<GuiLinearIndicator>(Build.Obj("SpeedGauge"));
		gauge.indicatorTexture = Build.Tex("SpeedGauge");
		gauge.offsetX = 20;
		gauge.offsetY = 120;
		gauge.textureScale = 20;
	}
}

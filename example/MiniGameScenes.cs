/*
 * Builds the three mini-game scenes, sharing MapScenes' helpers (Shape, Box, Ground, Bar,
 * Particles, Prop, DrivingHud, Overlay, Child, FadeOut) through the partial class. Each builder
 * places a CarLoader that reads from RaceCars/ and activates it before reading
 * CarLoader.playerGameObject. That static then serves as the anchor for the stickers and dirt
 * switcher in the car wash, the level loop in the stunt arena, and the spotlight in the race. The
 * stunt and race scenes hang their HUD under the camera transform at z 5, so it stays in front of
 * the view.
 */
using UnityEngine;
using UnitySampleAssets.Utility;
using UnitySampleAssets.Vehicles.Car;

// The mini-games behind the map's portals: the car wash, the stunt arena and the track race.
public static partial class MapScenes
{
	// The wash tunnel runs along +x: the car stops at each stage wall, which ColliderNotify reports.
	static void CarWash()
	{
		var cam = Build.MainCamera(new Vector3(-12, 4, -11), new Vector3(12, 0, 0));
		Build.Add<GradientBackground>(cam.gameObject);
		// Ground puts a 1-high box at y -0.5, so the 200-wide floor's top surface is at y 0.
		Ground("Ground", 200);
		// The car starts at x -12, well before the first stage wall at x 5.
		var loader = Build.Obj("CarLoader", null, new Vector3(-12, 0.6f, 0));
		Build.Add<CarLoader>(loader).resourcesPath = "RaceCars/";
		loader.SetActive(true);
		var car = CarLoader.playerGameObject;
		var pool = Build.Obj("StickerPool").transform;
		// Six stickers alternate sides: even i at x -1.02 and odd at 1.02, just outside a 2-wide
		// body. z steps by 0.6 from -1.5, giving -1.5, -0.9, -0.3, 0.3, 0.9, 1.5. Each points back
		// to the shared StickerPool.
		for (int i = 0; i < 6; i++)
		{
			var sticker = Shape("Sticker" + (i + 1), car.transform, new Vector3(i % 2 == 0 ? -1.02f : 1.02f, 1, -1.5f + 0.6f * i), new Vector3(0.05f, 0.5f, 0.5f), Color.yellow);
			sticker.AddComponent<PooledGameObject>().pool = pool;
		}
		var dirt = Build.Add<MaterialSwitcher>(Build.Obj("DirtSwitcher"));
		dirt.targetObjects = new System.Collections.Generic.List<GameObject> { car };
		// The only switch maps the Body material to a brown MuddyBody material on the player car.
		dirt.switches = new[] { new MaterialSwitcher.MaterialSwitch { source = Build.Mat("Body"), target = Build.Mat("MuddyBody", new Color(0.45f, 0.35f, 0.2f)) } };

		// This object is the target for every stage wall's ColliderNotify, and it carries the
		// audio source used for the wash clips.
		var wash = Build.Obj("CarWashController");
		Build.Audio(wash);
		var controller = Build.Add<CarWashController>(wash);
		controller.sprayClip = Build.Clip("Spray");
		controller.blowClip = Build.Clip("Blow");
		controller.touchIndicatorClip = Build.Clip("TapNow");
		controller.backgroundMachineryClip = Build.Clip("Machinery");
		controller.showoffClip = Build.Clip("Showoff");
		controller.nextLevelName = "MapScene";
		var cont = Build.Button("ContinueButton", 0.85f, 0.12f, null, 200, 80).gameObject;
		Build.Add<FlashText>(cont).enabled = false;
		// The continue button starts hidden with its FlashText disabled; the controller keeps only
		// its Button2D.
		controller.continueButton = Build.Hide(cont).GetComponent<Button2D>();

		// stages and stageX are parallel arrays and must keep the same length. Each wall is 0.2
		// thick, 4 high (centred at y 2) and 6 wide, with its frame 0.5 above it at y 4.5.
		string[] stages = { "SoapStage", "Roller", "WaterStage", "AirStage", "ShowoffStage" };
		float[] stageX = { 5, 12, 20, 28, 36 };
		for (int i = 0; i < stages.Length; i++)
		{
			var wall = Box(stages[i], null, new Vector3(stageX[i], 2, 0), new Vector3(0.2f, 4, 6));
			Build.Add<ColliderNotify>(wall).objectToNotify = wash;
			Shape(stages[i] + "Frame", null, new Vector3(stageX[i], 4.5f, 0), new Vector3(1, 0.5f, 7));
		}
		string[] sprayers = { "SoapSprayers", "WaterSprayers", "AirSprayers" };
		for (int i = 0; i < sprayers.Length; i++)
		{
			// Soap sprayers go at x 3, before the soap wall at 5. The others go 2 before their
			// stage: stageX[2] - 2 = 18 for water (wall at 20) and stageX[3] - 2 = 26 for air
			// (wall at 28). Each group gets three nozzles at y 4 and z -2.5, 0 and 2.5.
			var group = Build.Obj(sprayers[i], null, new Vector3(i == 0 ? 3 : stageX[i + 1] - 2, 0, 0));
			for (int n = 0; n < 3; n++)
				Particles(sprayers[i] + "Nozzle" + (n + 1), group.transform, new Vector3(0, 4, -2.5f + 2.5f * n));
		}
		// Sparkles and the pedestal share x 34, between the air wall at 28 and the showoff wall at
		// 36; the pedestal's Rotate starts disabled.
		Particles("Sparkles", null, new Vector3(34, 1.5f, 0));
		var pedestal = Shape("Pedastal", null, new Vector3(34, 0.02f, 0), new Vector3(6, 0.04f, 6), Color.gray);
		Build.Add<Rotate>(pedestal).enabled = false;
		Build.Gui("TouchIndicator", 0.5f, 0.55f, null, 140, 140);

		Prop("RubberDuck", new Vector3(0, 0.5f, -4), Vector3.one);
		Prop("SoapBottle", new Vector3(9, 0.75f, -4), new Vector3(0.8f, 1.5f, 0.8f));
		// The sticker tray is found by its Attach tag, and the falling sticker is a draggable
		// button with FallingGuiTexture.
		Build.Gui("StickerTray", 0.1f, 0.12f, null, 140, 60).tag = "Attach";
		var falling = Build.Button("FallingSticker", 0.1f, 0.85f, null, 50, 50).gameObject;
		falling.GetComponent<Button2D>().isDragable = true;
		falling.AddComponent<FallingGuiTexture>();
	}

	// The stunt arena: an endless tile (ramps and smash boxes on it) that InfiniteLevelLoop repeats.
	static void Stunt()
	{
		var cam = Build.MainCamera(new Vector3(0, 6, -12), new Vector3(15, 0, 0));
		Build.Add<CameraFollowSmooth>(cam.gameObject);
		Build.Add<ShakeCamera>(cam.gameObject);
		Build.Add<GradientBackground>(cam.gameObject);
		var ct = cam.transform;

		// The arena root carries the tag InfiniteLevelLoop looks for, and it carries the floor
		// collider itself: Shape adds no collider, so ArenaFloor is only the visible 120 by 120
		// slab, with its top at y 0.
		var arena = Build.Obj("StuntArena");
		arena.tag = InfiniteLevelLoop.Tag;
		var floor = arena.AddComponent<BoxCollider>();
		floor.center = new Vector3(0, -0.5f, 0);
		floor.size = new Vector3(120, 1, 120);
		Shape("ArenaFloor", arena.transform, new Vector3(0, -0.5f, 0), new Vector3(120, 1, 120), new Color(0.5f, 0.7f, 0.3f));
		// ramps and rampYaw are parallel arrays. Each ramp is an Effect with TurboRamp and the
		// text AIR!, parented to the arena, then tilted 60 degrees about x and turned to its yaw.
		Vector3[] ramps = { new Vector3(0, 0.5f, 20), new Vector3(30, 0.5f, 0), new Vector3(-30, 0.5f, -20) };
		float[] rampYaw = { 0, 90, -90 };
		for (int i = 0; i < ramps.Length; i++)
			Effect("StuntRamp" + (i + 1), EffectTrigger.Effect.TurboRamp, ramps[i], new Vector3(4, 0.5f, 3), "AIR!", true, arena.transform).transform.eulerAngles = new Vector3(60, rampYaw[i], 0);
		// Four smash boxes at z 45 and x -9, -3, 3, 9, worth 250, 500, 750 and 1000 points.
		for (int i = 0; i < 4; i++)
			Build.Add<StuntPointTrigger>(Box("SmashBox" + (i + 1), arena.transform, new Vector3(-9 + 6 * i, 0.75f, 45), new Vector3(1.5f, 1.5f, 1.5f))).points = 250 * (i + 1);

		var loader = Build.Obj("CarLoader", null, new Vector3(0, 1, 0));
		Build.Add<CarLoader>(loader).resourcesPath = "RaceCars/";
		loader.SetActive(true);
		// The level loop follows the player car and carries the camera along with it.
		var loop = Build.Add<InfiniteLevelLoop>(Build.Obj("LevelLoop"));
		loop.referenceObject = CarLoader.playerGameObject;
		loop.constrainedObjects = new[] { cam.gameObject };
		// The pennant prefab is built and saved as Props/Pennant here; the spawner places 8 of
		// them within radius 80.
		var pennant = Build.Prefab("Pennant");
		Shape("PennantPole", pennant.transform, new Vector3(0, 1.5f, 0), new Vector3(0.1f, 3, 0.1f));
		Shape("PennantFlag", pennant.transform, new Vector3(0.4f, 2.7f, 0), new Vector3(0.8f, 0.5f, 0.05f), Color.red);
		var spawner = Build.Add<PrefabSpawnManager>(Build.Obj("PennantSpawner"));
		spawner.prefabs = new[] { Build.Asset("Props/Pennant", pennant) };
		spawner.count = 8;
		spawner.radius = 80;

		// The throttle bar goes under the camera 5 units ahead, level with the other HUD items.
		DrivingHud(ct, new Vector3(0, 0, 5));
		var stunt = Build.Add<StuntGameController>(Build.Obj("StuntGameController"));
		stunt.startingPosition = Build.Obj("StartingPosition", null, new Vector3(0, 1, 0)).transform;
		stunt.timerText = Build.Text("TimerText", "", ct, new Vector3(-3.2f, 1.8f, 5));
		stunt.timeBar = Bar("TimeBar", ct, new Vector3(-3.2f, 1.45f, 5), 1.5f);
		stunt.scoreText = Build.Text("ScoreText", "", ct, new Vector3(3, 1.8f, 5));
		stunt.countdownText = Build.Text("CountdownText", "", ct, new Vector3(0, 0.6f, 5));
		// The countdown fades over 1 second once enabled. The airtime text uses StartTime 1 and
		// EndTime 2.
		FadeOut(stunt.countdownText.gameObject);
		stunt.airtimeText = Build.Text("AirtimeText", "", ct, new Vector3(0, 1.2f, 5));
		FadeOut(stunt.airtimeText.gameObject, 2).StartTime = 1;
		stunt.gameWinParticles = Particles("GameWinParticles", ct, new Vector3(0, 0, 6));
		stunt.airborneTrail = Build.Obj("AirborneTrail").AddComponent<TrailRenderer>();
		// Passing false leaves the overlay visible at the centre. With two buttons Overlay puts
		// them at 0.38 + 0.24 * i / 1, so Cancel is at 0.38 and Continue at 0.62; Child then finds
		// them by these names.
		stunt.introOverlay = Overlay("IntroOverlay", "Stunt Arena: jump, flip and smash for points!", false, "CancelButton", "ContinueButton");
		Build.GuiText("AlltimeBestResult", "", 0.5f, 0.57f, stunt.introOverlay.transform);
		Build.GuiText("DailyBestResult", "", 0.5f, 0.5f, stunt.introOverlay.transform);
		stunt.continueButton = Child(stunt.introOverlay, "ContinueButton");
		stunt.cancelButton = Child(stunt.introOverlay, "CancelButton");
		stunt.levelDuration = 60;
	}

	// A drag race down a straight: the mid trigger halfway, the finish line at its end.
	static void Race()
	{
		var cam = Build.MainCamera(new Vector3(0, 6, -12), new Vector3(15, 0, 0));
		Build.Add<CameraFollowSmooth>(cam.gameObject);
		Build.Add<GradientBackground>(cam.gameObject);
		var ct = cam.transform;
		Ground("Ground", 400);
		// A 12-wide, 160-long strip centred at z 70 spans z -10 to 150 and x -4.5 to 7.5, resting
		// just above the ground's top at y 0.
		Shape("RaceTrack", null, new Vector3(1.5f, 0.01f, 70), new Vector3(12, 0.02f, 160), Color.gray);
		var start = Build.Obj("StartingPosition", null, new Vector3(0, 1, 0)).transform;
		// The loader is placed at the starting position, so the player car appears where
		// TrackRaceController's startingPosition points.
		var loader = Build.Obj("CarLoader", null, start.position);
		Build.Add<CarLoader>(loader).resourcesPath = "RaceCars/";
		loader.SetActive(true);

		var circuit = Build.Obj("RaceCircuit");
		// The route runs up the track at x 3 to z 150, across to x -20, then back down to z -10.
		// The waypoints are created as children of the circuit before the WaypointCircuit is
		// added.
		Vector3[] route = { new Vector3(3, 0, 20), new Vector3(3, 0, 80), new Vector3(3, 0, 150), new Vector3(-20, 0, 160), new Vector3(-20, 0, -10) };
		for (int i = 0; i < route.Length; i++)
			Build.Obj("Waypoint" + i, circuit.transform, route[i]);
		var race = Build.Add<TrackRaceController>(Build.Obj("TrackRaceController"));
		race.waypointCircuit = circuit.AddComponent<WaypointCircuit>();
		race.startingPosition = start;
		// The mid trigger at z 60 and the finish at z 120 both lie on the strip, which ends at z
		// 150.
		race.midTrigger = RaceTrigger("MidTrigger", 60);
		race.endTrigger = RaceTrigger("FinishLine", 120);
		DrivingHud(ct, new Vector3(0, 0, 5));
		race.timerText = Build.Text("TimerText", "", ct, new Vector3(-3.2f, 1.8f, 5));
		race.countdownText = Build.Text("CountdownText", "", ct, new Vector3(0, 0.6f, 5));
		FadeOut(race.countdownText.gameObject);
		race.gameWinParticles = Particles("GameWinParticles", ct, new Vector3(0, 0, 6));
		race.introOverlay = Overlay("IntroOverlay", "Track race: beat the other car to the finish!", false, "CancelButton", "ContinueButton");
		race.continueButton = Child(race.introOverlay, "ContinueButton");
		race.cancelButton = Child(race.introOverlay, "CancelButton");
		race.maxCourseTime = 120;

		Build.Add<ForcedReset>(Build.Gui("ForcedResetButton", 0.95f, 0.8f, null, 50, 50).gameObject);
		var spot = Build.Obj("PlayerSpotlight");
		spot.AddComponent<Light>().type = LightType.Spot;
		spot.AddComponent<UnitySampleAssets.Utility.FollowTarget>().target = CarLoader.playerGameObject.transform;
		// The pace car is a copy of the police car asset Prefabs stores under RaceCars/. Its tag
		// is cleared, because Vehicle tags every vehicle as Player. It starts at x -30, off the
		// track.
		var pace = Object.Instantiate(Resources.Load<GameObject>("RaceCars/PoliceCar"), new Vector3(-30, 0.6f, 10), Quaternion.identity) as GameObject;
		pace.name = "PaceCar";
		pace.tag = "Untagged";
		pace.AddComponent<CarUserControl>();

		// Two side cameras at x 12 face -x across the track, at z 60 and z 118, near the two
		// triggers; the second starts hidden, and CameraSwitchCV switches between them.
		var views = new[] { Build.Cam("TrackCamera1", new Vector3(12, 4, 60), new Vector3(10, -90, 0)), Build.Cam("TrackCamera2", new Vector3(12, 4, 118), new Vector3(10, -90, 0)) };
		Build.Hide(views[1].gameObject);
		var camSwitch = Build.Add<CameraSwitchCV>(Build.Obj("CameraSwitch"));
		camSwitch.objects = new[] { views[0].gameObject, views[1].gameObject };
		camSwitch.text = Build.Obj("CameraNameText", camSwitch.transform).AddComponent<UnityEngine.UI.Text>();
		Build.Add<ScrollbarWithEvents>(Build.Obj("ZoomScrollbar", camSwitch.transform));
	}

	/// <summary>
	/// The trigger box is 30 wide, 4 high and 2 deep, centred at y 2, so it spans y 0 to 4 and x
	/// -15 to 15, across the whole track. The banner sits at local y 3, which puts it at world y 5.
	/// </summary>
	static TrackRaceTrigger RaceTrigger(string name, float z)
	{
		var go = Build.Obj(name, null, new Vector3(0, 2, z));
		var box = go.AddComponent<BoxCollider>();
		box.isTrigger = true;
		box.size = new Vector3(30, 4, 2);
		Shape(name + "Banner", go.transform, new Vector3(0, 3, 0), new Vector3(14, 1, 0.2f), Color.white);
		return go.AddComponent<TrackRaceTrigger>();
	}
}

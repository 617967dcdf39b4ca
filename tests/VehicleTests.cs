/*
 * Physics-driven vehicle checks built from an empty world. Helpers register a test car prefab with
 * Resources, assemble ground, camera and screen buttons, and let CarLoader spawn the player car.
 * Tests then drive it by pressing Button2D buttons or through AI scripts. Time advances only
 * through PlayerLoop, so every asserted speed and distance depends on the run lengths used.
 */
using UnityEngine;
using UnitySampleAssets.Utility;
using UnitySampleAssets.Vehicles.Car;
using Xunit;

public class VehicleTests
{
	public VehicleTests()
	{
		GameWorld.Clear();
	}

	static GameObject Child(GameObject parent, string name, Vector3 localPosition)
	{
		GameObject child = new GameObject(name);
		child.transform.parent = parent.transform;
		child.transform.localPosition = localPosition;
		return child;
	}

	static GameObject Box(string name, Vector3 position, Vector3 scale)
	{
		GameObject box = GameObject.CreatePrimitive(PrimitiveType.Cube);
		box.name = name;
		box.transform.position = position;
		box.transform.localScale = scale;
		return box;
	}

	static void HudButton(string name, float x, float y)
	{
		GameObject button = new GameObject(name);
		button.transform.position = new Vector3(x, y, 0);
		// Zero scale with a 100 by 100 pixel inset makes the button a fixed pixel square centred
		// on viewport point (x, y), which Press aims at.
		button.transform.localScale = Vector3.zero;
		button.AddComponent<GUITexture>().pixelInset = new Rect(-50, -50, 100, 100);
		button.AddComponent<Button2D>();
	}

	// A four-wheeled car "RaceCars/TestCar", with a rider who can fall off when withRider.
	static void RegisterCar(bool withRider)
	{
		// The car stays inactive while parts are added, so its components are configured before
		// they wake.
		GameObject car = new GameObject("TestCar");
		car.SetActive(false);
		for (int i = 0; i < 4; i++)
		{
			// Even indices sit at x -0.9 and odd ones at +0.9; indices 0 and 1 are at z +1.3, 2
			// and 3 at z -1.3.
			GameObject wheel = Child(car, "Wheel" + i, new Vector3(i % 2 == 0 ? -0.9f : 0.9f, -0.3f, i < 2 ? 1.3f : -1.3f));
			WheelCollider wheelCollider = wheel.AddComponent<WheelCollider>();
			wheelCollider.radius = 0.4f;
			wheelCollider.suspensionDistance = 0.2f;
			wheel.AddComponent<Wheel>();
		}
		car.AddComponent<BoxCollider>().size = new Vector3(2, 1, 4);
		car.AddComponent<Rigidbody>();
		car.AddComponent<CarController>();
		if (withRider)
		{
			GameObject rider = new GameObject("Rider");
			// The rider template stays inactive while its ragdoll parts are built; crash detection
			// is added only when a rider exists.
			rider.SetActive(false);
			GameObject hips = Child(rider, "Hips", Vector3.zero);
			Child(hips, "Head", new Vector3(0, 0.6f, 0));
			hips.AddComponent<Rigidbody>();
			hips.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.8f, 0.3f);
			rider.AddComponent<Animator>();
			rider.AddComponent<RagdollHelper>();
			Resources.Register("Riders/Rider", rider);
			RiderMount mount = car.AddComponent<RiderMount>();
			mount.riderPrefab = rider.GetComponent<Animator>();
			mount.mountPoint = Child(car, "MountPoint", new Vector3(0, 1, 0)).transform;
			car.AddComponent<CarCrashDetection>();
		}
		Resources.Register("RaceCars/TestCar", car);
	}

	// Ground, main camera, driving HUD and a player car loaded by CarLoader at the origin.
	static GameObject DrivingScene(bool withRider, bool playerControls = true)
	{
		Box("Ground", new Vector3(0, -0.5f, 0), new Vector3(500, 1, 500)).tag = "Ground";
		GameObject camera = new GameObject("Main Camera");
		camera.tag = "MainCamera";
		camera.transform.position = new Vector3(0, 5, -10);
		camera.AddComponent<Camera>();
		camera.AddComponent<CameraFollowSmooth>();
		HudButton("AccelerateButton", 0.85f, 0.2f);
		HudButton("BrakeButton", 0.7f, 0.2f);
		HudButton("SirenButton", 0.1f, 0.5f);
		HudButton("ResetButton", 0.1f, 0.85f);
		GameObject.Find("ResetButton").AddComponent<Flash>().enabled = false;
		RegisterCar(withRider);
		GameObject loader = new GameObject("CarLoader");
		// The loader is inactive until defaultPrefabName is set. Activating it fills
		// CarLoader.playerGameObject, which is read right after.
		loader.SetActive(false);
		loader.transform.position = new Vector3(0, 1, 0);
		loader.AddComponent<CarLoader>().defaultPrefabName = "TestCar";
		loader.SetActive(true);
		GameObject car = CarLoader.playerGameObject;
		// AI tests pass false so no player controller competes with CarAIControl.
		if (playerControls)
		{
			car.AddComponent<CarPlayerController>().SetStartingLocation(car.transform.position, Vector3.zero);
			camera.GetComponent<CameraFollowSmooth>().target = car.transform;
		}
		// Half a second lets the car settle before a test measures from it.
		PlayerLoop.Run(0.5f);
		return car;
	}

	static void Press(string button, bool down)
	{
		// Aims at the centre of the button's screen rectangle and steps one frame, since a tap
		// registers on the frame the button goes down.
		Input.SetMousePosition(GameObject.Find(button).GetComponent<GUITexture>().GetScreenRect().center);
		Input.SetMouseButton(0, down);
		PlayerLoop.Step();
	}

	static float ForwardSpeed(GameObject car)
	{
		// Signed speed along the car's heading; reversing gives a negative value.
		return Vector3.Dot(car.GetComponent<Rigidbody>().velocity, car.transform.forward);
	}

	[Fact]
	public void HoldingAccelerateDrivesTheCarForwardAndBrakeStopsIt()
	{
		GameObject car = DrivingScene(false);
		float startZ = car.transform.position.z;
		Press("AccelerateButton", true);
		PlayerLoop.Run(3f);
		Assert.True(ForwardSpeed(car) > 10f, "speed " + ForwardSpeed(car));
		// Within 3 s the car must pass 10 units/s, cover more than 15 units and stay within 0.5 of
		// x = 0.
		Assert.True(car.transform.position.z - startZ > 15f, "moved " + (car.transform.position.z - startZ));
		Assert.True(Mathf.Abs(car.transform.position.x) < 0.5f);
		Press("AccelerateButton", false);
		Press("BrakeButton", true);
		int frames = 0;
		while (ForwardSpeed(car) > 0.1f && frames++ < 60) PlayerLoop.Step();
		Assert.True(frames < 60, "still moving at " + ForwardSpeed(car));
		Press("BrakeButton", false);
		// After the brake is released the car must not creep, staying under 0.3.
		PlayerLoop.Run(1f);
		Assert.True(car.GetComponent<Rigidbody>().velocity.magnitude < 0.3f);
	}

	[Fact]
	public void CrashThrowsTheRiderOffAndResetButtonPutsCarAndRiderBack()
	{
		GameObject wall = Box("Wall", new Vector3(0, 2, 60), new Vector3(30, 4, 4));
		GameObject car = DrivingScene(true);
		RiderMount mount = car.GetComponent<RiderMount>();
		Transform rider = mount.riderInstance.transform;
		Assert.Same(mount.mountPoint, rider.parent);
		Press("AccelerateButton", true);
		// The wall is 60 units ahead. The loop stops when the crash is flagged or after 300
		// frames, and the mouse is released without a step so no extra frame runs before the
		// checks.
		for (int i = 0; i < 300 && !mount.isCrashed; i++) PlayerLoop.Step();
		Input.SetMouseButton(0, false);
		Assert.True(mount.isCrashed);
		Assert.Null(rider.parent);
		Assert.False(GameObject.Find("AccelerateButton"));
		PlayerLoop.Run(1f);
		// Child 0 is the rider's Hips body; a second after the crash it must be more than 3 units
		// from the mount point.
		Assert.True(Vector3.Distance(rider.GetChild(0).position, mount.mountPoint.position) > 3f);
		Press("ResetButton", true);
		Press("ResetButton", false);
		Assert.False(mount.isCrashed);
		Assert.Same(mount.mountPoint, rider.parent);
		Assert.Equal(mount.mountPoint.position, rider.position);
		Assert.Equal(Vector3.zero, rider.GetChild(0).localPosition);
		// Reset must also leave the car more than 3 units short of the wall and restore the HUD. A
		// further second must pass without a new crash and with the car nearly still.
		Assert.True(car.transform.position.z < wall.transform.position.z - 3f);
		Assert.True(GameObject.Find("AccelerateButton"));
		PlayerLoop.Run(1f);
		Assert.False(mount.isCrashed);
		Assert.True(car.GetComponent<Rigidbody>().velocity.magnitude < 0.5f);
	}

	[Fact]
	public void AiCarDrivesToItsTargetAndStops()
	{
		GameObject car = DrivingScene(false, false);
		Transform target = new GameObject("Target").transform;
		target.position = new Vector3(20, 0, 40);
		CarAIControl ai = car.AddComponent<CarAIControl>();
		ai.stopWhenTargetReached = true;
		ai.SetTarget(target);
		PlayerLoop.Run(10f);
		// The target's y is 0 while the car rides above the ground, so only the horizontal gap is
		// compared.
		Vector3 gap = target.position - car.transform.position;
		gap.y = 0;
		Assert.True(gap.magnitude < ai.reachTargetThreshold + 1f, "gap " + gap.magnitude);
		Assert.True(car.GetComponent<Rigidbody>().velocity.magnitude < 0.2f);
	}

	[Fact]
	public void OpponentWithProgressTrackerPassesTheWaypointsInOrder()
	{
		DrivingScene(false, false);
		WaypointCircuit circuit = new GameObject("Circuit").AddComponent<WaypointCircuit>();
		circuit.transform.position = new Vector3(0, 0, 100);
		for (int i = 0; i < 8; i++)
		{
			// Eight waypoints 45° apart on a radius-40 circle centred at (0, 0, 100). Waypoint 0
			// is at (40, 0, 100) and the next near (28.3, 0, 128.3), so facing +z from waypoint 0
			// heads along the course.
			float angle = i * Mathf.PI / 4f;
			Child(circuit.gameObject, "Waypoint" + i, new Vector3(40 * Mathf.Cos(angle), 0, 40 * Mathf.Sin(angle)));
		}
		CarLoader.LoadOpponent();
		GameObject opponent = CarLoader.opponentGameObject;
		GameObject waypointTarget = new GameObject("WaypointTarget");
		waypointTarget.transform.parent = opponent.transform;
		CarAIControl ai = opponent.AddComponent<CarAIControl>();
		ai.cautiousSpeedFactor = 1;
		WaypointProgressTracker tracker = opponent.AddComponent<WaypointProgressTracker>();
		tracker.circuit = circuit;
		tracker.target = waypointTarget.transform;
		opponent.transform.position = circuit.transform.GetChild(0).position + Vector3.up;
		opponent.transform.eulerAngles = Vector3.zero;
		ai.SetTarget(waypointTarget.transform);
		// passed starts with "0" because the opponent begins on waypoint 0. A digit is appended
		// when within 6 units of a waypoint other than the last one recorded, so "0123456701" is
		// one full lap in order, then 0 and 1 again.
		string passed = "0";
		for (int frame = 0; frame < 1200 && passed.Length < 10; frame++)
		{
			PlayerLoop.Step();
			for (int i = 0; i < 8; i++)
			{
				Vector3 gap = circuit.transform.GetChild(i).position - opponent.transform.position;
				gap.y = 0;
				if (gap.magnitude < 6f && passed[passed.Length - 1] != (char)('0' + i)) passed += i;
			}
		}
		Assert.Equal("0123456701", passed);
	}
}

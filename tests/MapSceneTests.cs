/*
 * Play-through tests of the map scene and the contest and mission scenes, driving the player's car
 * with simulated touches on HUD buttons. Each test resets the world and loads a scene. It then
 * advances frames with commands or with RunUntil, which stops early once a condition holds.
 * Teleport places the car at a known spot with no momentum, so driving results do not depend on
 * earlier motion. Free-edition transitions are checked by waiting for the ad scene and reading the
 * scene it stored as the next one.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnitySampleAssets.Vehicles.Car;
using Xunit;

// The map, its missions and the mini-games, built by the example and driven as a player would.
public class MapSceneTests
{
	static void Load(string level)
	{
		GameWorld.Reset();
		Application.LoadLevel(level);
		// One frame so the scene's objects run their start-up before the test looks at them.
		PlayerLoop.Step();
	}

	static void Cmd(string line)
	{
		// A fresh command runner for each line, with its output thrown away, since these tests
		// only look at the world.
		new Commands(TextWriter.Null).Execute(line);
	}

	/// <summary>
	/// Steps whole frames until done holds or the simulated time reaches seconds. Done is checked
	/// again at the end, so the result reflects the state after the last frame, not the loop
	/// counter.
	/// </summary>
	static bool RunUntil(Func<bool> done, float seconds)
	{
		for (float t = 0; t < seconds && !done(); t += PlayerLoop.FrameTime)
			PlayerLoop.Step();
		return done();
	}

	static GameObject Car { get { return CarLoader.playerGameObject; } }

	static void Teleport(Vector3 position, float yaw)
	{
		Car.transform.position = position;
		Car.transform.eulerAngles = new Vector3(0, yaw, 0);
		// Zeroing the velocity stops the car from carrying its old motion to the new spot.
		Car.GetComponent<Rigidbody>().velocity = Vector3.zero;
	}

	static bool DriveTo(Func<bool> done, float seconds)
	{
		return Hold("AccelerateButton", done, seconds);
	}

	static bool Hold(string button, Func<bool> done, float seconds)
	{
		// Value assumes the button has a screen point; a hidden or missing button makes this
		// throw.
		Input.SetMousePosition(Commands.ScreenPoint(GameObject.Find(button)).Value);
		Input.SetMouseButton(0, true);
		bool reached = RunUntil(done, seconds);
		Input.SetMouseButton(0, false);
		// One more frame after release so the game sees the button go up before the next action.
		PlayerLoop.Step();
		return reached;
	}

	// Free edition: every transition passes the ad scene, which stores where it goes next.
	static void AssertTransition(string scene)
	{
		Assert.True(RunUntil(() => Application.loadedLevelName == "AdScene", 8), "no transition to " + scene);
		// The ad scene stores its onward scene in this preference, which is what identifies the
		// intended target.
		Assert.Equal(scene, PlayerPrefs.GetString("PostAdScene"));
	}

	[Fact]
	public void DrivingAndHudButtons()
	{
		Load("MapScene");
		Cmd("wait 4");
		// The wait of 4 seconds lets the opening overview finish; the tilt indicator only appears
		// afterwards.
		Assert.True(GameObject.Find("TiltIndicator") != null, "the tilt indicator shows after the overview");
		var carController = CarLoader.playerCarComponent;
		// Yaw 90 faces the car along +x, so accelerating must raise x by more than 5 units from
		// -20.
		Teleport(new Vector3(-20, 1, -60), 90);
		Cmd("hold AccelerateButton 1.5");
		Assert.True(Car.transform.position.x > -15, "accelerate moved the car");
		Assert.True(Hold("BrakeButton", () => Car.GetComponent<Rigidbody>().velocity.magnitude < 1, 2), "brake stopped the car");

		var lights = Car.GetComponentsInChildren<Light>(true).First(l => l.name == "Headlights");
		Cmd("tap LightsButton");
		Assert.True(lights.enabled);
		Cmd("tap SirenButton");
		Assert.True(carController.sirenContainer.gameObject.activeSelf);
		// The horn is pressed by hand for exactly one frame because the list of clips played is
		// cleared each frame, so it must be read in the frame of the press.
		Input.SetMousePosition(Commands.ScreenPoint(GameObject.Find("HornButton")).Value);
		Input.SetMouseButton(0, true);
		PlayerLoop.Step();
		Assert.Contains("AmbulanceV2Horn", AudioSource.clipsPlayedLastFrame);
		Input.SetMouseButton(0, false);
		PlayerLoop.Step();

		Cmd("tap TurboButton");
		Assert.True(carController.isTurboing);
		// Waiting 4.2 seconds lets the turbo end before the jump, so the two effects do not
		// overlap.
		Cmd("wait 4.2");
		float y = Car.transform.position.y;
		Cmd("tap JumpButton");
		Assert.True(Car.transform.position.y > y + 0.1f || Car.GetComponent<Rigidbody>().velocity.y > 1, "jump lifted the car");
		Cmd("wait 4.2");
		var look = Camera.main.GetComponent<CameraFollowSmooth>().lookAtOffset;
		Cmd("tap StuntButton");
		Assert.True(carController.isDoingStunt);
		Cmd("wait 4");
		// After the stunt ends the camera must be back on its original look offset.
		Assert.Equal(look, Camera.main.GetComponent<CameraFollowSmooth>().lookAtOffset);
		Teleport(new Vector3(50, 1, -60), 0);
		Cmd("tap ResetButton");
		// The car was teleported here, and reset must move it more than 5 units away, back toward
		// its start.
		Assert.True(Vector3.Distance(Car.transform.position, new Vector3(50, 1, -60)) > 5, "reset put the car back");
	}

	[Fact]
	public void PortalMarkerSetsTargetAndPortalLoadsItsScene()
	{
		Load("MapScene");
		Cmd("wait 4");
		Cmd("tap CarWashPortalMarker");
		Assert.Equal("CarWashPortal", MainMapController.targetPortal.name);
		// The portal preference starts empty, so any value means a portal was entered within 12
		// seconds.
		Assert.True(DriveTo(() => PlayerPrefs.GetString("LastPortalUsedMapScene") != "", 12), "the car reached a portal");
		Assert.Equal("CarWashPortal", PlayerPrefs.GetString("LastPortalUsedMapScene"));
		AssertTransition("CarWashScene");
	}

	[Fact]
	public void EffectTriggerTurboReachesCar()
	{
		Load("MapScene");
		Cmd("wait 4");
		var pickup = GameObject.Find("TurboPickup");
		bool heard = false;
		// The clips list only holds one frame, so heard keeps the sound once played; |= runs every
		// frame before the turbo test.
		Assert.True(DriveTo(() => (heard |= AudioSource.clipsPlayedLastFrame.Contains("TreasureSound")) && CarLoader.playerCarComponent.isTurboing, 6), "the pickup gave a turbo");
		Cmd("wait 1.2");
		// This relies on comparing with null to detect the pickup's destruction after it fades.
		Assert.True(pickup == null, "the pickup faded away");
	}

	[Fact]
	public void MissionTimerRunsOut()
	{
		Load("MapScene");
		Cmd("wait 4");
		Teleport(GameObject.Find("JailPortal").transform.position, 180);
		// Dropping the car on the jail portal must start the mission within one second.
		Assert.True(RunUntil(() => GameObject.Find("JailbreakMission") != null, 1));
		Cmd("wait 1.5");
		Cmd("tap JailContinueButton");
		Assert.True(GameObject.Find("TimerText") != null, "the mission timer shows");
		var mission = GameObject.Find("JailbreakMission");
		Assert.True(RunUntil(() => !mission.activeSelf, 70), "the timer ended the mission");
		Assert.Equal("Out Of Time!", GameObject.Find("MissionCompleteText").GetComponent<TextMesh>().text);
		// The completion flag is set even when the mission ends out of time.
		Assert.Equal(1f, PlayerPrefs.GetFloat("JailbreakMissionCompleted"));
		// The forced result text records how many convicts were captured, none here.
		Assert.StartsWith("Captured 0 of", PlayerPrefs.GetString(WinSceneControllerV2.GetPrefixedKey(WinSceneControllerV2.ForcedResultsKey)));
		AssertTransition("WinScene");
	}

	[Fact]
	public void CancelTimerButtonStopsAMarkerTimer()
	{
		Load("MapScene");
		Cmd("wait 5");
		Cmd("tap JailPortalMarker");
		Cmd("wait 61");
		Assert.True(GameObject.Find("TimerText") != null, "the marker's timer shows");
		Cmd("tap CancelTimerButton");
		Assert.True(GameObject.Find("TimerText") == null, "the timer is hidden");
		// A wait longer than the timer checks that cancelling stopped it, so no mission starts
		// when it would have run out.
		Cmd("wait 62");
		Assert.True(GameObject.Find("JailbreakMission") == null, "no mission started");
	}

	[Fact]
	public void LevelSelectHudLoadsTheChosenContest()
	{
		Load("MapScene");
		Cmd("wait 4");
		Teleport(GameObject.Find("StadiumPortal").transform.position, 90);
		Assert.True(RunUntil(() => GameObject.Find("StadiumSelectHud") != null, 1));
		Cmd("wait 1.5");
		// Assert.False on a GameObject uses its conversion to bool, so this passes when the button
		// is not found.
		Assert.False(GameObject.Find("AccelerateButton"), "the HUD is hidden while choosing");
		Cmd("tap RaceTrackButton");
		AssertTransition("RaceScene");
	}

	[Fact]
	public void JailbreakWonByTappingEveryConvict()
	{
		Load("MapScene");
		Cmd("wait 4");
		Teleport(GameObject.Find("JailPortal").transform.position, 180);
		Cmd("wait 1.5");
		Cmd("tap JailContinueButton");
		Cmd("wait 2");
		// The count is read again on each pass, and Commands addresses the k-th of several
		// same-named objects with #k.
		for (int k = 1; k <= UnityEngine.Object.FindObjectsOfType<Convict>().Length; k++)
			Cmd("tap Convict(Clone)#" + k);
		Assert.All(UnityEngine.Object.FindObjectsOfType<Convict>(), c => Assert.True(c.isCaptured));
		Cmd("wait 0.2");
		Assert.Equal("Mission Complete!", GameObject.Find("MissionCompleteText").GetComponent<TextMesh>().text);
		Assert.Equal(1f, PlayerPrefs.GetFloat("JailbreakMissionCompleted"));
		AssertTransition("WinScene");
	}

	[Fact]
	public void CarChaseWonByRammingTheOpponent()
	{
		// As typed: the marker's target times out onto the portal, which drops the car facing the getaway car.
		Load("MapScene");
		Cmd("wait 4");
		Cmd("tap ChasePortalMarker");
		Cmd("wait 121");
		Cmd("tap ChaseContinueButton");
		Cmd("hold AccelerateButton 2.5");
		var text = GameObject.Find("MissionCompleteText").GetComponent<TextMesh>();
		// Up to four rams: back off with the brake for a second, then accelerate again, stopping
		// as soon as the result text is set.
		for (int ram = 0; ram < 4 && text.text == ""; ram++)
		{
			Cmd("hold BrakeButton 1");
			Cmd("hold AccelerateButton 2.5");
		}
		Assert.Equal("Mission Complete!", text.text);
		Assert.Equal(1f, PlayerPrefs.GetFloat("ChaseMissionCompleted"));
		AssertTransition("WinScene");
	}

	[Fact]
	public void HospitalMissionPickupAndReturn()
	{
		Load("MapScene");
		Cmd("wait 4");
		Teleport(GameObject.Find("HospitalPortal").transform.position, 315);
		Cmd("wait 1.5");
		Cmd("tap ContinueButton");
		// The nurse's text names the patient with a pronoun chosen by the mission.
		Assert.Matches("(him|her)", GameObject.Find("NurseText").GetComponent<GUIText>().text);
		Cmd("wait 2.2");
		Cmd("tap OverviewContinueButton");
		Teleport(GameObject.Find("HospitalMission").transform.position, 0);
		AssertTransition("PickupScene");
		// The pickup scene leaves the hospital portal as the next target for the return trip.
		Assert.Equal("HospitalPortal", PlayerPrefs.GetString("NextTargetPortal"));

		Application.LoadLevel("MapScene");
		PlayerLoop.Step();
		// On reload the map reads that preference and sets the target portal from it.
		Assert.Equal("HospitalPortal", MainMapController.targetPortal.name);
		Cmd("wait 4");
		Teleport(GameObject.Find("HospitalPortal").transform.position, 315);
		AssertTransition("CheckinScene");
		Assert.Equal(1f, PlayerPrefs.GetFloat("HospitalMissionCompleted"));
	}

	[Fact]
	public void HospitalMissionOutOfTimeGoesBackToTheMap()
	{
		Load("MapScene");
		Cmd("wait 4");
		Teleport(GameObject.Find("HospitalPortal").transform.position, 315);
		Cmd("wait 1.5");
		Cmd("tap ContinueButton");
		Cmd("wait 2.2");
		Cmd("tap OverviewContinueButton");
		var mission = GameObject.Find("HospitalMission");
		// A wait of 62 seconds allows the mission timer to end the mission without the car ever
		// reaching the patient.
		Assert.True(RunUntil(() => !mission.activeSelf, 62), "the timer ended the mission");
		Cmd("wait 4");
		Assert.Equal("MapScene", Application.loadedLevelName);
		// The mission-returning flag is cleared, so the map starts normally again with its
		// portals.
		Assert.Equal(0, PlayerPrefs.GetInt("IsMissionReturning"));
		Assert.True(GameObject.Find("JailPortal") != null, "the portals are back");
	}

	[Fact]
	public void CarWashStagesInOrderToShowoff()
	{
		Load("CarWashScene");
		string[] stages = { "SoapStage", "Roller", "WaterStage", "AirStage", "ShowoffStage" };
		var order = new System.Collections.Generic.List<string>();
		RunUntil(() =>
		{
			// Each stage is added once, at the first frame it is gone, so the list records the
			// order in which stages end.
			foreach (var s in stages)
				if (!order.Contains(s) && GameObject.Find(s) == null)
					order.Add(s);
			return order.Count == stages.Length;
		}, 80);
		Assert.Equal(stages, order.ToArray());
		Assert.True(GameObject.Find("Pedastal").GetComponent<Rotate>().enabled);
		// No pooled effect object under the car may still be active once the wash is over.
		Assert.DoesNotContain(Car.GetComponentsInChildren<PooledGameObject>(), s => s.gameObject.activeSelf);
		Cmd("wait 1");
		Cmd("tap ContinueButton");
		AssertTransition("MapScene");
	}

	[Fact]
	public void StuntContestScoresAirtime()
	{
		Load("StuntScene");
		Cmd("wait 1");
		Cmd("tap ContinueButton");
		Cmd("wait 3.2");
		// Drives until no wheel touches the ground, so the car is airborne and earns airtime.
		DriveTo(() => !CarLoader.playerCarComponent.anyWheelOnGround, 6);
		Cmd("wait 4");
		Assert.StartsWith("Score: ", GameObject.Find("ScoreText").GetComponent<TextMesh>().text);
		Assert.NotEqual("Score: 0", GameObject.Find("ScoreText").GetComponent<TextMesh>().text);
		Assert.True(RunUntil(() => PlayerPrefs.GetFloat("StuntCompleted") == 1, 60));
		Assert.True(PlayerPrefs.GetFloat("StuntScene-lastContestResult") > 0);
		AssertTransition("WinScene");
	}

	[Fact]
	public void RaceRecordsItsTimeLowIsBest()
	{
		Load("RaceScene");
		Cmd("wait 1");
		Cmd("tap ContinueButton");
		Cmd("wait 3.2");
		Assert.True(DriveTo(() => PlayerPrefs.GetFloat("RaceCompleted") == 1, 30), "the car crossed the finish line");
		float time = PlayerPrefs.GetFloat("RaceScene-lastContestResult");
		// A finish time between 2 and 30 seconds rules out an instant finish or a timeout.
		Assert.InRange(time, 2f, 30f);
		Assert.Equal(1, PlayerPrefs.GetInt("RaceScene-useLowResultsAsBest"));
		AssertTransition("WinScene");
	}
}

/*
 * Scene-level rule checks that open game scenes through GameWorld, drive them with text commands
 * such as "wait" and "tap", and read back UI text, PlayerPrefs and component state. The first
 * group starts from GameWorld.Reset. The later ones use GameWorld.Clear, build only the objects
 * they need, and advance time with PlayerLoop.Step or Run. Many asserts sit on a particular side
 * of a timer, so changing a wait length can move a check past the moment it is meant to observe.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// The rules and branches the scenes rest on: result keys, locks, lives, ads, missions, crashes, effects,
// portals, buttons, fades and the endless level.
public class RuleTests
{
	[Fact]
	public void ResultsKeepLowIsBestAndTheDailyBestApartFromTheAllTime()
	{
		GameWorld.Reset();
		// Lower scores are better. Of 20, 25 and 30, the 20 sets the all-time best and the 25
		// beats no record. The 30 wins only because the daily stamp is made stale just before it,
		// so the titles read high score, plain result, then daily best.
		string[] titles = new string[3];
		float[] scores = { 20, 25, 30 };
		for (int i = 0; i < 3; i++)
		{
			if (i == 2)
				PlayerPrefs.SetString("RaceScene-dailyBestResultTimeStamp", "01/01/00");
			WinSceneControllerV2.RecordContestResult("RaceScene", scores[i], true);
			GameWorld.Open("WinScene", TextWriter.Null).Execute("wait 0.1");
			titles[i] = GameWorld.Text("ScoreTitleText");
		}
		Assert.Equal(new[] { "New High Score!", "Your Result: ", "New Daily Best!" }, titles);
		// The all-time best keeps the lowest score, 20, while the daily best holds the 30 recorded
		// after the stamp went stale.
		Assert.Equal(20, WinSceneControllerV2.GetAlltimeBestResult("RaceScene"));
		Assert.Equal(30, WinSceneControllerV2.GetDailyBestResult("RaceScene"));
	}

	[Fact]
	public void ForcedResultShowsOnceUnderTheLatestPrefix()
	{
		GameWorld.Reset();
		// The first WinScene visit uses up the StuntScene result, so the second visit has only the
		// forced text to show.
		WinSceneControllerV2.RecordContestResult("StuntScene", 42);
		GameWorld.Open("WinScene", TextWriter.Null).Execute("wait 0.1");
		// The second visit must show the forced text with an empty value and clear the forced key
		// under the new prefix. It records no score for it, leaving StuntScene at 42 and the new
		// prefix at 0.
		WinSceneControllerV2.SetResultsPrefixKey("JailBreakLevel0");
		WinSceneControllerV2.SetForcedResult("Captured 2 of 5");
		GameWorld.Open("WinScene", TextWriter.Null).Execute("wait 0.1");
		Assert.Equal("Captured 2 of 5", GameWorld.Text("ScoreTitleText"));
		Assert.Equal("", GameWorld.Text("ScoreValueText"));
		Assert.Equal("", PlayerPrefs.GetString("JailBreakLevel0-ForcedResults"));
		Assert.Equal(42, WinSceneControllerV2.GetAlltimeBestResult("StuntScene"));
		Assert.Equal(0, WinSceneControllerV2.GetAlltimeBestResult("JailBreakLevel0"));
	}

	[Fact]
	public void GarageLocksThePoliceCarUntilThreeStuntsAndTheFireTruckUntilPaid()
	{
		GameWorld.Reset();
		// Two finished stunts: the police car card then shows neither Go nor Buy, and its amount
		// text reads "X 1".
		PlayerPrefs.SetFloat("StuntCompleted", 2);
		var c = GameWorld.Open("GarageScene", TextWriter.Null);
		c.Execute("wait 3.5");
		c.Execute("tap ForwardButton");
		c.Execute("wait 3.5");
		Assert.Equal("Police Car", GameWorld.Text("ItemNameText"));
		Assert.False(GameObject.Find("GoButton") || GameObject.Find("BuyButton"));
		Assert.Equal("X 1", GameWorld.Text("AmountText"));
		Assert.Equal("Police Car", GameWorld.Text("TitleText"));
		// The switch to the paid version happens while the garage is open. Stepping back twice
		// from the police car lands on the fire truck, which must now offer Go and no Buy.
		FreeVsPaidManager.SetToPaidVersion();
		for (int i = 0; i < 2; i++)
		{
			c.Execute("tap BackButton");
			c.Execute("wait 3.5");
		}
		Assert.Equal("Fire Truck", GameWorld.Text("ItemNameText"));
		Assert.True(GameObject.Find("GoButton"));
		Assert.False(GameObject.Find("BuyButton"));
	}

	[Fact]
	public void LivesRefillAfterTheDelayAndStayAtZeroWhenSpent()
	{
		GameWorld.Reset();
		// With the edition locked, one stored life and a refill stamp 16 minutes old, opening the
		// title scene must raise the count to 3 and show Go.
		EditionManagerInterface.SetUnlocked(false);
		PlayerPrefs.SetInt("LifeCount", 1);
		PlayerPrefs.SetString("LCTime", DateTime.Now.AddMinutes(-16).ToString());
		var c = GameWorld.Open("TitleScene", TextWriter.Null);
		c.Execute("wait 0.5");
		Assert.Equal(3, LifeManager.LifeCount);
		Assert.True(GameObject.Find("GoButton"));
		// Four decrements from 3 stop at 0 rather than going negative, and the stored LifeCount
		// still reads 1 afterwards.
		for (int i = 0; i < 4; i++)
			LifeManager.DecrementLives();
		Assert.Equal(0, LifeManager.LifeCount);
		Assert.Equal(1, PlayerPrefs.GetInt("LifeCount"));
		// With no lives and purchases available, the next half second must replace Go with the
		// game-over overlay offering extra lives, without its connect text.
		EditionManagerInterface.SetIapAvailable(true);
		c.Execute("wait 0.5");
		Assert.False(GameObject.Find("GoButton"));
		Assert.True(GameObject.Find("GameOverOverlay/ExtraLivesButton"));
		Assert.False(GameObject.Find("GameOverOverlay/ConnectText"));
	}

	[Fact]
	public void OnlyTheSecondAdSceneVisitTriesTheInterstitial()
	{
		GameWorld.Reset();
		// PostAdScene names where the ad scene goes after the No tap; both visits must land on
		// TitleScene within a second.
		PlayerPrefs.SetString("PostAdScene", "TitleScene");
		string[] status = new string[2];
		for (int i = 0; i < 2; i++)
		{
			var c = GameWorld.Open("AdScene", TextWriter.Null);
			c.Execute("wait 0.5");
			c.Execute("tap NoButton");
			// The ad status is read right after the tap, before the scene changes; null becomes ""
			// so the string checks below still work.
			status[i] = AmazonAdsInterface.status ?? "";
			c.Execute("wait 1");
			Assert.Equal("TitleScene", Application.loadedLevelName);
		}
		Assert.DoesNotContain("ShowInterstitialAd", status[0]);
		Assert.Contains("ShowInterstitialAd", status[1]);
	}

	[Fact]
	public void CancelledJailbreakTalliesNothingAndPutsTheMapBack()
	{
		GameWorld.Reset();
		var c = GameWorld.Open("MapScene", TextWriter.Null);
		// The four-second wait lets the map produce the player car before it is moved onto the
		// jail portal. 1.5 s later the mission object exists and is captured, since Find cannot
		// return it once it is inactive.
		c.Execute("wait 4");
		var car = CarLoader.playerGameObject.transform;
		car.position = GameObject.Find("JailPortal").transform.position;
		c.Execute("wait 1.5");
		var mission = GameObject.Find("JailbreakMission");
		c.Execute("tap JailCancelButton");
		c.Execute("wait 1");
		// Cancelling must undo the whole mission: no convicts, no completion tally, the driving
		// HUD back, and the car near the jail portal's return position. Three seconds later the
		// map is still the loaded scene.
		Assert.False(mission.activeSelf);
		Assert.Empty(UnityEngine.Object.FindObjectsOfType<Convict>());
		Assert.Equal(0, PlayerPrefs.GetFloat("JailbreakMissionCompleted"));
		Assert.True(GameObject.Find("AccelerateButton") && GameObject.Find("CarWashPortal"));
		Assert.True(Vector3.Distance(GameObject.Find("JailPortal").GetComponent<MapPortal>().returnPosition, car.position) < 1);
		c.Execute("wait 3");
		Assert.Equal("MapScene", Application.loadedLevelName);
	}

	[Fact]
	public void SoftSpeedDropKeepsTheRiderAndAHardOneThrowsHim()
	{
		GameWorld.Reset();
		var bike = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("RaceCars/Motorcycle"));
		var body = bike.GetComponent<Rigidbody>();
		// Gravity is off so only the velocities set in the loop change between steps.
		body.useGravity = false;
		var mount = bike.GetComponent<RiderMount>();
		// Each pass sets 20 and then drops to the given speed. A drop of 7 must leave the rider
		// mounted and a drop of 10 must throw him. The softer case runs first so it is checked
		// before any crash.
		foreach (float after in new[] { 13f, 10f })
		{
			body.velocity = new Vector3(0, 0, 20);
			PlayerLoop.Step();
			body.velocity = new Vector3(0, 0, after);
			PlayerLoop.Step();
			Assert.Equal(after == 10f, mount.isCrashed);
		}
	}

	[Fact]
	public void MineThrowsWhatIsNotInvincibleInvincibilityLastsSixSecondsAndSlowMotionThree()
	{
		GameWorld.Reset();
		GameWorld.Open("MapScene", TextWriter.Null).Execute("wait 1");
		var mine = GameObject.Find("Mine");
		var bodies = new Rigidbody[2];
		for (int i = 0; i < 2; i++)
		{
			var go = GameObject.CreatePrimitive(PrimitiveType.Cube);
			go.transform.localScale = Vector3.one * 0.4f;
			// The cubes sit 0.5 either side of the mine on x. The left one (i = 0) must be thrown
			// toward negative x; the right one is made invincible and must not move.
			go.transform.position = mine.transform.position + new Vector3(i - 0.5f, 0, 0);
			bodies[i] = go.AddComponent<Rigidbody>();
			bodies[i].useGravity = false;
			go.AddComponent<DynamicObject>();
		}
		var shielded = bodies[1].GetComponent<DynamicObject>();
		shielded.DoInvincibility();
		PlayerLoop.Run(0.2f);
		Assert.True(bodies[0].velocity.x < -1, "thrown at " + bodies[0].velocity);
		Assert.Equal(Vector3.zero, bodies[1].velocity);
		// By 1.2 s the mine has destroyed itself. Invincibility counts from the call above: 0.2 +
		// 1 + 4.5 = 5.7 s is still shielded, 6.1 s is not.
		PlayerLoop.Run(1f);
		Assert.True(mine == null);
		PlayerLoop.Run(4.5f);
		Assert.True(shielded.isInvincible);
		PlayerLoop.Run(0.4f);
		Assert.False(shielded.isInvincible);

		// The slow-motion clock halves the top speed for three seconds.
		var car = CarLoader.playerGameObject.GetComponent<UnitySampleAssets.Vehicles.Car.CarController>();
		car.DoResetVehicle(new Vector3(8, 0.1f, 18), Vector3.zero);
		Input.SetKey(KeyCode.UpArrow, true);
		// At 1.5 s the speed must be at least 10 but no more than half MaxSpeed; 3 s later it must
		// exceed half by more than 1.
		PlayerLoop.Run(1.5f);
		Assert.InRange(car.GetComponent<Rigidbody>().velocity.z, 10f, car.MaxSpeed / 2 + 0.1f);
		PlayerLoop.Run(3f);
		Input.SetKey(KeyCode.UpArrow, false);
		Assert.True(car.GetComponent<Rigidbody>().velocity.z > car.MaxSpeed / 2 + 1, "speed " + car.GetComponent<Rigidbody>().velocity);
	}

	[Fact]
	public void MapStartsAtThePortalSavedForItsOwnLevel()
	{
		GameWorld.Reset();
		// Portals are saved for two levels. MapScene must use the one saved under its own name,
		// not the later StuntScene entry, and start the car at that portal's return position.
		MapPortal.SavePortalForLevel("CarWashPortal", "MapScene");
		MapPortal.SavePortalForLevel("StadiumPortal", "StuntScene");
		GameWorld.Open("MapScene", TextWriter.Null).Execute("wait 0.1");
		Assert.Equal("CarWashPortal", MapPortal.lastSavedPortalForThisLevel);
		var back = GameObject.Find("CarWashPortal").GetComponent<MapPortal>().returnPosition;
		Assert.True(Vector3.Distance(back, CarLoader.playerGameObject.transform.position) < 1);
	}

	[Fact]
	public void ButtonsTapOnTheDownFrameAndAHeldPressBlocksOtherButtons()
	{
		GameWorld.Clear();
		var cube = Build.Button3D("Cube", null, Vector3.zero, Build.MainCamera(new Vector3(0, 0, -10)));
		var pad = Build.Button("Pad", 0.2f, 0.2f).GetComponent<Button2D>();
		// The first Step lets the cube and pad initialise before the pointer moves onto the cube.
		PlayerLoop.Step();
		Input.SetMousePosition(Commands.ScreenPoint(cube.gameObject).Value);
		Input.SetMouseButton(0, true);
		PlayerLoop.Step();
		// A tap is reported only on the frame the button goes down; from the next frame it counts
		// as held.
		Assert.True(cube.IsTapped());
		PlayerLoop.Step();
		Assert.True(cube.IsHeld());
		Assert.False(cube.IsTapped());
		// Dragging the held press onto the pad must not make the pad held, and the cube stops
		// counting as held too.
		Input.SetMousePosition(Commands.ScreenPoint(pad.gameObject).Value);
		PlayerLoop.Step();
		Assert.False(pad.IsHeld() || cube.IsHeld());
		Input.SetMouseButton(0, false);
		PlayerLoop.Step();
		// Releasing and pressing again while over the pad gives a fresh tap there.
		Input.SetMouseButton(0, true);
		PlayerLoop.Step();
		Assert.True(pad.IsTapped());
		// A fully transparent texture stops the pad reporting a tap or hold at once, with no frame
		// step in between.
		pad.GetComponent<GUITexture>().color = new Color(1, 1, 1, 0);
		Assert.False(pad.IsTapped() || pad.IsHeld());
	}

	[Fact]
	public void CameraFadeCallsBackWhenDoneAndAFadeToOpaqueClearsTheCameras()
	{
		GameWorld.Clear();
		var cam = Build.MainCamera(new Vector3(0, 0, -10));
		int done = 0;
		// With true the one-second fade is about half way at 0.5 s (alpha 0.3 to 0.7) and has not
		// called back. By 1.1 s it has called back once and sits at alpha 0.
		CameraFade.StartAlphaFade(Color.black, true, 1, 0, () => done++);
		PlayerLoop.Run(0.5f);
		var fade = UnityEngine.Object.FindObjectOfType<CameraFade>();
		Assert.InRange(fade.currentScreenOverlayColor.a, 0.3f, 0.7f);
		Assert.Equal(0, done);
		PlayerLoop.Run(0.6f);
		Assert.Equal(1, done);
		Assert.Equal(0, fade.currentScreenOverlayColor.a);
		// With false the fade ends opaque. When it finishes, the callback has run a second time
		// and the camera culling mask is 0, so the camera renders no layers.
		CameraFade.StartAlphaFade(Color.black, false, 1, 0, () => done++);
		PlayerLoop.Run(1.5f);
		Assert.Equal(2, done);
		Assert.Equal(0, cam.cullingMask);
		// A fade started without a callback must not re-run earlier ones, so done stays 2.
		CameraFade.StartAlphaFade(Color.black, true, 0.5f);
		PlayerLoop.Run(1);
		Assert.Equal(2, done);
		// A zero-length fade lands exactly on its colour, here opaque red.
		CameraFade.StartAlphaFade(Color.red, false, 0);
		PlayerLoop.Run(0.5f);
		Assert.Equal(Color.red, fade.currentScreenOverlayColor);
	}

	[Fact]
	public void ScrollTextureMovesAtItsSpeed()
	{
		GameWorld.Clear();
		var river = GameObject.CreatePrimitive(PrimitiveType.Cube);
		// At 0.1 per second for 3 s the x offset reaches 0.3; the lower bound 0.29 allows for
		// frame stepping.
		river.AddComponent<ScrollTexture>().scrollSpeed = new Vector2(0.1f, 0);
		PlayerLoop.Run(3);
		Assert.InRange(river.GetComponent<Renderer>().material.GetTextureOffset("_MainTex").x, 0.29f, 0.3f);
	}

	[Fact]
	public void TargetMarkerBehindTheCameraPinsToTheSideItLiesOn()
	{
		GameWorld.Clear();
		var cam = Build.MainCamera(Vector3.zero);
		// Yaw 170 points the camera almost along -z. The target (-10, 0, 2) gives about 9.5 on the
		// camera's right axis and -3.7 on its forward axis, so it is behind and to the right, and
		// the marker must pin near x = 1.
		cam.transform.eulerAngles = new Vector3(0, 170, 0);
		var marker = Build.Gui("Marker", 0.5f, 0.5f);
		var map = new GameObject("Map");
		// The map object is inactive so MainMapController does not wake. DrawTargetMaker is called
		// directly, 40 times, to let the marker settle.
		map.SetActive(false);
		var controller = map.AddComponent<MainMapController>();
		for (int i = 0; i < 40; i++)
			controller.DrawTargetMaker(cam, marker, new Vector3(-10, 0, 2));
		Assert.InRange(marker.transform.position.x, 0.99f, 1f);
	}

	[Fact]
	public void LevelLoopTilesAroundTheStartAndWrapsThePlayerAndItsRiders()
	{
		GameWorld.Clear();
		var tile = GameObject.CreatePrimitive(PrimitiveType.Cube);
		// The single tagged 100 by 100 tile seeds the grid. Activation must fill a 3 by 3 grid at
		// 100-unit spacing, nine tiles including the original.
		tile.tag = InfiniteLevelLoop.Tag;
		tile.transform.localScale = new Vector3(100, 1, 100);
		var player = new GameObject("Player");
		var rider = new GameObject("Rider");
		var go = new GameObject("Loop");
		// The loop stays inactive until its fields are set, so it has the player and rider when it
		// wakes.
		go.SetActive(false);
		var loop = go.AddComponent<InfiniteLevelLoop>();
		loop.referenceObject = player;
		loop.constrainedObjects = new[] { rider };
		go.SetActive(true);
		var tiles = GameObject.FindGameObjectsWithTag(InfiniteLevelLoop.Tag);
		Assert.Equal(9, tiles.Length);
		Assert.Contains(tiles, t => t.transform.position == new Vector3(0, 0, 100));
		Assert.Contains(tiles, t => t.transform.position == new Vector3(100, 0, -100));
		// The player at (101, 0, -101) is past the grid corner. The next step must shift it by
		// (-200, 0, +200) to (-99, 0, 99), and the constrained rider by the same offset, from
		// (105, 3, 0) to (-95, 3, 200).
		player.transform.position = new Vector3(101, 0, -101);
		rider.transform.position = new Vector3(105, 3, 0);
		PlayerLoop.Step();
		Assert.Equal(new Vector3(-99, 0, 99), player.transform.position);
		Assert.Equal(new Vector3(-95, 3, 200), rider.transform.position);
	}
}

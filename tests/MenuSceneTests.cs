/*
 * Tests of the start menus and menu scenes: splash, intro cinematic, dialog, title, garage, ad and
 * results. Each test loads a scene through GameWorld and drives it with Commands, whose log is
 * collected in output for text checks. Some tests set preferences or edition state between Reset
 * and Open, so the scene reads them when it starts.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// What the start menus do, driven through the example's scenes and commands.
public class MenuSceneTests
{
	/// <summary>
	/// Collects the command log, including the level-load lines and the texts printed by "show".
	/// </summary>
	readonly StringWriter output = new StringWriter();

	static bool Active(string name)
	{
		return GameObject.Find(name) != null;
	}

	// Browses the garage carousel with the back button until the item name reads the title.
	static void BrowseTo(Commands c, string title)
	{
		// At most four back taps, each followed by a 3.5 second wait for the carousel to settle,
		// before the final check fails.
		for (int i = 0; i < 4 && GameWorld.Text("ItemNameText") != title; i++)
		{
			c.Execute("tap BackButton");
			c.Execute("wait 3.5");
		}
		Assert.Equal(title, GameWorld.Text("ItemNameText"));
	}

	[Fact]
	public void SplashGoesToTheIntroPastTheAdScene()
	{
		var c = GameWorld.Load("SplashScene", output);
		c.Execute("wait 5");
		Assert.Equal("AdScene", Application.loadedLevelName);
		Assert.Equal("IntroScene", PlayerPrefs.GetString("PostAdScene"));
		c.Execute("tap NoButton");
		c.Execute("wait 1");
		Assert.Equal("IntroScene", Application.loadedLevelName);
		Assert.Contains("[level] IntroScene", output.ToString());
	}

	[Fact]
	public void CinematicCutsBetweenItsShotsThenLoadsTheDialog()
	{
		var c = GameWorld.Load("IntroScene", output);
		c.Execute("wait 1");
		// At 1 second the first shot is live; by 5 seconds the second has taken over, and by 9 the
		// dialog scene has loaded.
		Assert.True(Active("Shot1Camera"));
		Assert.False(Active("Shot2Camera"));
		c.Execute("wait 4");
		Assert.False(Active("Shot1Camera"));
		Assert.True(Active("Shot2Camera"));
		c.Execute("wait 4");
		Assert.Equal("DialogScene", Application.loadedLevelName);
	}

	[Fact]
	public void DialogShowsItsLinesThenGoesToTheTitle()
	{
		var c = GameWorld.Load("DialogScene", output);
		c.Execute("wait 1.5");
		c.Execute("show");
		Assert.Contains("The town needs our help", output.ToString());
		c.Execute("wait 10");
		Assert.Equal("AdScene", Application.loadedLevelName);
		Assert.Equal("TitleScene", PlayerPrefs.GetString("PostAdScene"));
	}

	[Fact]
	public void TitleGoButtonHeadsForTheMap()
	{
		var c = GameWorld.Load("TitleScene", output);
		c.Execute("wait 0.5");
		c.Execute("tap GoButton");
		c.Execute("wait 1");
		Assert.Equal("AdScene", Application.loadedLevelName);
		Assert.Equal("MapScene", PlayerPrefs.GetString("PostAdScene"));
	}

	[Fact]
	public void EscapeStepsBackThroughTheVisitedScenesToTheTitle()
	{
		var c = GameWorld.Load("TitleScene", output);
		c.Execute("wait 0.5");
		c.Execute("tap GoButton");
		c.Execute("wait 3");
		c.Execute("tap NoButton");
		c.Execute("wait 3");
		Assert.Equal("MapScene", Application.loadedLevelName);
		// Escape returns to the previously visited scene: first the ad scene, then the title.
		c.Execute("key Escape");
		c.Execute("wait 1");
		Assert.Equal("AdScene", Application.loadedLevelName);
		c.Execute("key Escape");
		c.Execute("wait 1");
		Assert.Equal("TitleScene", Application.loadedLevelName);
	}

	[Fact]
	public void ADockShorterThanTheScreenStaysStill()
	{
		var c = GameWorld.Load("TitleScene", output);
		c.Execute("wait 1");
		var button = UnityEngine.Object.FindObjectOfType<ButtonDock>().GetButton(0).transform;
		Vector3 first = button.position;
		// A further frame must leave the button exactly where it was, so the dock does not scroll.
		PlayerLoop.Step();
		Assert.Equal(first, button.position);
	}

	[Fact]
	public void SpentLivesInALockedEditionShowTheOverlayInsteadOfGo()
	{
		GameWorld.Reset();
		EditionManagerInterface.SetUnlocked(false);
		PlayerPrefs.SetInt("LifeCount", 1);
		// One life spent just now; the title must show zero lives and a refill timer the test
		// expects to read 14 minutes and some seconds.
		PlayerPrefs.SetString("LCTime", DateTime.Now.ToString());
		var c = GameWorld.Open("TitleScene", output);
		c.Execute("wait 1");
		Assert.False(Active("GoButton"));
		Assert.True(Active("GameOverOverlay/ConnectText"));
		Assert.Equal("Lives : 0", GameWorld.Text("Lives Text"));
		Assert.StartsWith("More lives timer: 14:", GameWorld.Text("Delay Text"));
	}

	[Fact]
	public void MusicButtonTogglesTheTitleMusic()
	{
		var c = GameWorld.Load("TitleScene", output);
		c.Execute("wait 0.5");
		var music = GameObject.Find("MusicButton").GetComponent<AudioSource>();
		Assert.True(music.isPlaying);
		c.Execute("tap MusicButton");
		// The stored flag is 1 when the music has been switched off and 0 when it plays.
		Assert.Equal(1, PlayerPrefs.GetInt("IsMusicOn"));
		Assert.False(music.isPlaying);
		c.Execute("tap MusicButton");
		Assert.Equal(0, PlayerPrefs.GetInt("IsMusicOn"));
		Assert.True(music.isPlaying);
		Assert.Equal("TitleMusic", music.clip.name);
	}

	[Fact]
	public void GarageBrowsesPaintsAndChoosesAVehicle()
	{
		GameWorld.Reset();
		// Set before the scene opens so the garage reads it when it starts.
		PlayerPrefs.SetFloat("StuntCompleted", 3);
		var c = GameWorld.Open("GarageScene", output);
		c.Execute("wait 3.5");
		c.Execute("tap ForwardButton");
		c.Execute("wait 3.5");
		Assert.Equal("Police Car", GameWorld.Text("ItemNameText"));
		c.Execute("tap ColorButton2");
		// Colour button 2 stores 3 and selects index 2, one below the stored number, as in the car
		// loader test.
		Assert.Equal(3, PlayerPrefs.GetInt("VehicleColor"));
		Assert.Equal(2, GameObject.Find("PoliceCar").GetComponent<ColorSwitcher>().currentColorIndex);
		c.Execute("tap GoButton");
		Assert.Equal("PoliceCar", PrefabSelection.GetSelectedPrefabName("RaceCars/", ""));
	}

	[Fact]
	public void DriverSelectionSavesTheChosenRider()
	{
		var c = GameWorld.Load("GarageScene", output);
		c.Execute("wait 3.5");
		c.Execute("tap GoButton");
		c.Execute("wait 1");
		var drivers = UnityEngine.Object.FindObjectOfType<DriverSelection>();
		Assert.True(drivers.enabled);
		c.Execute("tap ForwardButton");
		c.Execute("wait 1");
		c.Execute("tap GoButton");
		c.Execute("wait 1");
		Assert.Equal("Drivers/" + drivers.driverArray[1].name, PlayerPrefs.GetString("RiderPrefab"));
		Assert.Equal("AdScene", Application.loadedLevelName);
	}

	[Fact]
	public void HoldingBuyIsRefusedByTheStore()
	{
		var c = GameWorld.Load("GarageScene", output);
		c.Execute("wait 3.5");
		BrowseTo(c, "Fire Truck");
		Assert.False(Active("GoButton"));
		c.Execute("hold BuyButton 0.5");
		Assert.StartsWith("Unable to purchase", GameWorld.Text("PurchaseResultText"));
		Assert.True(FreeVsPaidManager.isFreeVersion);
	}

	[Fact]
	public void RateButtonUnlocksTheVehicleOnceTheUserTriesToRate()
	{
		var c = GameWorld.Load("GarageScene", output);
		c.Execute("wait 3.5");
		BrowseTo(c, "Motorcycle");
		Assert.False(Active("GoButton"));
		c.Execute("tap RateButton");
		// Tapping rate alone does not complete the rating; only the user's rating attempt, raised
		// next, sets the flag and unlocks the vehicle.
		Assert.Equal(0, PlayerPrefs.GetFloat("RatingCompleted"));
		UniRate.Instance.RaiseUserAttemptToRateForTest();
		c.Execute("wait 0.5");
		Assert.Equal(1, PlayerPrefs.GetFloat("RatingCompleted"));
		Assert.True(Active("GoButton"));
		Assert.False(Active("RateButton"));
	}

	[Fact]
	public void AdSceneNoGoesOnToTheStoredScene()
	{
		GameWorld.Reset();
		PlayerPrefs.SetString("PostAdScene", "TitleScene");
		var c = GameWorld.Open("AdScene", output);
		c.Execute("wait 0.5");
		c.Execute("tap NoButton");
		c.Execute("wait 1");
		Assert.Equal("TitleScene", Application.loadedLevelName);
	}

	[Fact]
	public void ResultsSceneRecordsANewBest()
	{
		GameWorld.Reset();
		// The result is recorded before the scene opens, so with no earlier best it shows as a new
		// high score.
		WinSceneControllerV2.RecordContestResult("StuntScene", 42);
		var c = GameWorld.Open("WinScene", output);
		c.Execute("wait 0.5");
		Assert.Equal("New High Score!", GameWorld.Text("ScoreTitleText"));
		Assert.Equal("42", GameWorld.Text("ScoreValueText"));
		Assert.Equal(42, WinSceneControllerV2.GetAlltimeBestResult("StuntScene"));
		c.Execute("tap ContinueButton");
		c.Execute("wait 1");
		Assert.Equal("AdScene", Application.loadedLevelName);
		Assert.Equal("MapScene", PlayerPrefs.GetString("PostAdScene"));
	}
}

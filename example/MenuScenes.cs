/*
 * Builds the menu-side scenes by handing Build.Scene one builder per scene name; each builder lays
 * out cameras, GUI and 3D text, then fills the fields of that scene's controller. The scenes chain
 * through those fields: the intro cinematic loads DialogScene, the dialog loads TitleScene and the
 * win scene continues to MapScene. The Dialog and Title builders read Prefabs.Drivers,
 * Prefabs.TalkBubble and Prefabs.DockButton, static fields that stay null until Prefabs.Register
 * has run. Iap and ResultOverlay are public so other builders can reuse them.
 */
using UnityEngine;

// The splash, intro, dialog, title, ad, results and placeholder scenes.
public static class MenuScenes
{
	/// <summary>
	/// Iap gives this id to every IapInterface, and Prefabs.Register registers the purchasable item
	/// under the same constant, so the two always name the same item.
	/// </summary>
	public const string FullVersionId = "com.example.drivinggame.fullversion";

	public static void Register()
	{
		Build.Scene("SplashScene", Splash);
		Build.Scene("IntroScene", Intro);
		Build.Scene("DialogScene", Dialog);
		Build.Scene("TitleScene", Title);
		Build.Scene("GarageScene", GarageScenes.Garage);
		Build.Scene("AdScene", Ad);
		Build.Scene("WinScene", Win);
		// Each lambda captures its own scene name, so both scenes share one builder but show
		// different titles.
		Build.Scene("PickupScene", () => Placeholder("PickupScene"));
		Build.Scene("CheckinScene", () => Placeholder("CheckinScene"));
	}

	static void Splash()
	{
		Build.MainCamera(new Vector3(0, 1, -10));
		Build.Gui("SplashLogo", 0.5f, 0.5f, null, 400, 200);
		Build.Add<SplashSceneController>(Build.Obj("SplashSceneController"));
	}

	static void Intro()
	{
		var first = Build.MainCamera(new Vector3(0, 5, -20), new Vector3(10, 0, 0), "Shot1Camera");
		var second = Build.MainCamera(new Vector3(15, 3, 0), new Vector3(5, -90, 0), "Shot2Camera");
		// The first shot's camera gets a Mover aimed at (0, 5, -12), which is 8 units further
		// along z than its start at -20.
		Build.Mover(first.gameObject, new Vector3(0, 5, -12), false, 0.3f);
		// Turned 90 degrees about x so the quad lies flat as the street, half a unit below the
		// origin.
		Build.Quad("IntroStreet", null, new Vector3(0, -0.5f, 0), 40).transform.eulerAngles = new Vector3(90, 0, 0);
		var cinematic = Build.Add<CinematicController>(Build.Obj("CinematicController"));
		cinematic.sceneArray = new[]
		{
			new CinematicController.CinematicScene { camera = first.gameObject, sceneDuration = 4, fadeInDuration = 1, fadeOutDuration = 1 },
			new CinematicController.CinematicScene { camera = second.gameObject, sceneDuration = 4, fadeInDuration = 1, fadeOutDuration = 1 },
		};
		cinematic.LevelNameToLoadOnFinish = "DialogScene";
	}

	static void Dialog()
	{
		Build.MainCamera(new Vector3(0, 1.5f, -6));
		var dialog = Build.Add<DialogController>(Build.Obj("DialogController"));
		// characterIndex in dialogArray indexes this array: 0 is Drivers[0] at x -1.5 and 1 is
		// Drivers[1] at x 1.5. Yaws 150 and 210 are 30 degrees either side of 180, so each
		// character faces the camera at z -6 while turned toward the other.
		dialog.characters = new[]
		{
			new DialogController.Character { characterPrefab = Prefabs.Drivers[0], position = new Vector3(-1.5f, 0, 0), rotation = new Vector3(0, 150, 0) },
			new DialogController.Character { characterPrefab = Prefabs.Drivers[1], position = new Vector3(1.5f, 0, 0), rotation = new Vector3(0, 210, 0) },
		};
		// Lines alternate between the two characters as 0, 1, 0; any index must stay within the
		// two entries of characters.
		dialog.dialogArray = new[]
		{
			new DialogController.Dialog { characterIndex = 0, text = "Hi! The town needs our help today." },
			new DialogController.Dialog { characterIndex = 1, text = "Let's pick a vehicle and go!" },
			new DialogController.Dialog { characterIndex = 0, text = "Drive safely!" },
		};
		dialog.talkBubble = Prefabs.TalkBubble;
		dialog.startDelay = 1;
		dialog.textDisplayDuration = 2;
		dialog.nextSceneToLoad = "TitleScene";
	}

	static void Title()
	{
		var cam = Build.MainCamera(new Vector3(-10, 14, -10));
		Build.Add<CameraController>(cam.gameObject);
		Build.Add<GoButton>(Build.Button("GoButton", 0.5f, 0.3f, null, 160, 100).gameObject);

		var music = Build.Button("MusicButton", 0.08f, 0.1f).gameObject;
		Build.Audio(music, Build.Clip("TitleMusic"), true);
		Build.Add<MusicManager>(music).titleMusic = Build.Clip("TitleMusic");

		Build.Add<BackButtonSingleton>(Build.Obj("BackButtonSingleton"));
		Build.Add<ExitLevelButton>(Build.Button("ExitButton", 0.92f, 0.9f).gameObject);

		Build.Add<LifeManager>(Build.Obj("LifeManager"));
		Build.Text("Lives Text", "", null, new Vector3(0, 6, 0));
		Build.GuiText("Delay Text", "", 0.5f, 0.2f);
		// The game-over overlay starts 18 units up, and its Mover is given that same position as
		// its target; its text and both 3D buttons are its children, so they move with it.
		var overlay = Build.Obj("GameOverOverlay");
		overlay.transform.position = new Vector3(0, 18, 0);
		Build.Mover(overlay, overlay.transform.position);
		Build.Text("ConnectText", "Connect to the internet for more lives", overlay.transform, new Vector3(0, 2, 0));
		Build.Button3D("ExtraLivesButton", overlay.transform, new Vector3(-2, 0, 0), cam);
		Build.Button3D("InfiniteLivesButton", overlay.transform, new Vector3(2, 0, 0), cam);

		var dock = Build.Gui("ButtonDock", 0.93f, 0.5f, null, 90, 600).gameObject;
		var buttonDock = Build.Add<ButtonDock>(dock);
		buttonDock.buttonOffset = 0.3f;
		// One docked button per entry in Prefabs.DockIcons, all built from the single DockButton
		// prefab, so the dock and its overlay list have the same length (three).
		buttonDock.dockedButtonArray = new ButtonDock.DockedButton[Prefabs.DockIcons.Length];
		for (int i = 0; i < buttonDock.dockedButtonArray.Length; i++)
			buttonDock.dockedButtonArray[i] = new ButtonDock.DockedButton { button = Prefabs.DockButton };
		// overlayBaseName joined with each icon name gives paths such as DockIcons/Ambulance, the
		// paths under which Prefabs.Register stores the icon assets.
		Build.Add<ButtonDockOverlay>(dock).overlays = new[]
		{
			new ButtonDockOverlay.OverlayCollection { overlayBaseName = "DockIcons/", overlayNames = Prefabs.DockIcons },
		};

		var credits = Build.Add<ScrollingText>(Build.Obj("Credits"));
		credits.textArray = new[] { "A driving game for children", "Made with the engine stand-in", "Thanks for playing!" };
		credits.location = 0.9f;
		credits.spaceBetweenTextBlocks = 500;
		credits.speed = 200;
	}

	// The upsell scene that SceneTransitionManager puts between scenes in the free edition.
	static void Ad()
	{
		var cam = Build.MainCamera(new Vector3(0, 0, -10));
		var ads = Build.Add<AmazonAdsInterface>(Build.Obj("AmazonAdsInterface"));
		ads.appId = "placeholder-app-id";
		var manager = Build.Add<AdSceneManager>(Build.Obj("AdSceneManager"));
		manager.iapInterface = Iap("IapInterface");
		manager.unlockButton = Build.Button3D("UnlockButton", null, new Vector3(-2, -1, 0), cam, 2);
		manager.noButton = Build.Button3D("NoButton", null, new Vector3(2.5f, -2.5f, 0), cam, 1.2f);
		Build.Text("AdTitle", "Unlock every vehicle and remove ads!", null, new Vector3(0, 2.5f, 0));
		manager.cost = Build.Text("CostText", "", null, new Vector3(-2, -2.5f, 0));
		manager.parentGateMessage = Build.Text("ParentGateText", "", null, new Vector3(0, 1.5f, 0));
		Build.Hide(manager.parentGateMessage.gameObject);
		// Placed at z -1, one unit nearer the camera at z -10 than the ad texts at z 0.
		manager.purchaseResultOverlay = ResultOverlay(null, new Vector3(0, 0, -1));
		manager.adScenesBeforeInterstitial = 2;
	}

	/// <summary>
	/// Any scene builder can call this to get a billing component already pointed at FullVersionId.
	/// </summary>
	public static IapInterface Iap(string name)
	{
		var iap = Build.Add<IapInterface>(Build.Obj(name));
		iap.inAppPurchaseID = FullVersionId;
		return iap;
	}

	// The purchase result overlay: inactive, a Fade, and a TextMesh child first.
	public static GameObject ResultOverlay(Transform parent, Vector3 position)
	{
		var overlay = Build.Obj("PurchaseResultOverlay", parent);
		overlay.transform.position = position;
		Build.Text("PurchaseResultText", "", overlay.transform);
		var fade = Build.Add<Fade>(overlay);
		fade.StartColor = Color.white;
		fade.EndColor = new Color(1, 1, 1, 0);
		// StartTime 3 and EndTime 5 set the span over which the overlay goes from opaque white to
		// clear.
		fade.StartTime = 3;
		fade.EndTime = 5;
		Build.Hide(overlay);
		return overlay;
	}

	static void Win()
	{
		var cam = Build.MainCamera(new Vector3(0, 2.5f, -7), new Vector3(12, 0, 0));
		// Scaled to 6 by 0.5 by 6 and spun by Rotate; the CarLoader above it at y 0.6 loads from
		// RaceCars/, where Prefabs stores the vehicles.
		var pedestal = Build.Quad("Pedastal", null, new Vector3(0, -0.25f, 0), 1);
		pedestal.transform.localScale = new Vector3(6, 0.5f, 6);
		Build.Add<Rotate>(pedestal);
		var loader = Build.Obj("CarLoader");
		loader.transform.position = new Vector3(0, 0.6f, 0);
		Build.Add<CarLoader>(loader).resourcesPath = "RaceCars/";

		var win = Build.Add<WinSceneControllerV2>(Build.Obj("WinSceneController"));
		var cont = Build.Button("ContinueButton", 0.85f, 0.12f, null, 200, 80);
		Build.Add<FlashText>(cont.gameObject).enabled = false;
		win.continueButton = cont.GetComponent<Button2D>();
		win.nextLevelName = "MapScene";
		win.goodJobClip = Build.Clip("GoodJob");
		win.betterLuckClip = Build.Clip("BetterLuck");
		win.tipClips = new[] { Build.Clip("TipBuckleUp"), Build.Clip("TipWatchTheRoad") };
		win.scoreTitleText = Build.GuiText("ScoreTitleText", "", 0.5f, 0.85f);
		win.scoreValueText = Build.GuiText("ScoreValueText", "", 0.5f, 0.75f);
		win.pedastal = pedestal;
		Build.GuiText("TextLabel", "", 0.5f, 0.95f);

		// i 0 builds the Balloon at x -3.5 and i 1 the Trophy at x 3.5, each with a clip named
		// after the prop plus Sound, a ParticleSystem and a TapTarget.
		for (int i = 0; i < 2; i++)
		{
			var prop = Build.Quad(i == 0 ? "Balloon" : "Trophy", null, new Vector3(i == 0 ? -3.5f : 3.5f, 1, 0), 1);
			Build.Audio(prop, Build.Clip(prop.name + "Sound"));
			Build.Add<ParticleSystem>(prop);
			Build.Add<TapTarget>(prop);
		}
	}

	/// <summary>
	/// Shows the scene's name as a title and a Go button, and has no other content.
	/// </summary>
	static void Placeholder(string name)
	{
		Build.MainCamera(new Vector3(0, 1, -10));
		Build.GuiText("SceneTitle", name, 0.5f, 0.8f);
		Build.Add<GoButton>(Build.Button("GoButton", 0.5f, 0.3f, null, 160, 100).gameObject);
	}
}

/*
 * Builds the garage scene, with the camera created before everything else. One controller object
 * carries three components: GarageSceneController, DriverSelection (starting disabled) and
 * LockedItemChecker. All three are given the same buttons and IAP interface, and the first two
 * also share the texts and overlays. Items parented to the camera sit 6 in front of it. The lock
 * and free overlays start 10 above and below the view, and their local Movers bring them into
 * view. Every field is set before any root wakes, because Build.Scene keeps roots inactive until
 * this method returns.
 */
using UnityEngine;

// The garage: vehicle carousel, colours, locks, purchase, rating and driver selection.
public static class GarageScenes
{
	public static void Garage()
	{
		// The camera first: the controller's Awake aims it at the first vehicle.
		var cam = Build.MainCamera(new Vector3(12, 3, 0), new Vector3(10, -90, 0));
		// The Mover's target is the camera's own starting position, at rate 3. It stays disabled
		// until something enables it, so the camera does not move on its own.
		var mover = Build.Mover(cam.gameObject, cam.transform.position, false, 3);
		mover.enabled = false;
		var lookAt = Build.Add<LookAt>(cam.gameObject);

		var floor = Build.Quad("Floor", null, new Vector3(0, -0.5f, 0));
		floor.transform.localScale = new Vector3(10, 1, 70);
		lookAt.target = floor.transform;
		Build.Obj("UniRateManager");

		var go = Build.Obj("GarageSceneController");
		var garage = Build.Add<GarageSceneController>(go);
		var drivers = Build.Add<DriverSelection>(go);
		var checker = Build.Add<LockedItemChecker>(go);
		// It shares every button with GarageSceneController, so it starts disabled to keep both
		// from reacting to the same taps.
		drivers.enabled = false;

		var forward = Build.Button("ForwardButton", 0.92f, 0.5f).GetComponent<Button2D>();
		var back = Build.Button("BackButton", 0.08f, 0.5f).GetComponent<Button2D>();
		// Go, Buy and Rate share one viewport spot and one 160×90 size.
		var goButton = Build.Button("GoButton", 0.85f, 0.15f, null, 160, 90).GetComponent<Button2D>();
		var buy = Build.Button("BuyButton", 0.85f, 0.15f, null, 160, 90).GetComponent<Button2D>();
		var rate = Build.Button("RateButton", 0.85f, 0.15f, null, 160, 90).GetComponent<Button2D>();
		var colors = new Button2D[4];
		// For i = 0 to 3, x = 0.3 + 0.1·i gives 0.3, 0.4, 0.5 and 0.6 along the bottom. Each
		// button is 60×60.
		for (int i = 0; i < colors.Length; i++)
			colors[i] = Build.Button("ColorButton" + i, 0.3f + i * 0.1f, 0.08f, null, 60, 60).GetComponent<Button2D>();

		var iap = MenuScenes.Iap("IapInterface");
		var gate = Build.Text("ParentGateText", "", cam.transform, new Vector3(0, 1.5f, 6));
		// The gate text is a child of the camera, not a root, so Hide switches it off at once.
		Build.Hide(gate.gameObject);
		var result = MenuScenes.ResultOverlay(cam.transform, cam.transform.TransformPoint(new Vector3(0, 0, 5)));
		var itemName = Build.Text("ItemNameText", "", cam.transform, new Vector3(0, 2.2f, 6));
		var cost = Build.Text("CostText", "", cam.transform, new Vector3(1.5f, -1.8f, 6));

		var stats = Build.Obj("StatsOverlay", cam.transform, new Vector3(-3, 1, 6));
		string[] rows = { "Acceleration", "TopSpeed", "Handling", "Suspension" };
		for (int i = 0; i < rows.Length; i++)
		{
			// Each row sits 0.5 below the one before it, so the four rows span local y 0 to −1.5.
			// Each bar sits 1.5 right of its label.
			var row = Build.Obj(rows[i] + "Row", stats.transform, new Vector3(0, -0.5f * i, 0));
			Build.Text("Label", "", row.transform);
			var bar = Build.Obj("Bar", row.transform, new Vector3(1.5f, 0, 0));
			var fill = Build.Quad("Fill", bar.transform, Vector3.zero);
			fill.transform.localScale = new Vector3(2, 0.2f, 0.05f);
			// Quad always adds a BoxCollider; the fill's collider is switched off here.
			fill.GetComponent<Collider>().enabled = false;
			Build.Add<EnergyBar>(bar);
		}
		var logo = Build.Gui("TitleLogo", 0.5f, 0.85f, null, 300, 100).gameObject;

		var lockOverlay = Build.Obj("LockOverlay", cam.transform, new Vector3(0, 10, 6));
		// The overlay starts at camera-local y 10, above the view. Its local Mover (default rate
		// 4) targets y 0.5.
		Build.Mover(lockOverlay, new Vector3(0, 0.5f, 6), true);
		Build.Quad("LogoQuad", lockOverlay.transform, Vector3.zero).GetComponent<Collider>().enabled = false;
		Build.Text("AmountText", "", lockOverlay.transform, new Vector3(0, -0.8f, 0));
		Build.Text("TitleText", "", lockOverlay.transform, new Vector3(0, 0.8f, 0));
		var freeOverlay = Build.Obj("FreeOverlay", cam.transform, new Vector3(0, -10, 6));
		// This one mirrors the lock overlay from below, moving from y −10 to −1.2.
		Build.Mover(freeOverlay, new Vector3(0, -1.2f, 6), true);
		Build.Text("FreeText", "Free edition: earn more vehicles by playing!", freeOverlay.transform);

		// The checker gets only the buttons, the IAP interface and its overlays. It does not get
		// the gate, result or name texts.
		garage.forwardButton = drivers.forwardButton = checker.forwardButton = forward;
		garage.backButton = drivers.backButton = checker.backButton = back;
		garage.goButton = drivers.goButton = checker.goButton = goButton;
		garage.buyButton = drivers.buyButton = checker.buyButton = buy;
		garage.rateButton = drivers.rateButton = checker.rateButton = rate;
		garage.colorButtons = drivers.colorButtons = checker.colorButtons = colors;
		garage.iapInterface = drivers.iapInterface = checker.iapInterface = iap;
		garage.parentGateMessage = drivers.parentGateMessage = gate;
		garage.purchaseResultOverlay = drivers.purchaseResultOverlay = result;
		garage.itemNameText = drivers.itemNameText = itemName;
		garage.statsOverlay = stats;
		garage.titleLogo = logo;
		garage.lockedItemManagerPrefab = drivers.lockedItemManager = Prefabs.LockedItems;
		checker.lockOverlay = lockOverlay;
		checker.freeOverlay = freeOverlay;
		checker.cost = cost;

		drivers.driverResourcePath = "Drivers";
		drivers.driverSpawnLocation = Build.Obj("DriverSpawn", null, new Vector3(20, 0, -10)).transform;
		// A yaw of 90 points the spawn's forward along +x.
		drivers.driverSpawnLocation.eulerAngles = new Vector3(0, 90, 0);
		// The camera spot is 5 further along +x and 1.5 up, so it stands in front of the spawned
		// driver.
		drivers.cameraLocation = Build.Obj("DriverCameraLocation", null, new Vector3(25, 1.5f, -10)).transform;
		drivers.targetAnimController = new RuntimeAnimatorController { name = "DriverIdle" };
	}
}

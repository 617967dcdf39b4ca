/*
 * Register builds the assets the scenes share and fills the static fields other builders read
 * (Drivers, TalkBubble, DockButton, LockedItems). Its order matters: Drivers is built before the
 * vehicles because the motorcycle's rider comes from Drivers[0]. The vehicles are built in the
 * order of Vehicles, and LockedItemsPrefab picks cars by those positions. Car is public so
 * MapScenes can build its getaway vehicles on the same shell.
 */
using UnityEngine;
using UnitySampleAssets.Vehicles.Car;

// Prefab assets and placeholders shared by the scenes: vehicles under RaceCars/, drivers under Drivers/,
// the edition settings, the billing item and the art the code loads by name.
public static class Prefabs
{
	public static GameObject[] Drivers;
	public static TalkBubble TalkBubble;
	public static Button2D DockButton;
	public static readonly string[] DockIcons = { "Ambulance", "FireTruck", "PoliceCar" };
	public static LockedItemManager LockedItems;
	/// <summary>
	/// The order here is load-bearing: a vehicle's index k sets its speed and torque in Vehicle,
	/// and LockedItemsPrefab reads cars[0..3] as ambulance, fire truck, motorcycle and police car.
	/// </summary>
	public static readonly string[] Vehicles = { "AmbulanceV2", "FireTruck", "Motorcycle", "PoliceCar" };

	public static void Register()
	{
		var settings = Build.Prefab("FreeVsPaidSettings");
		settings.AddComponent<FreeVsPaidStorageAsset>().isFreeVersion = true;
		Build.Asset("FreeVsPaidSettings", settings);
		// Registered under the same id Iap gives each IapInterface.
		Unibiller.RegisterItem(new PurchasableItem(MenuScenes.FullVersionId, "Full Version", "Every vehicle, no ads", "$2.99"));

		Build.RegisterTex("AnalogAccelerateButtonTexture", "ArrowKeys");
		Build.RegisterClip("CollisionSound", "TreasureSound", "MineSound");
		Build.Asset("DustSplatterParticleSystem", Splatter("DustSplatterParticleSystem"));
		Build.Asset("MudSplatterParticleSystem", Splatter("MudSplatterParticleSystem"));
		var turbo = Build.Prefab("TurboParticles");
		turbo.AddComponent<ParticleSystem>();
		Build.Asset("TurboParticles", turbo);

		// Only the Firefighter gets the ragdoll rig.
		Drivers = new[] { Driver("Boy", false), Driver("Girl", false), Driver("Firefighter", true) };

		var bubble = Build.Prefab("TalkBubble");
		Build.Text("BubbleText", "", bubble.transform, new Vector3(0, 0.3f, 0));
		TalkBubble = bubble.AddComponent<TalkBubble>();
		// The bubble's text child is created before the TalkBubble is added, and textArray starts
		// as a single empty line.
		TalkBubble.textArray = new[] { "" };
		Build.Asset("TalkBubble", bubble);

		var dock = Build.Prefab("DockButton");
		dock.transform.localScale = Vector3.zero;
		var g = dock.AddComponent<GUITexture>();
		g.texture = Build.Tex("DockButton");
		g.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		// pixelInset -40, -40, 80, 80 centres an 80-pixel square on the object's position; the
		// icons below use a 60-pixel square the same way.
		g.pixelInset = new Rect(-40, -40, 80, 80);
		DockButton = dock.AddComponent<Button2D>();
		Build.Asset("Dock/DockButton", dock);
		foreach (var icon in DockIcons)
		{
			var overlay = Build.Prefab(icon);
			overlay.transform.localScale = Vector3.zero;
			var t = overlay.AddComponent<GUITexture>();
			t.texture = Build.Tex("Icon" + icon);
			t.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
			t.pixelInset = new Rect(-30, -30, 60, 60);
			overlay.AddComponent<Button2D>();
			// Stored under DockIcons/ plus the icon name, which is the base path MenuScenes'
			// ButtonDockOverlay uses.
			Build.Asset("DockIcons/" + icon, overlay);
		}

		var cars = new GameObject[Vehicles.Length];
		for (int i = 0; i < Vehicles.Length; i++)
			cars[i] = Vehicle(Vehicles[i]);
		LockedItems = LockedItemsPrefab(cars);
	}

	static GameObject Splatter(string name)
	{
		var p = Build.Prefab(name);
		p.AddComponent<ParticleSystem>();
		p.AddComponent<StickyParticles>();
		return p;
	}

	// A driver: Animator and RagdollHelper on the root, bones with rigidbodies below (hips first, head inside).
	static GameObject Driver(string name, bool ragdollRig)
	{
		var p = Build.Prefab(name);
		var hips = Build.Obj("Hips", p.transform, new Vector3(0, 0.9f, 0));
		var head = Build.Obj("Head", hips.transform, new Vector3(0, 0.7f, 0));
		foreach (var bone in new[] { hips, head })
		{
			bone.AddComponent<BoxCollider>().size = new Vector3(0.4f, 0.4f, 0.3f);
			var body = bone.AddComponent<Rigidbody>();
			body.isKinematic = true;
			body.mass = 5;
			if (ragdollRig)
				bone.AddComponent<RagdollPartScript>();
		}
		var body3d = Build.Obj("Body", p.transform, new Vector3(0, 1, 0));
		body3d.AddComponent<MeshFilter>();
		body3d.AddComponent<MeshRenderer>().sharedMaterial = Build.Mat(name);
		p.AddComponent<Animator>();
		p.AddComponent<RagdollHelper>();
		p.AddComponent<RiderMountOffset>().positionOffset = new Vector3(0, -0.2f, 0);
		if (ragdollRig)
			p.AddComponent<RagdollScript>();
		return Build.Asset("Drivers/" + name, p);
	}

	/// <summary>
	/// The order matters: Car uses even indices for the left side and i &lt; 2 for the front,
	/// Vehicle fits mudguards to 0 and 1 and suspension to 2 and 3, and CriminalCar adds skid
	/// trails to the rear wheels 2 and 3.
	/// </summary>
	static readonly string[] WheelNames = { "WheelFL", "WheelFR", "WheelRL", "WheelRR" };

	// The shell every car shares: a painted body of the given size at bodyY, four Wheel + WheelCollider
	// children with their models, Rigidbody, body BoxCollider, CarController, CarAudio and ColorSwitcher.
	public static GameObject Car(string name, Vector3 size, float bodyY, float wheelX, float suspension, float mass, Color[] colors, Wheel[] wheels)
	{
		var p = Build.Prefab(name);
		var bodyObj = Build.Obj("Body", p.transform, new Vector3(0, bodyY, 0));
		bodyObj.transform.localScale = size;
		bodyObj.AddComponent<MeshFilter>();
		var bodyRenderer = bodyObj.AddComponent<MeshRenderer>();
		bodyRenderer.sharedMaterial = Build.Mat(name + "Body");
		var models = Build.Obj("WheelModels", p.transform);
		for (int i = 0; i < 4; i++)
		{
			// With wheelX 0.9, WheelFL is at (-0.9, 0.4, 1.3) and WheelRR at (0.9, 0.4, -1.3).
			// With the motorcycle's wheelX of 0, both wheels of each axle sit on the centre line.
			var local = new Vector3(i % 2 == 0 ? -wheelX : wheelX, 0.4f, i < 2 ? 1.3f : -1.3f);
			var w = Build.Obj(WheelNames[i], p.transform, local);
			// Each model is a separate object under WheelModels at the same local position; only
			// Wheel.wheelModel links it to its collider object.
			var model = Build.Obj(WheelNames[i] + "Model", models.transform, local);
			model.AddComponent<MeshFilter>();
			model.AddComponent<MeshRenderer>().sharedMaterial = Build.Mat("Wheel");
			var collider = w.AddComponent<WheelCollider>();
			collider.radius = 0.4f;
			collider.suspensionDistance = suspension;
			// The wheels array is filled in place, so callers pass an empty array of four and read
			// the Wheel components back from it.
			wheels[i] = w.AddComponent<Wheel>();
			wheels[i].wheelModel = model.transform;
		}
		p.AddComponent<Rigidbody>().mass = mass;
		var box = p.AddComponent<BoxCollider>();
		box.center = new Vector3(0, bodyY, 0);
		box.size = size;
		p.AddComponent<CarController>();
		p.AddComponent<CarAudio>().highAccelClip = Build.Clip(name + "Engine");
		// Only the body renderer is handed to the ColorSwitcher, so the wheels keep their shared
		// Wheel material.
		var switcher = p.AddComponent<ColorSwitcher>();
		switcher.colors = colors;
		switcher.bodyRenderers = new Renderer[] { bodyRenderer };
		return p;
	}

	// A vehicle: a tagged car shell with mudguards or suspension, lights and splatters; the police car
	// and the ambulance have sirens, the motorcycle a rider.
	static GameObject Vehicle(string name)
	{
		bool bike = name == "Motorcycle";
		var wheels = new Wheel[4];
		var size = bike ? new Vector3(0.5f, 0.8f, 2) : new Vector3(2, 1.2f, 4);
		// The motorcycle gets 300 kg and 0.35 suspension against 1200 kg and 0.2 for the others;
		// bodyY is 0.8 for all.
		var p = Car(name, size, 0.8f, bike ? 0 : 0.9f, bike ? 0.35f : 0.2f, bike ? 300 : 1200, new[] { Color.white, Color.red, Color.blue, Color.yellow }, wheels);
		p.tag = "Player";
		// The collider centre is raised from bodyY 0.8 to 0.9 after Car has set it.
		p.GetComponent<BoxCollider>().center = new Vector3(0, 0.9f, 0);
		for (int i = 0; i < 4; i++)
		{
			var local = wheels[i].transform.localPosition;
			// Front wheels get mudguards at y 0.9 and rear wheels get suspension pieces at y 0.6,
			// each above its wheel's x and z.
			if (i < 2)
				Build.Add<Mudguard>(Build.Obj(WheelNames[i] + "Mudguard", p.transform, new Vector3(local.x, 0.9f, local.z))).wheel = wheels[i];
			else
				Build.Add<Suspension>(Build.Obj(WheelNames[i] + "Suspension", p.transform, new Vector3(local.x, 0.6f, local.z))).wheel = wheels[i];
		}
		Build.Obj("TurboParticlesLocation", p.transform, new Vector3(0, 0.6f, -2.1f));
		var lights = Build.Obj("Headlights", p.transform, new Vector3(0, 0.8f, 2));
		lights.AddComponent<Light>().enabled = false;

		var car = p.GetComponent<CarController>();
		// k follows Vehicles, giving maxSpeed/maxTorque of 22/45 for AmbulanceV2, 26/40 for
		// FireTruck, 30/35 for Motorcycle and 34/30 for PoliceCar. A name outside Vehicles would
		// give k = -1, which means 18/50.
		int k = System.Array.IndexOf(Vehicles, name);
		Build.Field(car, "maxSpeed", 22f + 4 * k);
		Build.Field(car, "maxTorque", 45f - 5 * k);
		Build.Field(car, "maxSteerAngle", bike ? 35f : 25f);
		Build.Field(car, "hornClip", Build.Clip(name + "Horn"));
		p.AddComponent<CarWheelSplatters>();

		// The blue light goes on the left and the red on the right. The siren container starts
		// hidden, holding both lights and the Siren clip.
		if (name == "PoliceCar" || name == "AmbulanceV2")
		{
			var sirens = Build.Obj("Sirens", p.transform, new Vector3(0, 1.5f, 0));
			var blue = Build.Obj("SirenLeft", sirens.transform, new Vector3(-0.4f, 0, 0));
			var red = Build.Obj("SirenRight", sirens.transform, new Vector3(0.4f, 0, 0));
			blue.AddComponent<Light>().color = Color.blue;
			red.AddComponent<Light>().color = Color.red;
			Build.Hide(sirens);
			sirens.AddComponent<SirenContainer>().sirenLights = new[] { blue, red };
			Build.Audio(sirens, Build.Clip("Siren"), true);
		}
		// The bike gets a seat at y 1.1, a rider collider above it, and a RiderMount whose rider
		// is Drivers[0]'s Animator, so Drivers must already be built.
		if (bike)
		{
			var seat = Build.Obj("Seat", p.transform, new Vector3(0, 1.1f, -0.2f));
			Build.Obj("RiderCollider", p.transform, new Vector3(0, 1.8f, -0.2f)).AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.9f, 0.4f);
			var mount = p.AddComponent<RiderMount>();
			mount.mountPoint = seat.transform;
			mount.riderPrefab = Drivers[0].GetComponent<Animator>();
			p.AddComponent<CarCrashDetection>();
		}
		// RaceCars/ is the path CarLoader and the race's pace car load vehicles from.
		return Build.Asset("RaceCars/" + name, p);
	}

	// Locks: the police car behind three stunt contests, the motorcycle behind a rating, the fire truck
	// behind the purchase of the full version; the ambulance needs nothing.
	static LockedItemManager LockedItemsPrefab(GameObject[] cars)
	{
		var p = Build.Prefab("LockedItemManager");
		var manager = p.AddComponent<LockedItemManager>();
		// The cars indices follow Vehicles: 3 is the police car, 2 the motorcycle, 1 the fire
		// truck and 0 the ambulance. The fire truck's lock alone needs the purchase, with an
		// amount of 0.
		manager.lockedItemArray = new[]
		{
			Locked(p, cars[3], "StuntCompleted", 3, "Police Car", false),
			Locked(p, cars[2], "RatingCompleted", 1, "Motorcycle", false),
			Locked(p, cars[1], "RaceCompleted", 0, "Fire Truck", true),
			Locked(p, cars[0], "RaceCompleted", 0, "Ambulance", false),
		};
		Build.Asset("LockedItemManager", p);
		return manager;
	}

	/// <summary>
	/// The lock is a child of the manager prefab named after its target plus Lock; its texture is
	/// the target's name plus Logo, and its details text is built from the title.
	/// </summary>
	static LockedItem Locked(GameObject manager, GameObject target, string key, float amount, string title, bool purchase)
	{
		var item = Build.Add<LockedItem>(Build.Obj(target.name + "Lock", manager.transform));
		item.target = target;
		item.prefsKey = key;
		item.amountNeeded = amount;
		item.title = title;
		item.details = "Unlock the " + title;
		item.texture = Build.Tex(target.name + "Logo");
		item.mustBeInAppPurchased = purchase;
		return item;
	}
}

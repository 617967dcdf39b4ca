using UnityEngine;
using UnitySampleAssets.Vehicles.Car;

// The driving scenes: the map with its portals and missions (MapScene.cs), the car wash, stunt and
// race scenes (MiniGameScenes.cs), and the prefabs only they use.
public static partial class MapScenes
{
	// The UI camera of the map sits far off the map; the 3D HUD (markers, timer, counters) lies 10 in front of it.
	const float UiX = 1000;
	static GameObject convict, boyPatient, girlPatient;

	public static void Register()
	{
		Build.Scene("MapScene", Map);
		Build.Scene("CarWashScene", CarWash);
		Build.Scene("StuntScene", Stunt);
		Build.Scene("RaceScene", Race);

		CriminalCar("GetawayCar", new Vector3(2, 1.2f, 4));
		CriminalCar("RobberVan", new Vector3(2.2f, 1.8f, 4.6f));
		convict = Convict();
		boyPatient = Patient("Boy");
		girlPatient = Patient("Girl");

		var text = Build.Prefab("EffectText");
		text.AddComponent<MeshRenderer>();
		text.AddComponent<TextMesh>().text = "";
		text.AddComponent<LookAt>();
		text.AddComponent<ScoreTextScript>().fadeTime = 1.5f;
		Build.Asset("EffectText", text);

		var explosion = Build.Prefab("ExplosionEffect");
		explosion.AddComponent<ParticleSystem>();
		Build.Audio(explosion, Build.Clip("Explosion"));
		Build.Asset("ExplosionEffect", explosion);

		var achievement = Build.Prefab("AchievementOverlay");
		achievement.AddComponent<MeshRenderer>();
		achievement.AddComponent<TextMesh>().text = "";
		Build.Mover(achievement, new Vector3(0, 0, 0.5f), true, 6);
		Build.Asset("AchievementOverlay", achievement);
	}

	// A getaway vehicle for the chase: a car shell, untagged, with self-righting and skid trails.
	static void CriminalCar(string name, Vector3 size)
	{
		var wheels = new Wheel[4];
		var p = Prefabs.Car(name, size, size.y / 2 + 0.3f, 0.9f, 0.2f, 1200, new[] { Color.black, Color.green, Color.gray, Color.magenta }, wheels);
		for (int i = 2; i < 4; i++)
		{
			var skid = Build.Obj("SkidTrail", wheels[i].transform, new Vector3(0, -0.35f, 0));
			skid.AddComponent<TrailRenderer>().sharedMaterial = Build.Mat("SkidMark", Color.black);
			Build.Field(skid.AddComponent<SkidTrail>(), "persistTime", 5f);
			Build.Field(skid.GetComponent<SkidTrail>(), "fadeDuration", 2f);
		}
		Build.Field(p.GetComponent<CarController>(), "maxSpeed", 20f);
		p.AddComponent<CarSelfRighting>();
		Build.Asset("CriminalCars/" + name, p);
	}

	// A convict: capsule, rigidbody and animator as Convict requires, and the cage shown on capture.
	static GameObject Convict()
	{
		var p = Build.Prefab("Convict");
		Shape("ConvictBody", p.transform, new Vector3(0, 1, 0), new Vector3(0.8f, 1.8f, 0.6f));
		var cage = Shape("JailBox", p.transform, new Vector3(0, 1.1f, 0), new Vector3(1.4f, 2.3f, 1.4f));
		Build.Hide(cage);
		var capsule = p.AddComponent<CapsuleCollider>();
		capsule.center = new Vector3(0, 1, 0);
		capsule.height = 2;
		capsule.radius = 0.4f;
		p.AddComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation;
		p.AddComponent<Animator>();
		var c = p.AddComponent<Convict>();
		c.jailBox = cage;
		c.capturedAudioClip = Build.Clip("ConvictCaptured");
		p.layer = LayerMask.NameToLayer("ProximityCollider");
		return Build.Asset("Convict", p);
	}

	static GameObject Patient(string name)
	{
		var p = Build.Prefab(name + "Patient");
		Shape("Stretcher", p.transform, new Vector3(0, 0.4f, 0), new Vector3(0.8f, 0.1f, 2));
		Shape(name, p.transform, new Vector3(0, 0.6f, 0), new Vector3(0.5f, 0.3f, 1.3f));
		p.AddComponent<Animator>();
		return Build.Asset("Patients/" + name + "Patient", p);
	}

	// A visible box without a collider.
	static GameObject Shape(string name, Transform parent, Vector3 localPosition, Vector3 scale, Color? color = null)
	{
		var go = Build.Obj(name, parent, localPosition);
		go.transform.localScale = scale;
		go.AddComponent<MeshFilter>();
		go.AddComponent<MeshRenderer>().sharedMaterial = Build.Mat(name, color);
		return go;
	}

	// A visible box with a BoxCollider (a trigger when asked).
	static GameObject Box(string name, Transform parent, Vector3 localPosition, Vector3 scale, bool trigger = false)
	{
		var go = Shape(name, parent, localPosition, scale);
		go.AddComponent<BoxCollider>().isTrigger = trigger;
		return go;
	}

	static GameObject Ground(string name, float size)
	{
		var ground = Box(name, null, new Vector3(0, -0.5f, 0), new Vector3(size, 1, size));
		ground.tag = "Ground";
		return ground;
	}

	// Fades from opaque to clear in seconds once enabled (Awake paints it opaque).
	static Fade FadeOut(GameObject go, float seconds = 1, bool enabled = false)
	{
		var f = go.AddComponent<Fade>();
		f.StartColor = Color.white;
		f.EndColor = new Color(1, 1, 1, 0);
		f.EndTime = seconds;
		f.enabled = enabled;
		return f;
	}

	// A HUD bar whose first child is the fill EnergyBar scales.
	static EnergyBar Bar(string name, Transform parent, Vector3 localPosition, float width = 2)
	{
		var bar = Build.Obj(name, parent, localPosition);
		Shape(name + "Fill", bar.transform, Vector3.zero, new Vector3(width, 0.25f, 0.05f), Color.green);
		return bar.AddComponent<EnergyBar>();
	}

	static ParticleSystem Particles(string name, Transform parent, Vector3 localPosition, bool hidden = false)
	{
		var go = Build.Obj(name, parent, localPosition);
		var p = go.AddComponent<ParticleSystem>();
		if (hidden)
			Build.Hide(go);
		return p;
	}

	static TapTarget Prop(string name, Vector3 position, Vector3 scale)
	{
		var prop = Box(name, null, position, scale);
		Build.Audio(prop, Build.Clip(name + "Sound"));
		prop.AddComponent<ParticleSystem>();
		return prop.AddComponent<TapTarget>();
	}

	// The driving HUD that CarPlayerController finds by name; the throttle bar lies under barParent.
	static void DrivingHud(Transform barParent, Vector3 barPosition)
	{
		Build.Button("AccelerateButton", 0.9f, 0.16f, null, 110, 110);
		Build.Button("BrakeButton", 0.76f, 0.12f, null, 90, 90);
		Build.Button("LeftButton", 0.07f, 0.14f, null, 100, 100);
		Build.Button("RightButton", 0.2f, 0.14f, null, 100, 100);
		Build.Add<Flash>(Build.Button("ResetButton", 0.95f, 0.92f, null, 60, 60).gameObject).enabled = false;
		Build.Button("StuntButton", 0.93f, 0.44f);
		Build.Button("JumpButton", 0.93f, 0.62f).GetComponent<Button2D>().keyMappingName = "Jump";
		Build.Button("TurboButton", 0.79f, 0.34f);
		Build.Button("HornButton", 0.05f, 0.92f, null, 60, 60);
		Build.Button("LightsButton", 0.12f, 0.92f, null, 60, 60);
		Build.Button("SirenButton", 0.19f, 0.92f, null, 60, 60);
		Bar("ThrottleBar", barParent, barPosition, 0.6f);
	}

	// A GUI overlay laid out at the screen centre, then parked above the screen when hidden; its MoveTo
	// slides it in to the centre.
	static GameObject Overlay(string name, string title, bool hidden, params string[] buttons)
	{
		var o = Build.Obj(name, null, new Vector3(0.5f, 0.5f, 0));
		Build.Gui(name + "Panel", 0.5f, 0.5f, o.transform, 560, 360);
		Build.GuiText(name + "Title", title, 0.5f, 0.66f, o.transform);
		for (int i = 0; i < buttons.Length; i++)
			Build.Button(buttons[i], buttons.Length == 1 ? 0.5f : 0.38f + 0.24f * i / (buttons.Length - 1), 0.36f, o.transform, 160, 70);
		Build.Mover(o, new Vector3(0.5f, 0.5f, 0));
		if (hidden)
		{
			o.transform.position = new Vector3(0.5f, 12, 0);
			Build.Hide(o);
		}
		return o;
	}

	static Button2D Child(GameObject overlay, string name)
	{
		return overlay.transform.Find(name).GetComponent<Button2D>();
	}
}

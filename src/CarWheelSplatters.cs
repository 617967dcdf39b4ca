/*
 * Gives each wheel of the car a dust and a mud particle emitter and switches them every frame
 * according to the tag of the surface under the wheel. Start instantiates both prefabs per wheel
 * as children of the wheel's collider transform. Update then addresses them by child index, 0 for
 * dust and 1 for mud, which depends on dust being added first and on the wheel having no other
 * children.
 */
using UnityEngine;
using UnitySampleAssets.Vehicles.Car;

[RequireComponent(typeof (CarController))]  // this script requires a car controller
public class CarWheelSplatters : MonoBehaviour 
{
	private const string MudSplatterResource = "MudSplatterParticleSystem";
	private const string DustSplatterResource = "DustSplatterParticleSystem";

	private CarController car;
	public float splatterOffset = 0.1f;


	// Use this for initialization
	void Start ()
	{
		car = GetComponent<CarController>();

		for (int i = 0; i < car.wheels.Length; i++)
		{
			// each wheel gets a dust emitter as child 0 and a mud emitter as child 1
			GameObject splattersResource = Resources.Load(DustSplatterResource) as GameObject;
			if (splattersResource)
			{
				SetupSplatterEmitterOnWheel(car.wheels[i], splattersResource);
			}
			
			splattersResource = Resources.Load(MudSplatterResource) as GameObject;
			if (splattersResource)
			{
				SetupSplatterEmitterOnWheel(car.wheels[i], splattersResource);
			}
		}
	}

	private void SetupSplatterEmitterOnWheel(Wheel wheel, GameObject splatterResource)
	{
		GameObject nuSplatterEmitter = Instantiate(splatterResource) as GameObject;
		Vector3 splatterPosition = wheel.GetComponent<Collider>().transform.position;
		// Lowers the emitter halfway from the collider centre to its lowest bound; e.g. a centre y
		// of 0.5 and a bottom of 0.1 give 0.3.
		splatterPosition.y -= (wheel.GetComponent<Collider>().transform.position.y - wheel.GetComponent<Collider>().bounds.min.y)/ 2;
		// Front wheels get the emitter pushed forward and rear wheels get it pushed backward, by
		// splatterOffset.
		if (Vector3.Dot(splatterPosition - transform.position, transform.forward) > 0) // front or back?
		{
			splatterPosition += transform.forward * splatterOffset;
		}
		else
		{
			splatterPosition -= transform.forward * splatterOffset;
		}
		nuSplatterEmitter.transform.position = splatterPosition;
		nuSplatterEmitter.transform.parent = wheel.GetComponent<Collider>().transform;
		// Emitters start stopped and are driven only through StickyParticles afterwards.
		nuSplatterEmitter.GetComponent<ParticleSystem>().Stop();
	}

	public void DestroySplatterEmitters()
	{
		for (int i = 0; i < car.wheels.Length; i++)
		{
			// Removes the two emitters Start added, using the same child indices Update relies on.
			Destroy(car.wheels[i].GetComponent<Collider>().transform.GetChild(0).gameObject);
			Destroy(car.wheels[i].GetComponent<Collider>().transform.GetChild(1).gameObject);
		}
	}

	public void TurnOnSplatters(float speed, ParticleSystem targetSystem)
	{
		speed = Mathf.Abs(speed);
		// The rate is half the absolute rpm, capped at 1, so an rpm of 2 or more gives full
		// emission and an rpm of 1 gives 0.5.
		float emissionRate = (speed / 2);
		emissionRate = Mathf.Clamp(emissionRate, 0.0f, 1.0f);
		targetSystem.gameObject.GetComponent<StickyParticles>().EnableEmissionAtRate(emissionRate);
	}

	public void TurnOffSplatters(ParticleSystem targetSystem)
	{
		targetSystem.GetComponent<StickyParticles>().ReduceEmissionsOverTime(0.5f);
	}

	// Update is called once per frame
	void Update ()
	{
		foreach (var wheel in car.wheels)
		{
			if (wheel.OnGround)
			{
				WheelHit wheelHit;
				wheel.wheelCollider.GetGroundHit(out wheelHit);
				// Dust and mud exclude each other, so turning one on fades the other; any other
				// tag, or a wheel in the air, fades both over 0.5.
				if (wheelHit.collider && wheelHit.collider.gameObject.tag == "Dust")
				{
					TurnOffSplatters(wheel.transform.GetChild(1).GetComponent<ParticleSystem>());
					TurnOnSplatters(wheel.Rpm, wheel.transform.GetChild(0).GetComponent<ParticleSystem>());
				}
				else if (wheelHit.collider && wheelHit.collider.gameObject.tag == "Mud")
				{
					TurnOffSplatters(wheel.transform.GetChild(0).GetComponent<ParticleSystem>());
					TurnOnSplatters(wheel.Rpm, wheel.transform.GetChild(1).GetComponent<ParticleSystem>());
				}
				else
				{
					TurnOffSplatters(wheel.transform.GetChild(0).GetComponent<ParticleSystem>());
					TurnOffSplatters(wheel.transform.GetChild(1).GetComponent<ParticleSystem>());
				}
			}
			else
			{
				TurnOffSplatters(wheel.transform.GetChild(0).GetComponent<ParticleSystem>());
				TurnOffSplatters(wheel.transform.GetChild(1).GetComponent<ParticleSystem>());
			}
		}
	}
}

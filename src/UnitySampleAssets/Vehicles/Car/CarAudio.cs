/*
 * Start adds a looping source for highAccelClip, and each frame its pitch follows the Rigidbody's
 * speed against the CarController's MaxSpeed. KillAllAudio stops every child source, inactive ones
 * too, and its flag blocks both the setup and the pitch updates.
 */
using UnityEngine;

namespace UnitySampleAssets.Vehicles.Car
{
	// A looping engine sound whose pitch rises with the car's speed.
	public class CarAudio : MonoBehaviour
	{
		public AudioClip highAccelClip;
		[SerializeField] float lowPitch = 0.8f;
		[SerializeField] float highPitch = 2f;
		[SerializeField] float volume = 0.5f;
		AudioSource engine;
		bool killed;

		void Start()
		{
			if (killed || !highAccelClip) return;
			engine = gameObject.AddComponent<AudioSource>();
			engine.clip = highAccelClip;
			engine.loop = true;
			engine.volume = volume;
			engine.Play();
		}

		void Update()
		{
			CarController car = GetComponent<CarController>();
			if (!engine || !car || killed) return;
			float speed = GetComponent<Rigidbody>().velocity.magnitude;
			// Lerp clamps the fraction, so speed 12.5 against a MaxSpeed of 25 gives a pitch of
			// 1.4, and any speed beyond MaxSpeed stays at highPitch.
			engine.pitch = Mathf.Lerp(lowPitch, highPitch, speed / Mathf.Max(car.MaxSpeed, 0.01f));
		}

		public void KillAllAudio()
		{
			killed = true;
			foreach (AudioSource source in GetComponentsInChildren<AudioSource>(true))
			{
				source.Stop();
			}
		}
	}
}

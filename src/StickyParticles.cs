/*
 * EnableEmissionAtRate sets the rate at once and cancels any fade in progress.
 * ReduceEmissionsOverTime records the start time and the current rate, and Update then lerps the
 * rate to zero over that time and stops the system. Because of the fading flag, a second fade
 * request during a fade is ignored.
 */
using UnityEngine;

// Runs its ParticleSystem at a share of maxEmissionRate, or winds the emission down to a stop.
public class StickyParticles : MonoBehaviour
{
	[SerializeField] float maxEmissionRate = 30f;
	float fadeStartTime, fadeDuration, fadeStartRate;
	bool fading;

	public void EnableEmissionAtRate(float rate)
	{
		ParticleSystem particles = GetComponent<ParticleSystem>();
		fading = false;
		// rate is a fraction: 0.5 gives 15 per second with maxEmissionRate 30.
		particles.emissionRate = Mathf.Clamp01(rate) * maxEmissionRate;
		if (!particles.isPlaying)
		{
			particles.Play();
		}
	}

	public void ReduceEmissionsOverTime(float seconds)
	{
		ParticleSystem particles = GetComponent<ParticleSystem>();
		if (fading || !particles.isPlaying) return;
		fading = true;
		fadeStartTime = Time.time;
		fadeDuration = seconds;
		fadeStartRate = particles.emissionRate;
	}

	void Update()
	{
		if (!fading) return;
		ParticleSystem particles = GetComponent<ParticleSystem>();
		// A zero or negative duration gives t 1, which stops the system at once. Example: in a 2 s
		// fade, 0.5 s in, t is 0.25, so a rate of 30 drops to 22.5.
		float t = fadeDuration > 0f ? (Time.time - fadeStartTime) / fadeDuration : 1f;
		particles.emissionRate = Mathf.Lerp(fadeStartRate, 0f, t);
		if (t >= 1f)
		{
			particles.Stop();
			fading = false;
		}
	}
}

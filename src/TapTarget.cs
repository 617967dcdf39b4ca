using UnityEngine;

/// <summary>
/// A prop that reacts to a tap with the sound and particles on its object.
/// </summary>
public class TapTarget : MonoBehaviour
{
	public void DoTapped()
	{
		AudioSource source = GetComponent<AudioSource>();
		if (source)
		{
			source.Play();
		}
		ParticleSystem particles = GetComponent<ParticleSystem>();
		if (particles)
		{
			particles.Play();
		}
	}
}

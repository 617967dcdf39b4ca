using UnityEngine;

/// <summary>
/// Spins its transform at degreesPerSecond while enabled.
/// </summary>
public class Rotate : MonoBehaviour
{
	public Vector3 degreesPerSecond = new Vector3(0f, 30f, 0f);

	void Update()
	{
		transform.Rotate(degreesPerSecond * Time.deltaTime);
	}
}

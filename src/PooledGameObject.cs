using UnityEngine;

/// <summary>
/// An object taken from a pool (a sticker on a car). ReturnToPool takes it off whatever holds it
/// and puts it back, inactive, under its pool.
/// </summary>
public class PooledGameObject : MonoBehaviour
{
	public Transform pool;

	public void ReturnToPool()
	{
		gameObject.SetActive(false);
		transform.parent = pool;
	}
}

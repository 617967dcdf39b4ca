/*
 * OnEnable and OnDisable keep each enabled manager in a shared static list. A caller passes the
 * current centre to UpdateCenters, which tops every manager up to count props picked at random
 * from prefabs. It also relocates any prop whose horizontal distance from that centre exceeds
 * radius. MoveAllOffset shifts every spawned prop of every manager by the same vector.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps count props of an endless level spawned within radius of the centre: props left too far
/// behind are moved to a new random place near the centre.
/// </summary>
public class PrefabSpawnManager : MonoBehaviour
{
	static readonly List<PrefabSpawnManager> managers = new List<PrefabSpawnManager>();

	public GameObject[] prefabs = new GameObject[0];
	public int count = 10;
	public float radius = 100f;

	readonly List<GameObject> spawned = new List<GameObject>();
	Vector3 center;

	void OnEnable()
	{
		managers.Add(this);
	}

	void OnDisable()
	{
		managers.Remove(this);
	}

	public static void UpdateCenters(Vector3 center)
	{
		// Destroyed managers are pruned before each pass.
		managers.RemoveAll(m => !m);
		foreach (PrefabSpawnManager manager in managers)
		{
			manager.UpdateCenter(center);
		}
	}

	public static void MoveAllOffset(Vector3 offset)
	{
		managers.RemoveAll(m => !m);
		foreach (PrefabSpawnManager manager in managers)
		{
			foreach (GameObject prop in manager.spawned)
			{
				if (prop)
				{
					prop.transform.position += offset;
				}
			}
		}
	}

	void UpdateCenter(Vector3 newCenter)
	{
		center = newCenter;
		// Props destroyed elsewhere are dropped here, so the top-up below replaces them.
		spawned.RemoveAll(prop => !prop);
		// An empty prefabs array ends the loop, which leaves spawned empty.
		while (spawned.Count < count && prefabs.Length > 0)
		{
			spawned.Add(Instantiate(prefabs[Random.Range(0, prefabs.Length)], RandomPlace(), Quaternion.identity) as GameObject);
		}
		foreach (GameObject prop in spawned)
		{
			Vector3 fromCenter = prop.transform.position - center;
			// Only horizontal distance counts; the height difference is ignored.
			fromCenter.y = 0f;
			if (fromCenter.magnitude > radius)
			{
				prop.transform.position = RandomPlace();
			}
		}
	}

	Vector3 RandomPlace()
	{
		float angle = Random.Range(0f, 2f * Mathf.PI);
		// The square root of a uniform value spreads points evenly over the disc's area. For
		// example, half of all points land beyond radius × 0.707, not beyond radius / 2.
		float distance = radius * Mathf.Sqrt(Random.Range(0f, 1f));
		// New props take this manager's own height, not the centre's.
		return new Vector3(center.x + Mathf.Cos(angle) * distance, transform.position.y, center.z + Mathf.Sin(angle) * distance);
	}
}

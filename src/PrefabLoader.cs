/*
 * Awake calls Reload, which reads the prefab name that PrefabSelection stored for resourcesPath,
 * loads that prefab from Resources and instantiates it at this object's pose. Calling Reload again
 * swaps the tracked instance for a fresh one.
 */
using UnityEngine;

/// <summary>
/// Places an instance of the prefab selected for resourcesPath (see PrefabSelection) at this
/// object, falling back to defaultPrefabName.
/// </summary>
public class PrefabLoader : MonoBehaviour
{
	public string resourcesPath = "RaceCars/";
	public string defaultPrefabName = "AmbulanceV2";

	public GameObject prefabInstance { get; protected set; }

	protected virtual void Awake()
	{
		Reload();
	}

	public virtual void Reload(bool transferPosition = false, bool transferEulers = false)
	{
		string prefabName = PrefabSelection.GetSelectedPrefabName(resourcesPath, defaultPrefabName);
		GameObject prefab = Resources.Load<GameObject>(resourcesPath + prefabName);
		// An unknown saved name falls back to the default prefab. If that is missing too, Reload
		// returns early and any existing instance stays in place.
		if (prefab == null)
		{
			Debug.LogError("PrefabLoader: no prefab '" + resourcesPath + prefabName + "', loading the default.");
			prefab = Resources.Load<GameObject>(resourcesPath + defaultPrefabName);
		}
		if (prefab == null)
		{
			Debug.LogError("PrefabLoader: no default prefab '" + resourcesPath + defaultPrefabName + "'");
			return;
		}

		Vector3 position = transform.position;
		Quaternion rotation = transform.rotation;
		// The transfer flags let the replacement keep the old instance's position or rotation
		// instead of taking this object's.
		if (prefabInstance)
		{
			if (transferPosition)
			{
				position = prefabInstance.transform.position;
			}
			if (transferEulers)
			{
				rotation = prefabInstance.transform.rotation;
			}
			// Destroy takes effect at the end of the frame, so the old and new instances briefly
			// coexist.
			Destroy(prefabInstance);
		}
		prefabInstance = Instantiate(prefab, position, rotation) as GameObject;
	}
}

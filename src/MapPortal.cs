/*
 * Turns this portal into a scene exit for the player. The player's rigidbody entering its trigger,
 * or a direct DoPortalTransition call, saves the portal's name in PlayerPrefs under a key tied to
 * the current level. It also moves the player's starting location to the first child's transform.
 * Then it either shows activationObject or frames the camera and fades to nextSceneName after
 * three seconds. Tapping markerButton makes this the map's target portal.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml.XPath;
using System.Text;

public class MapPortal : MonoBehaviour {
	
	public Vector3 returnPosition {
		get { return transform.GetChild(0).position; }
	}
	public Vector3 returnEulers {
		get { return transform.GetChild(0).eulerAngles; }
	}

	public GameObject activationObject;
	public ButtonIn3D markerButton;
	
	public const string saveKeyPrefix = "LastPortalUsed";
	private bool isTransitioning = false;
	
	public string nextSceneName = "CarWashScene";

	public Texture mapMarkerTexture {
		get { return markerButton.GetComponent<Renderer>().material.mainTexture; }
	}
	/// <summary>
	/// The key is the prefix plus the loaded level's name, so a level called Town stores under
	/// LastPortalUsedTown. SaveKeyForLevel builds the same form for any level.
	/// </summary>
	static string saveKey {
		get { return saveKeyPrefix + Application.loadedLevelName; }
	}
	public static string lastSavedPortalForThisLevel {
		get { return PlayerPrefs.GetString (saveKey); }
	}

	void SavePortal (string name) {
		PlayerPrefs.SetString (saveKey, name);
		CarLoader.playerGameObject.GetComponent<CarPlayerController>().SetStartingLocation(returnPosition, returnEulers);
	}
	public static void SavePortalForLevel (string name, string levelName) {
		PlayerPrefs.SetString(SaveKeyForLevel(levelName), name);
	}
	static string SaveKeyForLevel (string levelName) {
		return saveKeyPrefix + levelName;
	}
	

	void Update () {
		if (markerButton.IsTapped(false)) {
			MainMapController.SetTargetPortal(this);
		}
	}
	
	void OnTriggerEnter (Collider otherCollider) {
		if (isTransitioning) { return; }
		if (!otherCollider.attachedRigidbody) { return; }
		if (otherCollider.tag == "ProximityCollider") { return; }
		if (otherCollider.attachedRigidbody.gameObject.tag == "Player") {
			DoPortalTransition();
		}
	}

	public void DoPortalTransition () {
		if (isTransitioning) { return; }
		if (!gameObject.activeSelf) { return; }
		StartCoroutine (DoPortalTransitionThread ());
	}
	IEnumerator DoPortalTransitionThread () {
		// An activation object that is already showing ends the coroutine before anything is
		// saved.
		if (activationObject && activationObject.activeSelf) {
			isTransitioning = false;
			yield break;
		}
		SavePortal (name);
		if (activationObject) {
			activationObject.SetActive (true);
			// The flag stays false, so the portal can fire again.
			isTransitioning = false;
		} else {
			isTransitioning = true;
			// The camera target is the midpoint between player and portal. A player at (0,0,0) and
			// a portal at (10,0,20) give (5,0,10), which is raised to (5,15,10).
			Vector3 targetPosition = CarLoader.playerGameObject.transform.position + ((transform.position - CarLoader.playerGameObject.transform.position) / 2f);
			targetPosition.y += 15f;
			MainMapController.SetCameraOverview (targetPosition, transform);
			yield return new WaitForSeconds (3f);
			SceneTransitionManager.StartFadeToNextScreen(nextSceneName, false);
		}
	}

}

/*
 * Plays an array of camera scenes in order, each active for its sceneDuration measured from
 * Time.time. Optional fade-ins and fade-outs run through CameraFade. After the last scene it loads
 * a named level through LoadWithIndicator, and currentScene equal to the array length marks the
 * sequence as finished.
 */
using UnityEngine;

public class CinematicController : MonoBehaviour {
	[System.Serializable]
	public class CinematicScene {
		public GameObject camera;
		public float sceneDuration;
		public float fadeInDuration;
		public float fadeOutDuration;
	};

	public CinematicScene[] sceneArray;
	public string LevelNameToLoadOnFinish;
	
	private int currentScene = 0;
	private float sceneStartTime;
	
	private bool hasFadedOut = false;
	
	// Use this for initialization
	void Start () {
		for (int i = 0; i < sceneArray.Length; i++) {
			sceneArray[i].camera.SetActive(false);
		}
		
		// Needs at least one scene in the array.
		ActivateCamera(currentScene);
	}
	
	private void ActivateCamera(int i) {
		sceneArray[i].camera.SetActive(true);
		sceneStartTime = Time.time;
		sceneArray[i].camera.SendMessage("StartCinematic", SendMessageOptions.DontRequireReceiver);
		
		currentScene = i;
		
		// A zero fade-in duration skips the fade; the hasFadedOut reset lets the new scene start
		// its own fade-out.
		if (sceneArray[i].fadeInDuration != 0) {
			CameraFade.StartAlphaFade(Color.black, true, sceneArray[i].fadeInDuration);
		}		
		hasFadedOut = false;
	}
	
	private void DeactivateCamera(int i) {
		sceneArray[i].camera.SendMessage("EndCinematic", SendMessageOptions.DontRequireReceiver);
		sceneArray[i].camera.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
		
		if (currentScene == sceneArray.Length) {
			return;
		}
		float timeInScene = Time.time - sceneStartTime;
		
		if (sceneArray[currentScene].fadeOutDuration != 0) {
			// Example: with sceneDuration 5 and fadeOutDuration 1, the fade-out starts after 4
			// seconds and is given 2.1 seconds to run.
			if (timeInScene > sceneArray[currentScene].sceneDuration - sceneArray[currentScene].fadeOutDuration) {
				if (!hasFadedOut) {
					hasFadedOut = true;
					CameraFade.StartAlphaFade(Color.black, false, sceneArray[currentScene].fadeOutDuration * 2.1f);
				}
			}
		}
		
		if (timeInScene >= sceneArray[currentScene].sceneDuration) {
			currentScene++;
			if (currentScene == sceneArray.Length) {
				if (LevelNameToLoadOnFinish != string.Empty) {
					LoadWithIndicator.Load(LevelNameToLoadOnFinish);
				}
			}
			else {
				// Activates only the new scene's camera and deactivates any other camera that is
				// still active.
				for (int i =0; i < sceneArray.Length; i++) {
					
					if (i == currentScene) {
						ActivateCamera(i);
					}
					else if (sceneArray[i].camera.activeInHierarchy) {
						DeactivateCamera(i);
					}
				}
			}
				
		}
	}
}

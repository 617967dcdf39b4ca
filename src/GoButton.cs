using UnityEngine;

public class GoButton : MonoBehaviour {

	public string nextSceneName = "MapScene";
	
	void Update () {
		// control - go to map scene
		if (GetComponent<Button2D>().IsTapped () || 
			Input.GetKeyDown(KeyCode.JoystickButton0)) {
			SceneTransitionManager.StartFadeToNextScreen("MapScene", false);
		}
	}
}

using UnityEngine;

/// <summary>
/// Survives scene loads and keeps the previous level name so Escape can go back, or quit when on
/// the title scene.
/// </summary>
public class BackButtonSingleton : MonoBehaviour {
	private static string lastLevelName;
	private static string currentLevelName;
	private static string titleLevelName;
	
	private static BackButtonSingleton instance = null;
	public static BackButtonSingleton Instance 
	{
		get { return instance; }
	}

	void Awake() {
		// Any later copy created when a scene containing it reloads is destroyed, so only the
		// first instance tracks levels.
		if (instance != null && instance != this) {
			Destroy(gameObject);
			return;
		}
		
		// The scene loaded when the first instance wakes is treated as the title from then on.
		currentLevelName = titleLevelName = Application.loadedLevelName;
		
		instance = this;
		DontDestroyOnLoad(gameObject); 
	}
	
	void OnLevelWasLoaded(int level) {
		// The name moves to lastLevelName before currentLevelName is overwritten, so back always
		// targets the scene before the current one.
		if (currentLevelName != string.Empty) {
			lastLevelName = currentLevelName;
		}
		currentLevelName = Application.loadedLevelName;
	}
	
	void Update () {
		if (Input.GetKeyDown(KeyCode.Escape)) {
			if (Application.loadedLevelName == titleLevelName) {
				// quit app
				Application.Quit();
			}
			else {
				// return back
				LoadWithIndicator.Load (lastLevelName);
			}
		}
	}
	
}

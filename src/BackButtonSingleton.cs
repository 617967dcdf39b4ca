using UnityEngine;

/// <summary>
/// Survives scene loads and keeps the earlier level names so Escape can go back step by step, or
/// quit when on the title scene.
/// </summary>
public class BackButtonSingleton : MonoBehaviour {
	private static string lastLevelName;
	private static string currentLevelName;
	private static string titleLevelName;
	private static System.Collections.Generic.Stack<string> earlierLevelNames = new System.Collections.Generic.Stack<string>();
	private static bool isGoingBack;
	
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
		// targets the scene before the current one; going back takes the one before that.
		if (isGoingBack) {
			isGoingBack = false;
			lastLevelName = earlierLevelNames.Count > 0 ? earlierLevelNames.Pop() : null;
		}
		else if (currentLevelName != string.Empty) {
			earlierLevelNames.Push(lastLevelName);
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
				isGoingBack = true;
			}
		}
	}
	
}

/*
 * Loads a level by name while the handheld activity indicator spins. On first use it creates a
 * persistent host object that runs the loading coroutine and stops the indicator when the new
 * level arrives.
 */
using UnityEngine;
using System.Collections;
using Assets.Scripts.Utility;

public class LoadWithIndicator : MonoBehaviour {
    static LoadWithIndicator instance;

    public static void Load(string levelName) {
        if (instance == null) {
            GameObject go = new GameObject();
            go.name = "LoadWithIndicatorInstance";
            go.AddComponent<LoadWithIndicator>();
            instance = go.GetComponent<LoadWithIndicator>();
            DontDestroyOnLoad(go);
        }

        instance.StartCoroutine(LoadThread(levelName));
    }

    private static IEnumerator LoadThread(string levelName) {
        Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Large);
        Handheld.StartActivityIndicator();

        // The short wait lets at least one frame pass, so the indicator starts before the level
        // load begins.
        yield return new WaitForSeconds(0.01f);
        
        Application.LoadLevel(levelName);
    }

    /// <summary>
    /// Stops the activity indicator once the level has loaded.
    /// </summary>
    void OnLevelWasLoaded(int level) {
        Handheld.StopActivityIndicator();
    }
}

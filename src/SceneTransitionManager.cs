using UnityEngine;

/// <summary>
/// Fades the screen out and loads the next scene. The free edition passes the ad scene first,
/// which goes on to the scene stored under PostAdScene. One transition at a time: the object
/// lives until the next scene has loaded, and calls made meanwhile are ignored.
/// </summary>
public class SceneTransitionManager : MonoBehaviour
{
	const string AdSceneName = "AdScene";
	const string PostAdSceneKey = "PostAdScene";
	const float fadeDuration = 0.5f;

	static SceneTransitionManager current;
	string nextSceneName;

	public static void StartFadeToNextScreen(string sceneName, bool skipAdScene = false)
	{
		if (current)
		{
			return;
		}

		string target = sceneName;
		if (!skipAdScene && FreeVsPaidManager.isFreeVersion)
		{
			PlayerPrefs.SetString(PostAdSceneKey, sceneName);
			target = AdSceneName;
		}

		current = new GameObject("SceneTransitionManager").AddComponent<SceneTransitionManager>();
		current.nextSceneName = target;
		CameraFade.StartAlphaFade(Color.black, false, fadeDuration, 0f, current.LoadNextScene);
	}

	void LoadNextScene()
	{
		if (this && nextSceneName != null)
		{
			Application.LoadLevel(nextSceneName);
			nextSceneName = null;
		}
	}
}

/*
 * Runs the splash screen. It starts a CameraFade from black, and about four seconds after the
 * first Update it moves to NextLevelName. It goes either through SceneTransitionManager's fade
 * with an activity indicator or through LoadWithIndicator.
 */
using UnityEngine;

public class SplashSceneController : MonoBehaviour
{
    private bool hasFaded;
    private bool isRunning;
    private float startTime;
    private float fadeOutTime = 4f;
    public bool fadeOut = true;
    public string NextLevelName = "IntroScene";

    private void Start()
    {
        Camera.main.transparencySortMode = TransparencySortMode.Perspective;
        Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Large);
        CameraFade.StartAlphaFade(Color.black, isFadeIn: true, 2f, 0f);
    }

    private void Update()
    {
        // The timer starts on the first Update rather than in Start.
        if (!isRunning)
        {
            isRunning = true;
            startTime = Time.time;
        }
        // hasFaded makes the transition fire once while Update keeps running.
        if (!hasFaded && Time.time - startTime > fadeOutTime)
        {
            hasFaded = true;
            if (fadeOut)
            {
                Handheld.StartActivityIndicator();
                SceneTransitionManager.StartFadeToNextScreen(NextLevelName);
            }
            else
            {
                LoadWithIndicator.Load(NextLevelName);
            }
        }
    }
}

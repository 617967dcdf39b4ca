using UnityEngine;
using System.Collections;

public class CameraFade : MonoBehaviour { 
	#region PublicVars
	public GUIStyle backgroundStyle = new GUIStyle();		// Style for background tiling
	public Texture2D fadeTexture;							// 1x1 pixel that gets scaled up
	public Color currentScreenOverlayColor = new Color(0,0,0,0);// default starting color
	public Color targetScreenOverlayColor 	= new Color(0,0,0,0);	// default targetColor
	public Color deltaColor = new Color(0,0,0,0);			// the delta-color is basically the "speed / second" at which the current color should change
	public int fadeGUIDepth = -1000;						// make sure this texture is drawn on top of everything
	public float fadeDelay;
	public System.Action onFadeFinish;
	#endregion

	private static CameraFade mInstance = null;
	private static bool hasFinishedFade = false;
	private static bool isClearing = false;


	#region StaticVars
	/// <summary>
	/// The first access finds an existing instance or creates one, so static calls work with no
	/// object placed in the scene.
	/// </summary>
	private static CameraFade instance
	{
		get
		{
			if (mInstance == null)
			{
				mInstance = FindObjectOfType(typeof(CameraFade)) as CameraFade;
				if (mInstance == null)
				{
					mInstance = new GameObject("CameraFade").AddComponent<CameraFade>();
				}
			}
			return mInstance;
		}
	}

	#endregion

	void Awake()
	{
		if (mInstance == null)
		{
			//If I am the first instance, make me the Singleton
			mInstance = this;
			instance.init();
		}
	}
	
	public void init()
	{
		// Setup the texture and style
		instance.fadeTexture = new Texture2D(1,1);
		instance.backgroundStyle.normal.background = instance.fadeTexture;
	}
	

	void OnGUI ()
	{
		if (hasFinishedFade) {
			SetScreenOverlayColor (instance.targetScreenOverlayColor);
		}
		else if (!hasFinishedFade && Time.realtimeSinceStartup > instance.fadeDelay) {
			// delta time because we want it to change regardless of framerate, and this is updated independent of time.
			Color fadeDelta = instance.deltaColor * Time.deltaTime;
			// The fade ends once the remaining alpha gap is smaller than one frame's step, which
			// avoids overshooting the target.
			if (Mathf.Abs(instance.currentScreenOverlayColor.a - instance.targetScreenOverlayColor.a) < Mathf.Abs(fadeDelta.a) ) {
				hasFinishedFade = true;
			}
			else
			{
				SetScreenOverlayColor(instance.currentScreenOverlayColor + (instance.deltaColor * Time.deltaTime));
			}
			if (hasFinishedFade) {
				SetScreenOverlayColor (instance.targetScreenOverlayColor);

				// A fade to full opacity clears the cameras before the callback; any other fade
				// calls back at once.
				if (instance.targetScreenOverlayColor.a == 1) {
					ClearCameras ();
				}
				else {
					if (instance.onFadeFinish != null) {
						instance.onFadeFinish ();
					}
				}
			}
		}
		
		// Once alpha reaches 0, nothing is drawn.
		if (currentScreenOverlayColor.a > 0) {
			GUI.depth = instance.fadeGUIDepth;
			// The rectangle extends past the screen edges to avoid gaps at the borders.
			GUI.Label( new Rect(-10, -10, Screen.width + 10, Screen.height + 10), instance.fadeTexture, instance.backgroundStyle );
		}
	}

	private void ClearCameras() {
		// Starts at most one clearing pass per fade; StartAlphaFade resets the flag.
		if (!isClearing) {
			isClearing = true;
			StartCoroutine (ClearCamerasThread());
		}
	}

	private IEnumerator ClearCamerasThread() {
		// Reset the graphics buffer to avoid ghosting issues
		
		
		yield return new WaitForEndOfFrame();
		yield return new WaitForFixedUpdate();
		
		
		Camera[] cameraArray = FindObjectsOfType<Camera>();
		
		foreach (Camera camera in cameraArray) {
			camera.clearFlags = CameraClearFlags.SolidColor;
			
			camera.backgroundColor = instance.targetScreenOverlayColor;
			
			// Cameras render only a solid background in the overlay colour while the overlay is
			// removed, which hides the switch.
			camera.cullingMask = 0;
		}
		
		yield return new WaitForEndOfFrame();
		yield return new WaitForFixedUpdate();
		
		yield return new WaitForEndOfFrame();
		yield return new WaitForFixedUpdate();
		
		//This is the end of recieving a blackout/color overlay
		//We can now clear the overlay to allow the background camera to come back into play
		instance.targetScreenOverlayColor = new Color(0,0,0,0);
		SetScreenOverlayColor(new Color(0,0,0,0));
		
		if (instance.onFadeFinish != null) {
			instance.onFadeFinish();
		}
	}

	private static void SetScreenOverlayColor(Color newScreenOverlayColor)
	{
		instance.currentScreenOverlayColor = newScreenOverlayColor;
		instance.fadeTexture.SetPixel(0,0,instance.currentScreenOverlayColor);
		instance.fadeTexture.Apply();
	}

	/// <summary>
	/// Static function that kicks off the fade process
	/// </summary>
	public static void StartAlphaFade( Color newScreenOverlayColor, bool isFadeIn, float fadeDuration, float fadeDelay = -1, System.Action OnFadeFinish = null)
	{
		hasFinishedFade = false;
		isClearing = false;

		// A zero or negative duration sets the colour at once and holds it as a finished fade. No
		// callback is stored.
		if (fadeDuration <= 0)
		{
			instance.targetScreenOverlayColor = newScreenOverlayColor;
			SetScreenOverlayColor(newScreenOverlayColor);
			hasFinishedFade = true;
		}
		else
		{
			// A fade started without a callback replaces the one of an earlier fade.
			instance.onFadeFinish = OnFadeFinish;

			if (fadeDelay > 0) {
				instance.fadeDelay = Time.realtimeSinceStartup + fadeDelay;
			}
			else {
				// A time in the past means no delay.
				instance.fadeDelay = -100;
			}

			if (isFadeIn)
			{
				instance.targetScreenOverlayColor = new Color(newScreenOverlayColor.r,
				                                              newScreenOverlayColor.g,
				                                              newScreenOverlayColor.b,0);
				SetScreenOverlayColor(newScreenOverlayColor);
			}
			else
			{
				instance.targetScreenOverlayColor = newScreenOverlayColor;
				SetScreenOverlayColor( new Color(newScreenOverlayColor.r,
				                                 newScreenOverlayColor.g,
				                                 newScreenOverlayColor.b,0));
			}
			// Change per second. For example, alpha going from 0 to 1 over 2 s gives 0.5 per
			// second.
			instance.deltaColor = (instance.targetScreenOverlayColor - instance.currentScreenOverlayColor) / fadeDuration;
		}
	}

	private void Die()
	{
		mInstance = null;
		GameObject.Destroy(gameObject);
	}

	void OnApplicationQuit()
	{
		mInstance = null;
	}
}

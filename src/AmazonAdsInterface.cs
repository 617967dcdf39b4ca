/*
 * A Unity component that acts as one lasting bridge between the game and the AmazonAds plugin. The
 * first instance to wake becomes the shared instance and survives scene loads. It starts the
 * plugin with either the test id or a platform-specific app id, then hooks static callbacks onto
 * the AmazonAdListener events; any later copy destroys itself. The callbacks record banner and
 * interstitial state in static properties and a status string, which other code reads when calling
 * ShowInterstitialAd, ShowBannerAds and RemoveAllAds. When showDebug is on, OnGUI draws the status
 * and test buttons.
 */
using UnityEngine;

public class AmazonAdsInterface : MonoBehaviour 
{
	
	/// <summary>
	/// Controls the status logs in Init and the whole OnGUI panel; the handler setup and clearing
	/// methods log whether or not it is set.
	/// </summary>
	public bool showDebug;
	public bool useTestAds;
	
	/// <summary>
	/// Used on every platform except the iPhone player, where iosAppId replaces it; both are
	/// ignored when useTestAds is set.
	/// </summary>
	public string appId;
	public string iosAppId;
	
	/// <summary>
	/// Static, so it is shared by all instances. The first Init sets it and nothing resets it, so
	/// every later instance takes the duplicate path. RemoveAllAds also checks it.
	/// </summary>
	private static bool isInitialized = false;
	public static AmazonAdsInterface instance { get; private set; }
	public static string status { get; private set; }
	/// <summary>
	/// Becomes true when an interstitial is dismissed or fails to load, or when ShowInterstitialAd
	/// finds nothing loaded. It becomes false on init and when a show starts, so callers can poll
	/// it to wait for an interstitial to finish.
	/// </summary>
	public static bool isInterstitialAdComplete { get; private set; }
	public static bool isInterstitialLoaded { get; private set; }
	/// <summary>
	/// Set by a banner expand and cleared by either a banner or an interstitial collapse.
	/// </summary>
	public static bool isAdExpanded { get; private set; }

	void Awake () 
	{
		//Ads should persist in the mean time while they're being enabled on a given scene.
		//This applies to the main game scene when pause is selected.
		Init ();
	}
	
	void OnLevelWasLoaded ()
	{
		// The handlers are static methods, and += on an event adds another copy each time.
		// Removing them first keeps exactly one subscription per event after every scene load.
		if (isInitialized) 
		{
			ClearEventHandlers ();
		}
		
		SetupEventHandlers ();
	}

	void Init ()
	{
		if (!isInitialized) 
		{
			isInitialized = true;
			
			instance = this;
			// Keeps this object, and the static instance that points to it, alive across scene
			// changes.
			DontDestroyOnLoad(gameObject);
			
			if (showDebug)
			{
				status = "AmazonAdsInterface New initialization FIRST INSTANCE: " + gameObject.GetInstanceID ();
				Debug.Log (status);
			}
		} 
		
		else 
		{
			// Destroy takes effect later, so the return below is what stops a duplicate from
			// starting the plugin again or adding handlers.
			Destroy (gameObject);
			
			if (showDebug)
			{
				status = "AmazonAdsInterface New initialization DUPLICATE INSTANCE: " + gameObject.GetInstanceID ();
				Debug.Log (status);
			}
			
			return;
		}
		
		AmazonAdsInterface.isInterstitialAdComplete = false;
		AmazonAdsInterface.isInterstitialLoaded = false;
			
		// Only logs; initialization still goes ahead.
		if (AmazonAds.hasInitialized)
		{
			Debug.LogError ("Amazon Ads Interface error: duplicate initialization.");
		}
		
		if (useTestAds) 
		{
			// Test mode sends a fixed sample id, and its last two flags are the reverse of the
			// live call's.
			AmazonAds.init("sample-app-v1_pub-2", true, true, false);
		} 

		else 
		{
			string app = appId;
			
			if (Application.platform == RuntimePlatform.IPhonePlayer)
			{
				app = iosAppId;
			}
			
			AmazonAds.init (app, true, false, true);
		}
		
		SetupEventHandlers ();
	}

	public void ClearEventHandlers ()
	{
		status = "AmazonAdsInterface Clear Event Hendlers";
		Debug.Log (status);
		
		AmazonAdListener.BannerAdLoaded -= BannerAdLoaded;
		AmazonAdListener.BannerFailedToLoadAd -= BannerFailedToLoadAd;
		AmazonAdListener.BannerAdExpanded -= BannerAdExpanded;
		AmazonAdListener.BannerAdCollapsed -= BannerAdCollapsed;
		AmazonAdListener.BannerAdDismissed -= BannerAdDismissed;
		AmazonAdListener.BannerAdResized -= BannerAdResized;
		
		AmazonAdListener.InterstitialAdLoaded -= InterstitialAdLoaded;
		AmazonAdListener.InterstitialAdDismissed -= InterstitialAdDismissed;
		
		AmazonAdListener.InterstitialFailedToLoadAd -= InterstitialFailedToLoadAd;
		AmazonAdListener.InterstitialAdExpanded -= InterstitialAdExpanded;
		AmazonAdListener.InterstitialAdCollapsed -= InterstitialAdCollapsed;
		AmazonAdListener.InterstitialAdResized -= InterstitialAdResized;
	}
	
	public void SetupEventHandlers ()
	{
		//These event handlers will basically keep track of interaction on whether or not ads should display allowing us to do things concurrently.
		//This is mainly used for pausing or removing ads on certain events.
		
		status = "AmazonAdsInterface Setup Event Hendlers";
		Debug.Log (status);
		
		//Banner Ads
		AmazonAdListener.BannerAdLoaded += BannerAdLoaded;
		AmazonAdListener.BannerFailedToLoadAd += BannerFailedToLoadAd;
		AmazonAdListener.BannerAdExpanded += BannerAdExpanded;
		AmazonAdListener.BannerAdCollapsed += BannerAdCollapsed;
		AmazonAdListener.BannerAdDismissed += BannerAdDismissed;
		AmazonAdListener.BannerAdResized += BannerAdResized;
		
		//Intersitital Ads
		AmazonAdListener.InterstitialAdLoaded += InterstitialAdLoaded;
		AmazonAdListener.InterstitialAdDismissed += InterstitialAdDismissed;
		
		AmazonAdListener.InterstitialFailedToLoadAd += InterstitialFailedToLoadAd;
		AmazonAdListener.InterstitialAdExpanded += InterstitialAdExpanded;
		AmazonAdListener.InterstitialAdCollapsed += InterstitialAdCollapsed;
		AmazonAdListener.InterstitialAdResized += InterstitialAdResized;
	}

	//Event callback functions below here: these can call delegate functions that will be set in the actual ad classes
	//This will allow us to fire specific events accounting for screen transitions between scenes/menus/pause/etc...
	//These can have short circut checks based on current game state rather than the initial setup or creation of delegates.
	
	//Banner Ads
	public static void BannerAdLoaded(string message )
	{
		Debug.Log("onAdLoaded: " + message);
		
		status = "AmazonAdsInterface Banner Ad Done Loading";
	}
	
	public static void BannerFailedToLoadAd(string message )
	{
		Debug.LogError("Banner FailedToLoadAd: " + message);
		
		status = "AmazonAdsInterface Banner Ad Load Failed";
	}

	public static void BannerAdExpanded( string message )
	{	
		isAdExpanded = true;
		Debug.Log ("AmazonAdsInterface Banner AdExpanded: " + message );
	}
	
	public static void BannerAdCollapsed( string message )
	{
		isAdExpanded = false;
		Debug.Log ("AmazonAdsInterface Banner AdCollapsed: " + message );
	}
	
	public static void BannerAdDismissed( string message )
	{
		Debug.Log ("AmazonAdsInterface Banner AdDismissed: " + message );
	}
	
	public static void BannerAdResized( string message )
	{
		Debug.Log ("AmazonAdsInterface Banner AdResized: " + message );
	}
	
	//Interstitial Ads
	public static void InterstitialAdLoaded( string message )
	{
		// The plugin sets isInterstitialLoaded only through this callback, and ShowInterstitialAd
		// refuses to show anything until it is true.
		Debug.LogError ("AmazonAdsInterface onInterstitialAdLoaded: " + message );
		isInterstitialLoaded = true;
		
		status = "AmazonAdsInterface Interstitial Ad Loaded";
	}
		
	public static void InterstitialAdDismissed( string message )
	{
		// Dismissal marks the ad finished and clears the loaded flag, so a new load is needed
		// before the next show.
		isInterstitialAdComplete = true;
		Debug.Log ("AmazonAdsInterface Intersitital Ad Dismissed: " + message );
		isInterstitialLoaded = false;
	}
	
	public static void InterstitialFailedToLoadAd( string message )
	{
		isInterstitialAdComplete = true;
		Debug.Log ("AmazonAdsInterface InterstitialFailedToLoadAd: " + message );
		
		status = "Interstitial Ad Load Failed";
		isInterstitialLoaded = false;
	}
	
	public static void InterstitialAdExpanded( string message )
	{
		Debug.Log ("AmazonAdsInterface InterstitialAdExpanded: " + message );
	}
	
	public static void InterstitialAdCollapsed( string message )
	{
		isAdExpanded = false;
		Debug.Log ("AmazonAdsInterface InterstitialAdCollapsed: " + message );
	}
	
	public static void InterstitialAdResized( string message )
	{
		Debug.Log ("AmazonAdsInterface InterstitialAdResized: " + message );
	}

	//========================//
	//Simple OnGUI Test Buttons
	//========================//
	
	void OnGUI()
	{
		if (showDebug) 
		{
			// The status is drawn twice, first in black and then in white 2 pixels up and left, so
			// the black copy acts as a shadow.
			GUI.color = new Color (0.0f, 0.0f, 0.0f, 1);
			GUI.Label (new UnityEngine.Rect (60, Screen.height / 2, 2000, 40), status);
		
			GUI.color = new Color (1.0f, 1.0f, 1.0f, 1);
			GUI.Label (new UnityEngine.Rect (58, Screen.height / 2 - 2, 2000, 40), status);
		
			// Scales the buttons below from a 320x480 layout to the real screen; for example, on
			// 640x960 every rect is doubled. A 0-degree rotation leaves the orientation unchanged.
			GUI.matrix = Matrix4x4.TRS (Vector3.zero, Quaternion.AngleAxis (0, new Vector3 (1, 1, 1)), new Vector3 (Screen.width / 320.0f, Screen.height / 480.0f, 1.0f));
		
			if (GUI.Button (new Rect (60, 50, 200, 40), "Load Banner Ad")) 
			{
				AmazonAds.showBannerAd (AmazonAds.ADSIZE.ADSIZE_728_90, AmazonAds.SCREENPOS.SCREENPOSTION_BOTTOM_CENTER, 20000);//Size and Placement
				status = "Loading Banner Ad";
			} 
		
			else if (GUI.Button (new Rect (60, 100, 200, 40), "Dismiss Banner Ad")) 
			{
				RemoveAllAds ();
				status = "All ads removed";
			} 
		
			else if (GUI.Button (new Rect (60, 150, 200, 40), "Load Interstitial")) 
			{
				AmazonAds.loadInterstitialAd (20000);
			
				// Only the load callback sets the flag to true, so right after the request it
				// still reflects any earlier load.
				if (isInterstitialLoaded) 
				{
					status = "Interstitial Ad Loaded";
				} 
		
				else 
				{
					status = "Loading Interstitial Ad";
				}
			}
		
			else if (GUI.Button (new Rect (60, 200, 200, 40), "Show Interstitial")) 
			{
				AmazonAds.showInterstitialAd ();
			
				if (isInterstitialLoaded) 
				{
					isInterstitialLoaded = false;
					status = "Showing LOADED interstitial ad";
				} 
			
				else 
				{
					status = "Interstitial Ad Not Shown\n(Ad Must Be Loaded First)";
				}
			}
		}
	}

	//==========================//
	//Methods to call from sub UI on screen load event.
	//==========================//


	public static bool ShowInterstitialAd ()
	{
		// Returns false without calling the plugin, and marks the ad complete so a caller waiting
		// on completion moves on at once.
		if (!isInterstitialLoaded) 
		{
			isInterstitialAdComplete = true;
			status = "AmazonAdsInterface ShowInterstitialAd called before load could complete.";
			return false;
		}
		
		// Clearing the flag before the show means another call returns false until a new load
		// callback arrives.
		isInterstitialAdComplete = false;
		isInterstitialLoaded = false;
		
		AmazonAds.showInterstitialAd();
		return true;
	}

	public static void ShowBannerAds ()
	{
		//Weird divide not working properly with straight variable use, setting to a float wins the game.
		
		if ((float)Screen.width / Screen.height < 16.0f / 9.0f) 
		{
			AmazonAds.showBannerAd (AmazonAds.ADSIZE.ADSIZE_480_75, AmazonAds.SCREENPOS.SCREENPOSTION_BOTTOM_CENTER, 20000);//Size and Placement
		} 
		
		else 
		{
			AmazonAds.showBannerAd (AmazonAds.ADSIZE.ADSIZE_728_90, AmazonAds.SCREENPOS.SCREENPOSTION_BOTTOM_CENTER, 20000);//Size and Placement
		}
	}

	public static void RemoveAllAds ()
	{
		// Both this component and the plugin must have started, so removal is skipped before
		// initialization.
		if (isInitialized && AmazonAds.hasInitialized) 
		{
			AmazonAds.removeAds ();
		}
	}
}

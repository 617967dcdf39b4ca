/*
 * Runs an upsell screen that sits between scenes and checks a few things each frame. It refreshes
 * the price label, lets the player skip to the scene stored under "PostAdScene", and lets them buy
 * by holding the unlock button. A skip shows an interstitial only once the static visit count
 * reaches adScenesBeforeInterstitial. While that ad is up, all button handling is bypassed until
 * the ad completes or 15 seconds pass. Paid builds are sent on to the next scene.
 */
using UnityEngine;

public class AdSceneManager : MonoBehaviour
{
	public 			ButtonIn3D		unlockButton;
	public TextMesh parentGateMessage;
	public 			ButtonIn3D		noButton;
	public IapInterface iapInterface;
	public GameObject purchaseResultOverlay;
	public TextMesh cost;
	/// <summary>
	/// Static, so it counts every load of this scene during the app session rather than per
	/// instance.
	/// </summary>
	private static 	int 			adSceneShowCount = 0; 
	public 			int 			adScenesBeforeInterstitial;
	private 		bool 			isInterstitialAdShowing = false;
	private 		float 			interstitialShowStartTime = 0f;
	private 		float			parentGateHoldTime = 0.0f;
	private 		bool			hasAttemptedPurchase = false;

	void Start()
	{
		// With adScenesBeforeInterstitial at 3, the first two visits skip straight on and the
		// third and later visits try an interstitial.
		adSceneShowCount++;
		
		if( !AmazonAdsInterface.isInterstitialLoaded )
			AmazonAds.loadInterstitialAd(20000);
		
		if( FreeVsPaidManager.isFreeVersion )
		{
			AmazonAdsInterface.ShowBannerAds();
		}
	}
	
	void Update()
	{
		cost.text = string.Empty;
		if(iapInterface.itemCost != string.Empty)
			cost.text = "Only " + iapInterface.itemCost;
		
		if( Input.GetKeyDown( KeyCode.Escape ) )
		{
			if( !isInterstitialAdShowing )
				ShowInterstitialAd();
		}
		
		if(!FreeVsPaidManager.isFreeVersion )
		{
			SceneTransitionManager.StartFadeToNextScreen( PlayerPrefs.GetString("PostAdScene"), true );
		}
		
		// Ad-scenes show ads
		if( isInterstitialAdShowing )
		{
			// realtimeSinceStartup is unaffected by Time.timeScale, so the 15-second cutoff still
			// runs if the ad freezes game time.
			if( AmazonAdsInterface.isInterstitialAdComplete || Time.realtimeSinceStartup > interstitialShowStartTime + 15.0f )
			{
				Application.LoadLevel( PlayerPrefs.GetString("PostAdScene") );

				AmazonAdsInterface.RemoveAllAds();
			}
		}
		else
		{
			if( noButton.IsTapped(false) )
			{
				if( adSceneShowCount >= adScenesBeforeInterstitial )
				{
					if( ShowInterstitialAd() )
					{
						// Hides the scene and shows a spinner while the interstitial covers the
						// screen.
						Camera.main.enabled = false;
						Handheld.StartActivityIndicator();
						interstitialShowStartTime = Time.realtimeSinceStartup;
					}
					else
					{
						Debug.Log("AdSceneManager: Interstitial ad could not be shown!");
						SceneTransitionManager.StartFadeToNextScreen( PlayerPrefs.GetString("PostAdScene"), true );
						AmazonAdsInterface.RemoveAllAds();
					}
				}
				else
				{
					SceneTransitionManager.StartFadeToNextScreen( PlayerPrefs.GetString("PostAdScene"), true );
					AmazonAdsInterface.RemoveAllAds();
				}
			}
			
			purchaseResultOverlay.transform.GetChild(0).GetComponent<TextMesh>().text = IapInterface.iapStatus;
			if( unlockButton.IsHeld(false, false) )
			{			
				if(Application.platform == RuntimePlatform.IPhonePlayer || Application.isEditor)
				{
					if(parentGateHoldTime < 5.0f)
					{
						parentGateHoldTime += Time.deltaTime;
				
						// The countdown truncates 6 minus the hold time, so 0.5 s held shows 5 and
						// 4.9 s shows 1.
						float remainingTime = 6.0f - parentGateHoldTime;	
						parentGateMessage.gameObject.SetActive( true );
						parentGateMessage.text = "Hold to purchase\n" + (int)remainingTime;
					}
					else if(!hasAttemptedPurchase)
					{
						// This flag lets a continued hold buy only once; releasing clears it and
						// the gate timer.
						hasAttemptedPurchase = true;
						iapInterface.DoPurchase();
						purchaseResultOverlay.SetActive(true);
						purchaseResultOverlay.GetComponent<Fade>().ResetAndStart();
					}
				}
				else if(!hasAttemptedPurchase)
				{
					hasAttemptedPurchase = true;
					iapInterface.DoPurchase();
					purchaseResultOverlay.SetActive(true);
					purchaseResultOverlay.GetComponent<Fade>().ResetAndStart();
				}
			}
			else // not held
			{
				hasAttemptedPurchase = false;
				parentGateMessage.gameObject.SetActive( false );
				parentGateHoldTime = 0.0f;
			}
		}
	}
	
	/// <summary>
	/// The showing flag is set only on success, so Update's completion and timeout check runs only
	/// for an ad that actually started.
	/// </summary>
	bool ShowInterstitialAd()
	{
		Debug.Log("Showing interstitial ad...");
		
		if( AmazonAdsInterface.ShowInterstitialAd() )
		{
			isInterstitialAdShowing = true;
			interstitialShowStartTime = Time.realtimeSinceStartup;
			return true;
		}
		
		return false;
	}
	
	void OnGUI()
	{
		GUI.Label(new Rect(10, 20, 800, 40), IapInterface.iapStatus);
	}
}

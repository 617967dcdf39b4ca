// Stand-in for the Amazon Mobile Ads plug-in (AmazonAds, AmazonAdListener): no ad network, every ad load fails on the next frame.
using System;
using UnityEngine;

public static class AmazonAds
{
	public enum ADSIZE
	{
		ADSIZE_480_75,
		ADSIZE_728_90
	}

	public enum SCREENPOS
	{
		SCREENPOSTION_BOTTOM_CENTER
	}

	public static bool hasInitialized { get; private set; }
	static bool bannerRequested;
	static bool interstitialRequested;

	public static void init(string appKey, bool enableLogging, bool enableTesting, bool enableGeoLocation)
	{
		hasInitialized = true;
	}

	public static void showBannerAd(ADSIZE size, SCREENPOS position, int timeoutMilliseconds)
	{
		if (hasInitialized && !bannerRequested)
		{
			bannerRequested = true;
			PlayerLoop.Post(() =>
			{
				if (bannerRequested)
				{
					bannerRequested = false;
					AmazonAdListener.RaiseBannerFailedToLoadAd("no ad network (" + size + ")");
				}
			});
		}
	}

	public static void loadInterstitialAd(int timeoutMilliseconds)
	{
		if (hasInitialized && !interstitialRequested)
		{
			interstitialRequested = true;
			PlayerLoop.Post(() =>
			{
				if (interstitialRequested)
				{
					interstitialRequested = false;
					AmazonAdListener.RaiseInterstitialFailedToLoadAd("no ad network");
				}
			});
		}
	}

	/// <summary>No interstitial is ever loaded here, so nothing is shown.</summary>
	public static void showInterstitialAd()
	{
	}

	public static void removeAds()
	{
		bannerRequested = false;
		interstitialRequested = false;
	}
}

public static class AmazonAdListener
{
	public static event Action<string> BannerAdLoaded;
	public static event Action<string> BannerFailedToLoadAd;
	public static event Action<string> BannerAdExpanded;
	public static event Action<string> BannerAdCollapsed;
	public static event Action<string> BannerAdDismissed;
	public static event Action<string> BannerAdResized;
	public static event Action<string> InterstitialAdLoaded;
	public static event Action<string> InterstitialAdDismissed;
	public static event Action<string> InterstitialFailedToLoadAd;
	public static event Action<string> InterstitialAdExpanded;
	public static event Action<string> InterstitialAdCollapsed;
	public static event Action<string> InterstitialAdResized;

	internal static void RaiseBannerFailedToLoadAd(string message)
	{
		BannerFailedToLoadAd?.Invoke(message);
	}

	internal static void RaiseInterstitialFailedToLoadAd(string message)
	{
		InterstitialFailedToLoadAd?.Invoke(message);
	}
}

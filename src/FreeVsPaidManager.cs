using UnityEngine;

/// <summary>
/// The edition: free while the edition settings (resource FreeVsPaidSettings) say free and no
/// purchase of the full version was recorded. Missing settings count as free.
/// </summary>
public static class FreeVsPaidManager
{
	const string settingsResource = "FreeVsPaidSettings";
	const string purchasedKey = "FullVersionPurchased";
	static FreeVsPaidStorageAsset settings;

	public static bool isFreeVersion
	{
		get { return PlayerPrefs.GetInt(purchasedKey) != 1 && settingsSayFree; }
	}

	static bool settingsSayFree
	{
		get
		{
			if (Resources.Load(settingsResource) == null)
			{
				return true;
			}
			if (!settings)
			{
				settings = FreeVsPaidStorageAsset.Load();
				settings.gameObject.SetActive(false);
				Object.DontDestroyOnLoad(settings.gameObject);
			}
			return settings.isFreeVersion;
		}
	}

	/// <summary>Records the purchase of the full version; only IapInterface calls this.</summary>
	public static void SetToPaidVersion()
	{
		PlayerPrefs.SetInt(purchasedKey, 1);
		PlayerPrefs.Save();
	}
}

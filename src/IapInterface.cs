/*
 * Wraps the Unibill library around a single non-consumable full-version purchase. Awake copies the
 * inspector IDs into static fields and, only the first time, subscribes the static handlers and
 * initialises Unibill. When Unibill reports ready, RefreshItemList finds the matching item and
 * unlocks the paid version if a purchase is already recorded. DoPurchase starts a purchase, and
 * the completion handler unlocks the game when the bought item is that one. Progress and errors
 * are kept in the static iapStatus string, which OnGUI can draw.
 */
using UnityEngine;

public class IapInterface : MonoBehaviour
{
	/// <summary>
	/// Shared status text written by each step; OnGUI shows it when showDebug is set.
	/// </summary>
	public static string iapStatus = string.Empty;
	
	public bool showDebug;
	
	/// <summary>
	/// Static, so the handlers are added to Unibiller only once even if several instances run
	/// Awake. Later instances still overwrite the ID fields.
	/// </summary>
	private static bool isInitialized;
	private static string staticIapID;
	private static string staticAppleIapID;
	
	public string inAppPurchaseID;
	public string appleOnlyPurchaseID;
	private static PurchasableItem fullVersionItem;
	
	public void Awake()
	{		
		iapStatus = string.Empty;
		
		staticIapID = inAppPurchaseID;
		staticAppleIapID = appleOnlyPurchaseID;
		
		if(!isInitialized)
		{
			isInitialized = true;
			Unibiller.onBillerReady += onInitialized;
			Unibiller.onPurchaseCompleteEvent += onPurchaseComplete;
			Unibiller.onPurchaseFailed += onPurchaseFailed;
			
			iapStatus = "Initializing IAP...";
			Debug.Log("Beginning UniBill Initializing for IAP");
			Unibiller.Initialise(null);
		}
	}
	
	private static void onInitialized(UnibillState result)
	{
		// Either failure state collects every Unibill error into the status, one per line.
		if(result == UnibillState.FAILED_INVENTORY || result == UnibillState.FAILED_INITIALIZATION)
		{
			iapStatus = "UniBill initiialization had errors:";
			foreach(UnibillError error in Unibiller.Errors)
			{
				iapStatus += "\n" + error;
			}
			
			Debug.LogError(iapStatus);		
		}
		else
		{			
			RefreshItemList();
	
			Debug.Log("UniBill onInitialized complete: " + iapStatus);
		}
	}
	
	private static void RefreshItemList()
	{
		PurchasableItem[] nonConsumables = Unibiller.AllNonConsumablePurchasableItems;
		foreach(PurchasableItem item in nonConsumables)
		{							
			// On the iPhone player a second, non-empty ID can also match. If both items exist, the
			// one later in the list is kept.
			if(item.Id == staticIapID)
			{
				fullVersionItem = item;
			}
			else if(Application.platform == RuntimePlatform.IPhonePlayer && staticAppleIapID != string.Empty && item.Id == staticAppleIapID)
			{
				fullVersionItem = item;
			}
		}		
		
		// Reports the main ID first. On the iPhone player with an alternate ID set, it then
		// overwrites the status with a message naming that ID.
		if(fullVersionItem == null)
		{
			iapStatus = "Full Version Item '" + staticIapID + "' not found!  AllNonConsumablePurchasableItems count = " + Unibiller.AllNonConsumablePurchasableItems.Length;
			Debug.LogError (iapStatus);
			
			if(Application.platform == RuntimePlatform.IPhonePlayer && staticAppleIapID != string.Empty)
			{
				iapStatus = "APPLE ONLY Full Version Item '" + staticAppleIapID + "' not found!  AllNonConsumablePurchasableItems count = " + Unibiller.AllNonConsumablePurchasableItems.Length;
				Debug.LogError(iapStatus);
			}
		}
		else
		{			
			// A purchase count above zero means the item was bought before, so the paid version is
			// unlocked at start-up without a new purchase.
			if(Unibiller.GetPurchaseCount(fullVersionItem) > 0)
			{
				iapStatus = "Full version reciept found: " + fullVersionItem.name + " - " + fullVersionItem.receipt;
				Debug.Log(iapStatus);
				
				ConvertToPaidVersion();
			}
			else
			{
				Debug.Log("Unibill initialization complete.   Full version item is: " + fullVersionItem.name + " - " + fullVersionItem.description);	
				iapStatus = "IAP initialized.";
			}
		}
	}
	
	public static void onPurchaseComplete(PurchaseEvent e)
	{
		// The item may not have been found yet, so the lookup is retried once, and the handler
		// gives up if it still fails.
		if(fullVersionItem == null)
		{
			Debug.LogError("iapInterface onPurchaseComplete - full version item is NULL.  Attempting refresh...");
			RefreshItemList();
			
			if(fullVersionItem == null)
			{
				Debug.LogError("iapInterface onPurchaseComplete - full version item is still NULL after refresh!");
				return;
			}
		}
		
        // Purchases of any other item are ignored.
        if (e.PurchasedItem.Id == fullVersionItem.Id) 
		{
			iapStatus = "Purchase successful!";
            Debug.Log("\n=========\nPurchase OK: " + e.PurchasedItem.Id);
            Debug.Log("Receipt: " + e.Receipt);
            Debug.Log(string.Format("{0} has now been purchased {1} times.", e.PurchasedItem.name, Unibiller.GetPurchaseCount(e.PurchasedItem)));
			
			ConvertToPaidVersion();
        }
	}
	
	public static void onPurchaseFailed(PurchasableItem item) 
	{
        // Only the status text changes; failures for other items are ignored.
        if (fullVersionItem != null && item.Id == fullVersionItem.Id) 
		{
            iapStatus = "Unable to purchase.\nCheck network, parental controls, payment settings, then restart the app.";
        }
    }
	
	private static void ConvertToPaidVersion() 
	{
		iapStatus = "Full version purchase detected.  Unlocking full game and stopping ads";
		Debug.Log(iapStatus);
		
		AmazonAdsInterface.RemoveAllAds();
		FreeVsPaidManager.SetToPaidVersion();
	}
	
	public void DoPurchase()
	{
		// Only sets a status message. The null check below decides whether a purchase is
		// attempted.
		if(!isInitialized)
		{
			Debug.LogError("iapInterface DoPurchase called before initialization!");
			iapStatus = "In-app purchase attempted before iapInterface initialized.  Try again!";
		}
		
		if(fullVersionItem == null)
		{
			Debug.LogError("iapInterface DoPurchase: fullVersionItem NULL or empty!");
			iapStatus = "In-app purchase item undefined.\nCheck network, parental controls, payment settings, then restart the app.";
		}		
		else
		{		
			Debug.Log("Purchasing '" + fullVersionItem.name + "'");		
			iapStatus = "Purchasing '" + fullVersionItem.name + "'";			
			
			Unibiller.initiatePurchase(fullVersionItem, string.Empty);
		}
	}
	
	public string itemCost
	{
		get
		{
			// Returns an empty string when there is no item or price yet. Otherwise it strips the
			// spaces, so "$ 4.99" becomes "$4.99".
			if(fullVersionItem == null || fullVersionItem.localizedPriceString == null)
			{
				return string.Empty;
			}
			
			string stringToReturn = fullVersionItem.localizedPriceString.Replace(" ", string.Empty);			
			return stringToReturn;
		}
	}
	
	void OnGUI()
	{
		if(showDebug)
		{	
			// Drawn at (10, 20) in an 800 by 40 area.
			GUI.Label(new Rect(10, 20, 800, 40), iapStatus);
		}
	}
}

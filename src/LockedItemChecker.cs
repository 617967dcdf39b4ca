/*
 * Decides whether the selected item is locked and sets the selection screen's overlays and buttons
 * to match. UpdateLockedStatus fills static state shared by all instances (isLocked,
 * needsRatingToUnlock, amountRemaining) from PlayerPrefs. UpdateOverlays reads that state, so it
 * belongs after that call. It slides the lock and free-version overlays in or out and picks the
 * go, buy or rate button.
 */
using UnityEngine;

public class LockedItemChecker : MonoBehaviour {

	public bool useDebugKeys;
	
	public Button2D forwardButton;
	public Button2D backButton;
	public Button2D goButton;
	public Button2D buyButton;
	public Button2D rateButton;
	public Button2D[] colorButtons;
	
	/// <summary>
	/// Set by the debug U key and never cleared; it only suppresses the lock overlay.
	/// </summary>
	private bool forceAllUnlocked;
	private bool isUnirateActive;
	public static bool isLocked = false;
	public static bool needsRatingToUnlock;
	public static float amountRemaining;
	public static bool wasRatingAttempted;

	/// <summary>
	/// Static, so every instance shares it; UpdateLockedStatus takes its own parameter and never
	/// assigns this field.
	/// </summary>
	public static LockedItem lockedItem;
	
	public GameObject lockOverlay;
	public GameObject freeOverlay;
	public IapInterface iapInterface;
	
	public TextMesh cost;
	
	/// <summary>
	/// True only in the free version when the current item is flagged for in-app purchase.
	/// </summary>
	private bool mustBePurchased {
		get {
			return FreeVsPaidManager.isFreeVersion && lockedItem && lockedItem.mustBeInAppPurchased;
		}
	}
	
	void Start() {
		// The rate button is offered only when an active UniRateManager object exists in the
		// scene.
		GameObject unirateManager = GameObject.Find("UniRateManager");

		if(unirateManager && unirateManager.activeSelf){
			isUnirateActive = true;
		}	else {
			isUnirateActive = false;
		}

		//Hide overlays
		lockOverlay.GetComponent<MoveTo>().MoveBackToStart();
		freeOverlay.GetComponent<MoveTo>().MoveBackToStart();
	}
	
	void Update() {
		if (useDebugKeys && Input.GetKeyDown(KeyCode.U)) {
			forceAllUnlocked = true;
		}
	}

	/// <summary>
	/// Example: amountNeeded 10 with 7 stored gives amountRemaining 3, so isLocked is true. A
	/// locked item whose key contains "Rating" needs a rating instead, unless one was given or
	/// attempted, which unlocks it. A null item counts as unlocked.
	/// </summary>
	public static void UpdateLockedStatus(LockedItem lockedItem) {
		amountRemaining = 0;
		
		if(lockedItem) {
			float amount = PlayerPrefs.GetFloat(lockedItem.prefsKey);
			amountRemaining = lockedItem.amountNeeded - amount;
			isLocked = amountRemaining > 0;
			
			if (isLocked && lockedItem.prefsKey.Contains("Rating")) {
				if (!UniRate.Instance.ratedAnyVersion && !wasRatingAttempted) {
					needsRatingToUnlock = true;
				} else {
					needsRatingToUnlock = false;
					isLocked = false;
				}
			} else {
				needsRatingToUnlock = false;
			}
		}	else {
			isLocked = false;
			needsRatingToUnlock = false;
		}		
	}
	
	public void UpdateOverlays() {
		cost.text = string.Empty;
		
		ShowButtons();
		ShowNextButton();
		
		// Shows the lock overlay only for an item still locked and not waiting on a rating. It
		// then hides the colour and next-step buttons that were just shown.
		if(lockedItem && isLocked && !forceAllUnlocked && !needsRatingToUnlock) {
			lockOverlay.GetComponent<MoveTo>().MoveIn();
			lockOverlay.transform.FindChild("LogoQuad").GetComponent<Renderer>().material.mainTexture = lockedItem.texture;
			lockOverlay.transform.FindChild("AmountText").GetComponent<TextMesh>().text = "X " + amountRemaining.ToString("0.##");
			lockOverlay.transform.FindChild("TitleText").GetComponent<TextMesh>().text = lockedItem.title;
			
			HideColorPanel();
			HideNextButton();
		} 
		
		if(FreeVsPaidManager.isFreeVersion) {
			// Purchase-only items hide the free overlay and, once earned, show the price if the
			// store reported one.
			if (mustBePurchased) {
				freeOverlay.GetComponent<MoveTo>().MoveBackToStart();

				if(!isLocked) {
					if(iapInterface.itemCost != string.Empty) {
						cost.text = "Access All Earned Vehicles!\nOnly " + iapInterface.itemCost;
					}
				}
			} else {
				freeOverlay.GetComponent<MoveTo>().MoveIn();
			}
		}	else {
			freeOverlay.GetComponent<MoveTo>().MoveBackToStart();
		}
	}
	
	public void HideColorPanel() {
		foreach(Button2D each in colorButtons) {
			each.gameObject.SetActive(false);
		}	
	}
	
	public void HideOverlays() {
		lockOverlay.GetComponent<MoveTo>().MoveBackToStart();
		freeOverlay.GetComponent<MoveTo>().MoveBackToStart();
	}
			
	private void HideNextButton() {
		goButton.gameObject.SetActive(false);
		buyButton.gameObject.SetActive(false);
		rateButton.gameObject.SetActive(false);
	}
			
	public void HideButtons() {
		forwardButton.gameObject.SetActive(false);
		backButton.gameObject.SetActive(false);
		
		HideColorPanel();
		HideNextButton();
	}

	private void ShowColorPanel() {
		foreach(Button2D each in colorButtons) {
			each.gameObject.SetActive(true);
		}
	}
	
	private void ShowNextButton() {
		// Buy beats rate, and a rating-locked item gets the go button when no rating manager is
		// active.
		if(FreeVsPaidManager.isFreeVersion && mustBePurchased) {
			buyButton.gameObject.SetActive(true);
			goButton.gameObject.SetActive(false);
			rateButton.gameObject.SetActive(false);
		} else if (needsRatingToUnlock) {
			
			if(isUnirateActive) {
				buyButton.gameObject.SetActive(false);
				goButton.gameObject.SetActive(false);
				rateButton.gameObject.SetActive(true);
			} else {
				buyButton.gameObject.SetActive(false);
				goButton.gameObject.SetActive(true);
				rateButton.gameObject.SetActive(false);
			}
			
		}	else {
			buyButton.gameObject.SetActive(false);
			goButton.gameObject.SetActive(true);
			rateButton.gameObject.SetActive(false);
		}
	}

	public void ShowButtons() {
		forwardButton.gameObject.SetActive(true);
		backButton.gameObject.SetActive(true);
		
		ShowColorPanel();
		ShowNextButton();
	}
	
	/// <summary>
	/// Unlocks for the rest of the session and stores a fixed key marking the attempt.
	/// </summary>
	public static void DoRatingAttempt() {
		wasRatingAttempted = true;
		isLocked = false;
		needsRatingToUnlock = false;
		PlayerPrefs.SetFloat("RatingCompleted", 1);
	}
}

/*
 * Inspector data for one lockable item: the PlayerPrefs key and float threshold that unlock it,
 * plus the title, details and texture for display.
 */
using UnityEngine;

public class LockedItem : MonoBehaviour {

	public GameObject target;
	public LockedItem dependency;
	public string prefsKey;
	public float amountNeeded;
	public string title;
	public string details;
	public Texture texture;
	public bool mustBeInAppPurchased;
	
	private bool isUnlocked {
		get {
			if(prefsKey == string.Empty) {
				return false;
			}
			return PlayerPrefs.GetFloat(prefsKey) >= amountNeeded;
		}
	}
}

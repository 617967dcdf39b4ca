/*
 * Returns the first listed item whose stored PlayerPrefs value exactly equals its nonzero
 * amountNeeded, or null when none matches.
 */
using UnityEngine;

public class LockedItemManager : MonoBehaviour {

	public LockedItem[] lockedItemArray;
	
	public LockedItem GetCurrentMatchedUnlock() {
		foreach(LockedItem lockedItem in lockedItemArray) {
			if(PlayerPrefs.GetFloat(lockedItem.prefsKey) == lockedItem.amountNeeded &&
					lockedItem.amountNeeded != 0) {
				return lockedItem;
			}
		}
		
		return null;
	}
}

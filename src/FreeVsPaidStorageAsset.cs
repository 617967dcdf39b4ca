/*
 * Load returns a settings component by instantiating a prefab from a Resources folder. If that
 * fails, it falls back to a new GameObject carrying this component with default field values. Save
 * has an empty body.
 */
using UnityEngine;

public class FreeVsPaidStorageAsset : MonoBehaviour 
{
	private const string resourceName = "FreeVsPaidSettings";
	private const string assetPath = "Assets/Resources/FreeVsPaidSettings.prefab";
	private const string manifestPath = "Assets/Plugins/Android/";
	
	public bool isFreeVersion = false;
	public string freeAppendString = "Free";
	
	public static FreeVsPaidStorageAsset Load() {
		FreeVsPaidStorageAsset 	freeVsPaidStore = null;
		// Resources.Load returns null when no asset with that name exists in a Resources folder,
		// and the as cast also yields null if the asset is not a GameObject.
		GameObject resource = Resources.Load(resourceName) as GameObject;
		if (resource != null) {
			// Every call to Load places a new instance in the scene, so repeated calls produce
			// separate copies.
			GameObject uiRootInstance = Instantiate(resource) as GameObject;
			freeVsPaidStore = uiRootInstance.GetComponent<FreeVsPaidStorageAsset>();
		}
		
		// Reached when the prefab is missing or when its instance lacks this component.
		if ( freeVsPaidStore == null ) {
			Debug.Log( "Free Vs Paid storage not found.  Creating new..." );
			GameObject ttSettingsObj = new GameObject("FreeVsPaidStorageAsset");
			freeVsPaidStore = ttSettingsObj.AddComponent<FreeVsPaidStorageAsset>();
		}		
		return freeVsPaidStore;
	}
	
	public static void Save( FreeVsPaidStorageAsset settings ) {
		
	}
}

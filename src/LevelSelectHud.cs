/*
 * Each frame keeps the map's mission timer off and its HUD hidden, and checks every option's
 * buttons; a tap either activates that option's object or fades to its level, then disables this
 * HUD.
 */
using UnityEngine;

public class LevelSelectHud : MonoBehaviour {

	private MainMapController mapController;

	public SelectOption[] selectOptions;
	
	[System.Serializable]
	public class SelectOption {
		public Button2D[] buttons;
		public string levelToLoad;
		public GameObject objectToActivate;		
	}
	
	void Start(){
		mapController = FindObjectOfType<MainMapController>();
	}
	
	void OnEnable(){
		mapController = FindObjectOfType<MainMapController>();
	}
	
	void Update () {			
		
		mapController.TurnOffMissionTimer();

		mapController.HideHUD();
			
		//Detect selections
		foreach(SelectOption eachOption in selectOptions) {
			foreach(Button2D eachButton in eachOption.buttons) {
				if(eachButton.IsTapped()) {
					
					// An assigned objectToActivate takes precedence, so levelToLoad is used only
					// when that field is unset.
					if (eachOption.objectToActivate) {
						eachOption.objectToActivate.SetActive(true);
					} else {
						SceneTransitionManager.StartFadeToNextScreen(eachOption.levelToLoad, false);
					}
		
					gameObject.SetActive(false);
				}
			}
		}
	}
	
	void FixedUpdate() {
		// Runs every physics step while this HUD is active.
		mapController.HoldCarAtStop();
	}
}

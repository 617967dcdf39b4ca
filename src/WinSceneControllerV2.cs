/*
 * Keeps contest results in PlayerPrefs under keys of the form prefix-key and shows them on the win
 * scene. Contest controllers call the static RecordContestResult before loading this scene, and it
 * stores the prefix so the instance side can read that level's values. Start moves the
 * carried-over car onto the pedestal, and UpdateContestResults compares the last result with the
 * daily and all-time bests, saves any new best and sets the title texts. PlayTip then plays audio
 * after a delay, while Update handles Escape, taps on TapTarget colliders and the continue button.
 */
using UnityEngine;
using System.Collections;

public class WinSceneControllerV2 : MonoBehaviour
{
	public const string ForcedResultsKey = "ForcedResults";
	public const string ResultsPrefixKey = "ContestResultsPrefix";
	public const string UseLowPrefixKey = "useLowResultsAsBest";
	

	/// <summary>
	/// Suffixes joined to a level prefix by GetPrefixedKey, for example prefix "A" gives
	/// "A-allTimeBestResult".
	/// </summary>
	public const string LastContestResultKey = "lastContestResult";
	public const string DailyBestResultKey = "dailyBestResult";
	public const string AlltimeBestResultKey = "allTimeBestResult";
	
	public Button2D continueButton;
	
	public string nextLevelName;
	
	public AudioClip goodJobClip;
	public AudioClip betterLuckClip;
	
	public AudioClip[] tipClips;
	
	public GUIText scoreTitleText;
    public GUIText scoreValueText;
	public bool useLowContestResultAsBest;
	bool IsAlltimeBest = false;
	bool IsDailyBest = false;
	
	public GameObject pedastal;
	
	public bool showDebug = false;
	float lastResult = 0;

	/// <summary>
	/// Static, so it persists across scene loads and each visit plays the next tip in turn.
	/// </summary>
	static int currentTip = 0;

	void Start () {
		if (showDebug){
			Debug.Log("WinSceneController 0 - "+Time.realtimeSinceStartup);
		}
		
		// The car persists from the contest scene; it is turned side-on, freed from rigidbody
		// constraints and parented to the pedestal.
		if (CarLoader.playerGameObject) {
			CarLoader.playerGameObject.transform.eulerAngles = new Vector3(0,90,0);
			if (pedastal) {
				CarLoader.playerGameObject.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
				CarLoader.playerGameObject.transform.parent = pedastal.transform;
			}
		}
		
		if (showDebug){
			Debug.Log("WinSceneController 1 - "+Time.realtimeSinceStartup);
		}
		
		UpdateContestResults();
		
		
		if (showDebug){
			Debug.Log("WinSceneController 2 - "+Time.realtimeSinceStartup);
		}
		
			
		

		// set the win string
		GameObject textLabel = GameObject.Find("TextLabel");
		if (textLabel) {
			// Cleared after display so the string shows only once.
			textLabel.GetComponent<GUIText>().text = PlayerPrefs.GetString("WinString");
			PlayerPrefs.SetString("WinString",string.Empty);
		}

		if (showDebug){
			Debug.Log("WinSceneController 3 - "+Time.realtimeSinceStartup);
		}
		
		if (showDebug){
			Debug.Log("WinSceneController 4 - "+Time.realtimeSinceStartup);
		}
		
		StartCoroutine(PlayTip());
		
		if (showDebug){
			Debug.Log("WinSceneController 5 - "+Time.realtimeSinceStartup);
		}
	}
	
	/// <summary>
	/// Returns 0 when no best has been stored for that prefix.
	/// </summary>
	public static float GetAlltimeBestResult(string prefix) {
		string key = GetPrefixedKey(prefix,WinSceneControllerV2.AlltimeBestResultKey);
		return PlayerPrefs.GetFloat(key);
	}
	
    public static float GetDailyBestResult(string prefix) {
		string key = GetPrefixedKey(prefix, WinSceneControllerV2.DailyBestResultKey);
		return PlayerPrefs.GetFloat(key);
	}
	
	public static string GetPrefixedKey(string prefix, string key) {
		return prefix+"-"+key;
	}
	
	/// <summary>
	/// Uses the prefix last stored by SetResultsPrefixKey, so results written by
	/// RecordContestResult are read under the same level.
	/// </summary>
	public static string GetPrefixedKey(string key) {
		string prefix = PlayerPrefs.GetString(ResultsPrefixKey);
		return GetPrefixedKey(prefix, key);
	}
	
	public static void SetResultsPrefixKey(string value) {
		PlayerPrefs.SetString (ResultsPrefixKey, value);
	}

	/// <summary>
	/// Stores the prefix before writing the result and mode flag, because the one-argument
	/// GetPrefixedKey reads that stored prefix. It also increments a shared completion counter and
	/// does not call Save.
	/// </summary>
	public static void RecordContestResult(string prefix, float score, bool useLowAsBest = false) {
		string key = "RaceCompleted";
		PlayerPrefs.SetFloat(key, PlayerPrefs.GetFloat(key)+1);
		
		WinSceneControllerV2.SetResultsPrefixKey(prefix);
		
		PlayerPrefs.SetFloat(WinSceneControllerV2.GetPrefixedKey(WinSceneControllerV2.LastContestResultKey), score);
		
		PlayerPrefs.SetInt(WinSceneControllerV2.GetPrefixedKey(WinSceneControllerV2.UseLowPrefixKey), useLowAsBest?1:0);
	} 
	
	public static void SetForcedResult(string forcedResult) {
		PlayerPrefs.SetString(WinSceneControllerV2.GetPrefixedKey(WinSceneControllerV2.ForcedResultsKey), forcedResult);
	}
	
	void UpdateContestResults() {
		// A non-empty forced string replaces the title and is cleared so it shows once; a nonzero
		// last result later overwrites that title.
		string forcedResults = PlayerPrefs.GetString(WinSceneControllerV2.GetPrefixedKey(WinSceneControllerV2.ForcedResultsKey));
		
		if (forcedResults != string.Empty) {
			scoreTitleText.text = forcedResults;
			scoreValueText.text = string.Empty;
			
			// clear the forced results key
			WinSceneControllerV2.SetForcedResult(string.Empty);
		}
		
		bool useLowAsHighest = PlayerPrefs.GetInt(GetPrefixedKey(UseLowPrefixKey)) == 1;
		
		lastResult = PlayerPrefs.GetFloat(GetPrefixedKey(LastContestResultKey));
		
		// Zero means no pending result, either a zero score or one already consumed by the reset
		// at the end of this method.
		if (lastResult == 0) {
			return;
		}
		
		float DailyBestResult = 0f;

		//check date to see if it's a new day!
		if(PlayerPrefs.GetString(GetPrefixedKey("dailyBestResultTimeStamp")) == System.DateTime.Now.ToString("MM/dd/yy")) {
			DailyBestResult = PlayerPrefs.GetFloat(GetPrefixedKey(DailyBestResultKey));

		}

		float AlltimeBestResult = PlayerPrefs.GetFloat(GetPrefixedKey(AlltimeBestResultKey));

		// Find out if we have an all time best result
		IsAlltimeBest = lastResult > AlltimeBestResult;
		// In low mode lower is better, for example 45.2 against 50 is a new best, while in high
		// mode 1200 beats 900.
		if (useLowAsHighest){
			IsAlltimeBest = lastResult < AlltimeBestResult;
		}
		
		// A stored best of 0 means none exists yet, so the first result is always saved, including
		// in low mode where nothing is below 0.
		if (IsAlltimeBest || AlltimeBestResult == 0) {
            string key = GetPrefixedKey(AlltimeBestResultKey);
			PlayerPrefs.SetFloat(key,lastResult);
			PlayerPrefs.Save();
			IsAlltimeBest = true;
		}
		
		// Find out if we have a daily best result.
		IsDailyBest = lastResult > DailyBestResult;
		if (useLowAsHighest){
			IsDailyBest = lastResult < DailyBestResult;
		}

		if (IsDailyBest || DailyBestResult == 0) {
			PlayerPrefs.SetFloat(GetPrefixedKey(DailyBestResultKey), lastResult);
			PlayerPrefs.SetString(GetPrefixedKey("dailyBestResultTimeStamp"), System.DateTime.Now.ToString("MM/dd/yy"));
			PlayerPrefs.Save();
			IsDailyBest = true;
		}

		// The all-time title takes priority over the daily one.
		scoreTitleText.text = "Your Result: ";
		if (IsAlltimeBest){
            scoreTitleText.text = "New High Score!";
		} else if (IsDailyBest){
			scoreTitleText.text = "New Daily Best!";
		}

        // The "0.##" format drops trailing zeros, so 45.50 shows as "45.5" and 1200 as "1200".
        scoreValueText.text = string.Empty + lastResult.ToString("0.##");
		
		PlayerPrefs.SetFloat(GetPrefixedKey(LastContestResultKey), 0);
	}
	
	IEnumerator PlayTip(){
		// wait for the ads to close
		yield return new WaitForSeconds(0.1f);
		
		// wait for other stuff to sort out
		yield return new WaitForFixedUpdate();
		yield return new WaitForSeconds(0.1f);
		
		yield return new WaitForEndOfFrame();
		yield return new WaitForSeconds(1.5f);
		
		// The good-job clip plays unless the flag is nonzero; it is reset so it affects only this
		// visit.
		if (PlayerPrefs.GetInt("WinScreenBetterLuck") == 0){
			AudioSource.PlayClipAtPoint(goodJobClip, Vector3.zero);
		}
		PlayerPrefs.SetInt("WinScreenBetterLuck",0);
		
		yield return new WaitForSeconds(2);
		// The index wraps with modulo, so the tips cycle.
		AudioSource.PlayClipAtPoint(tipClips[currentTip%tipClips.Length], Vector3.zero);
		currentTip++;
	}

	/// <summary>
	/// Takes the first touch in its Began phase, else a left mouse press, and returns the screen
	/// position.
	/// </summary>
	bool GetScreenTap(out Vector3 position) {
		position = Vector3.zero;
		for (int i = 0; i < Input.touchCount; i++) {
			if (Input.GetTouch(i).phase == TouchPhase.Began) {
				position = Input.GetTouch(i).position;
				return true;
			}
		}
		if (Input.GetMouseButtonDown(0)) {
			position = Input.mousePosition;
			return true;
		}
		return false;
	}

	void Update() {
		if (Input.GetKeyDown(KeyCode.Escape)){
			SceneTransitionManager.StartFadeToNextScreen("MapScene");
		}

		// The continue prompt starts flashing five seconds after load.
		if (Time.timeSinceLevelLoad > 5) {
			continueButton.GetComponent<FlashText>().enabled = true;
		}

		Vector3 tapPosition = Vector3.zero;
		// Casts a ray from the tapped point and notifies the TapTarget on the first collider hit.
		if (GetScreenTap(out tapPosition)) {
			Ray ray = Camera.main.ScreenPointToRay(tapPosition);
			RaycastHit hit;
			if (Physics.Raycast(ray, out hit)) {
				TapTarget tapTarget = hit.collider.GetComponent<TapTarget>();
				if (tapTarget) {
					tapTarget.DoTapped();
				}
			}
		}

		if (continueButton.IsTapped()) {
			SceneTransitionManager.StartFadeToNextScreen(nextLevelName);
		}
	}
}

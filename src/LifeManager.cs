/*
 * Tracks a limited number of lives that persists between sessions and refills to three once
 * fifteen minutes have passed since the last loss. Start restores the saved count and time. Update
 * draws the count and, while the game is locked and lives are gone, shows a game-over overlay with
 * a refill countdown. Other code spends or adds lives through static calls on the single instance
 * that Start sets. Unlocked editions show no count and never reach the overlay.
 */
using UnityEngine;
using System;
using Assets.Scripts.Utility;


// Class that keeps track of lives
public class LifeManager : MonoBehaviour {
    /// <summary>
    /// Keep track of lives resetting after a certain amount of time.
    /// Lives restart after 15 minutes
    /// </summary>
    System.TimeSpan LifeResetDelay = new TimeSpan(0, 15, 0);

    static LifeManager instance;

    TextMesh livesText;
    GameObject delayText;
    GameObject gameOverOverlay;
    GameObject goButton;

    DateTime lifeCountTime = DateTime.MinValue;

    int lifeCount = 3;
    const int StartLifeCount = 3;

    public class EditionMessage
    {
        bool isUnlockedVersion;

        bool isIAPAvailable;
    }

    /// <summary>
    /// Reads through instance, so it can only be used after Start has run.
    /// </summary>
    public static int LifeCount {
        get {
            return instance.lifeCount;
        }
    }
    
    void Start() {
        instance = this;
        
        // The count is saved as lives plus one so that a missing key, which reads as 0, is told
        // apart from zero lives; a stored 1 loads as 0 lives.
        if (PlayerPrefs.GetInt("LifeCount") != 0) {
            lifeCount = PlayerPrefs.GetInt("LifeCount") - 1;
            
            // Without a saved time, lifeCountTime stays at DateTime.MinValue, so the elapsed span
            // exceeds the delay and the count refills.
            if (PlayerPrefs.GetString("LCTime") != string.Empty)
                lifeCountTime = DateTime.Parse(PlayerPrefs.GetString("LCTime"));

            TimeSpan elapsedTime = DateTime.Now - lifeCountTime;
            Debug.Log("Life Count Time: " + lifeCountTime.ToString() + " - Elapsed: " + elapsedTime.ToString());
            if (elapsedTime > LifeResetDelay) {
                lifeCount = StartLifeCount;
            }
        }

        GameObject livesTextObject = GameObject.Find("Lives Text");
        if (livesTextObject) {
            livesText = livesTextObject.GetComponent<TextMesh>();
        }
        delayText = GameObject.Find("Delay Text");
        gameOverOverlay = GameObject.Find("GameOverOverlay");
        goButton = GameObject.Find("GoButton");

        if (delayText)
            delayText.SetActive(false);
        if (gameOverOverlay)
            gameOverOverlay.SetActive(false);
    }

    void Update() {
        if (livesText) {
            if (EditionManagerInterface.isUnlocked)
                livesText.text = string.Empty;
            else
                livesText.text = "Lives : " + lifeCount;
        }

        if (!EditionManagerInterface.isUnlocked && lifeCount <= 0) {
            // Elapsed time is measured from the last decrement, so the countdown runs from when
            // the final life was lost.
            TimeSpan elapsedTime = DateTime.Now - lifeCountTime;
            if (elapsedTime < LifeResetDelay) {
                if (gameOverOverlay) {
                    gameOverOverlay.SetActive(true);
                    if (EditionManagerInterface.isIapInitialized) {
                        gameOverOverlay.transform.Find("ConnectText").gameObject.SetActive(false);
                        gameOverOverlay.transform.Find("ExtraLivesButton").gameObject.SetActive(true);
                        gameOverOverlay.transform.Find("InfiniteLivesButton").gameObject.SetActive(true);
                    }
                    else {
                        gameOverOverlay.transform.Find("ConnectText").gameObject.SetActive(true);
                        gameOverOverlay.transform.Find("ExtraLivesButton").gameObject.SetActive(false);
                        gameOverOverlay.transform.Find("InfiniteLivesButton").gameObject.SetActive(false);
                    }

                    // A zero target brings the overlay in; the later check for a y of exactly 0
                    // relies on it settling at that point.
                    gameOverOverlay.GetComponent<MoveTo>().moveToTargetPosition = Vector3.zero;
                }
                if (delayText) {
                    delayText.SetActive(true);
                    // Example: with 3 minutes 20 seconds elapsed, t is 11 minutes 40 seconds and
                    // shows as "11:40"; only Minutes and Seconds are printed, which works because
                    // t stays under 15 minutes.
                    TimeSpan t = LifeResetDelay - elapsedTime;
                    delayText.GetComponent<GUIText>().text = "More lives timer: " + t.Minutes.ToString("D2") + ":" + t.Seconds.ToString("D2");
                }
                if (goButton)
                    goButton.SetActive(false);
            }
            else {
                // The wait is over, so lives refill, the overlay target is moved to a y of 18, and
                // Go is shown again.
                lifeCount = StartLifeCount;
                if (gameOverOverlay) {
                    Vector3 v = gameOverOverlay.GetComponent<MoveTo>().moveToTargetPosition;
                    v.y = 18f;
                    gameOverOverlay.GetComponent<MoveTo>().moveToTargetPosition = v;
                }
                if (delayText)
                    delayText.SetActive(false);
                if (goButton)
                    goButton.SetActive(true);
            }
        }
        else if (delayText && delayText.activeSelf || gameOverOverlay && gameOverOverlay.transform.position.y == 0) {
            if (gameOverOverlay) {
                Vector3 v = gameOverOverlay.GetComponent<MoveTo>().moveToTargetPosition;
                v.y = 18f;
                gameOverOverlay.GetComponent<MoveTo>().moveToTargetPosition = v;
            }

            if (delayText)
                delayText.SetActive(false);
            if (goButton)
                goButton.SetActive(true);
        }
    }

    public static void DecrementLives() {
        if (instance != null) {
            // The count stops at zero, but the save and timestamp still refresh on every call.
            if (instance.lifeCount > 0)
                instance.lifeCount--;

            PlayerPrefs.SetInt("LifeCount", instance.lifeCount + 1);
            PlayerPrefs.SetString("LCTime", DateTime.Now.ToString());
            instance.lifeCountTime = DateTime.Now;
        }
    }

    public static void AddLives(int livesToAdd) {
        Debug.Log("Adding lives : " + livesToAdd);
        instance.lifeCount += livesToAdd;
        // Saves with the same plus-one encoding but leaves the saved time unchanged.
        PlayerPrefs.SetInt("LifeCount", instance.lifeCount + 1);
    }
}

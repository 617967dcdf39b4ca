/*
 * Loads the player car through the PrefabLoader base and manages a separate opponent car, exposing
 * both through static properties. These properties reach the loader through the instance recorded
 * in Awake. Reload reapplies the saved vehicle colour. LoadOpponent instantiates either a named
 * prefab or a random one from a resources path, replacing any existing opponent.
 */
using UnityEngine;
using System;

public class CarLoader : PrefabLoader {

    /// <summary>
    /// Assigned in Awake, so the static members work only after a loader has awakened.
    /// </summary>
    static CarLoader instance;

    public static GameObject playerGameObject {
        get { return instance.prefabInstance; }
    }
    public static UnitySampleAssets.Vehicles.Car.CarController playerCarComponent {
        get { 
            if (instance.prefabInstance == null)
                return null;
            return instance.prefabInstance.GetComponent<UnitySampleAssets.Vehicles.Car.CarController>(); }
    }

    public static GameObject opponentGameObject { get; private set; }
    public static UnitySampleAssets.Vehicles.Car.CarController opponentCarComponent {
        get { return  opponentGameObject.GetComponent<UnitySampleAssets.Vehicles.Car.CarController>(); }
    }

    protected override void Awake() {
        instance = this;
        base.Awake ();
    }

    public override void Reload(bool transferPosition = false, bool transferEulers = false) {
        base.Reload (transferPosition, transferEulers);

        ColorSwitcher switcher = playerGameObject.GetComponent<ColorSwitcher> ();
        if (switcher) {
            // PlayerPrefs returns 0 when the key is missing. The colour switches only when the
            // saved index differs, and the saved index minus one is passed.
            int previousColorIndex = PlayerPrefs.GetInt ("VehicleColor");
            if (previousColorIndex != switcher.currentColorIndex)
                switcher.SwitchColor (previousColorIndex - 1);
        }
    }

    public static void ClearOpponent() {
        if (opponentGameObject != null)
            GameObject.Destroy(opponentGameObject);
    }

    public static void LoadOpponent (bool matchPlayer = false, string customPath = "", string specificPrefabName = "") {
        if (matchPlayer)
            specificPrefabName = playerGameObject.name.Replace ("(Clone)", string.Empty);

        string path = instance.resourcesPath;
        if (customPath != string.Empty)
            path = customPath;

        GameObject newOpponent;
        if (specificPrefabName != string.Empty) {
            // Path and name are joined directly, so the path must end with a separator.
            GameObject prefab = Resources.Load<GameObject>(path + specificPrefabName);
            if (prefab == null) {
                Debug.LogError ("LoadOpponent failed to find resource: " + path + specificPrefabName);
                return;
            }
            newOpponent = Instantiate (prefab) as GameObject;
        } else {
            GameObject[] allCars = Resources.LoadAll<GameObject>(path);
            // The integer Random.Range excludes its upper bound, so the index is always from 0 to
            // Length - 1.
            newOpponent = Instantiate (allCars [UnityEngine.Random.Range (0, allCars.Length)]) as GameObject;
        }

        // The player's transform is copied only when replacing an existing opponent. The rotation
        // is overwritten again below, so only the position carries over.
        if (opponentGameObject) {
            newOpponent.transform.position = playerGameObject.transform.position;
            newOpponent.transform.eulerAngles = playerGameObject.transform.eulerAngles;

            GameObject.Destroy (opponentGameObject);
        }
            
        opponentGameObject = newOpponent;
        opponentGameObject.transform.eulerAngles = new Vector3 (0, 90, 0);
    }
}

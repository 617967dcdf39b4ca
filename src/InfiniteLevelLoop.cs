using UnityEngine;

/// <summary>
/// Script to repeat the background level, constrain objects and spawn objects
/// </summary>
public class InfiniteLevelLoop : MonoBehaviour {

    /// <summary>
    /// Selects which of the RepeatX, RepeatZ or RepeatXZ layouts Awake builds.
    /// </summary>
    public enum LoopAxis {
        X,
        Z,
        XandZ
    }

    /// <summary>
    /// Object to check when to loop the level
    /// </summary>
    public GameObject referenceObject;

    /// <summary>
    /// Constrained objects that ride with the referenceObject
    /// </summary>
    public GameObject[] constrainedObjects;

    /// <summary>
    /// The repeating level object.
    /// </summary>
    GameObject repeatingLevelObject;

    /// <summary>
    /// Tag that this level uses.
    /// </summary>
    public const string Tag = "InfiniteLevel";

    /// <summary>
    /// The size of the level object. Save to calculate when to loop.
    /// </summary>
    Vector3 size;

    public LoopAxis loopAxis = LoopAxis.XandZ;

    // Use this for initialization
	void Awake () {

        // Runs before any copies exist, so the first object found with this tag becomes the tile
        // that gets copied.
        repeatingLevelObject = GameObject.FindGameObjectWithTag(Tag);

        // Check for valid references
        if (!repeatingLevelObject) {
            Debug.LogError("InfiniteLevelLoop: no level object with tag found - " + Tag);
            return;
        }

        // Without a collider the tile size is unknown; clearing the reference makes Update skip
        // all looping.
        if (repeatingLevelObject.GetComponent<Collider>() == null) {
            Debug.LogError("InfiniteLevelLoop: no collider on background object - " + repeatingLevelObject.name);
            repeatingLevelObject = null;
            return;
        }
        // World-space bounds, so scale and rotation of the tile are included.
        size = repeatingLevelObject.GetComponent<Collider>().bounds.size;

        if (loopAxis == LoopAxis.XandZ)
            RepeatXZ();
        else if (loopAxis == LoopAxis.Z)
            RepeatZ();
        else
            RepeatX();
	}

    // Update is called once per frame
    void Update() {

        if (repeatingLevelObject == null)
            return;

        PrefabSpawnManager.UpdateCenters(referenceObject.transform.position);

        // Thresholds are measured from the world origin. With size.x 100, a player at x 101 is
        // moved to x -99.
        if (referenceObject.transform.position.x > size.x) {
            MoveAllConstrainedObjects(new Vector3(-size.x * 2, 0, 0));
        }
        if (referenceObject.transform.position.x < -size.x) {
            MoveAllConstrainedObjects(new Vector3(size.x * 2, 0, 0));
        }
        if (referenceObject.transform.position.z > size.z) {
            MoveAllConstrainedObjects(new Vector3(0, 0, -size.z * 2));
        }
        if (referenceObject.transform.position.z < -size.z) {
            MoveAllConstrainedObjects(new Vector3(0, 0, size.z * 2));
        }
    }

    /// <summary>
    /// Spawned objects, the reference object and every constrained object get the same offset, so
    /// their layout relative to each other is kept.
    /// </summary>
    void MoveAllConstrainedObjects(Vector3 offset) {
        PrefabSpawnManager.MoveAllOffset(offset);
        PrefabSpawnManager.UpdateCenters(referenceObject.transform.position);

        SafeMoveObject(referenceObject, offset);
        foreach (GameObject c in constrainedObjects) {
            SafeMoveObject(c, offset);
        }
    }

    /// <summary>
    /// Every object is placed directly; bodies with a Rigidbody also get the move through the physics
    /// engine.
    /// </summary>
    static void SafeMoveObject(GameObject gameObject, Vector3 offset) {
        if (gameObject.GetComponent<Rigidbody>()) {
            gameObject.GetComponent<Rigidbody>().MovePosition(gameObject.transform.position + offset);
            gameObject.transform.position += offset;
        }
        else {
            gameObject.transform.position += offset;
        }
    }

    /// <summary>
    /// Fills a 3x3 grid around the original tile: i 0-2 is the left column, i 3-4 the cells below
    /// and above the centre, i 5-7 the right column. With size.z 100, each column covers z -100, 0
    /// and 100.
    /// </summary>
    void RepeatXZ() {
        for (int i = 0; i<8; i++) {
            
            // Add eight backgrounds around origin (center)
            Vector3 position = repeatingLevelObject.transform.position;
            if (i < 3) {
                position.x -= size.x;
                position.z = -size.z + i * size.z;
            }
            else if (i < 5) {
                position.x = 0;
                position.z = -size.z + (i-3) * size.z * 2;
            }
            else {
                position.x += size.x;
                position.z = -size.z + (i-5) * size.z;
            }
            
            
            Instantiate(repeatingLevelObject, position, repeatingLevelObject.transform.rotation);
            
        }
    }

    /// <summary>
    /// Places one copy on each side of the original tile along z.
    /// </summary>
    void RepeatZ() {
        for (int i = 0; i < 2; i ++) {
            
            // Add two backgrounds around origin (center)
            Vector3 position = repeatingLevelObject.transform.position;
            if (i == 0) {
                position.z -= size.z;
            }
            else {
                position.z += size.z;
            }
            Instantiate(repeatingLevelObject, position, repeatingLevelObject.transform.rotation);
        }
    }

    /// <summary>
    /// Places one copy on each side of the original tile along x.
    /// </summary>
    void RepeatX() {
        for (int i = 0; i < 2; i++) {
            
            // Add two backgrounds around origin (center)
            Vector3 position = repeatingLevelObject.transform.position;
            if (i == 0) {
                position.x -= size.x;
            }
            else {
                position.x += size.x;
            }
            Instantiate(repeatingLevelObject, position, repeatingLevelObject.transform.rotation);
        }
    }
}

/*
 * Spawns a rider from an Animator prefab, parents it to mountPoint and sets its lean animator
 * flags. Start loads and spawns a rider once, only when none is assigned and autoLoad is set,
 * using a Resources path saved in PlayerPrefs if there is one. SwitchRider does the same at
 * runtime. DoCrash detaches the rider, sets ragdolled, launches it upward and, for the player car,
 * points the camera at it. Reset undoes this and remounts the rider. isCrashed blocks both leaning
 * and repeat crashes.
 */
using UnityEngine;
using System.Collections;

public class RiderMount : MonoBehaviour 
{
	/// <summary>
	/// PlayerPrefs key holding the rider prefab's Resources path; SetRiderLoadResource writes it
	/// and Start reads it.
	/// </summary>
	const string RiderPrefabKey = "RiderPrefab";

	public bool debugKeys = false;

	public bool autoLoad = true;
	
	public Animator riderPrefab;
	public Transform mountPoint;
	
	public Animator riderInstance;
	RagdollHelper ragdoll;

	void Start () 
	{
		isCrashed = false;

        // An inspector-assigned riderInstance skips autoload entirely.
        if (riderInstance == null && autoLoad)
        {
            string resourceName = PlayerPrefs.GetString(RiderPrefabKey);
            // With no saved path, the inspector's riderPrefab is spawned as is. If loading fails,
            // LoadRiderResource restores the previous prefab, so InstantiateRider still runs with
            // it.
            if (resourceName != string.Empty)
            {
                LoadRiderResource( resourceName );
            }
            InstantiateRider();
        }
    }

    bool LoadRiderResource(string riderResourceName)
    {
        // Kept so a failed load leaves riderPrefab unchanged. The method returns true only when
        // the resource exists and has an Animator on its root.
        Animator curPrefabRef = riderPrefab;

        riderPrefab = null;

        GameObject newPrefab = Resources.Load(riderResourceName) as GameObject;

        if( newPrefab )
            riderPrefab = newPrefab.GetComponent<Animator>();

        if( riderPrefab == null )
        {
            Debug.LogError("LoadRiderResource '" + riderResourceName + "' not found!");
            riderPrefab = curPrefabRef;
            return false;
        }

        return true;
    }

    void InstantiateRider()
    {
        // The old rider is destroyed before spawning, so switching never leaves two riders
        // mounted.
        if (riderInstance)
        {
            Destroy( riderInstance.gameObject );
            riderInstance = null;
        }

        // riderPrefab must be set by this point.
        GameObject newInstance = Instantiate( riderPrefab.gameObject ) as GameObject;
		riderInstance = newInstance.GetComponent<Animator>();
		
		MountRiderToVehicleTransform();
		
		ragdoll = riderInstance.GetComponent<RagdollHelper>();
		if( !ragdoll )
		{
			Debug.LogError("Rider " + riderInstance.name + " has no ragdoll component!");
		}
		
		// disable ragdoll at start
		Collider[] colliders = riderInstance.GetComponentsInChildren<Collider>();
		foreach (Collider c in colliders)
			c.enabled = false;
	}

    /// <summary>
    /// Spawns only on a successful load, so a bad name keeps the current rider and prefab.
    /// </summary>
    public void SwitchRider(string riderResourceName)
    {
        if( LoadRiderResource(riderResourceName) )
            InstantiateRider();
    }

    /// <summary>
    /// Only stores the choice for a later Start; the current rider is not changed.
    /// </summary>
    public static void SetRiderLoadResource(string path)
    {
        PlayerPrefs.SetString(RiderPrefabKey, path);
    }

    /// <summary>
    /// Set by DoCrash and cleared by Start and Reset.
    /// </summary>
    public bool isCrashed
    {
        get;
        private set;
    }

	void MountRiderToVehicleTransform()
    {
		if( riderInstance == null )
        {
			Debug.LogError("ERROR: RiderMount::MountRiderToVehicleTransform no rider instance");
			return;
		}

		// The rider is parented first and then given mountPoint's world pose. The offset is then
		// added in mountPoint's local axes, so a positionOffset of (0,0.5,0) moves the rider half
		// a unit along the mount's up axis, times the parent's scale.
		riderInstance.transform.parent = mountPoint;
		riderInstance.transform.localPosition = Vector3.zero;
		riderInstance.transform.localEulerAngles = Vector3.zero;
		
		riderInstance.transform.eulerAngles = mountPoint.eulerAngles;
		riderInstance.transform.position = mountPoint.position;
		
		RiderMountOffset mountOffset = riderInstance.GetComponent<RiderMountOffset>();
		if( mountOffset )
		{
			riderInstance.transform.localPosition += mountOffset.positionOffset;
			riderInstance.transform.localEulerAngles += mountOffset.eulerOffset;
		}
	}

	void Update()
    {
		if (debugKeys)
        {
			if (Input.GetKeyDown(KeyCode.PageDown))
            {
				// Needs a Rigidbody on this object.
				DoCrash( GetComponent<Rigidbody>().velocity );
            }
		}

		if( riderInstance && !isCrashed )
        {
			// leaning not active
			riderInstance.SetBool ("LeanLeft", false);
			riderInstance.SetBool ("LeanRight", false);
		}
	}

	IEnumerator DoRiderGetUp(float delay)
    {
		yield return new WaitForSeconds(delay);
		
		riderInstance.GetComponent<RagdollHelper>().ragdolled = false;
	}

	public void DoCrash(Vector3 vehicleVelocity)
    {
		// Further calls do nothing until Reset clears the flag.
		if( isCrashed )
			return;
		
		isCrashed = true;
		
		// free ragdoll
		riderInstance.transform.parent = null;
		
		if( !ragdoll )
			return;
		
		// active ragdoll
		ragdoll.ragdolled = true;
		
        // The launch adds 40 upward to the car's velocity, so (10,0,0) becomes (10,40,0). It goes
        // to the first child's Rigidbody if it has one, otherwise to the rider root's.
        if (ragdoll.transform.GetChild(0).GetComponent<Rigidbody>())
			ragdoll.transform.GetChild(0).GetComponent<Rigidbody>().velocity = vehicleVelocity + new Vector3(0,40,0);
		else //head has no rigidbody
			ragdoll.GetComponent<Rigidbody>().velocity = vehicleVelocity + new Vector3(0,40,0);
		
		// UI and camera changes apply only to the player's car.
		if (gameObject == CarLoader.playerGameObject)
        {
            GetComponent<CarPlayerController>().HighlightResetButton(true);
            GetComponent<CarPlayerController>().HideButtons();
			
            Camera.main.GetComponent<CameraFollowSmooth>().moveUpWhenTargetObstructed = false;

            // The camera follows the first child's first child when one exists, otherwise the
            // first child itself.
            if (ragdoll.transform.GetChild(0).childCount > 0)
                Camera.main.GetComponent<CameraFollowSmooth>().target = ragdoll.transform.GetChild(0).GetChild(0); //head bone
            else //head has no rigidbody
                Camera.main.GetComponent<CameraFollowSmooth>().target = ragdoll.transform.GetChild(0);
		}
	}

	/// <summary>
	/// Clears ragdolled, remounts with the offset, and gives the player back the buttons and a
	/// camera following the car.
	/// </summary>
	public void Reset()
    {
		if( ragdoll )
        {
			ragdoll.ragdolled = false;
		}
		
		MountRiderToVehicleTransform();
		
		isCrashed = false;
		
		if( gameObject == CarLoader.playerGameObject )
        {
            GetComponent<CarPlayerController>().ShowButtons();
            Camera.main.GetComponent<CameraFollowSmooth>().moveUpWhenTargetObstructed = true;
            Camera.main.GetComponent<CameraFollowSmooth>().target = CarLoader.playerGameObject.transform;
		}
	}

    /// <summary>
    /// The dead zone is ±0.1: 0.5 sets LeanLeft, -0.5 sets LeanRight and 0.05 sets nothing. Flags
    /// are only set here; Update clears both while not crashed.
    /// </summary>
    public void Lean(float steerInput)
    {
        if (riderInstance && !isCrashed)
        {
            if (steerInput > 0.1f)
            {
                riderInstance.SetBool("LeanLeft", true);
            }
            else if (steerInput < -0.1f)
            {
                riderInstance.SetBool("LeanRight", true);
            }
        }
    }
}

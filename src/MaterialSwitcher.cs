using UnityEngine;
using System.Collections.Generic;

//This MaterialSwitcher class changes the material of an object to a variety of different material objects. 

public class MaterialSwitcher : MonoBehaviour {

	public List<GameObject> targetObjects;
	public MaterialSwitch[] switches;

	/// <summary>
	/// This starts true, but Start clears it. After that only AddTargetObject sets it, and the next
	/// Update then reapplies every switch to every target.
	/// </summary>
	bool needsSwitch = true;

    //This code block ensures that the object has the proper target within the Switch method to replace the appropriate material.
    //It initializes a List of type GameObject that serves as this containment mechanism. 
	void Start ()
	{
		if (targetObjects == null) {
			targetObjects = new List<GameObject> ();
		}

		SwitchMaterials ();
	}

    //This code block replaces the materials of every target object. For each target GameObject it goes through the switches
    //and uses them to replace the materials inside the target GameObject.
	void SwitchMaterials()
	{
		//loop through all target objects
		foreach (GameObject target in targetObjects) {
			//loop through all switches
			foreach (MaterialSwitch materialSwitch in switches) {
				ReplaceMaterialRecursive (target, materialSwitch.source, materialSwitch.target);
			}
		}

		needsSwitch = false;
	}

	void Update ()
	{
		if (needsSwitch) {
			SwitchMaterials ();
		}
	}

    //This method removes a target from incurring a material switch
	public void RemoveTargetObject (GameObject target)
	{
		// A target that is not in the list is ignored and keeps whatever materials it has.
		if (targetObjects.Contains (target)) {
			targetObjects.Remove (target);

			//update the target with original material
			foreach (MaterialSwitch materialSwitch in switches) {
				// Source and target are swapped here. Only renderers whose material name contains
				// the target material's name go back.
				ReplaceMaterialRecursive (target, materialSwitch.target, materialSwitch.source);
			}
		}
	}

    //This method adds a target to be identified, and mandates a switch by changing the needsSwitch
    //Boolean to true. 
    public void AddTargetObject (GameObject target)
	{
		// Nothing changes until the next Update. Adding the same object twice puts it in the list
		// twice.
		targetObjects.Add (target);
		needsSwitch = true;
	}

    //This method actually does the design work necessary to take the sourceMaterial and turn
    //it into targetMaterial by using its Renderer component.  
    static void ReplaceMaterialRecursive (GameObject targetObject, Material sourceMaterial, Material targetMaterial)
	{
		Renderer renderer = targetObject.GetComponent<Renderer> ();
		// The match is by name containment because renderer.material returns an instance whose
		// name gains " (Instance)". Any material whose name merely contains the source name also
		// matches.
		if (renderer && renderer.material && renderer.material.name.Contains (sourceMaterial.name)) {
			renderer.material = targetMaterial;
		}

		// Every descendant is visited, not just direct children.
		for (int i=0; i<targetObject.transform.childCount; i++) {
			ReplaceMaterialRecursive (targetObject.transform.GetChild (i).gameObject, sourceMaterial, targetMaterial);
		}
	}

	/// <summary>
	/// Serializable so the switches can be edited in the inspector.
	/// </summary>
	[System.Serializable]
	public class MaterialSwitch {
		public Material source;
		public Material target;
	}

}

/*
 * Static helpers for Unity scenes: parsing hex color strings, storing a Vector3 in PlayerPrefs,
 * word-wrapping and trimming text, shuffling arrays, projectile and signed-angle math, mapping
 * screen points between cameras or onto a plane, walking a Transform hierarchy, and delaying a
 * callback in a coroutine. The class holds no state, so each method stands alone. The only
 * internal chain is ParseColor, which wraps hexToColor and turns any parse exception into a logged
 * error and white.
 */
using UnityEngine;
using System.Globalization;
using System;
using System.Collections;
using System.Collections.Generic;

namespace AltaNix {
static public class Utilities
{
	/// <summary>
	/// Returns the color from the out overload below, so bad input yields white instead of
	/// throwing.
	/// </summary>
	static public Color ParseColor(string data)
	{
		Color temp;
		ParseColor(data, out temp);
		return temp;
	}
	
	static public void ParseColor(string data, out Color color)
	{
		try {
			color = hexToColor(data);
		}
		catch {
			// Any exception from hexToColor lands here, for example a null string or fewer than
			// six characters left after stripping prefixes, so callers get white plus a log entry.
			Debug.LogError("Utilities: parse color error: " + data);
			color = Color.white;
		}
	}
	
	static public Color hexToColor(string hex)
    {
		
		// Replace removes every occurrence, not only a leading prefix.
		hex = hex.Replace ("0x", "");//in case the string is formatted 0xFFFFFF
		hex = hex.Replace ("#", "");//in case the string is formatted #FFFFFF
		
	    byte a = 255;
	    // Digits are read in RRGGBB order: "FF8000" gives r=255, g=128, b=0, with alpha left at
	    // 255.
	    byte r = byte.Parse(hex.Substring(0, 2), NumberStyles.HexNumber);
	    byte g = byte.Parse(hex.Substring(2, 2), NumberStyles.HexNumber);
	    byte b = byte.Parse(hex.Substring(4, 2), NumberStyles.HexNumber);
	    // Only an exact eight-digit string supplies alpha; a seven-digit string keeps alpha at
	    // 255.
	    if(hex.Length == 8) {
	        a = byte.Parse(hex.Substring(6, 2), NumberStyles.HexNumber);
	    }
	    // Color32 converts implicitly to Color, dividing each channel by 255.
	    return new Color32(r, g, b, a);
    }
	
	
	//Get / Set Vectors in PlayerPrefs somehow! 
	//from http://answers.unity3d.com/questions/13450/if-i-can-save-a-string-in-playerprefs-how-can-i-sa.html
	
	static public Vector3 PlayerPrefsGetVector3(string key) {
			
		Vector3 vector;
		
		// PlayerPrefs.GetFloat returns 0 for a missing key, so a vector never saved reads back as
		// zero.
		vector.x = PlayerPrefs.GetFloat(key + "-VectorX");
		vector.y = PlayerPrefs.GetFloat(key + "-VectorY");
		vector.z = PlayerPrefs.GetFloat(key + "-VectorZ");
		
		return vector;
	}
	
	/// <summary>
	/// Saves the vector as three float entries sharing the base key, which must match the key
	/// passed to PlayerPrefsGetVector3.
	/// </summary>
	static public void PlayerPrefsSetVector3(string key, Vector3 vector) {
		PlayerPrefs.SetFloat(key + "-VectorX", vector.x);
		PlayerPrefs.SetFloat(key + "-VectorY", vector.y);
		PlayerPrefs.SetFloat(key + "-VectorZ", vector.z);
	}
	
	/// <summary>
	/// Greedy wrap on single spaces, joined with "\r\n". With limit 5, "aa bb cc" gives "aa bb "
	/// then "cc ": "aa bb cc" has length 8 &gt; 5, so the first line is flushed.
	/// </summary>
	static public string WrapText(string stringToSplit, int wrapLimit)  {
	
		string[] sectionsToSplitAt = stringToSplit.Split(' ');
		string wrappedString = string.Empty;
		string currentLine = string.Empty;
		
		foreach(string section in sectionsToSplitAt) {
		if ((currentLine + section).Length > wrapLimit) {
		   if (wrappedString == string.Empty) {
		       wrappedString = currentLine;
		   }
		   else {
		      wrappedString = wrappedString + "\r\n" + currentLine;
		   }
		   currentLine = string.Empty;
		}
		
		// Every word gets a trailing space, so each line ends in a space, and the length test does
		// not count the space about to be added.
		currentLine += section + " ";
		}
		
		if (currentLine.Length > 0) {
		   if (wrappedString == string.Empty) {
		       wrappedString = currentLine;
		   }
		   else {
		      wrappedString = wrappedString + "\r\n" + currentLine;
		   }
		}
		return wrappedString;
	}
	
	/// <summary>
	/// Cuts text to an estimated character count and appends "...". Example: 20 characters rendered
	/// 4 units wide gives 5 characters per unit, so a length of 3 keeps 15 characters.
	/// </summary>
	static public void TrimTextMeshToLength(TextMesh textMesh, float length) {
		
		Renderer textRenderer = textMesh.GetComponent<Renderer>();
		
		// Renderer bounds are a world-space box, so length is in world units and rotation or scale
		// changes the measured width.
		if(textRenderer.bounds.size.x >= length) {
			
			float charactersPerUnit = (textMesh.text.Length / textRenderer.bounds.size.x);
			int characterLimit = (int)(charactersPerUnit * length);
			
			//cut the string to the length it should be to fit within the designated length
			textMesh.text = textMesh.text.Substring(0, characterLimit);
			
			// Drops one trailing space so the ellipsis sits right after a word.
			if(textMesh.text[textMesh.text.Length-1] == ' ') {
				textMesh.text = textMesh.text.Remove(textMesh.text.Length-1);
			}
			
			textMesh.text += "...";
		}
	}
	
	#region Text Update Methods
	/// <summary>
	/// Skips the assignment when the text is unchanged, so the TextMesh is not given the same
	/// string again.
	/// </summary>
	static public void UpdateTextMeshOptimized(TextMesh textMesh, string newText) {
		
		if(textMesh.text != newText) {
			textMesh.text = newText;
		}
	}
	#endregion
	
	#region Array Methods
	///<summary> Randomizes a passed in array!</summary>
	static public void RandomizeArray<T>(T[] array) {
		T temp = default(T);
		
		int arrayLength = array.Length;
		
		// Fisher–Yates shuffle: the int Random.Range excludes its maximum, so r lies in [i,
		// length-1] and may equal i. An empty array runs no iterations.
		for(int i = 0; i < arrayLength; i++) {
			int r = UnityEngine.Random.Range(i, arrayLength);
			temp = array[i];
			array[i] = array[r];
			array[r] = temp;
		}
	}
	#endregion
	
	#region Math And Advanced Physics Methods
	//green magic!!!
	static public float GetAngle(Vector3 vector1, Vector3 vector2)
	{
	    // Mathf.Sign returns 1 for zero, so parallel vectors or a cross product perpendicular to
	    // up count as positive.
	    float sign = Mathf.Sign(Vector3.Dot(Vector3.up, Vector3.Cross(vector1, vector2)));// values of vectors between 0-360 become 1 or -1
		
	    // Vector3.Angle lies in 0..180, so the result lies in -180..180.
	    return Vector3.Angle(vector1, vector2)*sign;
	}
	
	/// <summary>
	/// Solves for the launch angle in degrees that lands on the target at the given speed. With
	/// v=10, gravity 9.81, horizontal distance 5 and equal heights, the discriminant is 10000 -
	/// 9.81*245.25 ≈ 7594, and the result is atan((100-87.14)/49.05) ≈ 14.7°.
	/// </summary>
	static public float CalculateProjectileFiringAngle(float velocity, Vector3 firingPosition, Vector3 targetPosition)
	{
	    var y = targetPosition.y - firingPosition.y;
	    var firingOnPlane = new Vector2(firingPosition.x,firingPosition.z);
	    var targetOnPlane = new Vector2(targetPosition.x,targetPosition.z);
	    var distance = Vector2.Distance(firingOnPlane,targetOnPlane);
	    // Abs makes the formula use gravity's magnitude whichever way Physics.gravity.y points.
	    var gravity = Mathf.Abs(Physics.gravity.y);
	    var discriminant = Mathf.Pow(velocity,4) - gravity*(gravity*Mathf.Pow(distance,2) + 2*y*Mathf.Pow(velocity,2));
	    if (discriminant < 0f) {
	        // A negative discriminant means no angle reaches the target at this speed, so a fixed
	        // 45 degrees is returned.
	        return 45f;
	    }
	    // Taking the minus root selects the lower, flatter of the two solutions.
	    return Mathf.Atan((Mathf.Pow(velocity,2) - Mathf.Sqrt(discriminant))/(gravity*distance)) * Mathf.Rad2Deg;
	}
	#endregion
	
	
	#region Camera Methods
	static public Vector3 TranslatePointBetweenCameras(Vector3 sourcePosition, Camera sourceCamera, Camera targetCamera) {
		Vector3 pointOnScreen = sourceCamera.WorldToScreenPoint(sourcePosition);
		
		// The source depth is dropped, so the result always sits 10 units in front of the target
		// camera.
		pointOnScreen.z = 10;
		
		return targetCamera.ScreenToWorldPoint(pointOnScreen);
		
	}
	
	static public float GetDistanceToPointOnXYPlane(Camera camera, Vector3 screenPoint) {
		
		Ray cameraRay = camera.ScreenPointToRay(screenPoint);
		// The normal is up and the offset is 0, so this is the horizontal plane y = 0.
		Plane xyPlane = new Plane(new Vector3(0,1,0), 0f);
		float distanceFromCamera;
		// Raycast's hit result is not checked; whatever distance it writes is returned.
		xyPlane.Raycast(cameraRay, out distanceFromCamera);
		return distanceFromCamera;
	}
	
	static public Vector3 GetScreenPointOnXYPlane(Camera camera, Vector3 screenPoint) {
		
		Ray cameraRay = camera.ScreenPointToRay(screenPoint);
		Plane xyPlane = new Plane(new Vector3(0,1,0), 0f);

		float distanceFromCamera;
		xyPlane.Raycast(cameraRay, out distanceFromCamera);	
		// Moves along the ray by the distance the plane raycast reported.
		return cameraRay.GetPoint(distanceFromCamera);
	}
	#endregion
	
	#region Utility Methods
	/// <summary>
	/// Checks the direct children with Find, then recurses depth-first through each child in index
	/// order. Returns the first match or null.
	/// </summary>
	static public Transform FindRecursive(Transform t, string name){
		
		//search direct children first
		Transform child = t.Find (name);
		
		if(child){
			return child;
		}

  		for (int i = 0; i < t.childCount; ++i){
			child	 = FindRecursive(t.GetChild (i), name);
			if(child){
				return child;
			}
		}
		return null;
	}
	
	//based on http://answers.unity3d.com/questions/202118/how-to-findgetcomponentinchildren-with-inactive-ob.html
	static public T[] FindChildrenOfType<T> (GameObject gameObject) where T : Component {
	    var list = new List<T> ();
	    // The root object is included, and GetComponent adds at most one component per object.
	    var comp = gameObject.GetComponent<T>();
	    if( comp != null)
	        list.Add (comp);
	
	    // Walking Transform children directly also reaches inactive objects, and results come out
	    // in depth-first pre-order.
	    for (int i = 0; i < gameObject.transform.childCount; i++) {
	        var c = FindChildrenOfType<T> (gameObject.transform.GetChild(i).gameObject);
	        if (c != null && c.Length>0)
	            foreach (var de in c)
	                list.Add (de);
	    }
	    return list.ToArray ();
	}
	
	///<summary>Use with extreme caution, if at all. This method is potentially expensive</summary>
	static public T FindObjectOfType<T>(string name) where T : Component{
		
		// GameObject.Find only returns active objects. If the object exists, the result can still
		// be null when it has no component of type T.
		GameObject go = GameObject.Find(name);
		
		if(go == null){
			Debug.LogError("FindObjectOfType: could not find game object named: '" + name + "'");
			return null;
		}
		
		return go.GetComponent<T>();
	}
	
	static public void ChangeLayerRecursive(GameObject gameObject, int layer)
	{
	    gameObject.layer = layer;
	
	    for (int i = 0; i < gameObject.transform.childCount; i++) {
	        ChangeLayerRecursive(gameObject.transform.GetChild(i).gameObject, layer);
	    }
	}
	
	static public void ChangeTagRecursive(GameObject gameObject, string tag)
	{
	    gameObject.tag = tag;
	
	   for (int i = 0; i < gameObject.transform.childCount; i++) {
	       ChangeTagRecursive(gameObject.transform.GetChild(i).gameObject, tag);
	   }
	
	}
	
	static public void ChangeColorRecursive(GameObject gameObject, Color color)
	{
	    Renderer r = gameObject.GetComponent<Renderer>();
		
		if(r) {
			// Reading Renderer.material creates a per-renderer material instance, so shared
			// materials are left unchanged.
			r.material.color = color;
		}
	
	    for (int i = 0; i < gameObject.transform.childCount; i++) {
	        ChangeColorRecursive(gameObject.transform.GetChild(i).gameObject, color);
	    }
	
	}
	#endregion
	
	#region Coroutines
	
	//delays for 'delay', invokes 'action'
	static public IEnumerator RunDelayed(Action action, float delay)
	{
	    // WaitForSeconds uses scaled time, and the body only runs when started with
	    // StartCoroutine.
	    yield return new WaitForSeconds( delay );
	    action.Invoke();
	}
	#endregion
}}

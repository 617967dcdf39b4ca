/*
 * Tints the renderer once at start with three random channels scaled to unit length, so colours
 * keep similar brightness.
 */
using UnityEngine;

public class ColorRandomizer : MonoBehaviour {
	
	// Use this for initialization
	void Start ()
	{
      Vector3 c = new Vector3(Random.Range(0.25f, 1.001f), Random.Range(0.25f, 1.001f), Random.Range(0.25f, 1.001f));
      c = c.normalized;

      GetComponent<Renderer>().material.color = new Color(c.x, c.y, c.z);
	}
}

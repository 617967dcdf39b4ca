/*
 * Per-level jailbreak settings read when the mission is set up.
 */
using UnityEngine;

public class JailbreakLevel : MonoBehaviour {
	public float convictSpeed = 1.5f;
	public int convictCount = 10;
	public int timeLimit = 120;
}

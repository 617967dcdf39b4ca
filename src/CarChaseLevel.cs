/*
 * Per-level chase settings, picked by child index and read once when the chase mission is set up.
 */
using UnityEngine;
using UnitySampleAssets.Utility;

public class CarChaseLevel : MonoBehaviour {
	public string[] carNames;
	public WaypointCircuit waypointCircuit;
	
	public int opponentHitCapacity = 3;
	public float opponentSpeedMultiplier = 0.3f;
	public int timeLimit = 180;
}

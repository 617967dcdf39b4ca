/*
 * Holds per-rider position and rotation offsets that mounting adds to the mount pose.
 */
using UnityEngine;

public class RiderMountOffset : MonoBehaviour 
{
	public Vector3 positionOffset;
	public Vector3 eulerOffset;
}

/*
 * A component whose only member, a static method taking three flags, has an empty body.
 */
using UnityEngine;

public class LevelLoaderScript : MonoBehaviour{

	
	public static void SetProcedureData(bool won, bool newDaily, bool newAllTime) {
	}
	
}

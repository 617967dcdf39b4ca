/*
 * Switches the scene's global fog settings while the main camera is at or below this object's
 * height, and puts the earlier settings back once it rises above. Update acts only when
 * fogTriggerType is Below. The isFogTriggerActive flag makes each crossing fire once. On entry,
 * AssignFogSettings snapshots RenderSettings and then overwrites them; on exit,
 * RestorePriorFogSettings writes that snapshot back.
 */
using UnityEngine;

public class FogTriggerObject : MonoBehaviour {
	public 	GameObject					volumeFogObject;
	
	public 	FogTriggerType				fogTriggerType = FogTriggerType.Below;
	public 	Color						fogColor = Color.gray;
	public 	FogMode						fogMode = FogMode.Linear;
	public 	float						fogDensity = 0.02f;
	public 	float						linearFogStart = 10.0f;
	public 	float						linearFogEnd = 100.0f;
	
	/// <summary>
	/// Snapshot of RenderSettings taken on each activation and written back on deactivation.
	/// </summary>
	bool								priorFogEnabled;
	Color								priorFogColor;
	FogMode								priorFogMode;
	float								priorFogDensity;
	float								priorLinearFogStart;
	float								priorLinearFogEnd;
	
	bool								isFogTriggerActive;
	
	public enum 						FogTriggerType {
											InCollider,
											Below,
											Above
										}
	
	void AssignFogSettings() {
		// The snapshot must be taken before the assignments below, or it would capture this
		// trigger's own values instead of the earlier ones.
		RecordPriorFogSettings();
		RenderSettings.fog = true;
		RenderSettings.fogColor = fogColor;
		RenderSettings.fogMode = fogMode;
		RenderSettings.fogDensity = fogDensity;
		RenderSettings.fogStartDistance = linearFogStart;
		RenderSettings.fogEndDistance = linearFogEnd;
		if( volumeFogObject )
			volumeFogObject.SetActive( false );
		// Passes the fog color for all three arguments. The matching reset is the
		// RevertToStartColors call in RestorePriorFogSettings.
		GradientBackground.UpdateColors( fogColor, fogColor, fogColor );
	}
	
	void RecordPriorFogSettings() {
		priorFogEnabled = RenderSettings.fog;
		priorFogColor = RenderSettings.fogColor;
		priorFogMode = RenderSettings.fogMode;
		priorFogDensity = RenderSettings.fogDensity;
		priorLinearFogStart = RenderSettings.fogStartDistance;
		priorLinearFogEnd = RenderSettings.fogEndDistance;
	}
	
	void RestorePriorFogSettings() {
		RenderSettings.fog = priorFogEnabled;
		RenderSettings.fogColor = priorFogColor;
		RenderSettings.fogMode = priorFogMode;
		RenderSettings.fogDensity = priorFogDensity;
		RenderSettings.fogStartDistance = priorLinearFogStart;
		RenderSettings.fogEndDistance = priorLinearFogEnd;
		if( volumeFogObject )
			volumeFogObject.SetActive( true );
		// Reads the GradientBackground component from the main camera's object, the counterpart of
		// the static UpdateColors call made on entry.
		Camera.main.gameObject.GetComponent<GradientBackground>().RevertToStartColors();
	}
	
	void Update() {
		if( fogTriggerType == FogTriggerType.Below ) {
			// Uses <=, so a camera exactly level with this object counts as below.
			if( Camera.main.transform.position.y <= transform.position.y ) {
				if( !isFogTriggerActive ) {
					isFogTriggerActive = true;
					AssignFogSettings();
				}
			}
			else {
				if( isFogTriggerActive ) {
					isFogTriggerActive = false;
					RestorePriorFogSettings();
				}
			}
		}
	}
}

using UnityEngine;
using UnitySampleAssets.CrossPlatformInput;

[RequireComponent(typeof (GUITexture))]
public class ForcedReset : MonoBehaviour
{
    private void Update()
    {
        // if we have forced a reset ...
        if (UnitySampleAssets.CrossPlatformInput.CrossPlatformInputManager.GetButtonDown("ResetObject"))
        {
            //... reload the scene
			Application.LoadLevelAsync(Application.loadedLevelName);
        }
    }
}

/*
 * When onlyShowOnIOS is set, deactivates this object at startup unless it runs in the iPhone
 * player or the Mac editor.
 */
using UnityEngine;

public class ExitLevelButton : MonoBehaviour
{
    public bool onlyShowOnIOS = true;

    // Use this for initialization
    void Start()
    {
        if (onlyShowOnIOS)
        {
            if (Application.platform != RuntimePlatform.IPhonePlayer && Application.platform != RuntimePlatform.OSXEditor)
            {
                gameObject.SetActive(false);
            }
        }
    }
}

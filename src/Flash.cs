/*
 * Blinks the alpha of whichever color this object exposes, with period flashInterval and the alpha
 * read in Start as the peak. GetColor and SetColor test the same interfaces in the same order
 * (GUITexture, GUIText, TextMesh material, then material _TintColor or _Color), so each read and
 * write hits one property. With softFade the alpha rises and falls as a triangle wave across each
 * interval; otherwise it switches between 1 and 0 at the half.
 */
using UnityEngine;

/// <summary>
/// Flash either a GUITexture's color or the Renderer's material's color.
/// </summary>
public class Flash : MonoBehaviour
{
    public bool flashWhilePaused = false;
    public bool softFade = true;
    public float flashInterval = 2.0f;
    private float startingAlpha;

    // Use this for initialization
    void Start ()
    {
        startingAlpha = GetColor().a;
    }

    /// <summary>
    /// Restores the alpha captured in Start while keeping the current RGB.
    /// </summary>
    public void Reset()
    {
        Color color = GetColor();
        color.a = startingAlpha;
        SetColor(color);
    }

    // Update is called once per frame
    void Update ()
    {
        // We don't flash while the renderer is disabled
        if (GetComponent<Renderer>() && !GetComponent<Renderer>().enabled) return;

        float deltaTime = Time.time % flashInterval;
        if (flashWhilePaused)
        {
            // Real time keeps advancing when Time.timeScale is zero, so the flash continues while
            // the game is paused.
            deltaTime = Time.realtimeSinceStartup % flashInterval;
        }
        Color newColor = GetColor();
        if (deltaTime > flashInterval / 2.0f)
        {
            if (softFade)
            {
                // With flashInterval 2 and startingAlpha 1, deltaTime 1.5 gives alpha 0.5, falling
                // to 0 at the end of the interval.
                newColor.a = ((flashInterval - deltaTime) / flashInterval) * 2 * startingAlpha;
            }
            else
            {
                newColor.a = 0;
            }
        }
        else
        {
            if (softFade)
            {
                newColor.a = (deltaTime / flashInterval) * 2 * startingAlpha;
            }
            else
            {
                // Hard flashing shows full opacity here rather than startingAlpha.
                newColor.a = 1;
            }
        }
        SetColor(newColor);
    }

    Color GetColor()
    {
        TextMesh textMesh = GetComponent<TextMesh>();
        if (GetComponent<GUITexture>())
            return GetComponent<GUITexture>().color;
        else if (GetComponent<GUIText>())
            return GetComponent<GUIText>().color;
        else if (textMesh)
            return textMesh.GetComponent<Renderer>().material.color;
        else if (GetComponent<Renderer>().material.HasProperty("_TintColor"))
            return GetComponent<Renderer>().material.GetColor("_TintColor");
        else if (GetComponent<Renderer>().material.HasProperty("_Color"))
            return GetComponent<Renderer>().material.color;
        else
            Debug.LogError("Flash - no color interface found on GetColor for " + this.name);
        return Color.white;
    }

    void SetColor(Color color)
    {
        TextMesh textMesh = GetComponent<TextMesh>();
        if (GetComponent<GUITexture>())
            GetComponent<GUITexture>().color = color;
        else if (GetComponent<GUIText>())
            GetComponent<GUIText>().color = color;
        else if (textMesh) // we need to do this for 3D text since it renders on top - if we want it to fade.
            textMesh.GetComponent<Renderer>().material.color = color;
        else if (GetComponent<Renderer>().material.HasProperty("_TintColor"))
            GetComponent<Renderer>().material.SetColor("_TintColor", color);
        else if (GetComponent<Renderer>().material.HasProperty("_Color"))
            GetComponent<Renderer>().material.color = color;
        else
            Debug.LogError("Flash - no color interface found on SetColor for " + this.name);
    }
}

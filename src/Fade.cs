/*
 * Recolors this object, and its children when fadeChildren is set, on a timeline measured from the
 * first Update after a reset. It holds StartColor for StartTime seconds, blends linearly to
 * EndColor by EndTime, then applies EndColor, optionally destroys the object, and disables itself.
 * Awake and OnEnable both call Reset, so re-enabling the component replays the fade. When
 * fadeShader is set, any color other than StartColor switches renderers to it, remembering each
 * one's own shader for later restoring.
 */
using UnityEngine;

/// <summary>
/// Fade can fade an object's color between two states over a period of time.
/// </summary>
public class Fade : MonoBehaviour
{
    public float StartTime;
    public float EndTime;
    public Color StartColor;
    public Color EndColor;
    public bool destroyOnFadeComplete = false;
    public Shader fadeShader;
    /// <summary>
    /// The root renderer's shader, captured by the first Reset that runs with fadeShader set and
    /// put back by every Reset.
    /// </summary>
    private Shader originalShader;
    /// <summary>
    /// An entry is added only once per Transform, so later switches never overwrite the remembered
    /// shader with fadeShader.
    /// </summary>
    private System.Collections.Generic.Dictionary<Transform, Shader> originalShaders = new System.Collections.Generic.Dictionary<Transform, Shader>();

    /// <summary>
    /// -1 means no start time is recorded yet; the next Update records it.
    /// </summary>
    private float TimeAtStartup = -1;
    public bool fadeChildren = true;

    void Awake()
    {
        Reset();
    }

    void OnEnable()
    {
        Reset();
    }

    void SetColorRecursive(Transform target, Color targetColor)
    {
        // change shader
        if (fadeShader && target.GetComponent<Renderer>())
        {
            // Only a plain StartColor restores each object's own original shader; any other color
            // switches to fadeShader.
            if (targetColor == StartColor)
            {
                // Objects that were never switched to fadeShader have no entry and keep their
                // current shader.
                if (originalShaders.ContainsKey(target))
                {
                    target.GetComponent<Renderer>().material.shader = originalShaders[target];
                }
            }
            else
            {
                if (!originalShaders.ContainsKey(target))
                    originalShaders[target] = target.GetComponent<Renderer>().material.shader;
                target.GetComponent<Renderer>().material.shader = fadeShader;
            }
        }

        // change the color
        TextMesh textMesh = target.GetComponent<TextMesh>();
        // Only the first matching interface is recolored: GUITexture, GUIText, TextMesh, then the
        // material's _TextColor, _TintColor or _Color.
        if (target.GetComponent<GUITexture>())
        {
            target.GetComponent<GUITexture>().color = targetColor;
        }
        else if (target.GetComponent<GUIText>())
        {
            target.GetComponent<GUIText>().material.color = targetColor;
        }
        else if (textMesh)
        {
            // Fade it indirectly since 3d textmeshes render on top of everything!
            if (target.GetComponent<Renderer>().material.HasProperty("_Color"))
            {
                target.GetComponent<Renderer>().material.SetColor("_Color", targetColor);
            }
            textMesh.color = targetColor;
        }
        else if (target.GetComponent<Renderer>() && target.GetComponent<Renderer>().material)
        {
            if (target.GetComponent<Renderer>().material.HasProperty("_TextColor"))
            {
                target.GetComponent<Renderer>().material.SetColor("_TextColor", targetColor);
            }
            else if (target.GetComponent<Renderer>().material.HasProperty("_TintColor"))
            {
                target.GetComponent<Renderer>().material.SetColor("_TintColor", targetColor);
            }
            else if (target.GetComponent<Renderer>().material.HasProperty("_Color"))
            {
                target.GetComponent<Renderer>().material.color = targetColor;
            }
        }

        // Children are recolored only when fadeChildren is set.
        for (int i = 0; fadeChildren && i < target.childCount; ++i)
        {
            SetColorRecursive(target.GetChild(i), targetColor);
        }
    }

    public void ResetAndStart()
    {
        // Calling Reset here matters when the component is already enabled, because setting
        // enabled to true again does not raise OnEnable.
        Reset();
        enabled = true;
    }

    public void Reset()
    {
        // set the original shader back
        if (fadeShader && GetComponent<Renderer>())
        {
            if (originalShader == null)
                originalShader = GetComponent<Renderer>().material.shader;
            GetComponent<Renderer>().material.shader = originalShader;
        }

        SetColorRecursive(transform, StartColor);
        TimeAtStartup = -1;
    }

    void Update()
    {
        if (TimeAtStartup == 0)
            Debug.LogError("Fade: '" + gameObject.name + "' has TimeAtStartup == 0 should never happen!");

        // Setup the delay.
        if (TimeAtStartup == -1)
        {
            // The first Update only records the start; the 0.001 offset keeps the stored value
            // above zero, so the check above never fires for it.
            TimeAtStartup = Time.time + 0.001f;
            return;
        }
        else if (Time.time - TimeAtStartup < StartTime)
        {
            return;
        }

        // Fade from one colour to the next
        if (Time.time - TimeAtStartup > EndTime)
        {
            // Once past EndTime the final color is applied and the component disables itself, so
            // Update stops until it is enabled again.
            SetColorRecursive(transform, EndColor);

            if (destroyOnFadeComplete)
            {
                Destroy(gameObject);
            }

            enabled = false;
        }
        else
        {
            float elapsedTime = (Time.time - TimeAtStartup - StartTime);
            float waitTime = EndTime - StartTime;

            if (elapsedTime > waitTime)
            {
                SetColorRecursive(transform, EndColor);
            }
            else if (elapsedTime > 0)
            {
                // With StartTime 1, EndTime 3 and 2 seconds since start, elapsedTime is 1,
                // waitTime 2 and progress 0.5, the midpoint of both colors.
                float progress = elapsedTime / waitTime;
                Color newColor = new Color(1.0F, 1.0F, 1.0F, 1.0F);
                // Linearly interpolate from StartColor to EndColor.
                newColor.r = StartColor.r * (1 - progress) + EndColor.r * progress;
                newColor.g = StartColor.g * (1 - progress) + EndColor.g * progress;
                newColor.b = StartColor.b * (1 - progress) + EndColor.b * progress;
                newColor.a = StartColor.a * (1 - progress) + EndColor.a * progress;

                SetColorRecursive(transform, newColor);
            }
        }
    }
}

/*
 * Keeps the three sky colours on a camera, remembers the set it woke with so RevertToStartColors
 * can restore it, and writes the middle colour into the camera's solid clear colour whenever the
 * set changes.
 */
using UnityEngine;

/// <summary>
/// The sky behind the main camera: a top, middle and bottom colour. The camera clears to the
/// middle colour.
/// </summary>
public class GradientBackground : MonoBehaviour
{
	public Color topColor = new Color(0.3f, 0.5f, 0.9f);
	public Color middleColor = new Color(0.6f, 0.8f, 1f);
	public Color bottomColor = Color.white;
	/// <summary>
	/// Copied in Awake before any SetColors call, so a revert returns to the inspector values.
	/// </summary>
	Color startTop, startMiddle, startBottom;

	void Awake()
	{
		startTop = topColor;
		startMiddle = middleColor;
		startBottom = bottomColor;
		Apply();
	}

	public static void UpdateColors(Color top, Color middle, Color bottom)
	{
		// With no main camera, or none carrying this component, the call does nothing.
		GradientBackground background = Camera.main ? Camera.main.GetComponent<GradientBackground>() : null;
		if (background)
		{
			background.SetColors(top, middle, bottom);
		}
	}

	public void RevertToStartColors()
	{
		SetColors(startTop, startMiddle, startBottom);
	}

	void SetColors(Color top, Color middle, Color bottom)
	{
		topColor = top;
		middleColor = middle;
		bottomColor = bottom;
		Apply();
	}

	void Apply()
	{
		Camera cam = GetComponent<Camera>();
		if (cam)
		{
			cam.clearFlags = CameraClearFlags.SolidColor;
			// Only the middle colour reaches the camera; top and bottom are only stored.
			cam.backgroundColor = middleColor;
		}
	}
}

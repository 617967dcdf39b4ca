using UnityEngine;

// Tapping its Button2D turns tilt steering on or off; the choice is kept in PlayerPrefs.
[RequireComponent(typeof(Button2D))]
public class TiltToggleButton : MonoBehaviour
{
	const string TiltDisabledKey = "TiltDisabled";

	public static bool isTiltEnabled
	{
		get { return PlayerPrefs.GetInt(TiltDisabledKey) == 0; }
		set
		{
			PlayerPrefs.SetInt(TiltDisabledKey, value ? 0 : 1);
			PlayerPrefs.Save();
		}
	}

	void Start()
	{
		ShowState();
	}

	void Update()
	{
		if (GetComponent<Button2D>().IsTapped())
		{
			isTiltEnabled = !isTiltEnabled;
			ShowState();
		}
	}

	// Dimmed while tilt is off.
	void ShowState()
	{
		GUITexture texture = GetComponent<GUITexture>();
		if (texture)
		{
			Color color = texture.color;
			color.a = isTiltEnabled ? 0.5f : 0.2f;
			texture.color = color;
		}
	}
}

using UnityEngine;

/// <summary>
/// A HUD bar: its fill (the first child unless set) is scaled along x to percentageToDraw.
/// </summary>
public class EnergyBar : MonoBehaviour
{
	public Transform fill;
	float percentage = 1f;
	Vector3 fullScale;

	public float percentageToDraw
	{
		get { return percentage; }
		set { percentage = Mathf.Clamp01(value); }
	}

	void Awake()
	{
		if (!fill && transform.childCount > 0)
		{
			fill = transform.GetChild(0);
		}
		if (fill)
		{
			fullScale = fill.localScale;
		}
	}

	void LateUpdate()
	{
		if (fill)
		{
			fill.localScale = new Vector3(fullScale.x * percentage, fullScale.y, fullScale.z);
		}
	}
}

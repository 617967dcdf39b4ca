using UnityEngine;

/// <summary>
/// Paints the vehicle's body renderers in one of its body colours. Indices wrap around the list.
/// </summary>
public class ColorSwitcher : MonoBehaviour
{
	public Color[] colors = { Color.white };
	/// <summary>Empty means every renderer of the vehicle.</summary>
	public Renderer[] bodyRenderers = new Renderer[0];
	/// <summary>Applied at Start when 0 or more.</summary>
	public int forceColorIndexAtStart = -1;

	public int currentColorIndex { get; private set; }

	void Start()
	{
		if (forceColorIndexAtStart >= 0)
		{
			SwitchColor(forceColorIndexAtStart);
		}
	}

	public void SwitchColor(int index)
	{
		if (colors.Length == 0)
		{
			return;
		}
		currentColorIndex = (index % colors.Length + colors.Length) % colors.Length;
		Renderer[] renderers = bodyRenderers.Length > 0 ? bodyRenderers : GetComponentsInChildren<Renderer>();
		foreach (Renderer bodyRenderer in renderers)
		{
			if (bodyRenderer)
			{
				bodyRenderer.material.color = colors[currentColorIndex];
			}
		}
	}

	public void Increment()
	{
		SwitchColor(currentColorIndex + 1);
	}

	public void Randomize()
	{
		SwitchColor(Random.Range(0, colors.Length));
	}
}

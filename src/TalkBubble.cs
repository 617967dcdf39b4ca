using UnityEngine;

/// <summary>
/// A speech bubble over a character: shows the first line of textArray in its TextMesh.
/// </summary>
public class TalkBubble : MonoBehaviour
{
	public string[] textArray = { string.Empty };

	void LateUpdate()
	{
		TextMesh textMesh = GetComponentInChildren<TextMesh>();
		if (textMesh && textArray.Length > 0)
		{
			textMesh.text = textArray[0];
		}
	}
}

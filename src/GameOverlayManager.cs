using UnityEngine;
using System.Collections;

/// <summary>
/// The end-of-mission sequences of the map: each runs for sequenceDuration seconds with
/// isSequenceRunning true. The win text is handed to the results scene under WinString.
/// </summary>
public static class GameOverlayManager
{
	const float sequenceDuration = 3f;
	static int lastTickFrame = -10;

	public static bool isSequenceRunning
	{
		// The running sequence ticks every frame; one whose owner was destroyed stops ticking.
		get { return Time.frameCount - lastTickFrame == 0 || Time.frameCount - lastTickFrame == 1; }
	}

	public static IEnumerator DoWinSequence(string winText, int award)
	{
		PlayerPrefs.SetString("WinString", winText);
		return RunSequence();
	}

	public static IEnumerator DoLoseSequence()
	{
		return RunSequence();
	}

	static IEnumerator RunSequence()
	{
		float endTime = Time.time + sequenceDuration;
		while (Time.time < endTime)
		{
			lastTickFrame = Time.frameCount;
			yield return null;
		}
		lastTickFrame = -10;
	}
}

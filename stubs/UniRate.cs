// Stand-in for the UniRate rating plug-in: no network or store here, so no prompt is shown and nothing is ever rated.
using System;

public class UniRate
{
	static UniRate instance;

	public static UniRate Instance
	{
		get { return instance ?? (instance = new UniRate()); }
	}

	public bool ratedAnyVersion { get { return false; } }

	public event Action OnUserAttemptToRate;

	/// <summary>No network here: shows nothing.</summary>
	public void PromptIfNetworkAvailable()
	{
	}

	/// <summary>Host-facing, for tests only: the user tried to rate.</summary>
	public void RaiseUserAttemptToRateForTest()
	{
		OnUserAttemptToRate?.Invoke();
	}
}

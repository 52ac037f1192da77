using System;

/// <summary>
/// Pauses the battle field. A soft pause freezes the characters' updates and tweens (the field
/// rests between turns and during directions); a hard pause stops their Update entirely. Soft
/// pauses nest: the field resumes when every SetSoftPause has been released.
/// </summary>
public static class PauseManager
{
	public static event Action onStartedSoftPause;
	public static event Action onCompletedSoftPause;
	public static event Action onStartedHardPause;
	public static event Action onCompletedHardPause;

	private static int softPauseCount;
	private static bool hardPause;

	public static bool withinPause
	{
		get { return softPauseCount > 0; }
	}

	public static bool withinHardPause
	{
		get { return hardPause; }
	}

	/// <summary>
	/// Clears every pause for a new in-game scene; handlers stay with their owners.
	/// </summary>
	public static void Reset()
	{
		softPauseCount = 0;
		hardPause = false;
	}

	public static void SetSoftPause()
	{
		softPauseCount++;
		if (softPauseCount == 1 && onStartedSoftPause != null)
		{
			onStartedSoftPause();
		}
	}

	public static void ReleaseSoftPause()
	{
		if (softPauseCount <= 0)
		{
			return;
		}
		softPauseCount--;
		if (softPauseCount == 0 && onCompletedSoftPause != null)
		{
			onCompletedSoftPause();
		}
	}

	public static void SetHardPause()
	{
		if (hardPause)
		{
			return;
		}
		hardPause = true;
		if (onStartedHardPause != null)
		{
			onStartedHardPause();
		}
	}

	public static void ReleaseHardPause()
	{
		if (!hardPause)
		{
			return;
		}
		hardPause = false;
		if (onCompletedHardPause != null)
		{
			onCompletedHardPause();
		}
	}
}

using UnityEngine;

/// <summary>
/// A break stops the puzzle input while a direction runs (BreakStart / BreakEnd to the cubes).
/// </summary>
public class BreakManager : SingletonMonoBehaviour<BreakManager>
{
	private bool withinBreak;

	public static bool isBreak
	{
		get { return (Instance != null) && Instance.withinBreak; }
	}

	/// <summary>
	/// Starts a break that lasts until ReleaseBreak.
	/// </summary>
	public static void StartBreakNoDuration()
	{
		if (isBreak)
		{
			return;
		}
		Instance.withinBreak = true;
		EventChannel.SendNotification(PuzzleEvent.BreakStart);
	}

	public static void ReleaseBreak()
	{
		if (!isBreak)
		{
			return;
		}
		Instance.withinBreak = false;
		EventChannel.SendNotification(PuzzleEvent.BreakEnd);
	}
}

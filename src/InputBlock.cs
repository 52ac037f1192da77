using UnityEngine;

/// <summary>
/// Blocks every touch while on: the blocker object (a full-screen collider in front of the UI)
/// is shown, and InputReceiver refuses new touches. The mask is an optional dark overlay.
/// </summary>
public class InputBlock : SingletonMonoBehaviour<InputBlock>
{
	public GameObject blocker;
	public GameObject mask;

	private static bool blocking;

	public static bool IsBlocking
	{
		get { return blocking; }
	}

	void Awake()
	{
		base.Awake();
		blocking = false;
		SetObjects(false, false);
	}

	void OnDestroy()
	{
		blocking = false;
	}

	public static void On(bool showMask = true)
	{
		blocking = true;
		if (Instance != null)
		{
			Instance.SetObjects(true, showMask);
		}
	}

	public static void Off()
	{
		blocking = false;
		if (Instance != null)
		{
			Instance.SetObjects(false, false);
		}
	}

	private void SetObjects(bool block, bool showMask)
	{
		if (blocker != null)
		{
			blocker.SetActive(block);
		}
		if (mask != null)
		{
			mask.SetActive(showMask);
		}
	}
}

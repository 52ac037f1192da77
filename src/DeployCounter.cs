using UnityEngine;

/// <summary>
/// Counts the characters a side has put on the field; the label, when set, shows the count.
/// </summary>
public class DeployCounter : MonoBehaviour
{
	public UILabel label;

	private int deployCount;

	void Awake()
	{
		EventChannel.inGameEventReceiver += ReceiveInGameEvent;
	}

	void OnDestroy()
	{
		EventChannel.inGameEventReceiver -= ReceiveInGameEvent;
	}

	private void ReceiveInGameEvent(InGameEvent eventId, object data)
	{
		switch (eventId)
		{
		// A new wave and a continue start counting again.
		case InGameEvent.PrepareNextWave:
		case InGameEvent.Continue:
			deployCount = 0;
			UpdateLabel();
			break;
		}
	}

	public void Increment()
	{
		deployCount++;
		UpdateLabel();
	}

	public int GetDeployCount()
	{
		return deployCount;
	}

	private void UpdateLabel()
	{
		if (label != null)
		{
			label.text = deployCount.ToString();
		}
	}
}

using UnityEngine;
using System.Collections;

/// <summary>
/// The end of play: isEnd from End until a Continue. A win waits for the last bonus, then saves
/// the result (HStageData.End) and shows the result window; a loss shows the continue window.
/// </summary>
public class InGameEnd : SingletonMonoBehaviour<InGameEnd>
{
	/// <summary>The result window of a win.</summary>
	public GameObject resultWindow;
	/// <summary>The continue window of a loss.</summary>
	public GameObject continueWindow;
	/// <summary>Seconds before the result window shows.</summary>
	public float resultDelay = 1.5f;

	private bool end;

	public static bool isEnd
	{
		get { return (Instance != null) && Instance.end; }
	}

	void Awake()
	{
		base.Awake();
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
		case InGameEvent.End:
			end = true;
			break;
		case InGameEvent.Continue:
			end = false;
			SetActive(continueWindow, false);
			break;
		case InGameEvent.UserWin:
			StopAllCoroutines();
			StartCoroutine(WinDirection());
			break;
		case InGameEvent.UserLose:
		case InGameEvent.UserForceLose:
			end = true;
			SetActive(continueWindow, true);
			break;
		}
	}

	private IEnumerator WinDirection()
	{
		end = true;
		// LastBonus starts on this same UserWin; wait until its cubes are all gone.
		yield return null;
		while (LastBonus.withinLastBonus)
		{
			yield return null;
		}
		yield return new WaitForSeconds(resultDelay);
		InGame.Complete();
		EventChannel.SendNotification(InGameEvent.StageClear);
		SetActive(resultWindow, true);
	}

	private static void SetActive(GameObject go, bool active)
	{
		if (go != null)
		{
			go.SetActive(active);
		}
	}
}

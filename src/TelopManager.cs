/*
 * Shows a message band on the field. ShowBoost keeps its text up until a PrepareNextWave or End
 * event hides it. ShowBoostOneShot hides it after oneShotTime seconds through WaitAndHide. Both
 * static calls work on the singleton Instance.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// The message band over the field: a boost's description stays for the wave (ShowBoost) or
/// shows for a moment (ShowBoostOneShot).
/// </summary>
public class TelopManager : SingletonMonoBehaviour<TelopManager>
{
	public GameObject telop;
	public UILabel label;
	public float oneShotTime = 2.0f;

	void Awake()
	{
		base.Awake();
		EventChannel.inGameEventReceiver += ReceiveInGameEvent;
		if (telop != null)
		{
			telop.SetActive(false);
		}
	}

	void OnDestroy()
	{
		EventChannel.inGameEventReceiver -= ReceiveInGameEvent;
	}

	private void ReceiveInGameEvent(InGameEvent eventId, object data)
	{
		switch (eventId)
		{
		case InGameEvent.PrepareNextWave:
		case InGameEvent.End:
			Instance.Hide();
			break;
		}
	}

	public static void ShowBoost(string text)
	{
		// Cancels a pending WaitAndHide from an earlier one-shot, which would otherwise hide this
		// lasting text when its delay runs out.
		Instance.StopAllCoroutines();
		Instance.Show(text);
	}

	public static void ShowBoostOneShot(string text)
	{
		Instance.StopAllCoroutines();
		Instance.Show(text);
		Instance.StartCoroutine(Instance.WaitAndHide());
	}

	private void Show(string text)
	{
		if (label != null)
		{
			label.text = text;
		}
		if (telop != null)
		{
			telop.SetActive(true);
		}
	}

	private void Hide()
	{
		if (telop != null)
		{
			telop.SetActive(false);
		}
	}

	private IEnumerator WaitAndHide()
	{
		yield return new WaitForSeconds(oneShotTime);
		Hide();
	}
}

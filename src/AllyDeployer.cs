using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Sends the allies made by removed cubes to the field: the cubes' points are scored, a short
/// deploy effect runs (GetEffectCount counts those running), then FieldEvent.Deployed goes to the
/// leader. Between StackOn and StackOff (a special cube's whole clearing) deployments are held
/// and sent together.
/// </summary>
public class AllyDeployer : SingletonMonoBehaviour<AllyDeployer>
{
	/// <summary>Seconds of the flight from the cube to the base.</summary>
	public float effectTime = 0.3f;

	private int effectCount;
	private int stackCount;
	private List<FieldEventData.DeployAlly> stacked = new List<FieldEventData.DeployAlly>();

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
		case InGameEvent.Continue:
			stackCount = 0;
			stacked.Clear();
			break;
		}
	}

	public static void DeployStart(List<FieldEventData.DeployAlly> deployDetails)
	{
		foreach (FieldEventData.DeployAlly detail in deployDetails)
		{
			InGameScore.Add(InGameEnd.isEnd ? InGameScore.Type.LastBonus : InGameScore.Type.RemovedCube,
				InGameScore.PointRemovedCube + detail.score);
		}
		if (Instance.stackCount > 0)
		{
			Instance.stacked.AddRange(deployDetails);
			return;
		}
		Instance.StartCoroutine(Instance.Deploy(new List<FieldEventData.DeployAlly>(deployDetails)));
	}

	public static int GetEffectCount()
	{
		return Instance == null ? 0 : Instance.effectCount;
	}

	public static void StackOn()
	{
		Instance.stackCount++;
	}

	public static void StackOff()
	{
		if (Instance.stackCount <= 0)
		{
			return;
		}
		Instance.stackCount--;
		if (Instance.stackCount == 0 && Instance.stacked.Count > 0)
		{
			List<FieldEventData.DeployAlly> held = new List<FieldEventData.DeployAlly>(Instance.stacked);
			Instance.stacked.Clear();
			Instance.StartCoroutine(Instance.Deploy(held));
		}
	}

	private IEnumerator Deploy(List<FieldEventData.DeployAlly> deployDetails)
	{
		effectCount++;
		yield return new WaitForSeconds(effectTime);
		effectCount--;
		FieldBaseAlly leader = FieldBaseAlly.GetInstance();
		if (leader != null)
		{
			leader.PlayDeploySE();
		}
		EventChannel.SendNotification(FieldEvent.Deployed, deployDetails);
	}
}

using UnityEngine;

/// <summary>
/// A stage's tutorial: when the stage names a tutorial resource, its prefab is shown from Start
/// until it destroys itself; IsActive holds meanwhile (StartTutorial / EndTutorial).
/// </summary>
public class Tutorial : SingletonMonoBehaviour<Tutorial>
{
	private GameObject tutorialObject;
	private bool active;

	public static bool IsActive
	{
		get { return (Instance != null) && Instance.active; }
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

	void Update()
	{
		if (active && tutorialObject == null)
		{
			active = false;
			EventChannel.SendNotification(InGameEvent.EndTutorial);
		}
	}

	private void ReceiveInGameEvent(InGameEvent eventId, object data)
	{
		switch (eventId)
		{
		case InGameEvent.Start:
			if (!active)
			{
				StartTutorial();
			}
			break;
		}
	}

	private void StartTutorial()
	{
		StageList.Detail stage = StageData.cachedStageDetail;
		if (stage == null || string.IsNullOrEmpty(stage.tutorialResourcePath))
		{
			return;
		}
		GameObject prefab = Resources.Load(stage.tutorialResourcePath) as GameObject;
		if (prefab == null)
		{
			return;
		}
		tutorialObject = Teltetor.Utils.InstantiateGameObject(prefab, Vector3.zero, transform);
		active = true;
		EventChannel.SendNotification(InGameEvent.StartTutorial);
	}
}

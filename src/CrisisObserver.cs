using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Watches the deployed enemies: when any comes within its crisis distance of the player's base
/// (by its march speed, from the stage's CrisisDistanceList) the crisis starts (CrisisStart, the
/// leader panics), and it ends when none is that close (CrisisEnd).
/// </summary>
public class CrisisObserver : SingletonMonoBehaviour<CrisisObserver>
{
	public float defaultDistance = 200f;

	private class Watched
	{
		public FieldCharacter enemy;
		public float distance;
	}

	private List<Watched> watched = new List<Watched>();
	private bool crisis;

	public static void NotifyDeployEnemy(FieldCharacter enemy)
	{
		if (Instance == null)
		{
			return;
		}
		Watched entry = new Watched();
		entry.enemy = enemy;
		entry.distance = Instance.GetDistance(enemy.GetMoveValue() * 60f);
		Instance.watched.Add(entry);
	}

	private float GetDistance(float marchSpeed)
	{
		CrisisDistanceList list = StageData.Instance != null ? StageData.Instance.crisisDistanceList : null;
		if (list == null || list.details == null)
		{
			return defaultDistance;
		}
		if (list.dataDictionary == null)
		{
			list.Initialize();
		}
		// The speed came back from per-frame steps, so it is matched to the nearest listed one.
		foreach (CrisisDistanceList.Detail detail in list.details)
		{
			if (Mathf.Abs(detail.marchSpeed - marchSpeed) < 0.01f)
			{
				return detail.distance;
			}
		}
		return defaultDistance;
	}

	void Update()
	{
		FieldBaseAlly leader = FieldBaseAlly.GetInstance();
		if (leader == null)
		{
			return;
		}
		bool close = false;
		if (!InGameEnd.isEnd)
		{
			watched.RemoveAll(entry => entry.enemy == null);
			foreach (Watched entry in watched)
			{
				FieldCharacter enemy = entry.enemy;
				if (!enemy.gameObject.activeInHierarchy || enemy.health <= 0)
				{
					continue;
				}
				if (enemy.transform.localPosition.x - leader.transform.localPosition.x <= entry.distance)
				{
					close = true;
					break;
				}
			}
		}
		if (close == crisis)
		{
			return;
		}
		crisis = close;
		if (crisis)
		{
			leader.EnableCrisis();
			EventChannel.SendNotification(InGameEvent.CrisisStart);
		}
		else
		{
			leader.DisableCrisis();
			EventChannel.SendNotification(InGameEvent.CrisisEnd);
		}
	}
}

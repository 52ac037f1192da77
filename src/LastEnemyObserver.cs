using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Watches the enemies of the stage's last wave (when it has no boss after it): once they are
/// all gone, play ends and the leader's win direction runs (which sends UserWin).
/// </summary>
public class LastEnemyObserver : MonoBehaviour
{
	private List<FieldCharacter> enemies = new List<FieldCharacter>();
	private bool finished;

	public void SetLastEnemies(List<FieldCharacter> lastEnemies)
	{
		foreach (FieldCharacter enemy in lastEnemies)
		{
			Add(enemy);
		}
	}

	public void AddLastEnemy(FieldEnemy enemy)
	{
		Add(enemy);
	}

	private void Add(FieldCharacter enemy)
	{
		if (enemy == null || enemies.Contains(enemy))
		{
			return;
		}
		enemies.Add(enemy);
		enemy.onCompletedDead += OnCompletedDead;
	}

	private void OnCompletedDead(FieldCharacter enemy)
	{
		enemy.onCompletedDead -= OnCompletedDead;
		enemies.Remove(enemy);
		if (finished || enemies.Count > 0 || InGameEnd.isEnd)
		{
			return;
		}
		// Only when the last wave is the one on the field.
		if (!EnemyManager.IsLastWave())
		{
			return;
		}
		finished = true;
		EventChannel.SendNotification(InGameEvent.End);
		FieldBaseAlly.GetInstance().StartWinnerDirection();
	}

	void OnDestroy()
	{
		foreach (FieldCharacter enemy in enemies)
		{
			if (enemy != null)
			{
				enemy.onCompletedDead -= OnCompletedDead;
			}
		}
	}
}

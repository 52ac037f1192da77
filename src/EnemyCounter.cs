using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Shows how many enemies of the current wave are left, and which wave it is.
/// </summary>
public class EnemyCounter : SingletonMonoBehaviour<EnemyCounter>
{
	/// <summary>The shown part (a child). Hiding this object itself would lose the singleton.</summary>
	public GameObject root;
	public UILabel labelEnemy;
	public UILabel labelWave;

	public static void SetVisible(bool visible)
	{
		if (Instance == null || Instance.root == null)
		{
			return;
		}
		Instance.root.SetActive(visible);
	}

	public static void UpdateEnemy(List<FieldCharacter> enemies)
	{
		if (Instance == null)
		{
			return;
		}
		int alive = 0;
		foreach (FieldCharacter enemy in enemies)
		{
			if (enemy != null && enemy.health > 0)
			{
				alive++;
			}
		}
		if (Instance.labelEnemy != null)
		{
			Instance.labelEnemy.text = alive.ToString();
		}
		if (Instance.labelWave != null)
		{
			Instance.labelWave.text = EnemyManager.GetCurrentWaveNumber() + "/" + EnemyManager.GetWaveCount();
		}
	}
}

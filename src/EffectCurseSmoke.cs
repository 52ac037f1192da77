using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Curse smoke rising from a board cell: Move makes it rise and fade, then puts an enemy of the
/// cube's colour into the current wave in front of the enemies, and reports both.
/// </summary>
public class EffectCurseSmoke : MonoBehaviour
{
	/// <summary>Parameters of the enemy a curse sends.</summary>
	public string enemyId = "Zombie";
	public int health = 3;
	public int attack = 1;
	public float attackInterval = 3f;
	public float attackRange = 80f;
	public float riseTime = 0.6f;

	public void Move(CubeColor color, Action<FieldEnemy, EffectCurseSmoke> onCompleted)
	{
		StartCoroutine(MoveCoroutine(color, onCompleted));
	}

	private IEnumerator MoveCoroutine(CubeColor color, Action<FieldEnemy, EffectCurseSmoke> onCompleted)
	{
		tk2dExtention extention = GetComponent<tk2dExtention>();
		if (extention != null)
		{
			extention.LeanTweenAlpha(1f, 0f, riseTime);
		}
		Vector3 to = transform.localPosition + new Vector3(0f, PuzzleSettings.CubeHeight * 2f, 0f);
		LeanTween.moveLocal(gameObject, to, riseTime);
		yield return new WaitForSeconds(riseTime);

		FieldEnemy enemy = DeployEnemy(color);
		if (onCompleted != null)
		{
			onCompleted(enemy, this);
		}
		Destroy(gameObject);
	}

	private FieldEnemy DeployEnemy(CubeColor color)
	{
		// A grey zombie has no colour (Invalid, which the colour bomb and the hint take for none);
		// any ally can hit it.
		FieldCharacterColor characterColor = color.ConvertToCharactorColor();
		EnemySet.Detail detail = new EnemySet.Detail();
		detail.id = enemyId;
		detail.enemyId = enemyId;
		detail.color = characterColor;
		detail.type = EnemySet.EnemyType.Normal;
		detail.count = 1;
		detail.marchSpeed = EnemyManager.GetCurrentWaveMarchSpeed();
		detail.attack = attack;
		detail.attackInterval = attackInterval;
		detail.health = health;
		detail.attackRange = attackRange;

		Vector2 basePosition = FieldSettings.FieldBaseAllyPosition;
		float positionY = basePosition.y + EnemyDeployer.DeployOffsetY + UnityEngine.Random.Range(20f, 180f);
		Vector3 position = new Vector3(EnemyManager.InitialPosition, positionY, positionY);
		FieldEnemy enemy = ObjectPool.Enemy.Spawn<FieldEnemy>(position, SingletonMonoBehaviour<Field>.Instance.transform);
		enemy.SetParameter(detail);
		enemy.Setup();
		enemy.Appear();
		EnemyManager.AddEnemyCurrentWave(enemy);
		// While the field rests, the walk waits in the pause and starts with the next turn.
		enemy.StartWalk();
		return enemy;
	}
}

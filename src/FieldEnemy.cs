using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// An ordinary enemy on the battle field: it marches left toward the player's base and fights the
/// allies in its reach. Only allies of its colour can hurt it (any ally when it has no colour,
/// all colours for a rainbow enemy).
/// </summary>
public class FieldEnemy : FieldCharacter
{
	/// <summary>Score for defeating it.</summary>
	public const int PointDefeated = 100;

	public EnemySet.Detail detail { get; private set; }

	protected override void Awake()
	{
		base.Awake();
		// EnemyManager moves every enemy through this.
		if (GetComponent<FieldEnemyMoveMotion>() == null)
		{
			gameObject.AddComponent<FieldEnemyMoveMotion>();
		}
	}

	public override void Spawn(Vector3 localPosition, Transform parent = null)
	{
		base.Spawn(localPosition, parent);
		type = FieldCharacterType.Enemy;
		target = FieldCharacterType.Ally;
		moveDirection = -1;
		canHit = CanHitEnemy;
		startDeadMotion = StartDeadMotion;
		knockBackAmount = 90;
		bossFlag = false;
		leaderFlag = false;
		onDead -= OnDead;
		onDead += OnDead;
	}

	public override void Despawn()
	{
		onDead -= OnDead;
		base.Despawn();
	}

	/// <summary>
	/// Takes the enemy's strength, colour and look from its enemy set entry.
	/// </summary>
	public void SetParameter(EnemySet.Detail detail)
	{
		this.detail = detail;
		iconName = detail.enemyId + "_icon";
		spriteData = new FieldCharacter.SpriteData(
			detail.enemyId,
			detail.enemyId + "_Atk",
			detail.enemyId + "_Dth",
			detail.enemyId + "_Win");

		colors = new List<FieldCharacterColor>();
		colors.Add(detail.color);

		healthMax = detail.health;
		health = healthMax;
		knockBackHealth = healthMax / 2;
		attackPower = detail.attack;
		attackInterval = detail.attackInterval;
		// marchSpeed is per second; the walk moves once a frame.
		moveValueOriginal = detail.marchSpeed / 60f;
		moveValue = moveValueOriginal;

		if (attackCollider != null)
		{
			attackCollider.SetColliderSize(detail.attackRange / 2f);
		}
	}

	/// <summary>
	/// An enemy of no colour (None, or Invalid: a grey zombie) or of every colour is hit by any ally.
	/// </summary>
	public virtual bool CanHitEnemy(FieldCharacterColor attackCharacterColor)
	{
		if (EnemyManager.DisableAllyAttack)
		{
			return false;
		}
		if (colors[0] == FieldCharacterColor.None || colors[0] == FieldCharacterColor.Invalid || colors[0] == FieldCharacterColor.Rainbow)
		{
			return true;
		}
		foreach (FieldCharacterColor color in colors)
		{
			if (color == attackCharacterColor)
			{
				return true;
			}
		}
		return false;
	}

	private void OnDead(FieldCharacter character)
	{
		onDead -= OnDead;
		Audio.PlaySE(AudioClips.Find("SE_F_11"));
		InGameScore.Add(InGameScore.Type.DefeatedEnemy, PointDefeated);
	}
}

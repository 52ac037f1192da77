using UnityEngine;
using System;

/// <summary>
/// Moves an enemy between its places outside battle: Appear walks it in to where its wave
/// starts (a boss wave first waits under the warning), GoBack returns it there after a continue.
/// </summary>
public class FieldEnemyMoveMotion : MonoBehaviour
{
	/// <summary>Moving speed (per second).</summary>
	public float speed = 400f;
	/// <summary>Seconds of the boss warning.</summary>
	public float bossWaitTime = 1.5f;

	public bool boss;

	private float initialPositionX;
	private float targetX;
	private float wait;
	private bool moving;
	private Action onCompleted;

	public void SetInitialPosition(float x)
	{
		initialPositionX = x;
	}

	public void Appear(float toPosition, Action onCompleted)
	{
		FieldEnemyTweenAlpha.SetAlpha(GetComponent<tk2dSprite>(), 1f);
		StartMove(toPosition, boss ? bossWaitTime : 0f, onCompleted);
		// The wave starts from where it appears.
		initialPositionX = toPosition;
	}

	public void GoBack(Action onCompleted)
	{
		StartMove(initialPositionX, 0f, onCompleted);
	}

	private void StartMove(float toX, float wait, Action onCompleted)
	{
		targetX = toX;
		this.wait = wait;
		this.onCompleted = onCompleted;
		moving = true;
	}

	void Update()
	{
		if (!moving)
		{
			return;
		}
		if (wait > 0f)
		{
			wait -= Time.deltaTime;
			return;
		}
		Vector3 position = transform.localPosition;
		float step = speed * Time.deltaTime;
		if (Mathf.Abs(targetX - position.x) <= step)
		{
			position.x = targetX;
			transform.localPosition = position;
			moving = false;
			Action completed = onCompleted;
			onCompleted = null;
			if (completed != null)
			{
				completed();
			}
			return;
		}
		position.x += Mathf.Sign(targetX - position.x) * step;
		transform.localPosition = position;
	}
}

using UnityEngine;
using System;

/// <summary>
/// Moves a cube between cells: the swap and its undo, one row of a fall, a diagonal slip, and the
/// shuffle. Each move replaces the one running; the callback runs when the cube arrives.
/// </summary>
public class TweenMoveCube : MonoBehaviour
{
	public float moveTime = 0.15f;
	public float fallTime = 0.06f;
	public float slipTime = 0.1f;
	public float shuffleTime = 0.3f;

	private Vector3 from;
	private Vector3 to;
	private float time;
	private float elapsed;
	private string ease;
	private Action onComplete;
	private bool moving;

	public void Move(Vector3 to, Action onComplete)
	{
		StopLanding();
		StartMove(to, moveTime, "easeOutQuad", onComplete);
	}

	public void Undo(Vector3 to, Action onComplete)
	{
		StopLanding();
		StartMove(to, moveTime, "easeOutQuad", onComplete);
	}

	public void Fall(Vector3 to, Action onComplete)
	{
		StartMove(to, fallTime, "linear", onComplete);
	}

	public void Slip(Vector3 to, Action onComplete)
	{
		StartMove(to, slipTime, "linear", onComplete);
	}

	public void MoveShuffle(Vector3 to)
	{
		StopLanding();
		StartMove(to, shuffleTime, "easeInOutQuad", null);
	}

	/// <summary>
	/// A landing bounce still running would pull the cube back to where it landed.
	/// </summary>
	private void StopLanding()
	{
		LeanTween.cancel(gameObject);
		tk2dExtention extention = GetComponent<tk2dExtention>();
		if (extention != null)
		{
			extention.SetScale(1f);
		}
	}

	private void StartMove(Vector3 to, float time, string ease, Action onComplete)
	{
		from = transform.localPosition;
		// The cube keeps its own depth.
		this.to = new Vector3(to.x, to.y, from.z);
		this.time = time;
		this.ease = ease;
		this.onComplete = onComplete;
		elapsed = 0f;
		moving = true;
	}

	void Update()
	{
		if (!moving)
		{
			return;
		}
		elapsed += Time.deltaTime;
		float rate = time > 0f ? elapsed / time : 1f;
		if (rate >= 1f)
		{
			moving = false;
			transform.localPosition = to;
			Action completed = onComplete;
			onComplete = null;
			if (completed != null)
			{
				completed();
			}
			return;
		}
		transform.localPosition = Vector3.Lerp(from, to, EaseCurve.Evaluate(ease, rate));
	}

	void OnDisable()
	{
		moving = false;
		onComplete = null;
	}
}

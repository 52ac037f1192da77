using UnityEngine;
using System;

/// <summary>
/// Moves this object's local position along a spline. As with the spline helpers the callers were
/// written for, the first path point is only a control point (callers repeat the start), and the
/// curve runs through every later point, ending on the last one.
/// </summary>
public class EffectSpline : MonoBehaviour
{
	private Vector3[] points;
	private float time;
	private float delay;
	private float elapsed;
	private string ease;
	private Action onComplete;
	private bool moving;

	public void Move(Vector3[] path, float time, Action onComplete, float delay = 0f, LeanTweenType ease = LeanTweenType.linear)
	{
		StartMove(path, time, onComplete, delay, ease.ToString());
	}

	public void MoveByiTween(Vector3[] path, float time, Action onComplete, float delay, iTween.EaseType ease)
	{
		StartMove(path, time, onComplete, delay, ease.ToString());
	}

	/// <summary>
	/// Moves, then stops this object's particle effect once the path's end is reached.
	/// </summary>
	public void MoveAndStopEffect(Vector3[] path, float time, Action onComplete, float delay = 0f)
	{
		StartMove(path, time, () =>
		{
			if (onComplete != null)
			{
				onComplete();
			}
			ParticleObject particle = GetComponent<ParticleObject>();
			if (particle != null)
			{
				particle.StopEffect();
			}
		}, delay, "linear");
	}

	private void StartMove(Vector3[] path, float time, Action onComplete, float delay, string ease)
	{
		// Drops the leading control point; the curve passes through the rest.
		if (path.Length > 1)
		{
			points = new Vector3[path.Length - 1];
			Array.Copy(path, 1, points, 0, points.Length);
		}
		else
		{
			points = (Vector3[])path.Clone();
		}
		this.time = time;
		this.delay = delay;
		this.ease = ease;
		this.onComplete = onComplete;
		elapsed = 0f;
		moving = true;
		if (points.Length > 0 && delay <= 0f)
		{
			transform.localPosition = points[0];
		}
	}

	void Update()
	{
		if (!moving)
		{
			return;
		}
		elapsed += Time.deltaTime;
		if (elapsed < delay)
		{
			return;
		}
		float rate = time > 0f ? (elapsed - delay) / time : 1f;
		if (rate >= 1f || points.Length == 0)
		{
			moving = false;
			if (points.Length > 0)
			{
				transform.localPosition = points[points.Length - 1];
			}
			Action completed = onComplete;
			onComplete = null;
			if (completed != null)
			{
				completed();
			}
			return;
		}
		transform.localPosition = Evaluate(EaseCurve.Evaluate(ease, rate));
	}

	/// <summary>
	/// Catmull-Rom through the points, with the ends repeated as their own control points.
	/// </summary>
	private Vector3 Evaluate(float rate)
	{
		if (points.Length == 1)
		{
			return points[0];
		}
		int segments = points.Length - 1;
		float position = rate * segments;
		int index = Mathf.Min((int)position, segments - 1);
		float t = position - index;
		Vector3 p0 = points[Mathf.Max(index - 1, 0)];
		Vector3 p1 = points[index];
		Vector3 p2 = points[index + 1];
		Vector3 p3 = points[Mathf.Min(index + 2, points.Length - 1)];
		float t2 = t * t;
		float t3 = t2 * t;
		return 0.5f * ((2f * p1) + (-p0 + p2) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2 + (-p0 + 3f * p1 - 3f * p2 + p3) * t3);
	}
}

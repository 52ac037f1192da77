using UnityEngine;
using System;

/// <summary>
/// A monster joining the player's side leaps in an arc to its place, then removes itself.
/// </summary>
public class FieldMonsterDeployMotion : MonoBehaviour
{
	public float time = 0.8f;
	public float height = 250f;

	private Vector3 from;
	private Vector3 to;
	private float elapsed;
	private Action onCompleted;
	private bool moving;

	public void StartMotion(Vector3 toPosition, Action onCompleted)
	{
		from = transform.localPosition;
		to = toPosition;
		this.onCompleted = onCompleted;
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
		float rate = Mathf.Clamp01(elapsed / time);
		Vector3 position = Vector3.Lerp(from, to, rate);
		position.y += height * 4f * rate * (1f - rate);
		transform.localPosition = position;
		if (rate >= 1f)
		{
			moving = false;
			Destroy(this);
			if (onCompleted != null)
			{
				onCompleted();
			}
		}
	}
}

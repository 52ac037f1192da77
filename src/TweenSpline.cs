using UnityEngine;
using System;

/// <summary>
/// Sends a cube flying along a curve from its cell up out of the board, toward the battle field.
/// </summary>
public class TweenSpline : MonoBehaviour
{
	/// <summary>Where it ends (PuzzleBase's local coordinates).</summary>
	public Vector3 target = new Vector3(0f, 900f, 0f);
	public float time = 0.5f;

	public void StartMoveSpline(Action onComplete)
	{
		EffectSpline spline = GetComponent<EffectSpline>();
		if (spline == null)
		{
			spline = gameObject.AddComponent<EffectSpline>();
		}
		Vector3 start = transform.localPosition;
		Vector3 end = new Vector3(target.x, target.y, start.z);
		// Rises above the cube first, then bends toward the target.
		Vector3 middle = new Vector3((start.x + end.x) / 2f, start.y + (end.y - start.y) * 0.7f + 100f, start.z);
		Vector3[] path = { start, start, middle, end };
		spline.Move(path, time, onComplete, 0f, LeanTweenType.easeInQuad);
	}
}

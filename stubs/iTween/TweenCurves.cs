// Easing curves shared by the iTween and LeanTween stand-ins.
using UnityEngine;

internal static class TweenCurves
{
	public static float InQuad(float t)
	{
		return t * t;
	}

	public static float OutQuad(float t)
	{
		return t * (2.0f - t);
	}

	public static float InOutQuad(float t)
	{
		return t < 0.5f ? 2.0f * t * t : 1.0f - 2.0f * (1.0f - t) * (1.0f - t);
	}

	public static float InCubic(float t)
	{
		return t * t * t;
	}

	public static float OutCubic(float t)
	{
		float u = 1.0f - t;
		return 1.0f - u * u * u;
	}

	public static float InOutCubic(float t)
	{
		if (t < 0.5f)
		{
			return 4.0f * t * t * t;
		}
		float u = 1.0f - t;
		return 1.0f - 4.0f * u * u * u;
	}

	public static float InExpo(float t)
	{
		return t <= 0.0f ? 0.0f : Mathf.Pow(2.0f, 10.0f * (t - 1.0f));
	}

	public static float OutExpo(float t)
	{
		return t >= 1.0f ? 1.0f : 1.0f - Mathf.Pow(2.0f, -10.0f * t);
	}

	public static float InOutExpo(float t)
	{
		if (t <= 0.0f || t >= 1.0f)
		{
			return t <= 0.0f ? 0.0f : 1.0f;
		}
		return t < 0.5f
			? 0.5f * Mathf.Pow(2.0f, 20.0f * t - 10.0f)
			: 1.0f - 0.5f * Mathf.Pow(2.0f, -20.0f * t + 10.0f);
	}

	/// <summary>
	/// Overshoots and settles with a shrinking wobble.
	/// </summary>
	public static float OutElastic(float t)
	{
		if (t <= 0.0f || t >= 1.0f)
		{
			return t <= 0.0f ? 0.0f : 1.0f;
		}
		const float period = 0.3f;
		return Mathf.Pow(2.0f, -10.0f * t) * Mathf.Sin((t - period / 4.0f) * (2.0f * Mathf.PI) / period) + 1.0f;
	}

	/// <summary>
	/// Lands at 1 and bounces back up three times, each lower.
	/// </summary>
	public static float OutBounce(float t)
	{
		const float k = 7.5625f;
		if (t < 1.0f / 2.75f)
		{
			return k * t * t;
		}
		if (t < 2.0f / 2.75f)
		{
			t -= 1.5f / 2.75f;
			return k * t * t + 0.75f;
		}
		if (t < 2.5f / 2.75f)
		{
			t -= 2.25f / 2.75f;
			return k * t * t + 0.9375f;
		}
		t -= 2.625f / 2.75f;
		return k * t * t + 0.984375f;
	}
}

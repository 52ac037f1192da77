using UnityEngine;

/// <summary>
/// Easing curves by name, shared by the in-game movers that run their own motion (the names of
/// LeanTweenType and iTween.EaseType: linear, easeInQuad, easeOutQuad, easeInOutQuad, easeInCubic,
/// easeOutCubic, easeInOutCubic). An unknown name is linear.
/// </summary>
public static class EaseCurve
{
	public static float Evaluate(string name, float t)
	{
		t = Mathf.Clamp01(t);
		switch (name)
		{
		case "easeInQuad":		return t * t;
		case "easeOutQuad":		return t * (2f - t);
		case "easeInOutQuad":	return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
		case "easeInCubic":		return t * t * t;
		case "easeOutCubic":	{ float u = t - 1f; return u * u * u + 1f; }
		case "easeInOutCubic":	return t < 0.5f ? 4f * t * t * t : (t - 1f) * (2f * t - 2f) * (2f * t - 2f) + 1f;
		default:				return t;
		}
	}
}

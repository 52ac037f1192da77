// Stand-in for NGUI's NGUIMath: the conversions the game calls.
using UnityEngine;

public static class NGUIMath
{
	// A 0..1 texture rect (origin bottom-left) to a pixel rect with its origin at the top-left, as
	// atlas sprites are stored.
	public static Rect ConvertToPixels(Rect rect, int width, int height, bool round)
	{
		float xMin = rect.x * width;
		float xMax = (rect.x + rect.width) * width;
		float yMin = (1f - (rect.y + rect.height)) * height;
		float yMax = (1f - rect.y) * height;
		if (round)
		{
			xMin = Mathf.RoundToInt(xMin);
			xMax = Mathf.RoundToInt(xMax);
			yMin = Mathf.RoundToInt(yMin);
			yMax = Mathf.RoundToInt(yMax);
		}
		return new Rect(xMin, yMin, xMax - xMin, yMax - yMin);
	}
}

// Stand-in for NGUI's UISlider: a progress bar the finger drags; releasing it calls onDragFinished.
using UnityEngine;

public class UISlider : UIProgressBar
{
	// Width in pixels of the full bar, when no widget gives it.
	const float DefaultLength = 200f;

	float Length()
	{
		if (mFG != null)
			return mFG.width;
		UIWidget widget = GetComponent<UIWidget>();
		return widget != null ? widget.width : DefaultLength;
	}

	void OnDrag(Vector2 delta)
	{
		value = mValue + delta.x / Length();
	}

	void OnPress(bool isPressed)
	{
		if (!isPressed && onDragFinished != null)
			onDragFinished();
	}
}

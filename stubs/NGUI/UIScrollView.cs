// Stand-in for NGUI's UIScrollView: content moved by drags, its clip offset kept opposite; reset to the start.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public enum Movement
	{
		Horizontal,
		Vertical,
	}

	public enum DragEffect
	{
		Momentum,
		MomentumAndSpring,
	}

	public Movement movement = Movement.Horizontal;
	public DragEffect dragEffect = DragEffect.MomentumAndSpring;

	Vector3 mStartPosition;
	Vector2 mStartClipOffset;
	bool mStartSaved = false;

	void Awake()
	{
		SaveStart();
	}

	void SaveStart()
	{
		if (mStartSaved)
			return;
		mStartSaved = true;
		mStartPosition = transform.localPosition;
		UIPanel panel = GetComponent<UIPanel>();
		mStartClipOffset = panel != null ? panel.clipOffset : Vector2.zero;
	}

	// Moves the content by a relative amount, shifting the panel's clip the other way.
	public void MoveRelative(Vector3 relative)
	{
		transform.localPosition = transform.localPosition + relative;
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null)
		{
			Vector2 co = panel.clipOffset;
			co.x -= relative.x;
			co.y -= relative.y;
			panel.clipOffset = co;
		}
	}

	// Back to where the content started.
	public void ResetPosition()
	{
		SaveStart();
		transform.localPosition = mStartPosition;
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null)
			panel.clipOffset = mStartClipOffset;
	}

	// NGUI updates the attached scroll bars here; there are none, so nothing changes.
	public void UpdatePosition()
	{
	}

	void OnDrag(Vector2 delta)
	{
		Vector3 offset = new Vector3(delta.x, delta.y, 0f);
		if (movement == Movement.Horizontal)
			offset.y = 0f;
		else if (movement == Movement.Vertical)
			offset.x = 0f;
		MoveRelative(offset);
	}
}

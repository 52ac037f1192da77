// Stand-in for NGUI's UIProgressBar: a 0..1 value shown by the fill of a foreground widget.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
	public delegate void OnDragFinished();

	// The bar whose onChange handlers are running.
	public static UIProgressBar current;

	public OnDragFinished onDragFinished;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] protected UIWidget mFG;
	[SerializeField] protected float mValue = 1f;

	public UIWidget foregroundWidget
	{
		get { return mFG; }
		set
		{
			mFG = value;
			ForceUpdate();
		}
	}

	public float value
	{
		get { return mValue; }
		set
		{
			float val = Mathf.Clamp01(value);
			if (mValue == val)
				return;
			mValue = val;
			ForceUpdate();
			if (current == null)
			{
				current = this;
				try
				{
					EventDelegate.Execute(onChange);
				}
				finally
				{
					current = null;
				}
			}
		}
	}

	// Shows the value on a foreground sprite as its fill amount.
	public void ForceUpdate()
	{
		UISprite sprite = mFG as UISprite;
		if (sprite != null)
			sprite.fillAmount = mValue;
	}
}

// Stand-in for NGUI's UIButton: enabled state (through its collider), sprites and colours, onClick handlers.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public enum State
	{
		Normal,
		Hover,
		Disabled,
	}

	// The button being clicked while its handlers run.
	public static UIButton current;

	public GameObject tweenTarget;
	public Color disabledColor = new Color(0.5f, 0.5f, 0.5f, 1f);
	public List<EventDelegate> onClick = new List<EventDelegate>();

	[SerializeField] string mNormalSprite;
	[SerializeField] string mHoverSprite;

	State mState = State.Normal;
	Color mDefaultColor = Color.white;
	bool mInitDone = false;

	public State state
	{
		get { return mState; }
	}

	public Color defaultColor
	{
		get { Init(); return mDefaultColor; }
		set { Init(); mDefaultColor = value; }
	}

	public string normalSprite
	{
		get { Init(); return mNormalSprite; }
		set
		{
			Init();
			mNormalSprite = value;
			if (mState == State.Normal)
				SetSprite(value);
		}
	}

	public string hoverSprite
	{
		get { Init(); return mHoverSprite; }
		set
		{
			Init();
			mHoverSprite = value;
			if (mState == State.Hover)
				SetSprite(value);
		}
	}

	// Enabled when the component is and its collider (if any) is on; setting it switches the collider.
	public bool isEnabled
	{
		get
		{
			if (!enabled)
				return false;
			Collider col = GetComponent<Collider>();
			return col == null || col.enabled;
		}
		set
		{
			if (isEnabled == value)
				return;
			Collider col = GetComponent<Collider>();
			if (col != null)
				col.enabled = value;
			else
				enabled = value;
			SetState(value ? State.Normal : State.Disabled);
		}
	}

	// Takes the target's colour and sprite as the normal ones on first use, as NGUI does.
	void Init()
	{
		if (mInitDone)
			return;
		mInitDone = true;
		if (tweenTarget == null)
			tweenTarget = gameObject;
		UIWidget widget = tweenTarget.GetComponent<UIWidget>();
		if (widget != null)
			mDefaultColor = widget.color;
		UISprite sprite = tweenTarget.GetComponent<UISprite>();
		if (sprite != null && string.IsNullOrEmpty(mNormalSprite))
			mNormalSprite = sprite.spriteName;
	}

	public void SetState(State state)
	{
		Init();
		mState = state;
		UIWidget widget = tweenTarget != null ? tweenTarget.GetComponent<UIWidget>() : null;
		if (widget != null)
			widget.color = state == State.Disabled ? disabledColor : mDefaultColor;
		if (state == State.Hover && !string.IsNullOrEmpty(mHoverSprite))
			SetSprite(mHoverSprite);
		else
			SetSprite(mNormalSprite);
	}

	void SetSprite(string spriteName)
	{
		if (string.IsNullOrEmpty(spriteName) || tweenTarget == null)
			return;
		UISprite sprite = tweenTarget.GetComponent<UISprite>();
		if (sprite != null)
			sprite.spriteName = spriteName;
	}

	// Sent by UICamera when the button is tapped.
	void OnClick()
	{
		if (current != null || !isEnabled)
			return;
		current = this;
		try
		{
			EventDelegate.Execute(onClick);
		}
		finally
		{
			current = null;
		}
	}
}

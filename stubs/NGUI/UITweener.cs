// Stand-in for NGUI's UITweener: advances a 0..1 factor over frames and samples its value from it.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Style
	{
		Once,
		Loop,
		PingPong,
	}

	// The tween whose onFinished handlers are running.
	public static UITweener current;

	public Style style = Style.Once;
	public float delay = 0f;
	public float duration = 1f;
	// NGUI's tweens run on real time by default, so a paused game (timeScale 0) still fades its UI.
	public bool ignoreTimeScale = true;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	float mFactor = 0f;
	float mAmountPerDelta = 1000f;
	float mDuration = 0f;
	bool mStarted = false;
	float mStartTime = 0f;
	float mLastRealTime = -1f;

	public float amountPerDelta
	{
		get
		{
			if (mDuration != duration)
			{
				mDuration = duration;
				mAmountPerDelta = Mathf.Abs(duration > 0f ? 1f / duration : 1000f) * Mathf.Sign(mAmountPerDelta);
			}
			return mAmountPerDelta;
		}
	}

	public float tweenFactor
	{
		get { return mFactor; }
		set { mFactor = Mathf.Clamp01(value); }
	}

	float CurrentTime()
	{
		return ignoreTimeScale ? Time.realtimeSinceStartup : Time.time;
	}

	float DeltaTime()
	{
		if (!ignoreTimeScale)
			return Time.deltaTime;
		float now = Time.realtimeSinceStartup;
		// The first frame after enabling or Begin uses Time.deltaTime, which is scaled, while
		// NGUI's real-time delta is not.
		float delta = mLastRealTime < 0f ? Time.deltaTime : now - mLastRealTime;
		mLastRealTime = now;
		return Mathf.Max(0f, delta);
	}

	void OnEnable()
	{
		mLastRealTime = -1f;
	}

	void Update()
	{
		float delta = DeltaTime();
		float time = CurrentTime();
		if (!mStarted)
		{
			mStarted = true;
			mStartTime = time + delay;
		}
		if (time < mStartTime)
			return;

		mFactor += amountPerDelta * delta;
		if (style == Style.Loop)
		{
			if (mFactor > 1f)
				mFactor -= Mathf.Floor(mFactor);
		}
		else if (style == Style.PingPong)
		{
			if (mFactor > 1f)
			{
				mFactor = 1f - (mFactor - Mathf.Floor(mFactor));
				mAmountPerDelta = -mAmountPerDelta;
			}
			else if (mFactor < 0f)
			{
				mFactor = -mFactor;
				mFactor -= Mathf.Floor(mFactor);
				mAmountPerDelta = -mAmountPerDelta;
			}
		}

		if (style == Style.Once && (duration == 0f || mFactor > 1f || mFactor < 0f))
		{
			mFactor = Mathf.Clamp01(mFactor);
			Sample(mFactor, true);
			enabled = false;
			if (current == null)
			{
				current = this;
				try
				{
					EventDelegate.Execute(onFinished);
				}
				finally
				{
					current = null;
				}
			}
		}
		else
		{
			Sample(mFactor, false);
		}
	}

	/// <summary>
	/// The factor goes to OnUpdate unchanged, while NGUI first shapes it by the tween's method and
	/// animation curve, so only linear tweens match.
	/// </summary>
	public void Sample(float factor, bool isFinished)
	{
		OnUpdate(Mathf.Clamp01(factor), isFinished);
	}

	protected abstract void OnUpdate(float factor, bool isFinished);

	// Gets or adds a T on go and starts it from its beginning over duration seconds.
	public static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null)
			comp = go.AddComponent<T>();
		comp.mStarted = false;
		comp.mLastRealTime = -1f;
		comp.duration = duration;
		comp.mFactor = 0f;
		comp.mAmountPerDelta = Mathf.Abs(comp.amountPerDelta);
		comp.style = Style.Once;
		comp.enabled = true;
		return comp;
	}
}

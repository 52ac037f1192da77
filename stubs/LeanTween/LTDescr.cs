// Stand-in for LeanTween's LTDescr: one running tween and its chained setters.
using System;
using UnityEngine;

public class LTDescr
{
	internal enum LoopKind
	{
		Once,
		Clamp,
		PingPong,
	}

	static int lastId;

	public readonly int id;
	public readonly GameObject gameObject;

	internal Func<Vector3> readValue;
	internal Action<Vector3> writeValue;
	internal Vector3 from;
	internal Vector3 to;
	internal bool fromGiven;
	internal float time;
	internal float delay;
	internal LeanTweenType ease = LeanTweenType.linear;
	internal LoopKind loopKind = LoopKind.Once;
	internal int loopCount;
	internal float direction = 1.0f;
	internal float passed;
	internal bool started;
	internal bool paused;
	internal bool removed;

	Action onComplete;
	Action<object> onCompleteObject;
	object onCompleteParam;
	Action<float> onUpdateFloat;

	internal LTDescr(GameObject gameObject, float time, Vector3 to, Func<Vector3> readValue, Action<Vector3> writeValue)
	{
		id = ++lastId;
		this.gameObject = gameObject;
		this.time = time;
		this.to = to;
		this.readValue = readValue;
		this.writeValue = writeValue;
	}

	public LTDescr setEase(LeanTweenType easeType)
	{
		ease = easeType;
		return this;
	}

	public LTDescr setDelay(float delay)
	{
		this.delay = delay;
		return this;
	}

	public LTDescr setOnComplete(Action onComplete)
	{
		this.onComplete = onComplete;
		return this;
	}

	/// <summary>
	/// Called each frame with the tweened value (its x for single numbers).
	/// </summary>
	public LTDescr setOnUpdate(Action<float> onUpdate)
	{
		onUpdateFloat = onUpdate;
		return this;
	}

	/// <summary>
	/// Goes there and back; with no repeat count (or 0) it never ends.
	/// </summary>
	public LTDescr setLoopPingPong()
	{
		loopKind = LoopKind.PingPong;
		if (loopCount == 0)
		{
			loopCount = -1;
		}
		return this;
	}

	/// <summary>
	/// The number of legs to play; 0 or less with a loop set means forever.
	/// </summary>
	public LTDescr setRepeat(int repeat)
	{
		loopCount = repeat;
		if (loopKind == LoopKind.Once && (repeat > 1 || repeat < 0))
		{
			loopKind = LoopKind.Clamp;
		}
		return this;
	}

	/// <summary>
	/// Advances by deltaTime; returns true once the tween has ended.
	/// </summary>
	internal bool Advance(float deltaTime)
	{
		if (!started)
		{
			delay -= deltaTime;
			if (delay > 0.0f)
			{
				return false;
			}
			deltaTime = -delay;
			started = true;
			// The start value is read when the tween begins, after its delay.
			if (!fromGiven)
			{
				from = readValue();
			}
		}
		passed += deltaTime;
		float ratio = time > 0.0f ? Mathf.Min(passed / time, 1.0f) : 1.0f;
		Apply(direction > 0.0f ? ratio : 1.0f - ratio);
		if (ratio < 1.0f)
		{
			return false;
		}
		if (loopKind == LoopKind.Once || loopCount == 1)
		{
			return true;
		}
		if (loopCount > 1)
		{
			loopCount--;
		}
		if (loopKind == LoopKind.PingPong)
		{
			direction = -direction;
		}
		passed = 0.0f;
		return false;
	}

	void Apply(float ratio)
	{
		float eased = Ease(ratio);
		var value = new Vector3(
			from.x + (to.x - from.x) * eased,
			from.y + (to.y - from.y) * eased,
			from.z + (to.z - from.z) * eased);
		if (writeValue != null)
		{
			writeValue(value);
		}
		if (onUpdateFloat != null)
		{
			onUpdateFloat(value.x);
		}
	}

	float Ease(float t)
	{
		switch (ease)
		{
			case LeanTweenType.easeInQuad: return TweenCurves.InQuad(t);
			case LeanTweenType.easeOutQuad: return TweenCurves.OutQuad(t);
			case LeanTweenType.easeInOutQuad: return TweenCurves.InOutQuad(t);
			case LeanTweenType.easeInCubic: return TweenCurves.InCubic(t);
			case LeanTweenType.easeOutCubic: return TweenCurves.OutCubic(t);
			case LeanTweenType.easeInOutCubic: return TweenCurves.InOutCubic(t);
		}
		return t;
	}

	internal void CallComplete()
	{
		if (onComplete != null)
		{
			onComplete();
		}
		if (onCompleteObject != null)
		{
			onCompleteObject(onCompleteParam);
		}
	}
}

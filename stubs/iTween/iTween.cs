// Stand-in for iTween: Hashtable-driven tweens run by a component added to the tweened object.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Each call adds an iTween component to the object; it waits "delay", then eases its values
/// over "time" seconds (or at "speed") and removes itself. Callbacks are sent by name with
/// SendMessage to their target, which defaults to the tweened object. A new move, scale or
/// rotate tween stops the running one of the same kind when it starts; value tweens run side
/// by side. Its own instance methods carry "Tween" in their names so that a callback sent by
/// name to the object never reaches them.
/// </summary>
public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		linear,
		easeInQuad,
		easeOutQuad,
		easeInOutQuad,
		easeInCubic,
		easeOutCubic,
		easeInOutCubic,
		easeInExpo,
		easeOutExpo,
		easeInOutExpo,
		easeOutElastic,
		easeOutBounce,
	}

	public enum LoopType
	{
		none,
		loop,
		pingPong,
	}

	enum Kind
	{
		Move,
		Scale,
		Rotate,
		Shake,
		Value,
	}

	static readonly List<iTween> running = new List<iTween>();

	Kind kind;
	Hashtable args;
	float duration;
	float delay;
	EaseType easeType;
	LoopType loopType;
	bool isLocal;
	bool ignoreTimeScale;

	bool started;
	bool finished;
	bool paused;
	bool reversed;
	float elapsed;

	Vector3 startVector;
	Vector3 endVector;
	float startValue;
	float endValue;
	bool integerValue;

	public static Hashtable Hash(params object[] args)
	{
		var table = new Hashtable(args.Length / 2);
		if (args.Length % 2 != 0)
		{
			Debug.LogError("iTween.Hash needs pairs of key and value.");
			return null;
		}
		for (int i = 0; i < args.Length; i += 2)
		{
			table[args[i]] = args[i + 1];
		}
		return table;
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.Move);
	}

	public static void ScaleTo(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.Scale);
	}

	/// <summary>
	/// "amount" (or x/y/z) in degrees is added to the rotation over the time.
	/// </summary>
	public static void RotateAdd(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.Rotate);
	}

	/// <summary>
	/// Like RotateAdd, but "amount" (or x/y/z) counts whole turns.
	/// </summary>
	public static void RotateBy(GameObject target, Hashtable args)
	{
		args = Clean(args);
		Vector3 turns = ReadVector(args, "amount", Vector3.zero);
		args["amount"] = turns * 360.0f;
		args.Remove("x");
		args.Remove("y");
		args.Remove("z");
		Launch(target, args, Kind.Rotate);
	}

	/// <summary>
	/// Shakes the position by up to "amount" on each axis, fading out over the time, then puts it
	/// back.
	/// </summary>
	public static void ShakePosition(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.Shake);
	}

	/// <summary>
	/// Eases a number from "from" to "to" and sends it to "onupdate" each frame: as an int when
	/// both ends are ints, else as a float.
	/// </summary>
	public static void ValueTo(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.Value);
	}

	public static void Stop(GameObject target)
	{
		if (target == null)
		{
			return;
		}
		foreach (var tween in target.GetComponents<iTween>())
		{
			tween.TweenFinish();
		}
	}

	public static void Pause()
	{
		foreach (var tween in running.ToArray())
		{
			tween.paused = true;
		}
	}

	public static void Resume()
	{
		foreach (var tween in running.ToArray())
		{
			tween.paused = false;
		}
	}

	static Hashtable Clean(Hashtable args)
	{
		// Keys are matched without case, as the library does.
		var table = new Hashtable();
		if (args != null)
		{
			foreach (DictionaryEntry entry in args)
			{
				table[entry.Key.ToString().ToLowerInvariant()] = entry.Value;
			}
		}
		return table;
	}

	static void Launch(GameObject target, Hashtable args, Kind kind)
	{
		if (target == null)
		{
			Debug.LogError("iTween: no object to tween.");
			return;
		}
		var tween = target.AddComponent<iTween>();
		tween.TweenSetup(Clean(args), kind);
	}

	void TweenSetup(Hashtable args, Kind kind)
	{
		this.args = args;
		this.kind = kind;
		duration = ReadTweenFloat("time", 1.0f);
		delay = ReadTweenFloat("delay", 0.0f);
		isLocal = ReadTweenBool("islocal", false);
		ignoreTimeScale = ReadTweenBool("ignoretimescale", false);
		loopType = args.ContainsKey("looptype") ? ReadEnum<LoopType>(args["looptype"]) : LoopType.none;
		easeType = args.ContainsKey("easetype") ? ReadEnum<EaseType>(args["easetype"]) : EaseType.easeOutExpo;
		running.Add(this);
	}

	float ReadTweenFloat(string key, float fallback)
	{
		object value;
		if (!args.ContainsKey(key) || (value = args[key]) == null)
		{
			return fallback;
		}
		return Convert.ToSingle(value);
	}

	bool ReadTweenBool(string key, bool fallback)
	{
		object value;
		if (!args.ContainsKey(key) || (value = args[key]) == null)
		{
			return fallback;
		}
		return Convert.ToBoolean(value);
	}

	static T ReadEnum<T>(object value)
	{
		if (value is string)
		{
			return (T)Enum.Parse(typeof(T), (string)value, true);
		}
		return (T)value;
	}

	static Vector3 ReadVector(Hashtable args, string key, Vector3 current)
	{
		Vector3 result = current;
		if (args.ContainsKey(key) && args[key] is Vector3)
		{
			result = (Vector3)args[key];
		}
		else if (args.ContainsKey(key) && args[key] is Vector2)
		{
			var v = (Vector2)args[key];
			result = new Vector3(v.x, v.y, current.z);
		}
		if (args.ContainsKey("x"))
		{
			result.x = Convert.ToSingle(args["x"]);
		}
		if (args.ContainsKey("y"))
		{
			result.y = Convert.ToSingle(args["y"]);
		}
		if (args.ContainsKey("z"))
		{
			result.z = Convert.ToSingle(args["z"]);
		}
		return result;
	}

	void Update()
	{
		float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		if (finished || paused)
		{
			return;
		}
		if (!started)
		{
			delay -= delta;
			if (delay > 0.0f)
			{
				return;
			}
			// Time left over from the delay counts towards the tween.
			delta = -delay;
			TweenBegin();
			if (finished)
			{
				return;
			}
		}
		elapsed += delta;
		if (elapsed < duration)
		{
			TweenApply(elapsed / duration);
			return;
		}
		if (loopType == LoopType.none)
		{
			TweenApply(1.0f);
			TweenComplete();
			return;
		}
		// Looping tweens run until they are stopped.
		elapsed = duration > 0.0f ? elapsed % duration : 0.0f;
		if (loopType == LoopType.pingPong)
		{
			reversed = !reversed;
		}
		TweenApply(elapsed / Mathf.Max(duration, 0.0001f));
	}

	void TweenBegin()
	{
		started = true;
		if (kind != Kind.Value)
		{
			// The newer tween of the same kind on this object wins.
			foreach (var other in GetComponents<iTween>())
			{
				if (other != this && other.started && !other.finished && other.kind == kind)
				{
					other.TweenFinish();
				}
			}
		}
		Transform t = transform;
		switch (kind)
		{
			case Kind.Move:
				startVector = isLocal ? t.localPosition : t.position;
				endVector = ReadVector(args, "position", startVector);
				break;
			case Kind.Scale:
				startVector = t.localScale;
				endVector = ReadVector(args, "scale", startVector);
				break;
			case Kind.Rotate:
				startVector = t.localEulerAngles;
				endVector = startVector + ReadVector(args, "amount", Vector3.zero);
				break;
			case Kind.Shake:
				startVector = isLocal ? t.localPosition : t.position;
				endVector = ReadVector(args, "amount", Vector3.zero);
				break;
			case Kind.Value:
				object from = args["from"];
				object to = args["to"];
				integerValue = IsInteger(from) && IsInteger(to);
				startValue = Convert.ToSingle(from);
				endValue = Convert.ToSingle(to);
				break;
		}
		if (args.ContainsKey("speed") && !args.ContainsKey("time"))
		{
			// A speed gives the time it takes to cover the distance.
			float speed = Convert.ToSingle(args["speed"]);
			float distance = kind == Kind.Value
				? Mathf.Abs(endValue - startValue)
				: Vector3.Distance(startVector, kind == Kind.Shake ? startVector : endVector);
			duration = speed > 0.0f ? distance / speed : 0.0f;
		}
		SendTweenCallback("onstart", null);
	}

	static bool IsInteger(object value)
	{
		return value is int || value is long || value is short || value is byte;
	}

	void TweenApply(float ratio)
	{
		float eased = Ease(easeType, reversed ? 1.0f - ratio : ratio);
		Transform t = transform;
		switch (kind)
		{
			case Kind.Move:
				if (isLocal)
				{
					t.localPosition = Lerp(startVector, endVector, eased);
				}
				else
				{
					t.position = Lerp(startVector, endVector, eased);
				}
				break;
			case Kind.Scale:
				t.localScale = Lerp(startVector, endVector, eased);
				break;
			case Kind.Rotate:
				t.localEulerAngles = Lerp(startVector, endVector, eased);
				break;
			case Kind.Shake:
				Vector3 offset = Vector3.zero;
				if (ratio < 1.0f)
				{
					float fade = 1.0f - ratio;
					offset = new Vector3(
						UnityEngine.Random.Range(-endVector.x, endVector.x) * fade,
						UnityEngine.Random.Range(-endVector.y, endVector.y) * fade,
						UnityEngine.Random.Range(-endVector.z, endVector.z) * fade);
				}
				if (isLocal)
				{
					t.localPosition = startVector + offset;
				}
				else
				{
					t.position = startVector + offset;
				}
				break;
			case Kind.Value:
				float value = startValue + (endValue - startValue) * eased;
				if (integerValue)
				{
					SendTweenCallback("onupdate", Mathf.RoundToInt(value));
				}
				else
				{
					SendTweenCallback("onupdate", value);
				}
				break;
		}
	}

	static Vector3 Lerp(Vector3 from, Vector3 to, float t)
	{
		// Unclamped, so elastic and bouncing eases may overshoot.
		return new Vector3(
			from.x + (to.x - from.x) * t,
			from.y + (to.y - from.y) * t,
			from.z + (to.z - from.z) * t);
	}

	void TweenComplete()
	{
		TweenFinish();
		SendTweenCallback("oncomplete", null);
	}

	void TweenFinish()
	{
		if (finished)
		{
			return;
		}
		finished = true;
		running.Remove(this);
		Destroy(this);
	}

	void OnDestroy()
	{
		finished = true;
		running.Remove(this);
	}

	/// <summary>
	/// Sends the method named by key to key+"target" (else this object), with key+"params" or the
	/// given value.
	/// </summary>
	void SendTweenCallback(string key, object value)
	{
		if (!args.ContainsKey(key) || args[key] == null)
		{
			return;
		}
		string method = args[key] as string;
		if (method == null)
		{
			Debug.LogError("iTween: " + key + " must name a method.");
			return;
		}
		GameObject receiver = gameObject;
		if (args.ContainsKey(key + "target"))
		{
			receiver = args[key + "target"] as GameObject;
		}
		if (receiver == null)
		{
			return;
		}
		if (value == null && args.ContainsKey(key + "params"))
		{
			value = args[key + "params"];
		}
		receiver.SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
	}

	static float Ease(EaseType type, float t)
	{
		switch (type)
		{
			case EaseType.easeInQuad: return TweenCurves.InQuad(t);
			case EaseType.easeOutQuad: return TweenCurves.OutQuad(t);
			case EaseType.easeInOutQuad: return TweenCurves.InOutQuad(t);
			case EaseType.easeInCubic: return TweenCurves.InCubic(t);
			case EaseType.easeOutCubic: return TweenCurves.OutCubic(t);
			case EaseType.easeInOutCubic: return TweenCurves.InOutCubic(t);
			case EaseType.easeInExpo: return TweenCurves.InExpo(t);
			case EaseType.easeOutExpo: return TweenCurves.OutExpo(t);
			case EaseType.easeInOutExpo: return TweenCurves.InOutExpo(t);
			case EaseType.easeOutElastic: return TweenCurves.OutElastic(t);
			case EaseType.easeOutBounce: return TweenCurves.OutBounce(t);
		}
		return t;
	}
}

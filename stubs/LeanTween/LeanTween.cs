// Stand-in for LeanTween: tweens kept in one list and advanced each frame by a hidden driver object.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Each call returns an LTDescr whose setters shape it. The start value is read when the tween
/// begins (after its delay). move and moveX work on the world position, the moveLocal calls on
/// the local one. Tweens follow Time.deltaTime, so a zero timeScale holds them.
/// </summary>
public class LeanTween : MonoBehaviour
{
	static readonly List<LTDescr> tweens = new List<LTDescr>();
	static LeanTween driver;

	public static LTDescr move(GameObject gameObject, Vector3 to, float time)
	{
		Transform t = gameObject.transform;
		return Add(gameObject, time, to, () => t.position, v => t.position = v);
	}

	public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time)
	{
		Transform t = gameObject.transform;
		return Add(gameObject, time, to, () => t.localPosition, v => t.localPosition = v);
	}

	public static LTDescr moveX(GameObject gameObject, float to, float time)
	{
		Transform t = gameObject.transform;
		return Add(gameObject, time, new Vector3(to, 0.0f, 0.0f),
			() => new Vector3(t.position.x, 0.0f, 0.0f),
			v =>
			{
				Vector3 p = t.position;
				p.x = v.x;
				t.position = p;
			});
	}

	public static LTDescr moveLocalX(GameObject gameObject, float to, float time)
	{
		Transform t = gameObject.transform;
		return Add(gameObject, time, new Vector3(to, 0.0f, 0.0f),
			() => new Vector3(t.localPosition.x, 0.0f, 0.0f),
			v =>
			{
				Vector3 p = t.localPosition;
				p.x = v.x;
				t.localPosition = p;
			});
	}

	public static LTDescr moveLocalY(GameObject gameObject, float to, float time)
	{
		Transform t = gameObject.transform;
		return Add(gameObject, time, new Vector3(to, 0.0f, 0.0f),
			() => new Vector3(t.localPosition.y, 0.0f, 0.0f),
			v =>
			{
				Vector3 p = t.localPosition;
				p.y = v.x;
				t.localPosition = p;
			});
	}

	/// <summary>
	/// Turns the z angle straight from where it is to the given angle, with no wrap to the short way.
	/// </summary>
	public static LTDescr rotateZ(GameObject gameObject, float to, float time)
	{
		Transform t = gameObject.transform;
		return Add(gameObject, time, new Vector3(to, 0.0f, 0.0f),
			() => new Vector3(t.eulerAngles.z, 0.0f, 0.0f),
			v =>
			{
				Vector3 e = t.eulerAngles;
				e.z = v.x;
				t.eulerAngles = e;
			});
	}

	public static LTDescr scaleY(GameObject gameObject, float to, float time)
	{
		Transform t = gameObject.transform;
		return Add(gameObject, time, new Vector3(to, 0.0f, 0.0f),
			() => new Vector3(t.localScale.y, 0.0f, 0.0f),
			v =>
			{
				Vector3 s = t.localScale;
				s.y = v.x;
				t.localScale = s;
			});
	}

	/// <summary>
	/// Eases a number from one value to another and hands it to callOnUpdate each frame.
	/// </summary>
	public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time)
	{
		var tween = Add(gameObject, time, new Vector3(to, 0.0f, 0.0f), null, null);
		tween.from = new Vector3(from, 0.0f, 0.0f);
		tween.fromGiven = true;
		tween.setOnUpdate(callOnUpdate);
		return tween;
	}

	/// <summary>
	/// Removes every tween of the object; their completion callbacks are not called.
	/// </summary>
	public static void cancel(GameObject gameObject)
	{
		foreach (var tween in tweens)
		{
			if (tween.gameObject == gameObject)
			{
				tween.removed = true;
			}
		}
		tweens.RemoveAll(tween => tween.removed);
	}

	public static void pause(GameObject gameObject)
	{
		foreach (var tween in tweens)
		{
			if (tween.gameObject == gameObject)
			{
				tween.paused = true;
			}
		}
	}

	public static void resume(GameObject gameObject)
	{
		foreach (var tween in tweens)
		{
			if (tween.gameObject == gameObject)
			{
				tween.paused = false;
			}
		}
	}

	static LTDescr Add(GameObject gameObject, float time, Vector3 to, Func<Vector3> readValue, Action<Vector3> writeValue)
	{
		if (driver == null)
		{
			var go = new GameObject("~LeanTween");
			go.hideFlags = HideFlags.HideInHierarchy;
			DontDestroyOnLoad(go);
			driver = go.AddComponent<LeanTween>();
		}
		var tween = new LTDescr(gameObject, time, to, readValue, writeValue);
		tweens.Add(tween);
		return tween;
	}

	void Update()
	{
		float deltaTime = Time.deltaTime;
		// A copy: callbacks may add or cancel tweens.
		foreach (var tween in tweens.ToArray())
		{
			if (tween.removed || tween.paused)
			{
				continue;
			}
			if (tween.gameObject == null)
			{
				// Its object was destroyed: the tween goes with it.
				tween.removed = true;
				continue;
			}
			if (tween.Advance(deltaTime))
			{
				tween.removed = true;
				tween.CallComplete();
			}
		}
		tweens.RemoveAll(tween => tween.removed);
	}
}

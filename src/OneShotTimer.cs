using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Calls a callback once after a time in milliseconds. Time does not pass while the field is
/// paused. Release cancels every pending call of a callback.
/// </summary>
public class OneShotTimer : SingletonMonoBehaviour<OneShotTimer>
{
	private class Entry
	{
		public float remaining;
		public Action callback;
	}

	private List<Entry> entries = new List<Entry>();

	public static void Set(float milliseconds, Action callback)
	{
		if (callback == null)
		{
			return;
		}
		if (Instance == null)
		{
			new GameObject("OneShotTimer").AddComponent<OneShotTimer>();
		}
		Instance.entries.Add(new Entry { remaining = milliseconds / 1000f, callback = callback });
	}

	public static void Release(Action callback)
	{
		if (Instance == null)
		{
			return;
		}
		Instance.entries.RemoveAll(entry => entry.callback == callback);
	}

	void Update()
	{
		if (PauseManager.withinPause || PauseManager.withinHardPause)
		{
			return;
		}
		List<Entry> fired = null;
		foreach (Entry entry in entries)
		{
			entry.remaining -= Time.deltaTime;
			if (entry.remaining <= 0f)
			{
				if (fired == null)
				{
					fired = new List<Entry>();
				}
				fired.Add(entry);
			}
		}
		if (fired == null)
		{
			return;
		}
		// Removed before calling, so a callback may set its timer again.
		foreach (Entry entry in fired)
		{
			entries.Remove(entry);
		}
		foreach (Entry entry in fired)
		{
			entry.callback();
		}
	}
}

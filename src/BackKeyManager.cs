using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The device back key. Panels push their close handler when they open and remove it when they
/// close; the back key runs the newest one. An empty entry is pushed while a panel animates, and
/// the back key does nothing while an empty entry is on top. With nothing pushed, the back key
/// asks whether to quit.
/// </summary>
public class BackKeyManager : MonoBehaviour
{
	// null marks an empty entry.
	private static List<Action> listeners = new List<Action>();

	void Awake()
	{
		// Handlers of the previous scene's panels are gone with them.
		listeners.Clear();
	}

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			OnBackKey();
		}
	}

	public static void AddEmpty()
	{
		listeners.Add(null);
	}

	public static void RemoveEmpty()
	{
		int index = listeners.LastIndexOf(null);
		if (index >= 0)
		{
			listeners.RemoveAt(index);
		}
	}

	public static void AddEventListener(Action listener)
	{
		listeners.Add(listener);
	}

	/// <summary>
	/// Removes the newest entry of this handler; the same method on the same object matches.
	/// </summary>
	public static void RemoveEventListener(Action listener)
	{
		for (int i = listeners.Count - 1; i >= 0; i--)
		{
			if (listeners[i] != null && listeners[i].Equals(listener))
			{
				listeners.RemoveAt(i);
				return;
			}
		}
	}

	private static void OnBackKey()
	{
		if (listeners.Count == 0)
		{
			if (PanelController.Instance != null)
			{
				PanelController.Instance.OpenQuitPanel();
			}
			return;
		}

		Action top = listeners[listeners.Count - 1];
		if (top == null)
		{
			return;
		}
		top();
	}
}

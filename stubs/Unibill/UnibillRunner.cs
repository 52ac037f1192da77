// Stand-in for the store's round trips behind Unibill: runs each answer on the next frame.
using System;
using System.Collections.Generic;
using UnityEngine;

internal class UnibillRunner : MonoBehaviour
{
	static UnibillRunner instance;

	readonly List<Action> pending = new List<Action>();

	public static void Later(Action answer)
	{
		if (instance == null)
		{
			var go = new GameObject("UnibillStandIn");
			DontDestroyOnLoad(go);
			instance = go.AddComponent<UnibillRunner>();
		}
		instance.pending.Add(answer);
	}

	void Update()
	{
		if (pending.Count == 0)
		{
			return;
		}
		var due = new List<Action>(pending);
		pending.Clear();
		foreach (var answer in due)
		{
			answer();
		}
	}
}

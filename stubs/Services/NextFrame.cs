// Stand-in for the round trips of the outside services (Facebook's dialogs and graph calls, the store): runs each
// answer on the next frame, as their SDKs' callbacks arrive.
using System;
using System.Collections.Generic;
using UnityEngine;

internal class NextFrame : MonoBehaviour
{
	static NextFrame instance;

	readonly List<Action> pending = new List<Action>();

	public static void Later(Action answer)
	{
		if (instance == null)
		{
			var go = new GameObject("ServiceStandIns");
			DontDestroyOnLoad(go);
			instance = go.AddComponent<NextFrame>();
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

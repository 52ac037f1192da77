// Stand-in for the Facebook SDK's dialog and network round trips: runs each answer on the next frame, like the SDK's callbacks.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
	internal class FBCallbackRunner : MonoBehaviour
	{
		static FBCallbackRunner instance;

		readonly List<Action> pending = new List<Action>();

		public static void Later(Action answer)
		{
			if (instance == null)
			{
				var go = new GameObject("FacebookStandIn");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<FBCallbackRunner>();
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
}

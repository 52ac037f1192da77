using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A prefab's animation clip events: each time the object is enabled, the named messages are sent
/// to it at their times (seconds from the start), as the clip's events would be.
/// </summary>
public class AnimationEvents : MonoBehaviour
{
	[System.Serializable]
	public class Event
	{
		public float time;
		public string method;
	}

	public List<Event> events = new List<Event>();

	public void Add(float time, string method)
	{
		Event added = new Event();
		added.time = time;
		added.method = method;
		events.Add(added);
	}

	void OnEnable()
	{
		StartCoroutine(Play());
	}

	private IEnumerator Play()
	{
		// A frame first, so the spawner finishes setting the object up.
		yield return null;
		float elapsed = 0f;
		foreach (Event played in events)
		{
			if (played.time > elapsed)
			{
				yield return new WaitForSeconds(played.time - elapsed);
				elapsed = played.time;
			}
			SendMessage(played.method, SendMessageOptions.DontRequireReceiver);
		}
	}
}

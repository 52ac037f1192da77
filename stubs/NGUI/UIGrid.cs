// Stand-in for NGUI's UIGrid: lays its active children out in cells on Reposition.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public enum Arrangement
	{
		Horizontal,
		Vertical,
	}

	public Arrangement arrangement = Arrangement.Horizontal;
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool animateSmoothly = false;
	public bool hideInactive = true;

	// Children still gliding to their cells, with their targets.
	readonly Dictionary<Transform, Vector3> mTargets = new Dictionary<Transform, Vector3>();

	// The children taking part, in hierarchy order.
	public List<Transform> GetChildList()
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform t = transform.GetChild(i);
			if (!hideInactive || t.gameObject.activeSelf)
				list.Add(t);
		}
		return list;
	}

	public void Reposition()
	{
		ResetPosition(GetChildList());
	}

	// Takes t out of the layout and closes the gap; t itself is left where it is.
	public bool RemoveChild(Transform t)
	{
		List<Transform> list = GetChildList();
		if (!list.Remove(t))
			return false;
		mTargets.Remove(t);
		ResetPosition(list);
		return true;
	}

	void ResetPosition(List<Transform> list)
	{
		int x = 0;
		int y = 0;
		for (int i = 0; i < list.Count; ++i)
		{
			Transform t = list[i];
			Vector3 pos = t.localPosition;
			float depth = pos.z;
			pos = arrangement == Arrangement.Horizontal
				? new Vector3(cellWidth * x, -cellHeight * y, depth)
				: new Vector3(cellWidth * y, -cellHeight * x, depth);
			if (animateSmoothly)
			{
				mTargets[t] = pos;
			}
			else
			{
				mTargets.Remove(t);
				t.localPosition = pos;
			}
			if (++x >= maxPerLine && maxPerLine > 0)
			{
				x = 0;
				++y;
			}
		}
	}

	// Smooth moves: each child springs a fixed share of the way every frame.
	void Update()
	{
		if (mTargets.Count == 0)
			return;
		float step = 1f - Mathf.Exp(-13f * Time.deltaTime);
		List<Transform> done = new List<Transform>();
		foreach (KeyValuePair<Transform, Vector3> pair in mTargets)
		{
			if (pair.Key == null)
			{
				done.Add(pair.Key);
				continue;
			}
			Vector3 pos = Vector3.Lerp(pair.Key.localPosition, pair.Value, step);
			if ((pos - pair.Value).sqrMagnitude < 0.0001f)
			{
				pos = pair.Value;
				done.Add(pair.Key);
			}
			pair.Key.localPosition = pos;
		}
		for (int i = 0; i < done.Count; ++i)
			mTargets.Remove(done[i]);
	}
}

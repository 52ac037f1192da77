// Stand-in for NGUI's UITable: lays its active children out in rows and columns sized by their widgets.
using System.Collections.Generic;
using UnityEngine;

public class UITable : MonoBehaviour
{
	public enum Direction
	{
		Down,
	}

	// Children per row; 0 puts them all in one row.
	public int columns = 0;
	public Direction direction = Direction.Down;
	public Vector2 padding = Vector2.zero;
	public bool hideInactive = true;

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
		List<Transform> list = GetChildList();
		int count = list.Count;
		if (count == 0)
			return;
		int cols = columns > 0 ? columns : count;
		int rows = (count + cols - 1) / cols;
		Vector3[] mins = new Vector3[count];
		Vector3[] maxs = new Vector3[count];
		float[] colWidth = new float[cols];
		float[] rowHeight = new float[rows];

		for (int i = 0; i < count; ++i)
		{
			Transform t = list[i];
			CalculateBounds(t, out mins[i], out maxs[i]);
			// Bounds are in the child's own space: its scale applies in the table.
			mins[i] = Vector3.Scale(mins[i], t.localScale);
			maxs[i] = Vector3.Scale(maxs[i], t.localScale);
			int c = i % cols;
			int r = i / cols;
			colWidth[c] = Mathf.Max(colWidth[c], Mathf.Abs(maxs[i].x - mins[i].x));
			rowHeight[r] = Mathf.Max(rowHeight[r], Mathf.Abs(maxs[i].y - mins[i].y));
		}

		for (int i = 0; i < count; ++i)
		{
			int c = i % cols;
			int r = i / cols;
			float x0 = 0f;
			for (int k = 0; k < c; ++k)
				x0 += colWidth[k] + padding.x * 2f;
			float y0 = 0f;
			for (int k = 0; k < r; ++k)
				y0 += rowHeight[k] + padding.y * 2f;

			float minX = Mathf.Min(mins[i].x, maxs[i].x);
			float minY = Mathf.Min(mins[i].y, maxs[i].y);
			float maxY = Mathf.Max(mins[i].y, maxs[i].y);
			Vector3 pos = list[i].localPosition;
			pos.x = x0 + padding.x - minX;
			pos.y = direction == Direction.Down ? -(y0 + padding.y) - maxY : y0 + padding.y - minY;
			list[i].localPosition = pos;
		}
	}

	// Extents of every widget under root (root included), in root's local space; rotation is ignored
	// and widgets are centred on their position. Nothing found gives an empty box at the origin.
	static void CalculateBounds(Transform root, out Vector3 min, out Vector3 max)
	{
		min = Vector3.zero;
		max = Vector3.zero;
		bool found = false;
		UIWidget[] widgets = root.GetComponentsInChildren<UIWidget>();
		for (int i = 0; i < widgets.Length; ++i)
		{
			UIWidget w = widgets[i];
			Vector3 a = new Vector3(-w.width * 0.5f, -w.height * 0.5f, 0f);
			Vector3 b = new Vector3(w.width * 0.5f, w.height * 0.5f, 0f);
			for (Transform t = w.transform; t != null && t != root; t = t.parent)
			{
				a = t.localPosition + Vector3.Scale(t.localScale, a);
				b = t.localPosition + Vector3.Scale(t.localScale, b);
			}
			Vector3 lo = Vector3.Min(a, b);
			Vector3 hi = Vector3.Max(a, b);
			if (!found)
			{
				min = lo;
				max = hi;
				found = true;
			}
			else
			{
				min = Vector3.Min(min, lo);
				max = Vector3.Max(max, hi);
			}
		}
	}
}

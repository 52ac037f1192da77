using UnityEngine;
using System.Collections;

/// <summary>
/// Pages a row of entries sideways, one page of pageWidth at a time, with the left and right
/// arrows. ResetPage returns to the first page at once.
/// </summary>
public class ScrollViewPage : MonoBehaviour
{
	public Transform content;
	public float pageWidth;
	public int pageCount = 1;

	private int page;

	public void ResetPage()
	{
		page = 0;
		iTween.Stop(content.gameObject);
		content.localPosition = new Vector3(0f, content.localPosition.y, content.localPosition.z);
	}

	public void NextPage()
	{
		MoveTo(page + 1);
	}

	public void PrevPage()
	{
		MoveTo(page - 1);
	}

	private void MoveTo(int newPage)
	{
		if (newPage < 0 || newPage >= pageCount)
		{
			return;
		}
		page = newPage;
		Hashtable hash = new Hashtable();
		hash.Add("position", new Vector3(-pageWidth * page, content.localPosition.y, content.localPosition.z));
		hash.Add("islocal", true);
		hash.Add("time", 0.25f);
		hash.Add("easetype", iTween.EaseType.easeOutCubic);
		iTween.MoveTo(content.gameObject, hash);
	}
}

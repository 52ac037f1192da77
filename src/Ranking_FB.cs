using UnityEngine;
using System.Collections.Generic;
using DravaLin;

/// <summary>
/// The friends' ranking of the prepare panel: one row per entry (rank, name, score), best first,
/// the player among them. Logged out or offline, the rows hide and the connect prompt shows.
/// </summary>
public class Ranking_FB : MonoBehaviour
{
	public List<GameObject> rows;
	public List<UILabel> rankLabels;
	public List<UILabel> nameLabels;
	public List<UILabel> scoreLabels;
	public GameObject connectGroup;

	// The stage of the newest request, so a late answer for another stage is dropped.
	private string requestedStageId;

	public void Set(string stageID)
	{
		requestedStageId = stageID;
		foreach (GameObject row in rows)
		{
			row.SetActive(false);
		}

		if (!HUtil.Onlined || !FacebookManager.IsLoggedIn)
		{
			connectGroup.SetActive(true);
			return;
		}
		connectGroup.SetActive(false);

		HStageData.GetRanking((result) =>
		{
			if (requestedStageId != stageID || this == null)
			{
				return;
			}
			List<HRanking> ranking = HStageData.FindRanking(stageID).rankingList;
			// Kept to find the friends passed when the map shows this stage's result.
			RankingChecker.GetInstance().SaveRanking(ranking);
			ShowRows(ranking);
		}, stageID);
	}

	private void ShowRows(List<HRanking> list)
	{
		if (list == null)
		{
			return;
		}
		int count = Mathf.Min(list.Count, rows.Count);
		for (int i = 0; i < count; i++)
		{
			rows[i].SetActive(true);
			rankLabels[i].text = (i + 1).ToString();
			nameLabels[i].text = GetName(list[i].facebookId);
			scoreLabels[i].text = list[i].score.ToString();
		}
	}

	private string GetName(string facebookId)
	{
		if (FacebookManager.MyProfile != null && FacebookManager.MyProfile.id == facebookId)
		{
			return FacebookManager.MyProfile.firstName;
		}
		FacebookFriend friend = FacebookManager.Friends.Find(item => item.id == facebookId);
		if (friend != null)
		{
			return friend.firstName;
		}
		return string.Empty;
	}
}

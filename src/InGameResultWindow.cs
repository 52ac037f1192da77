using UnityEngine;

/// <summary>
/// The result window of a cleared stage: shows the saved result's score and stars when it opens.
/// </summary>
public class InGameResultWindow : MonoBehaviour
{
	public UILabel labelScore;
	public UILabel labelStar;
	/// <summary>Stars 1 to 3 (as many shown as were won).</summary>
	public GameObject[] stars = new GameObject[0];

	void OnEnable()
	{
		InGame.Result result = InGame.result;
		if (result == null)
		{
			return;
		}
		labelScore.text = result.scoreAll.ToString();
		labelStar.text = result.starCount.ToString();
		for (int i = 0; i < stars.Length; i++)
		{
			stars[i].SetActive(i < result.starCount);
		}
	}
}

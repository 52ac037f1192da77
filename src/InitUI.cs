using UnityEngine;
using System.Collections;
using DravaLin;

/// <summary>
/// Sets up the "ui" scene (the world map) once its objects exist: the top and bottom menus, hearts,
/// coins, rubies, mail, the map half holding the next stage with its lines and locks, the player's
/// and friends' icons, then the opening story or the daily bonus. IngameStart leaves for the
/// in-game scene.
/// </summary>
public class InitUI : MonoBehaviour
{
	public const int Ratio4to3 = 0;
	public const int Ratio16to9 = 1;

	public const string InGameSceneName = "ingame";

	public static InitUI instance;

	/// <summary>
	/// Set by the in-game scene before it returns here: whether it comes from a result, and whether
	/// that result was a win. StageLineManager leaves the newest line gray after a win, for PlayResult.
	/// </summary>
	public static bool isExistResult;
	public static bool isWin;

	public int ratio;

	void Awake()
	{
		instance = this;
		// Screens of 1.5 or squarer count as 4:3.
		float longSide = Mathf.Max(Screen.width, Screen.height);
		float shortSide = Mathf.Min(Screen.width, Screen.height);
		ratio = (shortSide > 0 && longSide / shortSide <= 1.5f) ? Ratio4to3 : Ratio16to9;
	}

	void Start()
	{
		TopMenuButtonManager.instance.Set();
		BottomMenuManager.instance.Set();
		HeartManager.instance.Set();
		Coin.instance.RefreshCoin();
		Ruby.instance.RefreshRuby();
		MailButton.instance.RefreshBadge();
		Map_FB.instance.Set();

		// The map half is the one holding the next stage to play.
		int stageNum = StageManager.instance.GetNextTopStageNumber();
		if (stageNum > StageManager.instance.map01LastStageNumber)
		{
			StageManager.instance.Set(StageManager.MapNumberEnum.second);
		}
		else
		{
			StageManager.instance.Set(StageManager.MapNumberEnum.first);
		}
		StageLineManager.instance.Set(isExistResult, isWin);
		if (isExistResult && isWin)
		{
			StartCoroutine(PlayResult());
			OpenShare(StageData.cachedStageDetail);
		}
		isExistResult = false;
		isWin = false;
		Panel_Map.instance.SetPosition(stageNum);
		StageManager.instance.MoveSelectedEffectUsingStageNumber(stageNum);
		FacebookIcon.instance.MakeFriendIcons();

		// The opening story shows once; its end opens a pending daily bonus.
		if (PlayerPrefsUI.Player_SawOpening == 0)
		{
			PlayerPrefsUI.Player_SawOpening = 1;
			PanelController.Instance.OpenStartTutorial();
		}
		else if (HBonusData.detail != null && HBonusData.detail.isTurn && !HBonusData.detail.Received)
		{
			GameObject daily = PanelController.Instance.panelDaily;
			daily.SetActive(true);
			daily.GetComponent<Panel_Daily>().Set();
		}
		if (FacebookManager.IsLoggedIn)
		{
			PanelController.Instance.OpenFirstFBConnected();
		}
	}

	/// <summary>
	/// After a win the newest line turns orange, then the next stage unlocks and is selected, as the
	/// gate panels open a stage. The line is drawn only on the map half shown.
	/// </summary>
	IEnumerator PlayResult()
	{
		int top = StageManager.instance.GetTopStageNumber();
		int next = StageManager.instance.GetNextTopStageNumber();
		Transform line = StageManager.instance.stageList[top - 1].FindChild("StagelinePrefab(Clone)");
		if (line == null)
		{
			yield break;
		}
		yield return new WaitForSeconds(0.5f);
		StageLine stageLine = line.GetComponent<StageLine>();
		stageLine.ColorToOrange();
		stageLine.StretchLine(0, line.GetComponent<UISprite>().width, null, null);
		yield return new WaitForSeconds(1.2f);
		// The last stage of a closed area opens nothing; its gate does.
		if (next != top)
		{
			StageManager.instance.stageList[next - 1].GetComponent<Stage>().UnlockStage();
			StageManager.instance.MoveSelectedEffectUsingStageNumber(next);
		}
	}

	/// <summary>
	/// A won boss stage opens the share of its area; another won stage, the share of a friend it
	/// passed in the ranking that the prepare panel showed.
	/// </summary>
	static void OpenShare(StageList.Detail stage)
	{
		if (stage.existsBoss)
		{
			OpenSharePanel(Panel_Share.ShareType.Boss, stage.areaId, string.Empty, -1);
			return;
		}
		if (!FacebookManager.IsLoggedIn)
		{
			return;
		}
		HStageData.GetRanking((result) => {
			string friendId = RankingChecker.GetInstance().CompareRanking(HStageData.FindRanking(stage.stageId).rankingList);
			if (friendId != null && instance != null)
			{
				OpenSharePanel(Panel_Share.ShareType.Ranking, string.Empty, friendId, StageData.GetStageNumber(stage.stageId));
			}
		}, stage.stageId);
	}

	static void OpenSharePanel(Panel_Share.ShareType type, string areaId, string friendId, int stageNumber)
	{
		GameObject panel = PanelController.Instance.panelShare;
		panel.SetActive(true);
		panel.GetComponent<Panel_Share>().Set(type, areaId, friendId, stageNumber);
	}

	/// <summary>
	/// The stage is kept in StageData for the in-game scene, which then loads.
	/// </summary>
	public void IngameStart(string stageID)
	{
		StageData.CacheStageDetail(stageID);
		Transition.LoadLevel(InGameSceneName);
	}
}

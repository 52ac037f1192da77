using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The in-game scene: builds the board for the cached stage, starts the intro, and keeps the
/// stage's result; Complete saves it (HStageData.End), Continue resumes a lost stage, and
/// BackToMap returns to the "ui" scene.
/// </summary>
public class InGame : SingletonMonoBehaviour<InGame>
{
	/// <summary>
	/// The result of a stage, saved by HStageData.End.
	/// </summary>
	public class Result
	{
		public string stageId;
		public string areaId;
		public bool completed;
		public int scoreAll;
		public int starCount;
		public int coin;
	}

	/// <summary>Boost monster prefabs (each named after its monster id).</summary>
	public List<GameObject> boostMonsterPrefabs = new List<GameObject>();

	/// <summary>The stage when none is cached (for debugging).</summary>
	public string defaultStageId;

	/// <summary>Sent to the map when the player leaves.</summary>
	public string mapSceneName = "ui";

	/// <summary>The ruby shop that the lack-of-rubies dialog leads to.</summary>
	public Panel_Ruby shopWindow;

	public static Dictionary<string, GameObject> prefabBoostMonsters = new Dictionary<string, GameObject>();

	public static Result result { get; private set; }

	private int coin;
	private bool saved;

	void Awake()
	{
		base.Awake();
		PauseManager.Reset();
		prefabBoostMonsters = new Dictionary<string, GameObject>();
		foreach (GameObject prefab in boostMonsterPrefabs)
		{
			if (prefab != null)
			{
				prefabBoostMonsters[prefab.name] = prefab;
			}
		}
		result = null;
		EventChannel.inGameEventReceiver += ReceiveInGameEvent;
	}

	void Start()
	{
		if (StageData.cachedStageDetail == null && !string.IsNullOrEmpty(defaultStageId))
		{
			StageData.CacheStageDetail(defaultStageId);
		}
		StageList.Detail stage = StageData.cachedStageDetail;
		CubeMatrix.Initialize(StageData.FindPuzzlePattern(stage.puzzlePattern));
		InGameStartDirection.Play();
	}

	void OnDestroy()
	{
		EventChannel.inGameEventReceiver -= ReceiveInGameEvent;
		PauseManager.Reset();
	}

	private void ReceiveInGameEvent(InGameEvent eventId, object data)
	{
		switch (eventId)
		{
		case InGameEvent.UserLose:
		case InGameEvent.UserForceLose:
			result = CreateResult(false);
			break;
		}
	}

	public static string GetStageId()
	{
		return StageData.cachedStageDetail.stageId;
	}

	/// <summary>
	/// Coins picked up in this stage.
	/// </summary>
	public static void AddCoin(int count)
	{
		Instance.coin += count;
	}

	/// <summary>
	/// Stars earned by a score: one per threshold of the stage reached.
	/// </summary>
	public static int GetStarCount(int score)
	{
		StageList.Detail stage = StageData.cachedStageDetail;
		if (score >= stage.star3)
		{
			return 3;
		}
		if (score >= stage.star2)
		{
			return 2;
		}
		if (score >= stage.star1)
		{
			return 1;
		}
		return 0;
	}

	private Result CreateResult(bool completed)
	{
		StageList.Detail stage = StageData.cachedStageDetail;
		Result created = new Result();
		created.stageId = stage.stageId;
		created.areaId = stage.areaId;
		created.completed = completed;
		created.scoreAll = InGameScore.scoreAll;
		// A cleared stage earns at least one star.
		created.starCount = completed ? Mathf.Max(1, GetStarCount(created.scoreAll)) : 0;
		created.coin = coin;
		return created;
	}

	/// <summary>
	/// Saves a cleared stage once; the result stays in InGame.result for the result window.
	/// </summary>
	public static void Complete()
	{
		if (Instance.saved)
		{
			return;
		}
		Instance.saved = true;
		result = Instance.CreateResult(true);
		DravaLin.HStageData.End(OnCompletedEnd, result);
	}

	private static void OnCompletedEnd(DravaLin.HResult hResult)
	{
		Debug.Log("InGame: stage end saved successful=" + hResult.successful);
	}

	/// <summary>
	/// Pays for a continue on the server, then resumes play (InGameEvent.Continue). Short of
	/// rubies, the lack-of-rubies dialog offers the shop instead, as on the map.
	/// </summary>
	public static void Continue()
	{
		if (DravaLin.HUserData.detail.ruby < MasterData.ItemCost.Find("Cost_Continue").cost)
		{
			Common.DialogLackOfJewel.Show(Instance.ShowShop, null, null);
			return;
		}
		DravaLin.HStageData.Continue(OnCompletedContinue, GetStageId());
	}

	private void ShowShop()
	{
		shopWindow.gameObject.SetActive(true);
		shopWindow.Set();
	}

	private static void OnCompletedContinue(DravaLin.HResult hResult)
	{
		if (!hResult.successful)
		{
			Debug.LogWarning("InGame: continue failed");
			return;
		}
		result = null;
		EventChannel.SendNotification(InGameEvent.Continue);
	}

	/// <summary>
	/// Leaves the stage. A lost stage is saved as not completed first.
	/// </summary>
	public static void BackToMap()
	{
		if (result != null && !result.completed)
		{
			DravaLin.HStageData.End(OnCompletedEnd, result);
		}
		InitUI.isExistResult = result != null;
		InitUI.isWin = result != null && result.completed;
		Application.LoadLevel(Instance.mapSceneName);
	}

	// Button handlers (UIButton / SendMessage).
	void OnClickContinue()
	{
		Continue();
	}

	void OnClickBackToMap()
	{
		BackToMap();
	}
}

/*
 * Singleton holding the stage, area, enemy set, boss set and crisis distance assets and exposing
 * static lookups over them, including neighbours by list order. CacheStageDetail stores one stage
 * for cachedStageDetail and GetCachedStageIndex, so it must run before those; Start prepares the
 * crisis distance dictionaries.
 */
using UnityEngine;
using System.Collections.Generic;

public class StageData : SingletonMonoBehaviour<StageData>
{
    public BossSet bossSet;

	public StageList stageList;
	public EnemySet enemySet;
	public AreaList areaList;
	public CrisisDistanceList crisisDistanceList;

	private StageList.Detail stageDetail;
	public static StageList.Detail cachedStageDetail
	{
		get { return Instance.stageDetail; }
	}

	void Start()
	{
		crisisDistanceList.Initialize();
	}

	// ステージの設定原本の一覧を返す
	public static List<StageList.Detail> GetStageList()
	{
		return Instance.stageList.details;
	}

	// エリアの設定原本の一覧を返す
	public static List<AreaList.Detail> GetAreaList()
	{
		return Instance.areaList.details;
	}

	// 選択可能な次の現在のステージを設定しておく
	public static void CacheStageDetail(string stageId)
	{
		Instance.stageDetail = Instance.stageList.Find(stageId);
	}

	// ステージ表示用の数値を返す
	// ステージの1や2などの数字
	public static int GetStageNumber(string stageId)
	{
		// Index 0 gives 1; an unknown id gives -1 and so 0.
		return Instance.stageList.FindIndex(stageId) + 1;
	}

	// 現在選択しているステージが何番目かを返す
	public static int GetCachedStageIndex()
	{
		// If CacheStageDetail has not run or found no match, stageDetail is null and reading its
		// stageId throws.
		return Instance.stageList.FindIndex(Instance.stageDetail.stageId);
	}


	// 敵セットの設定の一覧を取得する
	public static List<EnemySet.Detail> FindEnemySet(string enemySetId)
	{
		return Instance.enemySet.details.FindAll((EnemySet.Detail data)=>data.id == enemySetId);
	}

	public static StageList.Detail FindStage(string stageId)
	{
		return Instance.stageList.Find(stageId);
	}

	public static StageList.Detail FindNextStage(string stageId)
	{
		int index = Instance.stageList.FindIndex(stageId) + 1;
		// After the last stage the index equals Count, so null is returned.
		if(index >= Instance.stageList.details.Count)
		{
			return null;
		}
		return Instance.stageList.details[index];
	}

	public static int FindIndexStage(string stageId)
	{
		return Instance.stageList.FindIndex(stageId);
	}

	public static List<StageList.Detail> FindStageAreaId(string areaId)
	{
		return Instance.stageList.FindAreaId(areaId);
	}

	public static BossSet.Detail FindBossSet(string bossSetId)
	{
		return Instance.bossSet.Find(bossSetId);
	}

	
	public static PuzzlePattern FindPuzzlePattern(string id)
	{
		// Loads by path from a Resources folder; a missing asset or one of another type yields
		// null through the as cast.
		return Resources.Load(id) as PuzzlePattern;
	}

	public static AreaList.Detail FindArea(string areaId)
	{
		return Instance.areaList.Find(areaId);
	}
	
	public static AreaList.Detail FindPrevArea(string areaId)
	{
		// The first area, or an unknown id giving -1, makes the index negative and returns null.
		int index = Instance.areaList.FindIndex(areaId) - 1;
		if(index < 0)
		{
			return null;
		}
		return Instance.areaList.details[index];
	}

	public static AreaList.Detail FindNextArea(string areaId)
	{
		int index = Instance.areaList.FindIndex(areaId) + 1;
		
		if(index < 0 || index >= Instance.areaList.details.Count)
		{
			return null;
		}

		return Instance.areaList.details[index];
	}

}

/*
 * Serialized table of stage settings, one Detail per stage, searched in list order: Find and
 * FindIndex return the first entry with the stage id, or null and -1 when absent, and FindAreaId
 * returns all entries of an area, possibly an empty list.
 */
using UnityEngine;
using System.Collections.Generic;

// 敵とのエンカウント（バトル開始）の条件・方法と生成する敵の種類を指定する
public class StageList : ScriptableObject
{
	public List<Detail> details;

	// 敵（キャラクタ）の出すカラーチップの種類の割合
	[System.Serializable]
	public class CubeRate
	{
		public float red;
		public float blue;
		public float yellow;
		public float green;
		public float pink;
		public float orange;
		public float zombieRed;
		public float zombieBlue;
		public float zombieYellow;
		public float zombieGreen;
		public float zombiePink;
		public float zombieGray;
		public float zombieOrange;
	}

	[System.Serializable]
	public class Detail
	{
		public string stageId;
		public string areaId;

		public string puzzlePattern;	// 初期のタイルのパターンのファイル名

		/// <summary>
		/// Initialized inline so that a new entry has non-null rate objects with every rate 0.
		/// </summary>
		public CubeRate cubeRate1st = new CubeRate();	// カラーチップの出す確率値
		public CubeRate cubeRate2nd = new CubeRate();	// 三連が成立した後のカラーチップの出す確率値

		public float fieldSize;		// 表示領域の倍率 0.5fで半分の表示
		public string background;		// 背景画像のファイル名
		public string puzzleBackground;	// Puzzle部分だけの背景画像のファイル名
		public string enemySet;		// EnemySetBossListで設定した名前
		
		public bool existsBoss;		// ボスが出現するか
		public bool lastStageOfArea;	// エリアの最も奥目（最後出現するステージかどうか）
		public bool lastStage;			// ラストステージかどうか
		public int star1;			// ★1の条件となるスコア
		public int star2;			// ★2の条件となるスコア
		public int star3;			// ★3の条件となるスコア
		public string tutorialResourcePath; // チュートリアル用のResourcesフォルダのパス
	}

	/// <summary>
	/// Linear search; with duplicate stage ids only the first entry is found.
	/// </summary>
	public Detail Find(string stageId)
	{
		return details.Find((Detail detail)=>detail.stageId == stageId);
	}

	/// <summary>
	/// StageData derives display numbers, the cached index and the next stage from this list
	/// position.
	/// </summary>
	public int FindIndex(string stageId)
	{
		return details.FindIndex((Detail detail)=>detail.stageId == stageId);
	}

	public List<Detail> FindAreaId(string areaId)
	{
		return details.FindAll((Detail detail)=>detail.areaId == areaId);
	}

}

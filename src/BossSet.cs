/*
 * Stores boss entries as an asset; Find returns the first entry whose id equals the given string,
 * or null when none matches.
 */
using UnityEngine;
using System.Collections.Generic;

// SmoothMovesに板垢ごとにパーツを組み立てて構成するキャラクターの登録情報を保存しておくクラス
public class BossSet : ScriptableObject
{
	public List<Detail> details;

	public BossSet()
	{

	}

	public Detail Find(string id)
	{
		return details.Find((Detail detail)=>detail.id == id);
	}

	[System.Serializable]
	public class Detail
	{
		public string id;	// ユニークにする
		public string bossId; // キャラクターID
		public float marchSpeed;
		public float appearBaseCondition;	// 登場開始するための残りの要石の数	0で即登場
	}
}

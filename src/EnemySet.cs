using UnityEngine;
using System.Collections.Generic;


public class EnemySet : ScriptableObject
{
	public string id;	// 敵セット番号
	public List<Detail> details;

	/// <summary>
	/// Several details share one id to form a set; StageData.FindEnemySet collects all of them.
	/// </summary>
	[System.Serializable]
	public class Detail
	{
		public string id; // 敵ID
		public int alignmentNo; // 何番目に出てくるグループか
		public string enemyId;	// キャラクターID
		public FieldCharacterColor color;	// 敵キャラクターの属性色
		public EnemyType type;
		public int count; // 何回連続で出すか
		public float marchSpeed;	//進行速度
		public float alignmentInterval; // alignmentをだす時間間隔
		public int attack;	// 攻撃力
		public float attackInterval; 	// 攻撃する間隔
		public int health;	// 体力
		public float attackRange;	// 攻撃範囲
		public string skill;	// スキルID		BossSet.asset と同じIDを使う
	}

	/// <summary>
	/// Stored as integers in serialized assets, so keep existing numbers when adding types.
	/// </summary>
	public enum EnemyType
	{
		Normal = 0,
		MiddleBoss = 1,
		LastBoss = 2,
	}

	int currentPosition;

}

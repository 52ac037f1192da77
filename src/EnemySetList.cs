/*
 * Finds, through the singleton instance, the first serialized enemy set with a matching id, or
 * null.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemySetList : SingletonMonoBehaviour<EnemySetList>
{
	[SerializeField]
	private List<EnemySet> dataList;

	public static EnemySet Find(string enemySetId)
	{
		return Instance.dataList.Find((EnemySet data)=>data.id == enemySetId);
	}

}

using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The bosses' bone animations by enemy id: the prefab named after the id is instantiated under
/// the boss (turned round for a boss on the player's side), with each boss's pause before its
/// blow lands.
/// </summary>
public class BossAnimations : SingletonMonoBehaviour<BossAnimations>
{
	[System.Serializable]
	public class AttackWait
	{
		public string enemyId;
		public float time;
	}

	public List<GameObject> prefabs = new List<GameObject>();
	public List<AttackWait> attackWaits = new List<AttackWait>();
	public float defaultAttackWaitTime = 1.5f;

	public static SmoothMoves.BoneAnimation Instantiate(string enemyId, FieldCharacterType type, Transform parent)
	{
		GameObject prefab = null;
		if (Instance != null)
		{
			prefab = Instance.prefabs.Find(item => item != null && item.name == enemyId);
		}
		GameObject animation;
		if (prefab != null)
		{
			animation = Teltetor.Utils.InstantiateGameObject(prefab, Vector3.zero, parent);
		}
		else
		{
			animation = new GameObject(enemyId);
			animation.transform.parent = parent;
			animation.transform.localPosition = Vector3.zero;
			animation.AddComponent<SmoothMoves.BoneAnimation>();
		}
		// Enemies face left; a boss on the player's side faces right.
		if (type == FieldCharacterType.Ally)
		{
			Vector3 scale = animation.transform.localScale;
			animation.transform.localScale = new Vector3(-scale.x, scale.y, scale.z);
		}
		return animation.GetComponent<SmoothMoves.BoneAnimation>();
	}

	public static float GetAttackWaitTime(string enemyId)
	{
		if (Instance == null)
		{
			return 1.5f;
		}
		AttackWait wait = Instance.attackWaits.Find(item => item.enemyId == enemyId);
		return wait != null ? wait.time : Instance.defaultAttackWaitTime;
	}
}

using UnityEngine;

/// <summary>
/// The boost monster menu of the in-game scene: a button for each of the team's monsters, the
/// confirm window and the detail window (recovery for rubies).
/// </summary>
public static class BoostMonsterUi
{
	public static void Build(GameObject root, GameObject inGame)
	{
		inGame.GetComponent<InGame>().boostMonsterPrefabs.AddRange(BoostMonsterPrefabs.Monsters());
	}
}

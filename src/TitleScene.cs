using UnityEngine;

/// <summary>
/// The first scene: the start of the program. It holds what lives for the whole run and the Title that starts it.
/// </summary>
public static class TitleScene
{
	public static void Build()
	{
		GameObject stageData = new GameObject("StageData");
		StageData data = stageData.AddComponent<StageData>();
		data.stageList = Resources.Load("Data/StageList") as StageList;
		data.areaList = Resources.Load("Data/AreaList") as AreaList;
		data.enemySet = Resources.Load("Data/EnemySet") as EnemySet;
		data.bossSet = Resources.Load("Data/BossSet") as BossSet;
		data.crisisDistanceList = Resources.Load("Data/CrisisDistanceList") as CrisisDistanceList;
		Object.DontDestroyOnLoad(stageData);

		new GameObject("Title").AddComponent<Title>();
	}
}

/*
 * Spawns a stage's enemy set onto the field at initialization, placing them above their landing
 * spots, and drops them in as the camera's right edge passes their x position. In-game events
 * switch the per-frame updater between a no-op and that deploy check. A second, static path spawns
 * curse enemies from puzzle cells through smoke effects. It counts deployments still in flight and
 * fires a one-shot callback once they finish. Initialize must run before DeployEnemyStart, because
 * the deploy check walks the list that InstantiateAllEnemy fills.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EnemyDeployer : SingletonMonoBehaviour<EnemyDeployer> {
	public const float DeployOffsetY = -60f;
	/// <summary>
	/// Every spawn is lifted by this amount above its landing y, and the same value is passed to
	/// Fall when the drop starts.
	/// </summary>
	const float InitialDeployOffsetY = 500f;//配置は幕範囲外から

	List<EnemySet.Detail> enemySetList;
	StageList.Detail stageDetail;
	/// <summary>
	/// stageDeployUnit is one hundredth of the field width minus 120, used to scale
	/// alignmentInterval; a width of 1120 gives a unit of 10, so an interval of 30 shifts x by 300.
	/// </summary>
	float stageWidth, stageDeployUnit;

	/// <summary>
	/// Characters spawned but not yet dropped; CheckAndDeploy removes each one once it starts
	/// falling.
	/// </summary>
	List<FieldCharacter> deployEnemyList;
	List<FieldEnemy> enemyList;
	List<FieldBoss> bossList;

	Action updator;
	Action onCompletedDeployCurseEnemy;

	LastEnemyObserver lastEnemyObserver;
	/// <summary>
	/// Curse deployments started by Deploy and not yet reported back through
	/// OnCompletedDeployEnemy.
	/// </summary>
	int deployCount;


	void Awake() {
		base.Awake();
		EventChannel.inGameEventReceiver += ReceiveInGameEvent;
		updator = Nop;
		enemyList = new List<FieldEnemy>();
		bossList = new List<FieldBoss>();
	}

	// Use this for initialization
	void Start() {
	
	}
	
	// Update is called once per frame
	void Update() {
		updator();
	}

	void OnDestroy() {
		EventChannel.inGameEventReceiver -= ReceiveInGameEvent;
    }

	void Initialize() {
		stageDetail = StageData.cachedStageDetail;
		enemySetList = StageData.FindEnemySet(stageDetail.enemySet);

		stageWidth = FieldSettings.GetFieldWidth() - 120f;
		stageDeployUnit = stageWidth / 100;

		InstantiateAllEnemy();
	}

	void ReceiveInGameEvent(InGameEvent eventId, object data) {
		switch(eventId) {
			case InGameEvent.Initialize:
				Initialize();
				break;
			case InGameEvent.DeployEnemyStart:
				updator = Deploy;
				break;
			case InGameEvent.DeployEnemyEnd:
				updator = Nop;
				break;
			case InGameEvent.Start:
				break;
		}
	}

	void Nop() {
	}

	void Deploy() {
		CheckAndDeploy(TraceCamera.GetCameraPositionRight());
	}


	void WalkAllCharacter() {
		foreach(var enemy in enemyList) {
			enemy.StartWalk();
		}

		foreach(var boss in bossList) {
			boss.StartWalk();
		}
	}

	/// <summary>
	/// 降下チェック
	/// </summary>
	void CheckAndDeploy(float cameraPositionRight) {
		var deployEnemies = new List<FieldCharacter>();
		var deployDelay = 0f;
		// Enemies left of the camera's right edge fall in list order, each 0.02 s after the
		// previous one; the third to qualify in a frame gets a delay of 0.04.
		foreach(var enemy in SingletonMonoBehaviour<EnemyDeployer>.Instance.deployEnemyList) {
			if(enemy.transform.localPosition.x < cameraPositionRight) {
				enemy.Fall(InitialDeployOffsetY, deployDelay);
				deployEnemies.Add(enemy);
				//1体ずつタイミングずらす
				deployDelay += 0.02f;
			}
		}

		// Removal waits for a second loop because changing a List inside its own foreach throws
		// InvalidOperationException.
		foreach(var enemy in deployEnemies) {
			SingletonMonoBehaviour<EnemyDeployer>.Instance.deployEnemyList.Remove(enemy);
		}
	}

	void InstantiateAllEnemy() {
		deployEnemyList = new List<FieldCharacter>();
		var lastIndex = enemySetList.Count - 1;
		for(var i = 0; i < enemySetList.Count; i++) {
			var info = enemySetList[i];
			if(info.type == EnemySet.EnemyType.Normal) {
				var instances = InstantiateEnemy(info);
				deployEnemyList.AddRange(instances);
				// The observer is created only when the set's final entry is a normal group; if
				// the final entry is a boss, it stays null, which OnCompletedDeployEnemy checks.
				if(i == lastIndex) { 
					var lastEnemyParent = new GameObject();
					lastEnemyObserver = lastEnemyParent.AddComponent<LastEnemyObserver>();
					lastEnemyObserver.SetLastEnemies(instances);
				}
				EnemyManager.AddQueue(info.alignmentInterval, instances, info.marchSpeed);
			} else {
				var instance = InstantiateBoss(info);
				deployEnemyList.Add(instance);
				EnemyManager.AddQueue(info.alignmentInterval, instance, info.marchSpeed);
			}

		}
	}

	FieldCharacter InstantiateBoss(EnemySet.Detail detail) {
		var baseAllyPosition = FieldSettings.FieldBaseAllyPosition;
		var positionX = baseAllyPosition.x + (detail.alignmentInterval * stageDeployUnit);
		// As with normal enemies, z takes the landing y, while y carries the extra drop height.
		var position = new Vector3(positionX
			, baseAllyPosition.y + InitialDeployOffsetY
			, baseAllyPosition.y);
		var instance = ObjectPool.Boss.Spawn<FieldBoss>(position, SingletonMonoBehaviour<Field>.Instance.transform);
		instance.SetParameterEnemy(detail);

		CrisisObserver.NotifyDeployEnemy(instance);
		bossList.Add(instance);

		return instance;
	}

	List<FieldCharacter> InstantiateEnemy(EnemySet.Detail detail) {
		var count = detail.count;
		// Rows are spread evenly over 200 units; a count of 3 gives a spacing of 50, so rows land
		// 50, 100 and 150 above base y plus DeployOffsetY.
		var verticalSpace = 200f / (count + 1);

		var baseAllyPosition = FieldSettings.FieldBaseAllyPosition;
		Teltetor.Utils.InitializeRandomSeed(0);
		var instances = new List<FieldCharacter>();

		for(int i = 0; i < count; i++) {
			var randomX = UnityEngine.Random.Range(-FieldSettings.DeployAreaWidth, FieldSettings.DeployAreaWidth);
			var positionY = baseAllyPosition.y + DeployOffsetY + (verticalSpace * (i + 1));
			var positionX = baseAllyPosition.x + randomX + (detail.alignmentInterval * stageDeployUnit);
			FieldEnemy enemy = null;
			switch(detail.color)
            {
				// Princess-colored entries come from their own pool; every other color uses the
				// shared enemy pool.
				case FieldCharacterColor.Princess: enemy = ObjectPool.EnemyPrincess.Spawn<FieldEnemyPrincess>(new Vector3(positionX, positionY + InitialDeployOffsetY, positionY), SingletonMonoBehaviour<Field>.Instance.transform); break;
				default:enemy = ObjectPool.Enemy.Spawn<FieldEnemy>(new Vector3(positionX, positionY + InitialDeployOffsetY, positionY), SingletonMonoBehaviour<Field>.Instance.transform); break;
			}
			enemy.SetParameter(detail);
			enemy.Setup();
			CrisisObserver.NotifyDeployEnemy(enemy);
			instances.Add(enemy);
			enemyList.Add(enemy);
		}
		return instances;
	}

    #region CurseEnemy

	/// <summary>
	/// 外部参照用降下開始
	/// </summary>
	/// <param name="deployDetails">降下情報</param>
	public static void DeployStart(List<FieldEventData.DeployEnemy> deployDetails) {
		foreach(var detail in deployDetails) {
			Deploy(detail.color, detail.cubePosition);
		}
	}

	/// <summary>
	/// 降下
	/// </summary>
	/// <param name="color">色</param>
	/// <param name="deployPosition">降下位置</param>
	public static void Deploy(CubeColor color, CubePosition deployPosition) {
		var instance = PuzzleEffect.ShowGimmickCurseSmoke(deployPosition);
		instance.Move(color, SingletonMonoBehaviour<EnemyDeployer>.Instance.OnCompletedDeployEnemy);
		SingletonMonoBehaviour<EnemyDeployer>.Instance.deployCount++;
	}

	/// <summary>
	/// ゾンビ降下
	/// </summary>
	/// <param name="curseGimmicks">降下位置のギミック</param>
	/// <param name="onCompleted">終わったらコールバック</param>
	public static void DeployCurseEnemy(List<GimmickCurse> curseGimmicks, Action onCompleted = null) {
		// Stores the callback on the singleton, replacing any callback still pending from an
		// earlier call.
		SingletonMonoBehaviour<EnemyDeployer>.Instance.onCompletedDeployCurseEnemy = onCompleted;
		foreach(var curseGimmick in curseGimmicks) {
			Deploy(CubeColor.ZombieGray, curseGimmick.matrixPosition);
		}
	}

	void OnCompletedDeployEnemy(FieldEnemy enemy, EffectCurseSmoke smoke) {
		deployCount--;
		// During the last wave, each curse enemy that lands joins the set the last-enemy observer
		// tracks.
		if(lastEnemyObserver != null && EnemyManager.IsLastWave()) {
			lastEnemyObserver.AddLastEnemy(enemy);
		}
		// The callback is cleared after it runs, so it fires once per DeployCurseEnemy call.
		if(deployCount <= 0 && onCompletedDeployCurseEnemy != null) {
			onCompletedDeployCurseEnemy();
			onCompletedDeployCurseEnemy = null;
		}
	}

	/// <summary>
	/// True while at least one curse deployment has not yet completed.
	/// </summary>
	public static bool IsExistsDeployEnemies() {
		if(SingletonMonoBehaviour<EnemyDeployer>.Instance.deployCount > 0) {
			return true;
		}
		return false;
	}

    #endregion
}

/*
 * Builds the whole in-game scene in code. Build clears the three event channels, then creates the
 * managers object with its pools, the battle field and the puzzle board. Last, it passes the
 * managers object and the field root to InGameUi.Build. Every prefab comes from InGamePrefabs, so
 * each pool slot gets its own built asset. The managers and field must exist before the UI is
 * built, since the UI receives both.
 */
using UnityEngine;

/// <summary>
/// The in-game scene, "ingame": the flow managers, the battle field with its camera and bases,
/// the puzzle board, and the NGUI layer (intro labels, telop, counters, result and continue
/// windows, boost monster menu).
/// </summary>
public static class InGameScene
{
	public static void Build()
	{
		// The channels belong to a stage: pooled cubes and characters leave them on Despawn, which
		// the previous stage's objects never got, so a new stage starts with none.
		EventChannel.inGameEventReceiver = null;
		EventChannel.puzzleEventReceiver = null;
		EventChannel.fieldEventReceiver = null;
		// The clearing must come before this call. AddComponent runs Awake at once on an active
		// object, and InGame and InGameEnd subscribe to inGameEventReceiver in Awake, so clearing
		// afterwards would drop those subscriptions.
		GameObject inGame = BuildManagers();
		GameObject field = BuildField();
		BuildPuzzle();
		// InGameUi receives the managers object and the field root, so both must already be built.
		InGameUi.Build(inGame, field);
	}

	/// <summary>The scene's singletons and the object pools.</summary>
	static GameObject BuildManagers()
	{
		GameObject go = new GameObject("InGame");
		// InGame is added first, so its Awake resets PauseManager and subscribes to in-game events
		// before any other manager is added.
		go.AddComponent<InGame>();
		// The pool sits on its own child of the managers object, and its prefab slots are filled
		// right after the pool is added.
		BuildPools(InGamePrefabs.Child(go, "ObjectPool"));

		go.AddComponent<InGameEnd>();
		go.AddComponent<TurnManager>();
		go.AddComponent<InGameScore>();
		go.AddComponent<LastBonus>();
		go.AddComponent<BreakManager>();
		go.AddComponent<Tutorial>();
		go.AddComponent<GimmickSettings>();
		go.AddComponent<BoostData>();
		go.AddComponent<BMUserData>();
		go.AddComponent<InGameStartDirection>();

		// The puzzle's logic.
		go.AddComponent<CubeMatrix>();
		go.AddComponent<CubeManager>();
		go.AddComponent<CubeMatchController>();
		go.AddComponent<CubeMoveController>();
		go.AddComponent<CubeFallManager>();
		go.AddComponent<CubeShuffle>();
		go.AddComponent<HintObserver>();

		// The battle's logic.
		go.AddComponent<AllyDeployer>();
		go.AddComponent<CrisisObserver>();
		go.AddComponent<EnemyDeployer>();
		go.AddComponent<EffectCoinGenerator>();
		// BossAnimations takes its prefabs from BoostMonsterPrefabs, appended one by one to its
		// existing prefabs list.
		BossAnimations bossAnimations = go.AddComponent<BossAnimations>();
		foreach (GameObject prefab in BoostMonsterPrefabs.BossAnimationPrefabs())
		{
			bossAnimations.prefabs.Add(prefab);
		}
		return go;
	}

	static void BuildPools(GameObject go)
	{
		ObjectPool pool = go.AddComponent<ObjectPool>();
		// Jail cells are cube prefabs (CubeNormal subclasses) with a ReleasableGimmick. Stones and
		// tombs are gimmick sprites that also carry a ReleasableGimmick, while the window and
		// princess exit are bare pooled sprites.
		pool.prefabCube = InGamePrefabs.Cube();
		pool.prefabGimmickStone1 = InGamePrefabs.Gimmick<GimmickStone1>("GimmickStone1");
		pool.prefabGimmickStone2 = InGamePrefabs.Gimmick<GimmickStone2>("GimmickStone2");
		pool.prefabGimmickStone3 = InGamePrefabs.Gimmick<GimmickStone3>("GimmickStone3");
		pool.prefabGimmickStone4 = InGamePrefabs.Gimmick<GimmickStone4>("GimmickStone4");
		pool.prefabGimmickTomb1 = InGamePrefabs.GimmickTomb<GimmickTomb1>("GimmickTomb1");
		pool.prefabGimmickTomb2 = InGamePrefabs.GimmickTomb<GimmickTomb2>("GimmickTomb2");
		pool.prefabGimmickTomb3 = InGamePrefabs.GimmickTomb<GimmickTomb3>("GimmickTomb3");
		pool.prefabGimmickTomb4 = InGamePrefabs.GimmickTomb<GimmickTomb4>("GimmickTomb4");
		pool.prefabGimmickJailCell1 = InGamePrefabs.GimmickJailCell<GimmickJailCell1>("GimmickJailCell1");
		pool.prefabGimmickJailCell2 = InGamePrefabs.GimmickJailCell<GimmickJailCell2>("GimmickJailCell2");
		pool.prefabGimmickCurse = InGamePrefabs.GimmickCurse();
		pool.prefabGimmickDeath = InGamePrefabs.GimmickDeath();
		pool.prefabGimmickWindow = InGamePrefabs.PooledEffect<GimmickWindow>("GimmickWindow");
		pool.prefabGimmickPrincessExit = InGamePrefabs.PooledEffect<GimmickPrincessExit>("GimmickPrincessExit");
		pool.prefabEffectCurseBubble = InGamePrefabs.EffectCurseBubble();

		// An ally's body is on layer Ally, reached by AttackColliderEnemy, with its attack box 30
		// ahead. Enemies mirror this at -30, so each side's attack reaches toward the other.
		pool.prefabAlly = InGamePrefabs.Character<FieldAlly>("Ally", true);
		pool.prefabAllyPrincess = InGamePrefabs.Character<FieldAllyPrincess>("AllyPrincess", true);
		pool.prefabEnemy = InGamePrefabs.Character<FieldEnemy>("Enemy", false);
		pool.prefabEnemyPrincess = InGamePrefabs.Character<FieldEnemyPrincess>("EnemyPrincess", false);
		// The boss is an enemy character with a FieldEnemyMoveMotion whose boss flag makes Appear
		// wait bossWaitTime (1.5 seconds by default) before it walks in.
		pool.prefabBoss = InGamePrefabs.Boss();
		pool.prefabEffectCoin = InGamePrefabs.PooledEffect<EffectCoin>("EffectCoin");
		pool.prefabEffectDead = InGamePrefabs.PooledEffect<EffectDead>("EffectDead");
		pool.prefabEffectHit = InGamePrefabs.PooledEffect<EffectHit>("EffectHit");
		pool.prefabEffectDeployW = InGamePrefabs.EffectDeployW();
	}

	/// <summary>The battle field: its camera, the two bases and the effect anchors.</summary>
	static GameObject BuildField()
	{
		GameObject cameraObject = new GameObject("FieldCamera");
		// The camera sits 300 up and 1000 back on z, with tk2d's native size set to 640 by 1136.
		cameraObject.transform.localPosition = new Vector3(0f, 300f, -1000f);
		cameraObject.AddComponent<Camera>();
		tk2dCamera camera = cameraObject.AddComponent<tk2dCamera>();
		camera.nativeResolutionWidth = 640;
		camera.nativeResolutionHeight = 1136;
		FieldCamera fieldCamera = cameraObject.AddComponent<FieldCamera>();
		fieldCamera.shakeAnimation = cameraObject.AddComponent<Animation>();
		cameraObject.AddComponent<TraceCamera>();
		cameraObject.AddComponent<AdjustCameraRect>();

		GameObject go = new GameObject("Field");
		go.layer = LayerMask.NameToLayer("Field");
		go.AddComponent<Field>();
		InGamePrefabs.Sprite(go, "Background", "field_background").AddComponent<FieldBackground>();

		GameObject allyBase = InGamePrefabs.Sprite(go, "FieldBaseAlly");
		FieldBaseAlly baseAlly = allyBase.AddComponent<FieldBaseAlly>();
		// The ally base is built as an ally character, so it has a body box that enemy attack
		// colliders can reach, plus an attack collider of its own.
		InGamePrefabs.Character(allyBase, baseAlly, true);
		baseAlly.prefabBossDeployEffect = InGamePrefabs.Effect("EffectBossDeploy");
		baseAlly.deployCounter = InGamePrefabs.Child(allyBase, "DeployCounter").AddComponent<DeployCounter>();
		baseAlly.faceFlag = InGamePrefabs.Sprite(allyBase, "FaceFlag", "face_flag");
		baseAlly.faceIcon = InGamePrefabs.Child(baseAlly.faceFlag, "FaceIcon");
		baseAlly.faceIcon.AddComponent<UITexture>();
		baseAlly.sweat = InGamePrefabs.Sprite(allyBase, "Sweat", "sweat");
		// The sweat sprite starts hidden and is shown later by the base.
		baseAlly.sweat.SetActive(false);

		GameObject enemies = InGamePrefabs.Child(go, "EnemyManager");
		EnemyManager enemyManager = enemies.AddComponent<EnemyManager>();
		// Unlike the ally base, whose counter sits on a child, the enemy DeployCounter shares the
		// EnemyManager's own object.
		enemyManager.deployCounter = enemies.AddComponent<DeployCounter>();
		GameObject tombstone = InGamePrefabs.Child(go, "EffectTombstoneBackground");
		enemyManager.effectTombstone = tombstone.AddComponent<EffectTombstoneBackground>();
		enemyManager.effectTombstone.effect = InGamePrefabs.Sprite(tombstone, "Effect", "effect_tombstone_background");
		enemyManager.effectTombstone.effect.SetActive(false);
		enemyManager.warningBoss = InGamePrefabs.Sprite(go, "WarningBoss", "warning_boss");
		// The boss warning, like the tombstone background effect above, starts hidden until it is
		// needed.
		enemyManager.warningBoss.SetActive(false);

		// Effect anchors: the deploy flash on the base and the paths effects fly along.
		GameObject effects = InGamePrefabs.Child(go, "EffectPosition");
		EffectPosition positions = effects.AddComponent<EffectPosition>();
		// These points are local to EffectPosition, which sits at the field's origin. The summon
		// path runs up from below the field and ends at (-250, 240), which is 20 to the right of
		// FieldSettings' ally base position (-270, 240).
		positions.deployPath.Add(InGamePrefabs.Child(effects, "Deploy1", -100f, 300f).transform);
		positions.deployPath.Add(InGamePrefabs.Child(effects, "Deploy2", -200f, 600f).transform);
		positions.summonMonsterPath.Add(InGamePrefabs.Child(effects, "Summon1", 0f, -300f).transform);
		positions.summonMonsterPath.Add(InGamePrefabs.Child(effects, "Summon2", 0f, 0f).transform);
		positions.summonMonsterPath.Add(InGamePrefabs.Child(effects, "Summon3", -100f, 200f).transform);
		positions.summonMonsterPath.Add(InGamePrefabs.Child(effects, "Summon4", -250f, 240f).transform);
		EffectFlag flag = effects.AddComponent<EffectFlag>();
		flag.flash = InGamePrefabs.Sprite(effects, "Flash", "effect_flash");
		flag.flash.SetActive(false);
		flag.monsterFlash = InGamePrefabs.Sprite(effects, "MonsterFlash", "effect_monster_flash");
		flag.monsterFlash.SetActive(false);
		return go;
	}

	/// <summary>The puzzle board (PuzzleBase) with its creator and effects.</summary>
	static void BuildPuzzle()
	{
		GameObject go = new GameObject("PuzzleBase");
		go.layer = LayerMask.NameToLayer("Puzzle");
		// The board uses the Puzzle layer, the same layer the cube prefabs are put on, and
		// children made by InGamePrefabs.Child inherit it.
		go.AddComponent<PuzzleBase>();
		PuzzleCreator creator = go.AddComponent<PuzzleCreator>();
		creator.prefabCubeBackground = InGamePrefabs.CubeBackground();
		// PuzzleObjects anchors to the board object itself.
		go.AddComponent<PuzzleObjects>().puzzleAnchor = go;

		GameObject effects = InGamePrefabs.Child(go, "PuzzleEffect");
		PuzzleEffect effect = effects.AddComponent<PuzzleEffect>();
		// Each touch, line and halo effect is a plain sprite prefab named after, and showing, the
		// same sprite name.
		effect.prefabTouchEffect = InGamePrefabs.Effect("EffectTouch");
		effect.prefabTouchCross = InGamePrefabs.Effect("EffectTouchCross");
		effect.prefabTouchAreaBomb = InGamePrefabs.Effect("EffectTouchAreaBomb");
		effect.prefabTouchColor = InGamePrefabs.Effect("EffectTouchColor");
		effect.prefabLineH = InGamePrefabs.Effect("EffectLineH");
		effect.prefabLineV = InGamePrefabs.Effect("EffectLineV");
		effect.prefabColorBombRotation = InGamePrefabs.Effect("EffectColorBombRotation");
		effect.prefabGimmickRing = InGamePrefabs.Effect("EffectGimmickRing");
		effect.prefabGimmickReleaseSmoke = InGamePrefabs.Effect("EffectGimmickReleaseSmoke");
		effect.prefabTouchEffectMonsterCube = InGamePrefabs.Effect("EffectTouchMonsterCube");
		effect.prefabEffectMonsterCubeHalo = InGamePrefabs.Effect("EffectMonsterCubeHalo");
	}
}

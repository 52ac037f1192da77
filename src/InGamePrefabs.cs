using UnityEngine;

/// <summary>
/// The in-game scene's prefabs in their plainest working form: the pooled cube, gimmicks, field
/// characters and effects. Each is built as an asset (Engine.BuildAsset), copied by Instantiate.
/// </summary>
public static class InGamePrefabs
{
	/// <summary>A new GameObject under parent (or a root when parent is null).</summary>
	public static GameObject Child(GameObject parent, string name, float x = 0f, float y = 0f, float z = 0f)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
		{
			go.transform.parent = parent.transform;
			go.layer = parent.layer;
		}
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	/// <summary>A tk2d sprite object (with its tk2dExtention), showing spriteName.</summary>
	public static GameObject Sprite(GameObject parent, string name, string spriteName = null)
	{
		GameObject go = Child(parent, name);
		tk2dSprite sprite = go.AddComponent<tk2dSprite>();
		go.AddComponent<tk2dExtention>();
		if (spriteName != null)
		{
			sprite.SetSprite(spriteName);
		}
		return go;
	}

	/// <summary>A plain sprite effect prefab.</summary>
	public static GameObject Effect(string name)
	{
		return Engine.BuildAsset(() => Sprite(null, name, name));
	}

	static BoxCollider2D Box(GameObject go, float width, float height, bool trigger = true)
	{
		BoxCollider2D box = go.AddComponent<BoxCollider2D>();
		box.size = new Vector2(width, height);
		box.isTrigger = trigger;
		return box;
	}

	// ------------------------------------------------------------ puzzle

	public static GameObject Cube()
	{
		return Engine.BuildAsset(() => CubeObject<CubeNormal>("Cube"));
	}

	/// <summary>A jail cell: a cube (it holds a caged cube) with its ReleasableGimmick.</summary>
	public static GameObject GimmickJailCell<T>(string name) where T : CubeNormal
	{
		return Engine.BuildAsset(() =>
		{
			GameObject go = CubeObject<T>(name);
			go.AddComponent<ReleasableGimmick>().prefabDestroyEffect = Effect("EffectGimmickDestroy");
			go.GetComponent<tk2dSprite>().SetSprite(name);
			return go;
		});
	}

	static GameObject CubeObject<T>(string name) where T : CubeNormal
	{
		GameObject go = Sprite(null, name);
		go.layer = LayerMask.NameToLayer("Puzzle");
		T cube = go.AddComponent<T>();
		go.AddComponent<InputReceiver>();
		go.AddComponent<InputCubeMove>();
		go.AddComponent<TweenMoveCube>();
		go.AddComponent<TweenSpline>();
		cube.releaseGimmick = go.AddComponent<CubeReleaseGimmick>();
		Box(go, PuzzleSettings.CubeWidth, PuzzleSettings.CubeHeight);
		GameObject hint = Sprite(go, "EffectHint", "effect_hint");
		cube.hintEffect = hint.AddComponent<EffectHint>();
		hint.SetActive(false);
		GameObject match = Sprite(go, "MatchEffect", "effect_match");
		match.AddComponent<CubeEffectMatch>();
		match.SetActive(false);
		cube.matchEffect = match;
		go.SetActive(false);
		return go;
	}

	public static GameObject CubeBackground()
	{
		return Effect("CubeBackground");
	}

	/// <summary>A releasable gimmick: the gimmick's script with its ReleasableGimmick and sprite.</summary>
	public static GameObject Gimmick<T>(string name) where T : PoolBehaviour
	{
		return Engine.BuildAsset(() =>
		{
			GameObject go = Sprite(null, name, name);
			go.layer = LayerMask.NameToLayer("Puzzle");
			ReleasableGimmick releasable = go.AddComponent<ReleasableGimmick>();
			releasable.prefabDestroyEffect = Effect("EffectGimmickDestroy");
			go.AddComponent<T>();
			go.SetActive(false);
			return go;
		});
	}

	/// <summary>A tomb: a gimmick with its idle effect (EffectTombstoneCommon).</summary>
	public static GameObject GimmickTomb<T>(string name) where T : PoolBehaviour
	{
		return Engine.BuildAsset(() =>
		{
			GameObject go = Gimmick<T>(name);
			EffectTombstoneCommon common = go.AddComponent<EffectTombstoneCommon>();
			common.effect = Sprite(go, "Effect", "effect_tombstone");
			return go;
		});
	}

	public static GameObject GimmickCurse()
	{
		return Engine.BuildAsset(() =>
		{
			GameObject go = Gimmick<GimmickCurse>("GimmickCurse");
			go.GetComponent<GimmickCurse>().prefabEffectRing = Effect("EffectCurseRing");
			return go;
		});
	}

	public static GameObject GimmickDeath()
	{
		return Engine.BuildAsset(() =>
		{
			GameObject go = Gimmick<GimmickDeath>("GimmickDeath");
			go.AddComponent<EffectSpline>();
			GimmickDeath death = go.GetComponent<GimmickDeath>();
			death.effectAppear = Sprite(go, "EffectAppear", "effect_death_appear");
			death.backEffect = Sprite(go, "BackEffect", "effect_death_back").GetComponent<tk2dExtention>();
			death.deathSprite = Sprite(go, "Death", "gimmick_death");
			// The appear clip: the corpse takes its cell halfway through, then idles.
			AnimationEvents appear = go.AddComponent<AnimationEvents>();
			appear.Add(0f, "StartAppearDirection");
			appear.Add(0.55f, "OnStartedAppearDirection");
			appear.Add(1.1f, "OnCompletedAppearDirection");
			return go;
		});
	}

	public static GameObject EffectCurseBubble()
	{
		return Engine.BuildAsset(() =>
		{
			GameObject go = Sprite(null, "EffectCurseBubble", "effect_curse_bubble");
			go.AddComponent<EffectCurseBubble>().extention = go.GetComponent<tk2dExtention>();
			go.SetActive(false);
			return go;
		});
	}

	// ------------------------------------------------------------ field

	/// <summary>
	/// A field character: its body (HorizontalCollider and box on layer Ally or Enemy) and a child
	/// attack collider on the matching attack layer.
	/// </summary>
	public static GameObject Character<T>(string name, bool ally) where T : FieldCharacter
	{
		return Engine.BuildAsset(() =>
		{
			GameObject go = Sprite(null, name);
			Character(go, go.AddComponent<T>(), ally);
			go.SetActive(false);
			return go;
		});
	}

	/// <summary>
	/// Adds the body and attack colliders to a character object. They are 250 high, so that they
	/// meet across every row (allies stand from 130 to 330, enemies from 230 up to 360): an ally
	/// on a low row would otherwise walk past an enemy on a high one.
	/// </summary>
	public static void Character(GameObject go, FieldCharacter character, bool ally)
	{
		go.layer = LayerMask.NameToLayer(ally ? "Ally" : "Enemy");
		Box(go, 40f, 250f);
		HorizontalCollider body = go.AddComponent<HorizontalCollider>();
		body.targetLayer = LayerMask.NameToLayer(ally ? "AttackColliderEnemy" : "AttackColliderAlly");
		GameObject attack = Child(go, "AttackCollider", ally ? 30f : -30f);
		attack.layer = LayerMask.NameToLayer(ally ? "AttackColliderAlly" : "AttackColliderEnemy");
		Box(attack, 40f, 250f);
		character.attackCollider = attack.AddComponent<AttackCollider>();
	}

	public static GameObject Boss()
	{
		return Engine.BuildAsset(() =>
		{
			GameObject go = Sprite(null, "Boss");
			FieldBoss boss = go.AddComponent<FieldBoss>();
			Character(go, boss, false);
			go.AddComponent<FieldEnemyMoveMotion>().boss = true;
			boss.prefabDestroyEffect = Effect("EffectBossDestroy");
			boss.fallCompleteEffect = Sprite(go, "FallCompleteEffect", "effect_boss_fall");
			boss.fallCompleteEffect.SetActive(false);
			GameObject meter = Child(go, "HealthMeter", 0f, 200f);
			FieldBossHealthMeter healthMeter = meter.AddComponent<FieldBossHealthMeter>();
			healthMeter.meter = Child(meter, "Meter").AddComponent<tk2dClippedSprite>();
			healthMeter.value = Child(meter, "Value").AddComponent<tk2dTextMesh>();
			boss.healthMeter = healthMeter;
			go.SetActive(false);
			return go;
		});
	}

	/// <summary>A pooled effect of type T on a sprite.</summary>
	public static GameObject PooledEffect<T>(string name) where T : PoolBehaviour
	{
		return Engine.BuildAsset(() =>
		{
			GameObject go = Sprite(null, name, name);
			go.AddComponent<T>();
			go.SetActive(false);
			return go;
		});
	}

	/// <summary>The deploy particle that flies along a path (EffectSpline).</summary>
	public static GameObject EffectDeployW()
	{
		return Engine.BuildAsset(() =>
		{
			GameObject go = Sprite(null, "EffectDeployW", "effect_deploy_w");
			go.AddComponent<ParticleObject>();
			go.AddComponent<EffectSpline>();
			go.SetActive(false);
			return go;
		});
	}

	/// <summary>A spline effect (SummonMonsterDirection, CubeSpecialMonster).</summary>
	public static GameObject EffectSplinePrefab(string name)
	{
		return Engine.BuildAsset(() =>
		{
			GameObject go = Sprite(null, name, name);
			go.AddComponent<ParticleObject>();
			go.AddComponent<EffectSpline>();
			return go;
		});
	}
}

using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The bone-animated characters: the boost monsters (each prefab named after its monster id, with
/// its effect script), their effect prefabs under "BoostMonster/", and the bosses' animations.
/// </summary>
public static class BoostMonsterPrefabs
{
	/// <summary>The boss ids of the enemy sets, each with its animation prefab.</summary>
	static readonly string[] bossIds = { "Boss01", "Boss02" };

	/// <summary>A SmoothMoves character; Stand and Walk loop, the other clips play once.</summary>
	static GameObject Bones(string name, float clipLength)
	{
		GameObject go = new GameObject(name);
		SmoothMoves.BoneAnimation bones = go.AddComponent<SmoothMoves.BoneAnimation>();
		bones.clipLength = clipLength;
		bones.loopingClips = new List<string> { "Stand", "Walk" };
		bones.clipLengths = new Dictionary<string, float> { { "Deploy", 1.0f }, { "Attack", 0.8f }, { "Hit", 0.4f }, { "Dead", 1.2f }, { "Down", 1.0f }, { "Boost", 1.2f } };
		return go;
	}

	public static List<GameObject> BossAnimationPrefabs()
	{
		List<GameObject> prefabs = new List<GameObject>();
		foreach (string id in bossIds)
		{
			string bossId = id;
			prefabs.Add(Engine.BuildAsset(() => Bones(bossId, 1.0f)));
		}
		return prefabs;
	}

	/// <summary>Each boost monster, named after its id in MasterBoostMonster.</summary>
	public static List<GameObject> Monsters()
	{
		return new List<GameObject>
		{
			Monster<BMScoreUp>("BM_01"),
			Monster<BMCoin>("BM_02"),
			Monster<BMAreaBomb>("BM_03"),
			Monster<BMCrossBomb>("BM_04"),
			Monster<BMColorBomb>("BM_05"),
			Monster<BMShuffle>("BM_06"),
		};
	}

	static GameObject Monster<T>(string id) where T : BoostMonster
	{
		return Engine.BuildAsset(() =>
		{
			GameObject go = Bones(id, 1.0f);
			T monster = go.AddComponent<T>();
			monster.id = id;
			monster.boostWaitTime = 0.5f;
			monster.boostAnimationTime = 0.7f;
			return go;
		});
	}

	/// <summary>Resources.Load("BoostMonster/...") of an effect prefab; null for another name.</summary>
	public static GameObject Build(string name)
	{
		switch (name)
		{
		case "BMAreaBombBall":
			return Ball<BMAreaBombBall>(name);
		case "BMColorBombBall":
			return Ball<BMColorBombBall>(name);
		case "BMCrossBombBall":
			return Ball<BMCrossBombBall>(name);
		case "BMShuffleEffect":
			return ShuffleEffect();
		case "EffectChangeFlash":
			GameObject flash = InGamePrefabs.Sprite(null, name, name);
			flash.AddComponent<EffectCubeChangeFlash>();
			return flash;
		default:
			return null;
		}
	}

	static GameObject Ball<T>(string name) where T : MonoBehaviour
	{
		GameObject go = InGamePrefabs.Sprite(null, name, name);
		go.AddComponent<EffectSpline>();
		go.AddComponent<T>();
		return go;
	}

	static GameObject ShuffleEffect()
	{
		GameObject go = InGamePrefabs.Sprite(null, "BMShuffleEffect", "BMShuffleEffect");
		go.AddComponent<EffectSpline>();
		BMShuffleEffect effect = go.AddComponent<BMShuffleEffect>();
		effect.prefabFlash = InGamePrefabs.Effect("EffectShuffleFlash");
		// From above the field down to the middle of the board.
		effect.movePath = new List<Vector3> { new Vector3(0f, 300f, -500f), new Vector3(0f, -300f, -500f) };
		return go;
	}
}

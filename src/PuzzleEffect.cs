using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Shows the puzzle's effects at board cells (children of this object, in front of the cubes).
/// Each prefab is optional: an unset one shows nothing, except the colour bomb lines and the curse
/// smoke, which the play needs and are made plainly when unset.
/// </summary>
public class PuzzleEffect : SingletonMonoBehaviour<PuzzleEffect>
{
	/// <summary>Depth of the effects (in front of the cubes).</summary>
	private const float EffectPositionZ = -50f;
	/// <summary>Seconds before an effect that does not remove itself is removed.</summary>
	public float effectLifeTime = 1.0f;

	public GameObject prefabTouchEffect;
	public GameObject prefabTouchCross;
	public GameObject prefabTouchAreaBomb;
	public GameObject prefabTouchColor;
	public GameObject prefabLineH;
	public GameObject prefabLineV;
	public GameObject prefabColorBombRotation;
	public GameObject prefabColorBombLine;
	public GameObject prefabGimmickRing;
	public GameObject prefabGimmickReleaseSmoke;
	public GameObject prefabGimmickCurseSmoke;
	public GameObject prefabTouchEffectMonsterCube;
	public GameObject prefabEffectMonsterCubeHalo;

	public static GameObject PrefabEffectMonsterCubeHalo
	{
		get { return Instance.prefabEffectMonsterCubeHalo; }
	}

	public static void ShowTouchEffect(CubePosition position)
	{
		Instance.Show(Instance.prefabTouchEffect, position);
	}

	public static void ShowTouchCross(CubePosition position)
	{
		Instance.Show(Instance.prefabTouchCross, position);
	}

	public static void ShowTouchAreaBomb(CubePosition position)
	{
		Instance.Show(Instance.prefabTouchAreaBomb, position);
	}

	public static void ShowTouchColor(CubePosition position)
	{
		Instance.Show(Instance.prefabTouchColor, position);
	}

	public static void ShowLineH(CubePosition position)
	{
		Instance.Show(Instance.prefabLineH, position);
	}

	public static void ShowLineV(CubePosition position)
	{
		Instance.Show(Instance.prefabLineV, position);
	}

	public static void ShowGimmickRing(CubePosition position)
	{
		Instance.Show(Instance.prefabGimmickRing, position);
	}

	public static void ShowGimmickReleaseSmoke(CubePosition position)
	{
		Instance.Show(Instance.prefabGimmickReleaseSmoke, position);
	}

	/// <summary>
	/// The spinning colour bomb, tinted with the colour it removes.
	/// </summary>
	public static void ShowColorBombRotation(CubePosition position, CubeColor color)
	{
		GameObject effect = Instance.Show(Instance.prefabColorBombRotation, position);
		if (effect == null)
		{
			return;
		}
		tk2dSprite sprite = effect.GetComponent<tk2dSprite>();
		string spriteName = color.ToTextureNameColorBombLine();
		if (sprite != null && spriteName != null)
		{
			sprite.SetSprite(spriteName);
		}
	}

	/// <summary>
	/// One line from the bomb to each cube; each line reports its cube matched when it arrives,
	/// 0.1 s after the one before.
	/// </summary>
	public static void ShowColorBombLines(CubePosition position, List<CubeNormal> cubeList)
	{
		for (int i = 0; i < cubeList.Count; i++)
		{
			GameObject line;
			if (Instance.prefabColorBombLine != null)
			{
				line = Teltetor.Utils.InstantiateGameObject(Instance.prefabColorBombLine, position.ToLocalPosition(), Instance.transform);
			}
			else
			{
				line = new GameObject("EffectColorBombLine");
				line.transform.parent = Instance.transform;
				line.transform.localPosition = position.ToLocalPosition();
				line.AddComponent<tk2dSprite>();
				line.AddComponent<tk2dExtention>();
				line.AddComponent<EffectColorBombLine>();
			}
			Vector3 local = line.transform.localPosition;
			local.z = EffectPositionZ;
			line.transform.localPosition = local;
			line.GetComponent<EffectColorBombLine>().StartEffect(cubeList[i], 0.1f * i);
		}
	}

	/// <summary>
	/// The curse smoke that rises from a cell and becomes an enemy on the field.
	/// </summary>
	public static EffectCurseSmoke ShowGimmickCurseSmoke(CubePosition position)
	{
		GameObject smoke;
		if (Instance.prefabGimmickCurseSmoke != null)
		{
			smoke = Teltetor.Utils.InstantiateGameObject(Instance.prefabGimmickCurseSmoke, position.ToLocalPosition(), Instance.transform);
		}
		else
		{
			smoke = new GameObject("EffectCurseSmoke");
			smoke.transform.parent = Instance.transform;
			smoke.transform.localPosition = position.ToLocalPosition();
			smoke.AddComponent<EffectCurseSmoke>();
		}
		return smoke.GetComponent<EffectCurseSmoke>();
	}

	/// <summary>
	/// The burst on a touched monster cube, on the cube's layer under the given parent.
	/// </summary>
	public static void ShowTouchEffectMonsterCube(CubePosition position, Transform parent, int layer)
	{
		if (Instance.prefabTouchEffectMonsterCube == null)
		{
			return;
		}
		Vector3 local = position.ToLocalPosition();
		local.z = EffectPositionZ;
		GameObject effect = Teltetor.Utils.InstantiateGameObject(Instance.prefabTouchEffectMonsterCube, local, parent);
		effect.layer = layer;
		Instance.DestroyLater(effect);
	}

	private GameObject Show(GameObject prefab, CubePosition position)
	{
		if (prefab == null)
		{
			return null;
		}
		Vector3 local = position.ToLocalPosition();
		local.z = EffectPositionZ;
		GameObject effect = Teltetor.Utils.InstantiateGameObject(prefab, local, transform);
		DestroyLater(effect);
		return effect;
	}

	private void DestroyLater(GameObject effect)
	{
		// A prefab with its own DestroySelf ends itself.
		if (effect.GetComponent<DestroySelf>() == null)
		{
			Destroy(effect, effectLifeTime);
		}
	}
}

using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The anchor of the summon effects, with the points (children of this object) that a summoned
/// monster's effect flies through.
/// </summary>
public class EffectPosition : SingletonMonoBehaviour<EffectPosition>
{
	/// <summary>モンスターキューブから拠点への経路（2点）.</summary>
	public List<Transform> deployPath = new List<Transform>();
	/// <summary>召喚演出の経路（4点）.</summary>
	public List<Transform> summonMonsterPath = new List<Transform>();

	public static List<Transform> DeployPath
	{
		get { return Instance.deployPath; }
	}

	public static List<Transform> SummonMonsterPath
	{
		get { return Instance.summonMonsterPath; }
	}
}

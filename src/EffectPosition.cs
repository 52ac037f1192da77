using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The anchor of the summon effects, with the points (children of this object) that a summoned
/// monster's effect flies through.
/// </summary>
public class EffectPosition : SingletonMonoBehaviour<EffectPosition>
{
	/// <summary>Path from a monster cube to the base (2 points).</summary>
	public List<Transform> deployPath = new List<Transform>();
	/// <summary>Path of the summon effect (4 points).</summary>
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

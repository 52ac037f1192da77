/*
 * Decides whether a boost monster id may be used by looking up a predicate for that id; ids not in
 * the table are never usable. BM_01 and BM_02 are refused while their ScoreUp or GenerateCoin key
 * is already in BoostData, and BM_03 to BM_06 require CubeMatrix.GetRandomNormalCube to return a
 * cube.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using AssemblyCSharp;
using Teltetor.Scenario;

public static class BMChecker
{
	static Dictionary<string, Func<bool>> canUse;

	static BMChecker()
	{
		canUse = new Dictionary<string, System.Func<bool>>()
		{
			{"BM_01", CanUseBoostScore},
			{"BM_02", CanUseBoostCoin},
			{"BM_03", ExistsNormalCube},
			{"BM_04", ExistsNormalCube},
			{"BM_05", ExistsNormalCube},
			{"BM_06", ExistsNormalCube},
		};
	}

	public static bool CanUse(string boostMonsterId)
	{
		if (!canUse.ContainsKey(boostMonsterId)) return false;
		return canUse[boostMonsterId]();
	}

	public static bool ExistsNormalCube()
	{
		var cube = CubeMatrix.GetRandomNormalCube();
		if(cube == null)  return false;
		return true;
	}

	public static bool CanUseBoostCoin()
	{
		return !BoostData.HasKey(BoostData.Key.GenerateCoin);
	}

	public static bool CanUseBoostScore()
	{
		return !BoostData.HasKey(BoostData.Key.ScoreUp);
	}
}

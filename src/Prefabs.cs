using UnityEngine;

/// <summary>
/// The game's prefabs, built in code in their plainest working form. Resources.Load of a prefab reaches here
/// through the player; the result is kept as an asset and copied by Instantiate.
/// </summary>
public static class Prefabs
{
	public static GameObject Build(string path)
	{
		const string boostMonster = "BoostMonster/";
		if (path.StartsWith(boostMonster))
		{
			return BoostMonsterPrefabs.Build(path.Substring(boostMonster.Length));
		}
		switch (path)
		{
		default:
			return null;
		}
	}
}

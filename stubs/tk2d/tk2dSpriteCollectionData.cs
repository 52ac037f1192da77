// Stand-in for 2D Toolkit's tk2dSpriteCollectionData: sprite names and ids. There is no art, so one
// shared collection gives each name an id when it is first asked for.
using System.Collections.Generic;
using UnityEngine;

public class tk2dSpriteCollectionData
{
	static tk2dSpriteCollectionData shared;

	public List<tk2dSpriteDefinition> spriteDefinitions = new List<tk2dSpriteDefinition>();
	readonly Dictionary<string, int> ids = new Dictionary<string, int>();

	public static tk2dSpriteCollectionData Shared
	{
		get
		{
			if (shared == null)
				shared = new tk2dSpriteCollectionData();
			return shared;
		}
	}

	// The id of name, added if new.
	public int GetSpriteIdByName(string name)
	{
		int id;
		if (ids.TryGetValue(name, out id))
			return id;
		id = spriteDefinitions.Count;
		spriteDefinitions.Add(new tk2dSpriteDefinition { name = name });
		ids[name] = id;
		return id;
	}

	public bool IsValidSpriteId(int id)
	{
		return id >= 0 && id < spriteDefinitions.Count;
	}
}

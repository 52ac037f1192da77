using System.Collections.Generic;

/// <summary>
/// Keeps the allies deployed on the field, to tell whether any is still alive.
/// </summary>
public static class TurnChecker
{
	private static List<FieldCharacter> allies = new List<FieldCharacter>();

	public static void Add(FieldCharacter ally)
	{
		allies.RemoveAll(character => character == null);
		if (!allies.Contains(ally))
		{
			allies.Add(ally);
		}
	}

	/// <summary>
	/// True while any deployed ally is on the field and alive.
	/// </summary>
	public static bool ExistsAlly()
	{
		allies.RemoveAll(character => character == null || !character.gameObject.activeInHierarchy);
		foreach (FieldCharacter ally in allies)
		{
			if (ally.health > 0)
			{
				return true;
			}
		}
		return false;
	}
}

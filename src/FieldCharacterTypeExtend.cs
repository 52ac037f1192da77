/// <summary>
/// Maps a character type to its Field layer id, giving 0 for anything but Ally or Enemy.
/// </summary>
public static class FieldCharacterTypeExtend
{
	public static int GetLayerId(this FieldCharacterType type)
	{
		switch (type)
		{
		case FieldCharacterType.Ally:
			return Field.LayerIdAlly;
		case FieldCharacterType.Enemy:
			return Field.LayerIdEnemy;
		default:
			return 0;
		}
	}
}

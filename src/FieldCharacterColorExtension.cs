/// <summary>
/// Maps a FieldCharacterColor to two string keys: a health meter name, made by adding a per-color
/// suffix to one shared base, and a telop message id, picked case by case.
/// </summary>
public static class FieldCharacterColorExtension
{
	public static string ToHelthMeterName(this FieldCharacterColor color)
	{
		string text = "Health_Graf";
		switch (color)
		{
		case FieldCharacterColor.Red:
			return text + "_R";
		case FieldCharacterColor.Blue:
			return text + "_B";
		case FieldCharacterColor.Pink:
			return text + "_P";
		case FieldCharacterColor.Green:
			return text + "_G";
		case FieldCharacterColor.Yellow:
			return text + "_Y";
		case FieldCharacterColor.Orange:
			return text + "_OR";
		case FieldCharacterColor.Princess:
			return text + "_Princess";
		}
		// Colors with no case here, such as an unlisted value, get the bare base name with no
		// suffix.
		return text;
	}

	public static string ToTelopMessageId(this FieldCharacterColor color)
	{
		switch (color)
		{
		case FieldCharacterColor.Red:
			return "Loc_Telop1";
		case FieldCharacterColor.Blue:
			return "Loc_Telop2";
		case FieldCharacterColor.Pink:
			return "Loc_Telop5";
		case FieldCharacterColor.Green:
			return "Loc_Telop4";
		case FieldCharacterColor.Yellow:
			return "Loc_Telop3";
		case FieldCharacterColor.Orange:
			return "Loc_Telop10";
		// Princess and every other color not listed above share Loc_Telop6.
		default:
			return "Loc_Telop6";
		}
	}
}

/// <summary>
/// キューブの色.
/// The plain colours share their numbers with FieldCharacterColor (None to Princess, Random with
/// Rainbow, Invalid with Invalid), since enemy colours are cast to cube colours.
/// </summary>
public enum CubeColor
{
	None,
	Red,
	Blue,
	Pink,
	Green,
	Yellow,
	Orange,
	Princess,
	/// <summary>どの色ともつながらない.</summary>
	Random,
	Invalid,
	ZombieGray,
	ZombieRed,
	ZombieBlue,
	ZombiePink,
	ZombieGreen,
	ZombieYellow,
	ZombieOrange,
}

/// <summary>
/// A cube's colour.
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
	/// <summary>Matches no colour.</summary>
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

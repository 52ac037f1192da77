/// <summary>
/// A field character's colour. None to Princess share their numbers with CubeColor, Rainbow with
/// CubeColor.Random and Invalid with CubeColor.Invalid. Stored as integers in EnemySet data.
/// </summary>
public enum FieldCharacterColor
{
	/// <summary>No colour (no affinity).</summary>
	None,
	Red,
	Blue,
	Pink,
	Green,
	Yellow,
	Orange,
	Princess,
	/// <summary>Every colour.</summary>
	Rainbow,
	Invalid,
}

/// <summary>
/// フィールド上のキャラの属性色. None to Princess share their numbers with CubeColor, Rainbow with
/// CubeColor.Random and Invalid with CubeColor.Invalid. Stored as integers in EnemySet data.
/// </summary>
public enum FieldCharacterColor
{
	/// <summary>色を持たない（相性なし）.</summary>
	None,
	Red,
	Blue,
	Pink,
	Green,
	Yellow,
	Orange,
	Princess,
	/// <summary>全色.</summary>
	Rainbow,
	Invalid,
}

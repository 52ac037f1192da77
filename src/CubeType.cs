/// <summary>
/// The kind of a cube (normal, special, gimmick).
/// </summary>
public enum CubeType
{
	None,
	Normal,
	Horizontal,
	Vertical,
	Cross,
	Area,
	Color,
	Gimmick,
}

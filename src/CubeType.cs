/// <summary>
/// キューブの種別（通常、特殊、ギミック）.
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

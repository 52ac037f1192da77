using UnityEngine;

/// <summary>
/// Marks a cube removed after the end of play (the last bonus); Get gives its bonus points by
/// what removed it.
/// </summary>
public class BonusScore : MonoBehaviour
{
	public const int PointNormal = 100;
	public const int PointLine = 200;
	public const int PointArea = 300;
	public const int PointColor = 500;

	public CubeType triggerCubeType = CubeType.Normal;

	public int Get()
	{
		switch (triggerCubeType)
		{
		case CubeType.Horizontal:
		case CubeType.Vertical:
		case CubeType.Cross:
			return PointLine;
		case CubeType.Area:
			return PointArea;
		case CubeType.Color:
			return PointColor;
		default:
			return PointNormal;
		}
	}
}

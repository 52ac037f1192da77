using UnityEngine;

/// <summary>
/// The board's settings. Positions are local to PuzzleBase, in pixels; row 0 is the bottom row.
/// </summary>
public static class PuzzleSettings
{
	/// <summary>Rows on the board.</summary>
	public const int CountRow = 7;
	/// <summary>Columns on the board.</summary>
	public const int CountColumn = 7;

	/// <summary>Width of a cell.</summary>
	public const float CubeWidth = 88f;
	/// <summary>Height of a cell.</summary>
	public const float CubeHeight = 88f;

	/// <summary>PuzzleBase's y (the lower half of the screen).</summary>
	public const float PuzzleAreaBaseY = -560f;

	/// <summary>Centre of the bottom-left cell (0,0). The 7 columns are centred on x = 0.</summary>
	public static Vector2 AreaStartPosition
	{
		get { return new Vector2(-CubeWidth * (CountColumn - 1) / 2f, CubeHeight / 2f); }
	}

	/// <summary>Cubes in a line that clear.</summary>
	public const int MatchMinCount = 3;
	/// <summary>Cubes in a line that make a cross cube.</summary>
	public const int MatchSpecialLineCount = 4;
	/// <summary>Cubes in a line that make a colour cube.</summary>
	public const int MatchSpecialColorCount = 5;

	/// <summary>Highest cube rank.</summary>
	public const int CubeLevelMax = 3;

	/// <summary>Seconds without input before a hint shows.</summary>
	public const float HintWaitTime = 5f;
}

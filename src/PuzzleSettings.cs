using UnityEngine;

/// <summary>
/// パズル盤面の設定値. Positions are local to PuzzleBase, in pixels; row 0 is the bottom row.
/// </summary>
public static class PuzzleSettings
{
	/// <summary>盤面の行数（縦）.</summary>
	public const int CountRow = 7;
	/// <summary>盤面の列数（横）.</summary>
	public const int CountColumn = 7;

	/// <summary>キューブ1マスの幅.</summary>
	public const float CubeWidth = 88f;
	/// <summary>キューブ1マスの高さ.</summary>
	public const float CubeHeight = 88f;

	/// <summary>PuzzleBase の Y 位置（画面下半分）.</summary>
	public const float PuzzleAreaBaseY = -560f;

	/// <summary>左下のマス (0,0) の中心. The 7 columns are centred on x = 0.</summary>
	public static Vector2 AreaStartPosition
	{
		get { return new Vector2(-CubeWidth * (CountColumn - 1) / 2f, CubeHeight / 2f); }
	}

	/// <summary>消えるのに必要な数.</summary>
	public const int MatchMinCount = 3;
	/// <summary>十字キューブができる一直線の数.</summary>
	public const int MatchSpecialLineCount = 4;
	/// <summary>同色キューブができる一直線の数.</summary>
	public const int MatchSpecialColorCount = 5;

	/// <summary>キューブのランクの上限.</summary>
	public const int CubeLevelMax = 3;

	/// <summary>操作が無いときにヒントを出すまでの秒数.</summary>
	public const float HintWaitTime = 5f;
}

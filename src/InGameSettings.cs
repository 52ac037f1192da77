/// <summary>
/// インゲームの操作の設定値.
/// </summary>
public static class InGameSettings
{
	/// <summary>キューブを動かしたと見なすドラッグ距離（ワールド座標, 約半マス）.</summary>
	public const float CubeMoveThreshold = 30f;
}

/// <summary>
/// In-game input settings.
/// </summary>
public static class InGameSettings
{
	/// <summary>Drag distance that counts as moving a cube (world units, about half a cell).</summary>
	public const float CubeMoveThreshold = 30f;
}

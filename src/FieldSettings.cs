using UnityEngine;

/// <summary>
/// The battle field's settings. Positions are local to Field, in pixels.
/// </summary>
public static class FieldSettings
{
	/// <summary>Width of the whole field (from the allies' base to the last enemy).</summary>
	public const float FieldWidth = 1120f;

	/// <summary>Where the allies' base stands (after it appears).</summary>
	public static Vector2 FieldBaseAllyPosition
	{
		get { return new Vector2(-270f, 240f); }
	}

	/// <summary>
	/// Distance from the base where allies are deployed. Their arc (FieldAlly) from 200 behind the
	/// base lands a quarter past the point aimed at: at most 169 ahead, short of the first wave's
	/// nearest enemy (200 ahead). An enemy that an ally lands behind walks on to the base and waits
	/// there while allies live.
	/// </summary>
	public const float DeployPosition = 45f;

	/// <summary>Spread of deploy positions.</summary>
	public const float DeployAreaWidth = 100f;

	/// <summary>Distance a boss is knocked back.</summary>
	public const float KnockBackDistance = 100f;

	public static float GetFieldWidth()
	{
		return FieldWidth;
	}
}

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
	/// base lands a quarter past the point aimed at: from 62 behind the base to 62 ahead of it, short
	/// of an enemy that has walked up to the base (it stops 65 ahead). An ally landing behind such an
	/// enemy would walk away from it and live on, and the enemy strikes the base only when no ally
	/// lives.
	/// </summary>
	public const float DeployPosition = -40f;

	/// <summary>Spread of deploy positions.</summary>
	public const float DeployAreaWidth = 100f;

	/// <summary>Distance a boss is knocked back.</summary>
	public const float KnockBackDistance = 100f;

	public static float GetFieldWidth()
	{
		return FieldWidth;
	}
}

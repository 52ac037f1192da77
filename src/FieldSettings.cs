using UnityEngine;

/// <summary>
/// バトルフィールドの設定値. Positions are local to Field, in pixels.
/// </summary>
public static class FieldSettings
{
	/// <summary>フィールド全体の幅（味方の拠点から最後の敵まで）.</summary>
	public const float FieldWidth = 1120f;

	/// <summary>味方の拠点が立つ位置（登場後）.</summary>
	public static Vector2 FieldBaseAllyPosition
	{
		get { return new Vector2(-270f, 240f); }
	}

	/// <summary>味方を出す拠点からの距離.</summary>
	public const float DeployPosition = 120f;

	/// <summary>出現位置を散らす幅.</summary>
	public const float DeployAreaWidth = 100f;

	/// <summary>ボスがのけぞって下がる距離.</summary>
	public const float KnockBackDistance = 100f;

	public static float GetFieldWidth()
	{
		return FieldWidth;
	}
}

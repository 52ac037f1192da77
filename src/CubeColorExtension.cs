/*
 * Extension methods on CubeColor that map a color to related values: whether it is a zombie, the
 * base color behind a zombie, resource name strings for textures, zombie and death ids, a short
 * code, the field character color, the numeric value, and whether it can be removed. Each method
 * is a standalone switch with a default for every value it does not list, and none keeps state. A
 * new CubeColor value must be added to each switch that should know it; otherwise it falls to that
 * switch's default, which is null, an empty string, "n", Invalid or the color itself depending on
 * the method.
 */
using UnityEngine;
using System;

/// <summary>
/// キューブの色に関する拡張機能
/// </summary>
public static class CubeColorExtension
{
	/// <summary>
	/// ゾンビ駒かどうか.
	/// </summary>
	/// <returns><c>true</c>, if zombie was ised, <c>false</c> otherwise.</returns>
	/// <param name="cubeColor">Cube color.</param>
	public static bool IsZombie(this CubeColor cubeColor)
	{
		// Exactly the seven zombie values return true; base colors, Princess and Invalid all
		// return false.
		switch (cubeColor) 
		{
		case CubeColor.ZombieGray:
		case CubeColor.ZombieRed:
		case CubeColor.ZombieBlue:
		case CubeColor.ZombiePink:
		case CubeColor.ZombieGreen:
		case CubeColor.ZombieYellow:
		case CubeColor.ZombieOrange:
			return true;

		default:
			return false;
		}
	}

	/// <summary>
	/// パズルキューブの通常の色を取得する.
	/// </summary>
	/// <returns>The puzzle color.</returns>
	/// <param name="cubeColor">Cube color.</param>
	public static CubeColor GetPuzzleColor(this CubeColor cubeColor)
	{
		// Zombie colors map to their base color, e.g. ZombieRed gives Red, and Princess gives
		// Invalid. ZombieGray has no base color case, so it falls to the default and comes back
		// unchanged as ZombieGray, and so does every non-zombie color.
		switch (cubeColor) 
		{
		case CubeColor.ZombieRed: 		return CubeColor.Red;
		case CubeColor.ZombieBlue: 		return CubeColor.Blue;
		case CubeColor.ZombiePink: 		return CubeColor.Pink;
		case CubeColor.ZombieGreen: 	return CubeColor.Green;
		case CubeColor.ZombieYellow: 	return CubeColor.Yellow;
		case CubeColor.ZombieOrange:	return CubeColor.Orange;
		case CubeColor.Princess:		return CubeColor.Invalid;

		default:
			return cubeColor;
		}
	}
	
	/// <summary>
	/// テクスチャ名に変換する。Resources/Cubeの下にあるTextureの名前。
	/// </summary>
	/// <returns>The texture name.</returns>
	/// <param name="cubeColor">Cube color.</param>
	/// <param name="level">Level.</param>
	public static string ToTextureName(this CubeColor cubeColor, int level)
	{
		// Colors not listed, such as Invalid, give null, so a null result means there is no
		// texture name for that color.
		switch( cubeColor )
		{
		case CubeColor.Red: 			return "Block_R";
		case CubeColor.Blue: 			return "Block_B";
		case CubeColor.Pink: 			return "Block_P";
		case CubeColor.Green: 			return "Block_G";
		case CubeColor.Yellow: 			return "Block_Y";
		case CubeColor.Orange:			return "Block_OR";
		case CubeColor.ZombieGray: 		return "Block_AZ";
		case CubeColor.ZombieRed: 		return "Block_RZ";
		case CubeColor.ZombieBlue: 		return "Block_BZ";
		case CubeColor.ZombieGreen: 	return "Block_GZ";
		case CubeColor.ZombieYellow: 	return "Block_YZ";
		case CubeColor.ZombiePink: 		return "Block_PZ";
		case CubeColor.ZombieOrange:	return "Block_ORZ";
		case CubeColor.Princess:        return "Block_Princess";
			
		default:
			return null;
		}
	}

	/// <summary>
	/// テクスチャ名に変換する。Resources/Cubeの下にあるTextureの名前。
	/// Overload method.
	/// </summary>
	/// <returns>The texture name.</returns>
	/// <param name="cubeColor">Cube color.</param>
	public static string ToTextureName(this CubeColor cubeColor)
	{
		// Same mapping as the other color overloads, with null for any unlisted color.
		switch( cubeColor )
		{
		case CubeColor.Red: 			return "Block_R";
		case CubeColor.Blue: 			return "Block_B";
		case CubeColor.Pink: 			return "Block_P";
		case CubeColor.Green: 			return "Block_G";
		case CubeColor.Yellow: 			return "Block_Y";
		case CubeColor.Orange:			return "Block_OR";
		case CubeColor.ZombieGray: 		return "Block_AZ";
		case CubeColor.ZombieRed: 		return "Block_RZ";
		case CubeColor.ZombieBlue: 		return "Block_BZ";
		case CubeColor.ZombieGreen: 	return "Block_GZ";
		case CubeColor.ZombieYellow: 	return "Block_YZ";
		case CubeColor.ZombiePink: 		return "Block_PZ";
		case CubeColor.ZombieOrange:	return "Block_ORZ";
		case CubeColor.Princess:		return "Block_Princess";

		default:
			return null;
		}
	}

	/// <summary>
	/// テクスチャ名に変換する。Resources/Cubeの下にあるTextureの名前。
	/// カラーボムのライン表示用テクスチャ。
	/// </summary>
	/// <returns>The texture name.</returns>
	/// <param name="cubeColor">Cube color.</param>
	public static string ToTextureNameColorBombLine(this CubeColor cubeColor)
	{
		// Each zombie color shares the name of its base color, e.g. ZombieRed returns the same
		// string as Red. ZombieGray and Princess are not listed and give null.
		switch( cubeColor )
		{
		case CubeColor.Red: 			return "ColorBomb_R";
		case CubeColor.Blue: 			return "ColorBomb_B";
		case CubeColor.Pink: 			return "ColorBomb_P";
		case CubeColor.Green: 			return "ColorBomb_G";
		case CubeColor.Yellow: 			return "ColorBomb_Y";
		case CubeColor.Orange:			return "ColorBomb_OR";
		case CubeColor.ZombieRed: 		return "ColorBomb_R";
		case CubeColor.ZombieBlue: 		return "ColorBomb_B";
		case CubeColor.ZombieGreen: 	return "ColorBomb_G";
		case CubeColor.ZombieYellow: 	return "ColorBomb_Y";
		case CubeColor.ZombiePink: 		return "ColorBomb_P";
		case CubeColor.ZombieOrange:	return "ColorBomb_OR";

		default:
			return null;
		}
	}

	/// <summary>
	/// テクスチャ名に変換する。Resources/Cubeの下にあるTextureの名前。
	/// Overload method.
	/// 横線、縦線、同色変換に使用する。
	/// </summary>
	/// <returns>The texture name.</returns>
	/// <param name="cubeColor">Cube color.</param>
	/// <param name="cubeType">Cube type.</param>
	public static string ToTextureName(this CubeColor cubeColor, CubeType cubeType)
	{
		// The result is picked from cubeType alone, so Red with Horizontal and Blue with
		// Horizontal return the same string; any type not listed gets the fallback string.
		switch (cubeType) 
		{
		case CubeType.Horizontal: 	return "HLine_R";
		case CubeType.Vertical: 	return "VLine_R";
		case CubeType.Area: 		return "Bomb_R";
		case CubeType.Cross: 		return "circle";
		default:					return "colorName";
		}
	}

	/// <summary>
	/// CubeColorの頭文字の文字列を取得する
	/// </summary>
	/// <returns>The initial string.</returns>
	/// <param name="cubeColor">Cube color.</param>
	public static string ToInitialString(this CubeColor cubeColor)
	{
		// Base colors give one letter except Orange, which gives two; zombie codes put Z before
		// the base code. Princess and Invalid are not listed and return "n".
		switch( cubeColor )
		{
		case CubeColor.Red: 			return "R";
		case CubeColor.Blue: 			return "B";
		case CubeColor.Pink: 			return "P";
		case CubeColor.Green: 			return "G";
		case CubeColor.Yellow: 			return "Y";
		case CubeColor.Orange:			return "OR";
		case CubeColor.ZombieGray: 		return "ZA";
		case CubeColor.ZombieRed: 		return "ZR";
		case CubeColor.ZombieBlue: 		return "ZB";
		case CubeColor.ZombieGreen: 	return "ZG";
		case CubeColor.ZombieYellow: 	return "ZY";
		case CubeColor.ZombiePink: 		return "ZP";
		case CubeColor.ZombieOrange:	return "ZOR";
			
		default:
			return "n";
		}
	}

	/// <summary>
	/// ゾンビIDに変換する。
	/// </summary>
	/// <returns>The identifier.</returns>
	/// <param name="cubeColor">Cube color.</param>
	public static string ToZombieId(this CubeColor cubeColor)
	{
		// Only zombie colors have an id; any other color gives String.Empty, so callers can test
		// for an empty result.
		switch (cubeColor) 
		{
		case CubeColor.ZombieRed: 	return "ECap_R";
		case CubeColor.ZombieBlue: 	return "ECap_B";
		case CubeColor.ZombiePink: 	return "ECap_P";
		case CubeColor.ZombieGreen: return "ECap_G";
		case CubeColor.ZombieYellow:return "ECap_Y";
		case CubeColor.ZombieGray: 	return "ECap_A";
		case CubeColor.ZombieOrange: return "ECap_OR";

		default:
			return String.Empty;
		}
	}

	/// <summary>
	/// 死亡IDに変換する.
	/// </summary>
	/// <returns>The identifier.</returns>
	/// <param name="cubeColor">Cube color.</param>
	public static string ToDeathId(this CubeColor cubeColor)
	{
		// As with ToZombieId, non-zombie colors return String.Empty. ZombieGray gets a name
		// without a color suffix.
		switch (cubeColor) 
		{
		case CubeColor.ZombieRed: 	return "Block_G9_R";
		case CubeColor.ZombieBlue: 	return "Block_G9_B";
		case CubeColor.ZombiePink: 	return "Block_G9_P";
		case CubeColor.ZombieGreen: return "Block_G9_G";
		case CubeColor.ZombieYellow:return "Block_G9_Y";
		case CubeColor.ZombieOrange: return "Block_G9_OR";
		case CubeColor.ZombieGray: return "Block_G9";

		default:
			return String.Empty;
		}
	}

	/// <summary>
	/// フィールド上のキャラの色に変換する。
	/// </summary>
	/// <returns>The charactor color.</returns>
	/// <param name="cubeColor">Cube color.</param>
	public static FieldCharacterColor ConvertToCharactorColor(this CubeColor cubeColor)
	{
		// Zombie colors map to the character color of their base color; ZombieGray has no base
		// color and maps to Invalid, the same as the default.
		switch (cubeColor) 
		{
		case CubeColor.Red: 		return FieldCharacterColor.Red;
		case CubeColor.Blue: 		return FieldCharacterColor.Blue;
		case CubeColor.Pink: 		return FieldCharacterColor.Pink;
		case CubeColor.Green: 		return FieldCharacterColor.Green;
		case CubeColor.Yellow: 		return FieldCharacterColor.Yellow;
		case CubeColor.Orange:		return FieldCharacterColor.Orange;
		case CubeColor.ZombieGray: 	return FieldCharacterColor.Invalid;
		case CubeColor.ZombieRed: 	return FieldCharacterColor.Red;
		case CubeColor.ZombieBlue: 	return FieldCharacterColor.Blue;
		case CubeColor.ZombieGreen: return FieldCharacterColor.Green;
		case CubeColor.ZombieYellow: return FieldCharacterColor.Yellow;
		case CubeColor.ZombiePink: 	return FieldCharacterColor.Pink;
		case CubeColor.ZombieOrange:return FieldCharacterColor.Orange;
		case CubeColor.Princess:    return FieldCharacterColor.Princess;

		default:
			return FieldCharacterColor.Invalid;
		}
	}

    /// <summary>
    /// Returns the enum's underlying integer, so the result follows the values declared on
    /// CubeColor.
    /// </summary>
    public static int ToInt(this CubeColor cubeColor)
    {
        return (int)cubeColor;
    }

    /// <summary>
    /// Only Princess returns false; every other value, including Invalid and zombie colors, returns
    /// true.
    /// </summary>
    public static bool CanRemoveColor(this CubeColor cubeColor)
    {
        switch( cubeColor )
        {
            case CubeColor.Princess:
            return false;
        }

        return true;
    }
}

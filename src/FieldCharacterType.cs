/// <summary>
/// フィールド上のキャラの陣営.
/// </summary>
public enum FieldCharacterType
{
	Ally,
	Enemy,
}

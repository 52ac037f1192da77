/// <summary>
/// A field character's side.
/// </summary>
public enum FieldCharacterType
{
	Ally,
	Enemy,
}

/// <summary>
/// A field character's state.
/// </summary>
public enum FieldCharacterState
{
	Nop,
	Walk,
	Attack,
	WaitAttack,
	Crisis,
	Win,
	Die,
}

/// <summary>
/// フィールド上のキャラの状態.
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

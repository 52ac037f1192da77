/// <summary>
/// A direction on the board. Up is toward a higher row (row 0 is the floor), Right toward a higher column.
/// </summary>
public enum PuzzleDirection
{
	Nop,
	Up,
	Bottom,
	Left,
	Right,
}

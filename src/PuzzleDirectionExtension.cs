using System.Collections.Generic;

/// <summary>
/// Extensions for directions.
/// </summary>
public static class PuzzleDirectionExtension
{
	/// <summary>
	/// One step along x: Right gives 1, Left gives -1, the others 0.
	/// </summary>
	public static int GetMoveValueIntX(this PuzzleDirection direction)
	{
		switch (direction)
		{
		case PuzzleDirection.Right:		return 1;
		case PuzzleDirection.Left:		return -1;
		default:						return 0;
		}
	}

	/// <summary>
	/// One step along y: Up gives 1, Bottom gives -1, the others 0.
	/// </summary>
	public static int GetMoveValueIntY(this PuzzleDirection direction)
	{
		switch (direction)
		{
		case PuzzleDirection.Up:		return 1;
		case PuzzleDirection.Bottom:	return -1;
		default:						return 0;
		}
	}

	/// <summary>
	/// The two directions at right angles to this one (a vertical line branches left and right).
	/// Nop has none.
	/// </summary>
	public static List<PuzzleDirection> GetRotateDirections(this PuzzleDirection direction)
	{
		switch (direction)
		{
		case PuzzleDirection.Up:
		case PuzzleDirection.Bottom:
			return new List<PuzzleDirection> { PuzzleDirection.Left, PuzzleDirection.Right };
		case PuzzleDirection.Left:
		case PuzzleDirection.Right:
			return new List<PuzzleDirection> { PuzzleDirection.Up, PuzzleDirection.Bottom };
		default:
			return new List<PuzzleDirection>();
		}
	}
}

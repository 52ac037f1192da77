/// <summary>
/// Events of the puzzle board, sent through EventChannel.puzzleEventReceiver; the data classes
/// are in PuzzleEventData.
/// </summary>
public enum PuzzleEvent
{
	// Data: PuzzleEventData.Move.
	Move,
	// Data: PuzzleEventData.Matched.
	Matched,
	// Data: PuzzleEventData.TouchSpecialCube.
	TouchSpecialCube,
	// Data: PuzzleEventData.Removed.
	Removed,
	// Data: the column that falls, or null.
	Fall,
	BreakStart,
	BreakEnd,
	GrayOut,
	EnableInputByTutorial,
	OnCompletedMoveGimmickDeath,
}

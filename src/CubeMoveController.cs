using UnityEngine;

/// <summary>
/// Takes the player's drag (PuzzleEvent.Move) and swaps the two cubes with a CubeExchange; a
/// colour bomb swapped with a cube fires on that cube's colour. One swap runs at a time, and
/// only while the turn waits for input.
/// </summary>
public class CubeMoveController : SingletonMonoBehaviour<CubeMoveController>
{
	private CubeExchange exchange;

	void Awake()
	{
		base.Awake();
		EventChannel.puzzleEventReceiver += ReceivePuzzleEvent;
	}

	void OnDestroy()
	{
		EventChannel.puzzleEventReceiver -= ReceivePuzzleEvent;
	}

	private void ReceivePuzzleEvent(PuzzleEvent eventId, object data)
	{
		switch (eventId)
		{
		case PuzzleEvent.Move:
			PuzzleEventData.Move move = data as PuzzleEventData.Move;
			if (move != null)
			{
				TryExchange(move);
			}
			break;
		}
	}

	private void TryExchange(PuzzleEventData.Move move)
	{
		if (exchange != null || InGameEnd.isEnd || BreakManager.isBreak)
		{
			return;
		}
		if (TurnManager.GetState() != TurnManager.State.UserInput && !TurnManager.Instance.puzzleDebug)
		{
			return;
		}
		CubeMatrix.Data fromData = CubeMatrix.Get(move.from.x, move.from.y);
		CubeMatrix.Data toData = CubeMatrix.Get(move.to.x, move.to.y);
		if (fromData == null || toData == null || !fromData.CanMove() || !toData.CanMove())
		{
			return;
		}
		CubeNormal cube1 = fromData.cube as CubeNormal;
		CubeNormal cube2 = toData.cube as CubeNormal;
		if (cube1 == null || cube2 == null || !cube1.CanMove() || !cube2.CanMove())
		{
			return;
		}
		HintObserver.NotifyTouch();
		exchange = new CubeExchange(cube1, cube2, move.direction, OnCompleteExchange);
		if (cube1.type == CubeType.Color || cube2.type == CubeType.Color)
		{
			exchange.AffectColorBomb();
		}
		else
		{
			exchange.Run();
		}
	}

	private void OnCompleteExchange(CubeExchange completed)
	{
		exchange = null;
	}
}

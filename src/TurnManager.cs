using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The turn of play. The player moves once (UserInput); the board settles (WaitPuzzleStable);
/// then the field runs for turnTime seconds (FieldActive, TurnStart to TurnEnd). The field is
/// soft-paused outside FieldActive. A cleared wave waits for the next one (WaitNextWave), whose
/// arrival ends the turn. Between turns, with the field paused, the death corpses move and the
/// curses send their zombie enemies; the input waits for both.
/// </summary>
public class TurnManager : SingletonMonoBehaviour<TurnManager>
{
	public enum State
	{
		None,
		UserInput,
		WaitPuzzleStable,
		FieldActive,
		WaitNextWave,
		End,
	}

	/// <summary>Seconds the field moves in a turn.</summary>
	public float turnTime = 2.0f;

	/// <summary>When only the puzzle is tried, turns do not advance.</summary>
	public bool puzzleDebug;

	private State state = State.None;
	private bool fieldPaused;

	public static State GetState()
	{
		if (Instance == null)
		{
			return State.None;
		}
		return Instance.state;
	}

	void Awake()
	{
		base.Awake();
		EventChannel.inGameEventReceiver += ReceiveInGameEvent;
		EventChannel.puzzleEventReceiver += ReceivePuzzleEvent;
	}

	void OnDestroy()
	{
		EventChannel.inGameEventReceiver -= ReceiveInGameEvent;
		EventChannel.puzzleEventReceiver -= ReceivePuzzleEvent;
	}

	/// <summary>
	/// Runs the field, only while the turn waits for the board to settle.
	/// </summary>
	public static void StartTurn()
	{
		if ((Instance == null) || Instance.state != State.WaitPuzzleStable)
		{
			return;
		}
		Instance.state = State.FieldActive;
		Instance.ResumeField();
		EventChannel.SendNotification(InGameEvent.TurnStart);
		Instance.StartCoroutine("WaitTurnEnd");
	}

	private IEnumerator WaitTurnEnd()
	{
		yield return new WaitForSeconds(turnTime);
		if (state == State.FieldActive)
		{
			EventChannel.SendNotification(InGameEvent.TurnEnd);
		}
	}

	private void ReceiveInGameEvent(InGameEvent eventId, object data)
	{
		switch (eventId)
		{
		case InGameEvent.Start:
			StartUserInput();
			break;
		case InGameEvent.TurnEnd:
			// The pause goes on before the characters hear TurnEnd (this handler is first).
			if (state == State.FieldActive || state == State.WaitNextWave)
			{
				StopCoroutine("WaitTurnEnd");
				state = State.None;
				PauseField();
				StartCoroutine("MoveGimmicks");
			}
			break;
		case InGameEvent.WaveEnd:
			if (state == State.FieldActive)
			{
				StopCoroutine("WaitTurnEnd");
				state = State.WaitNextWave;
			}
			break;
		case InGameEvent.End:
			StopCoroutine("WaitTurnEnd");
			StopCoroutine("MoveGimmicks");
			state = State.End;
			ResumeField();
			break;
		case InGameEvent.Continue:
			StopCoroutine("MoveGimmicks");
			state = State.None;
			break;
		}
	}

	private void ReceivePuzzleEvent(PuzzleEvent eventId, object data)
	{
		switch (eventId)
		{
		case PuzzleEvent.Matched:
			// The player's move (a swap that matched or a touched special cube) ends the input.
			PuzzleEventData.Matched matched = data as PuzzleEventData.Matched;
			if (state == State.UserInput && matched != null && matched.isUserOperation)
			{
				state = State.WaitPuzzleStable;
				EventChannel.SendNotification(InGameEvent.UserInputEnd);
			}
			break;
		}
	}

	/// <summary>
	/// The death corpses hop (each turns the cube it leaves into a zombie), then the curses send
	/// their zombie enemies; the player's input starts once both are done.
	/// </summary>
	private IEnumerator MoveGimmicks()
	{
		GimmickDeath.Move();
		while (GimmickDeath.WithinMove())
		{
			yield return null;
		}
		List<GimmickCurse> curses = CubeMatrix.FindCurse();
		if (curses.Count > 0)
		{
			bool deployed = false;
			EnemyDeployer.DeployCurseEnemy(curses, () => deployed = true);
			while (!deployed)
			{
				yield return null;
			}
		}
		StartUserInput();
	}

	private void StartUserInput()
	{
		state = State.UserInput;
		PauseField();
		EventChannel.SendNotification(InGameEvent.UserInputStart);
	}

	private void PauseField()
	{
		if (fieldPaused)
		{
			return;
		}
		fieldPaused = true;
		PauseManager.SetSoftPause();
	}

	private void ResumeField()
	{
		if (!fieldPaused)
		{
			return;
		}
		fieldPaused = false;
		PauseManager.ReleaseSoftPause();
	}
}

/*
 * Turns a drag into at most one cube move per touch. Enable subscribes to the InputReceiver's
 * touch events and Disable unsubscribes them. OnTouchDown records the start point. OnTouchMove
 * measures the drag from that point along its dominant axis and, past CubeMoveThreshold, calls
 * onMove with the direction. After that, inputLock blocks further moves until OnTouchUp clears it.
 */
using UnityEngine;
using System;

public class InputCubeMove : MonoBehaviour
{
	private InputReceiver inputReceiver;
	private Vector2 touchPosition;
	private Vector2 movePosition;

	private bool inputLock;
	public Action<PuzzleDirection> onMove = null;

	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{

	}

	void OnDestroy()
	{
		// Enable never ran, so there is no receiver to unsubscribe from.
		if (inputReceiver == null)
		{
			return;
		}

		inputReceiver.onTouchDown -= OnTouchDown;
		inputReceiver.onTouchUp -= OnTouchUp;
		inputReceiver.onTouchMove -= OnTouchMove;
	}

	public void Disable()
	{
		inputReceiver.onTouchDown -= OnTouchDown;
		inputReceiver.onTouchUp -= OnTouchUp;
		inputReceiver.onTouchMove -= OnTouchMove;
	}

	public void Enable()
	{
		inputReceiver = GetComponent<InputReceiver>();
		inputReceiver.onTouchDown += OnTouchDown;
		inputReceiver.onTouchUp += OnTouchUp;
		inputReceiver.onTouchMove += OnTouchMove;
	}

	public void OnTouchDown(Vector2 worldPosition)
	{
		touchPosition = worldPosition;
	}

	public void OnTouchUp()
	{
		inputLock = false;
	}

	public void OnTouchMove(Vector2 worldPosition)
	{
		if (inputLock)
		{
			return;
		}

		// Every unlocked move cancels the pending hint, even one below the threshold.
		HintObserver.NotifyTouch();

		movePosition = worldPosition;

		Vector2 mouseVector = movePosition - touchPosition;

		float x = mouseVector.x < 0 ? mouseVector.x * -1 : mouseVector.x;
		float y = mouseVector.y < 0 ? mouseVector.y * -1 : mouseVector.y;

		bool horizontal = false;

		// If both axes have equal size, the drag is treated as vertical.
		if (x > y)
		{
			horizontal = true;
		}

		PuzzleDirection puzzleDirection = PuzzleDirection.Nop;

		if (horizontal)
		{
			// Example: start (0,0), current (0.3,-0.5), threshold 0.2. The vertical axis
			// dominates, and 0.5 ≥ 0.2 gives Bottom.
			if (mouseVector.x >= InGameSettings.CubeMoveThreshold)
			{
				puzzleDirection = PuzzleDirection.Right;
			}
			else if ((mouseVector.x * -1) >= InGameSettings.CubeMoveThreshold)
			{
				puzzleDirection = PuzzleDirection.Left;
			}
		}
		else
		{
			if (mouseVector.y >= InGameSettings.CubeMoveThreshold)
			{
				puzzleDirection = PuzzleDirection.Up;
			}
			else if ((mouseVector.y * -1) >= InGameSettings.CubeMoveThreshold)
			{
				puzzleDirection = PuzzleDirection.Bottom;
			}
		}

		if (puzzleDirection == PuzzleDirection.Nop)
		{
			return;
		}

		if (onMove == null)
		{
			return;
		}

		// The lock is set only when a move is actually dispatched; short drags or a missing
		// handler leave the touch free.
		inputLock = true;

		onMove(puzzleDirection);
	}
}

using UnityEngine;
using System;

/// <summary>
/// Turns mouse (touch) messages on this object's collider into touch down, move and up in world
/// coordinates. While isLock is set, no new touch starts and no move is sent. A touch starts only in
/// the player's turn (TurnManager's UserInput), as the swaps do.
/// </summary>
public class InputReceiver : MonoBehaviour
{
	public bool isLock;

	public Action<Vector2> onTouchDown;
	public Action<Vector2> onTouchMove;
	public Action onTouchUp;

	private bool withinTouch;

	void OnMouseDown()
	{
		if (isLock || InputBlock.IsBlocking ||
			TurnManager.GetState() != TurnManager.State.UserInput && !TurnManager.Instance.puzzleDebug)
		{
			return;
		}
		withinTouch = true;
		if (onTouchDown != null)
		{
			onTouchDown(GetWorldPosition());
		}
	}

	void OnMouseDrag()
	{
		if (!withinTouch || isLock)
		{
			return;
		}
		if (onTouchMove != null)
		{
			onTouchMove(GetWorldPosition());
		}
	}

	void OnMouseUp()
	{
		// A touch that started is always closed, even if the lock came on meanwhile.
		if (!withinTouch)
		{
			return;
		}
		withinTouch = false;
		if (onTouchUp != null)
		{
			onTouchUp();
		}
	}

	void OnDisable()
	{
		withinTouch = false;
	}

	private Vector2 GetWorldPosition()
	{
		Vector3 position = Input.mousePosition;
		Camera camera = Camera.main;
		if (camera != null)
		{
			position = camera.ScreenToWorldPoint(position);
		}
		return new Vector2(position.x, position.y);
	}
}

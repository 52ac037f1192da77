/*
 * Provides the shared behaviour of special cubes attached to a CubeNormal. Awake freezes the
 * cube's movement and subscribes to touch and in-game events, and OnDestroy undoes all three. A
 * touch on a removable cube sends one TouchSpecialCube event and then unsubscribes. The static
 * canTouchDown flag then blocks every special cube until the next UserInputStart. The protected
 * helpers let subclasses decide which cells an effect may take.
 */
using UnityEngine;

public class CubeSpecialBase : MonoBehaviour
{
	public bool affected;

	protected CubeNormal cubeNormal;
	protected InputReceiver inputReceiver;

	/// <summary>
	/// Because the flag is static, one touch disables touch for all special cubes at once, and
	/// every Awake resets it to true.
	/// </summary>
	static bool canTouchDown;

	protected void Awake()
	{
		cubeNormal = GetComponent<CubeNormal>();
		cubeNormal.EnableMove(false);

		inputReceiver = GetComponent<InputReceiver>();
		inputReceiver.onTouchDown += OnTouchDown;
		
		affected = false;
		canTouchDown = true;

		EventChannel.inGameEventReceiver += ReceiveInGameEvent;
	}

	protected void OnDestroy()
	{
		cubeNormal.EnableMove(true);

		inputReceiver.onTouchDown -= OnTouchDown;

		EventChannel.inGameEventReceiver -= ReceiveInGameEvent;
	}

	private void ReceiveInGameEvent(InGameEvent eventId, object data)
	{
		switch (eventId) {
		case InGameEvent.UserInputStart:
			{
				canTouchDown = true;
				break;
			}
		}
	}

	protected void OnTouchDown(Vector2 touchPosition)
	{
		if (InGameEnd.isEnd ||
		    canTouchDown == false) {
			return;
		}

		CubeMatrix.Data cubeData = CubeMatrix.Get(cubeNormal.matrixPosition.x, cubeNormal.matrixPosition.y);
		if (cubeData.CanRemove() == false)
			return;

		canTouchDown = false;

		inputReceiver.onTouchDown -= OnTouchDown;

		PuzzleEventData.TouchSpecialCube eventData = new PuzzleEventData.TouchSpecialCube();
		eventData.cubeNormal = cubeNormal;
		EventChannel.SendNotification(PuzzleEvent.TouchSpecialCube, eventData);
	}

	protected void DespawnWhenAffected()
	{
		CubeMatrix.Remove(this.cubeNormal.matrixPosition.x, this.cubeNormal.matrixPosition.y);
		this.cubeNormal.Despawn();
	}

	protected bool CanRemovePosition(int x, int y)
	{
		return !((this.cubeNormal.matrixPosition.x == x) && (this.cubeNormal.matrixPosition.y == y));
	}

	protected bool IsValidCube(int x, int y)
	{
		CubeMatrix.Data cubeData = CubeMatrix.Get(x, y);
		return !((cubeData == null) || (cubeData.cube == null));
	}
	
	/// <summary>
	/// Cubes are compared by id, and a null matched list excludes nothing. The cell must hold a
	/// cube whenever the list is non-empty, which CanAffectCube ensures through IsValidCube.
	/// </summary>
	protected bool ContainsMatchedList(System.Collections.Generic.List<CubeNormal> matchedCubeList, int x, int y)
	{
		CubeMatrix.Data cubeData = CubeMatrix.Get(x, y);
		if(matchedCubeList != null)
		{
			CubeNormal matchedCube = matchedCubeList.Find((CubeNormal data) => {
				return (data.id == cubeData.cube.id);
			});
			if(matchedCube != null) return true;
		}
		
		return false;
	}

	protected bool CanRemoveCube(int x, int y)
	{
		CubeMatrix.Data cubeData = CubeMatrix.Get(x, y);

		CubeBase cubeBase = cubeData.cube.GetComponent<CubeBase>();
		// Any cube carrying a releasable gimmick counts as removable before the colour, affected
		// and CanRemove checks are applied.
		if (cubeBase.releasableGimmick != null) {
			return true;
		}
		
		CubeNormal cubeNormal = cubeData.cube.GetComponent<CubeNormal>();
		if (cubeNormal == null) {
			return false;
		}

		if (cubeNormal.color.CanRemoveColor() == false) {
			return false;
		}
		
		if (cubeNormal.specialCubeComponent != null &&
		    cubeNormal.specialCubeComponent.affected == true) {
			return false;
		}

		if (cubeNormal.CanRemoveBySpecialCube() == false ||
		    cubeData.CanRemove() == false) {
			return false;
		}
		
		return true;
	}

	protected bool CanAffectCube(int x, int y, System.Collections.Generic.List<CubeNormal> matchedCubeList)
	{
		// Order matters: IsValidCube guarantees that a cube exists before the other two checks
		// dereference it.
		if(!IsValidCube(x,y)) return false;
		if(ContainsMatchedList(matchedCubeList, x, y)) return false;
		if(!CanRemoveCube(x,y)) return false;
		
		return true;
	}
}

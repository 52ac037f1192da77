/*
 * Runs a board gimmick that takes a set number of release hits before it is removed. The required
 * ReleasableGimmick component holds the count, sprites and effects. Spawn configures that
 * component and hooks OnRelease. When the count reaches zero, OnRelease locks the cell and starts
 * a destroy effect whose callback is Despawn, which unlocks and clears the cell and broadcasts a
 * Removed event.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(ReleasableGimmick))]
public class GimmickStone2 : GimmickBase
{
	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{

	}

	public override void Spawn(Vector3 localPosition, Transform parent = null)
	{
		base.Spawn(localPosition, parent);

		type = CubeType.Gimmick;

		releasableGimmick = GetComponent<ReleasableGimmick>();
		// Removing before adding leaves a single OnRelease subscription even when Spawn runs again
		// on a reused object.
		releasableGimmick.onRelease -= OnRelease;
		releasableGimmick.onRelease += OnRelease;
		releasableGimmick.SetSprites(new Dictionary<int, string>()
		{
			{2, "Block_G2"},
			{1, "Block_G1"}
		});
		releasableGimmick.SetReleaseSE(AudioClips.Find("SE_P_41"));
		releasableGimmick.InitializeReleaseCount(GimmickSettings.ReleaseCountStone2);
		releasableGimmick.type = ReleasableGimmick.Type.Around;

		color = CubeColor.Invalid;
		matrixType = CubeMatrix.Type.GimmickStone2;

		EventChannel.puzzleEventReceiver += ReceivePuzzleFallEvent;

		isDespawn = false;
	}

	public override void Despawn()
	{
		base.Despawn();

		CubeMatrix.Lock(matrixPosition.x, matrixPosition.y, false);
		CubeMatrix.Remove(matrixPosition.x, matrixPosition.y);

		PuzzleEventData.Removed data = new PuzzleEventData.Removed();
		data.removedPosition = new List<CubePosition>();
		data.removedPosition.Add(new CubePosition(matrixPosition));

		EventChannel.SendNotification(PuzzleEvent.Removed, data);

		EventChannel.puzzleEventReceiver -= ReceivePuzzleFallEvent;
	}

	public override void DecideAction()
	{
		if (isDespawn)
		{
			return;
		}

		base.DecideAction();
	}

	private void OnRelease(int releaseCount)
	{
		if (releaseCount <= 0)
		{
			isDespawn = true;
			// The cell stays locked from here until Despawn unlocks it, after the destroy effect
			// finishes.
			CubeMatrix.Lock(matrixPosition.x, matrixPosition.y, true);

			releasableGimmick.StartDestroyDirection(Despawn, matrixPosition);
		}
		else
		{
			releasableGimmick.StartReleaseDirection(matrixPosition);
		}
	}
}

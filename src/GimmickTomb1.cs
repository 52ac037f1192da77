/*
 * Runs a tombstone gimmick that is removed after ReleaseCountTomb1 release hits. Unlike the
 * multi-stage tombs, it sets no sprite table on its ReleasableGimmick. Spawn clears isDespawn and
 * wires OnRelease. The final hit locks the cell, starts a destroy effect that calls Despawn on
 * completion, and stops the tombstone effect. Despawn frees the cell and broadcasts its position
 * as removed.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(ReleasableGimmick))]
public class GimmickTomb1 : GimmickBase
{
	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{

	}

	public override void DecideAction()
	{
		if (isDespawn)
		{
			return;
		}

		base.DecideAction();
	}

	public override void Spawn(Vector3 localPosition, Transform parent = null)
	{
		base.Spawn(localPosition, parent);

		isDespawn = false;

		matrixType = CubeMatrix.Type.GimmickTomb1;
		type = CubeType.Gimmick;
		releasableGimmick = GetComponent<ReleasableGimmick>();
		// Removing before adding guarantees one OnRelease handler per object across repeated
		// spawns.
		releasableGimmick.onRelease -= OnRelease;
		releasableGimmick.onRelease += OnRelease;
		releasableGimmick.SetReleaseSE(AudioClips.Find("SE_P_41"));
		releasableGimmick.InitializeReleaseCount(GimmickSettings.ReleaseCountTomb1);
		releasableGimmick.type = ReleasableGimmick.Type.Around;

		color = CubeColor.Invalid;

		EventChannel.puzzleEventReceiver += ReceivePuzzleFallEvent;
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

	private void OnRelease(int releaseCount)
	{
		if (releaseCount <= 0)
		{
			isDespawn = true;
			CubeMatrix.Lock(matrixPosition.x, matrixPosition.y, true);

			releasableGimmick.StartDestroyDirection(Despawn, matrixPosition);

			// The tombstone effect is stopped right as destruction begins, not in Despawn, so it
			// ends before the destroy effect completes.
			EffectTombstoneCommon effect = GetComponent<EffectTombstoneCommon>();
			effect.StopEffect();
		}
		else
		{
			releasableGimmick.StartReleaseDirection(matrixPosition);
		}
	}
}

/*
 * Runs a three-stage tombstone gimmick with sprites keyed 3, 2 and 1, counting down from
 * ReleaseCountTomb3. OnRelease plays a hit effect while the count stays positive. On the hit that
 * takes the count to zero, it marks the cube as despawning, locks its cell, starts a destroy
 * effect ending in Despawn, and stops the tombstone effect. Despawn undoes the lock, removes the
 * cell, broadcasts Removed and leaves the fall-event channel.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(ReleasableGimmick))]
public class GimmickTomb3 : GimmickBase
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

		isDespawn = false;

		type = CubeType.Gimmick;
		releasableGimmick = GetComponent<ReleasableGimmick>();
		// Unsubscribe-then-subscribe keeps exactly one OnRelease handler when Spawn repeats on
		// this object.
		releasableGimmick.onRelease -= OnRelease;
		releasableGimmick.onRelease += OnRelease;
		releasableGimmick.SetSprites(new Dictionary<int, string>()
		{
			{3, "Block_G7"},
			{2, "Block_G6"},
			{1, "Block_G5"}
		});
		releasableGimmick.SetReleaseSE(AudioClips.Find("SE_P_41"));
		releasableGimmick.InitializeReleaseCount(GimmickSettings.ReleaseCountTomb3);
		releasableGimmick.type = ReleasableGimmick.Type.Around;

		color = CubeColor.Invalid;
		matrixType = CubeMatrix.Type.GimmickTomb3;

		EventChannel.puzzleEventReceiver += ReceivePuzzleFallEvent;
	}

	public override void Despawn()
	{
		base.Despawn();

		// Unlock before Remove, since OnRelease locked this cell when destruction began.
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
		// Zero or below means the last hit: a count of 1 hit once becomes 0 and takes this branch.
		if (releaseCount <= 0)
		{
			isDespawn = true;
			CubeMatrix.Lock(matrixPosition.x, matrixPosition.y, true);

			releasableGimmick.StartDestroyDirection(Despawn, matrixPosition);

			EffectTombstoneCommon effect = GetComponent<EffectTombstoneCommon>();
			effect.StopEffect();
		}
		else
		{
			releasableGimmick.StartReleaseDirection(matrixPosition);
		}
	}

	public override void DecideAction()
	{
		if (isDespawn)
		{
			return;
		}

		base.DecideAction();
	}
}

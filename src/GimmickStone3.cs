/*
 * Runs a stone gimmick whose hit count starts at ReleaseCountStone3. Spawn configures the required
 * ReleasableGimmick and registers OnRelease and the fall-event handler. Each release with a count
 * above zero plays a hit effect. At zero the cube is marked as despawning, its cell is locked, and
 * a destroy effect ends in Despawn, which frees the cell, reports the position in a Removed event
 * and unsubscribes.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(ReleasableGimmick))]
public class GimmickStone3 : GimmickBase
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
		releasableGimmick.onRelease -= OnRelease;
		releasableGimmick.onRelease += OnRelease;
		releasableGimmick.SetSprites(new Dictionary<int, string>()
		{
			{3, "Block_G3"},
			{2, "Block_G2"},
			{1, "Block_G1"}
		});
		releasableGimmick.SetReleaseSE(AudioClips.Find("SE_P_41"));
		releasableGimmick.InitializeReleaseCount(GimmickSettings.ReleaseCountStone3);
		releasableGimmick.type = ReleasableGimmick.Type.Around;

		color = CubeColor.Invalid;
		matrixType = CubeMatrix.Type.GimmickStone3;

		EventChannel.puzzleEventReceiver += ReceivePuzzleFallEvent;

		isDespawn = false;
	}

	public override void Despawn()
	{
		base.Despawn();

		// Unlocks first, because OnRelease locked this cell when the count hit zero; Remove then
		// clears it.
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
		// Once the destroy effect is running, the outgoing cube skips the base decision logic.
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
			CubeMatrix.Lock(matrixPosition.x, matrixPosition.y, true);

			releasableGimmick.StartDestroyDirection(Despawn, matrixPosition);
		}
		else
		{
			releasableGimmick.StartReleaseDirection(matrixPosition);
		}
	}
}

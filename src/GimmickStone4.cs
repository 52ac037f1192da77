/*
 * Runs a stone gimmick whose hit count starts at ReleaseCountStone4, with sprite entries keyed 4
 * down to 1. Spawn wires the required ReleasableGimmick to OnRelease and joins the fall-event
 * channel. Hits that leave a positive count play a release effect. The hit that reaches zero locks
 * the cell and starts a destroy effect. Its callback, Despawn, unlocks and removes the cell and
 * sends a Removed event.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(ReleasableGimmick))]
public class GimmickStone4 : GimmickBase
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
		// Unsubscribing first keeps a respawned object from handling each release twice.
		releasableGimmick.onRelease -= OnRelease;
		releasableGimmick.onRelease += OnRelease;
		releasableGimmick.SetSprites(new Dictionary<int, string>()
		{
			{4, "Block_G12"},
			{3, "Block_G3"},
			{2, "Block_G2"},
			{1, "Block_G1"}
		});
		releasableGimmick.SetReleaseSE(AudioClips.Find("SE_P_41"));
		releasableGimmick.InitializeReleaseCount(GimmickSettings.ReleaseCountStone4);
		releasableGimmick.type = ReleasableGimmick.Type.Around;

		color = CubeColor.Invalid;
		matrixType = CubeMatrix.Type.GimmickStone4;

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
		// A count of zero or below starts destruction, for example one hit taking 1 to 0. A
		// positive count such as 3 only plays the release effect.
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

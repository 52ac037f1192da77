/*
 * Cracked-ground gimmick released through an Around-type ReleasableGimmick, with its count taken
 * from GimmickSettings. Spawn sets it up as a Gimmick cube with no color and subscribes it to
 * puzzle events. Hits that leave the count above zero play a release effect. The final hit locks
 * the cell and runs the destroy effect. Despawn then unlocks and clears the cell, reports the
 * removed position and unsubscribes.
 */
using UnityEngine;

// ひび割れ地面1
[RequireComponent( typeof(ReleasableGimmick) )]
public class GimmickStone1 : GimmickBase
{
	void Start()
	{
	}

	void Update()
	{
	}

	public override void Spawn(Vector3 localPosition, Transform parent = null)
	{
		base.Spawn(localPosition, parent);

		isDespawn = false;

		type = CubeType.Gimmick;

        releasableGimmick = GetComponent<ReleasableGimmick>();
        releasableGimmick.onRelease -= OnRelease;
        releasableGimmick.onRelease += OnRelease;
        releasableGimmick.InitializeReleaseCount(GimmickSettings.ReleaseCountStone1);
        releasableGimmick.SetReleaseSE( AudioClips.Find( "SE_P_41" ) );
        releasableGimmick.type = ReleasableGimmick.Type.Around;


        color = CubeColor.Invalid;

		matrixType = CubeMatrix.Type.GimmickStone1;

		EventChannel.puzzleEventReceiver += ReceivePuzzleFallEvent;
	}

	// キューブの動き方を決める
	public override void DecideAction()
	{
		// Skips the base action once the final release has begun.
		if (isDespawn)
		{
			return;
		}

		base.DecideAction();
	}

	// 壊れる
	public override void Despawn()
	{
		base.Despawn();

		// マトリクスから消す
		CubeMatrix.Lock(matrixPosition.x, matrixPosition.y, false);
		// The lock set in OnRelease is lifted before the cell is emptied.
		CubeMatrix.Remove(matrixPosition.x, matrixPosition.y);

		// 「獲得スコアポップアップ」の座標取得のために壊れた場所を登録
		var removedData = new PuzzleEventData.Removed();
		removedData.removedPosition = new System.Collections.Generic.List<CubePosition>();
		removedData.removedPosition.Add(new CubePosition(matrixPosition));
		// A one-element list holding this stone's cell.
		EventChannel.SendNotification(PuzzleEvent.Removed, removedData);

		// もう消すのでイベント受信しない
		EventChannel.puzzleEventReceiver -= ReceivePuzzleFallEvent;
	}

	// 解除カウントが0になった時に呼ばれる
	private void OnRelease(int releaseCount)
    {
        if (releaseCount <= 0)
        {
            isDespawn = true;
			// Locks the cell while the destroy effect runs; Despawn unlocks it.
			CubeMatrix.Lock(matrixPosition.x, matrixPosition.y, true);
			releasableGimmick.StartDestroyDirection(Despawn, matrixPosition, 0.3f);
		}
        else
        {
            // A hit that leaves the count above zero only plays the release effect at this cell.
            releasableGimmick.StartReleaseDirection(matrixPosition);
		}
	}
}

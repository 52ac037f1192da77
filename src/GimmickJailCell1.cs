/*
 * Wraps a normal cube in a cage that holds its matrix cell until enough matches release it. Spawn
 * creates the caged cube from the pool as a child transform and marks it with EnableJailCellChild,
 * and any color set on the cage is passed on to that cube. When the release count from
 * GimmickSettings reaches zero, the destroy effect calls Despawn. Despawn puts the caged cube into
 * the cell, moves it out beside the cage and lets it act.
 */
using UnityEngine;
using System.Collections.Generic;

// 檻ギミック
[RequireComponent( typeof(ReleasableGimmick) )]
public class GimmickJailCell1 : CubeNormal
{
	// 「檻」の中のノーマルキューブ( 表示は檻になるので"child"。 )
	private CubeNormal child = null;

	/// <summary>
	/// Set once the final release begins, so DecideAction does nothing while the destroy effect
	/// plays.
	/// </summary>
	private bool isDespawn = false;

	void Start()
	{
	}

	void Update()
	{
	}

	public override void Spawn(Vector3 localPosition, Transform parent = null)
	{
		base.Spawn(localPosition, parent);

		type = CubeType.Gimmick;

		// ギミックキューブなので落下しない
		initialFall = false;
		withinFall = false;

        withinSlip = false;

        releasableGimmick = GetComponent<ReleasableGimmick>();
        releasableGimmick.SetReleaseSE(AudioClips.Find("SE_P_42"));
        releasableGimmick.onRelease -= OnRelease;
        releasableGimmick.onRelease += OnRelease;
        releasableGimmick.InitializeReleaseCount(GimmickSettings.ReleaseCountJailCell1);
        releasableGimmick.type = ReleasableGimmick.Type.Match;

        // 子生成
		child = ObjectPool.Cube.Spawn(Vector3.zero, transform) as CubeNormal;
		// The pooled cube is forced to Normal type and shown in its caged state.
		child.type = CubeType.Normal;
		child.EnableJailCellChild( true );

		isDespawn = false;
		matrixType = CubeMatrix.Type.GimmickJailCell1;
	}

	public override void SetSprite( CubeColor color, int level = 1 )
	{
		this.color = color;
		// Only the caged cube shows the color, always at level 1.
		child.SetSprite( this.color, 1 );
	}

	public override void ReceiveInGameEvent( InGameEvent eventId, object eventData ) {}

	public override void ReceivePuzzleEvent( PuzzleEvent eventId, object eventData )
	{
		switch( eventId )
		{
		// Gray-out is ignored; every other puzzle event goes to the base handler.
		case PuzzleEvent.GrayOut:
			break;
		default:
			base.ReceivePuzzleEvent(eventId, eventData);
			break;
		}
	}

	public override bool Match(List<CubeNormal> matchedCubeList, float delay = 0f)
	{
		// Returns true and does nothing else.
		return true;
	}

	// キューブのアクション「下にキューブが存在しない場合に下に移動」を入れ替える
	public override void DecideAction()
	{
		if (isDespawn)
		{
			return;
		}

		CheckUpperCube();
	}

	// 「檻」を消して中の「ノーマルキューブ」を表示する
	public override void Despawn()
	{
		// 「ギミック」から「ノーマルキューブ」に戻す
		// マトリクス上のタイプを変更
		CubeMatrix.Remove(matrixPosition.x, matrixPosition.y);
		// The child takes the cage's cell; then its transform and current position move out of the
		// cage.
		CubeMatrix.Set(matrixPosition.x, matrixPosition.y, child);

		child.transform.parent = transform.parent;
		child.SetCurrentPosition(new CubePosition(currentPosition.x, currentPosition.y));
		child.EnableJailCellChild( false );


		// The child decides its next action at once only when
		// CubeManager.ExistsAffectingSpecialCube is false.
		if (!CubeManager.ExistsAffectingSpecialCube())
		{
			child.DecideAction();
		}

		base.Despawn();
	}

	// 解除カウントが0になった時に呼ばれる
	public void OnRelease(int releaseCount)
	{
        if (releaseCount <= 0)
        {
            isDespawn = true;
            // Despawn runs as the callback of the destroy effect.
            releasableGimmick.StartDestroyDirection(Despawn, matrixPosition, 0.3f);
        }
	}

	public CubeNormal GetChild()
	{
		return child;
	}
}

/*
 * A two-hit cage that holds a normal cube's matrix cell until matches release it. Spawn pools the
 * caged cube as a child transform, and any color set on the cage is passed on to that cube. It
 * also gives ReleasableGimmick a sprite table and the release count from ReleaseCountJailCell2.
 * Hits that leave the count above zero play a release effect. The final hit runs the destroy
 * effect and then Despawn, which puts the caged cube into the cell and lets it act.
 */
using UnityEngine;
using System.Collections.Generic;

// 檻ギミック
[RequireComponent( typeof(ReleasableGimmick) )]
public class GimmickJailCell2 : CubeNormal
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

        // Sprite names keyed by 2 and 1, handed to ReleasableGimmick through SetSprites.
        var spriteDictionary = new Dictionary<int, string>()
        {
	        { 2, "Block_G14" },
            { 1, "Block_G4" },
        };

        releasableGimmick = GetComponent<ReleasableGimmick>();
        releasableGimmick.SetSprites( spriteDictionary );
        releasableGimmick.SetReleaseSE(AudioClips.Find("SE_P_42"));
        releasableGimmick.onRelease -= OnRelease;
        releasableGimmick.onRelease += OnRelease;
        releasableGimmick.InitializeReleaseCount(GimmickSettings.ReleaseCountJailCell2);
        releasableGimmick.type = ReleasableGimmick.Type.Match;

        // 子生成
		child = ObjectPool.Cube.Spawn(Vector3.zero, transform) as CubeNormal;
		// The pooled cube is forced to Normal type and shown in its caged state.
		child.type = CubeType.Normal;
		child.EnableJailCellChild( true );

		isDespawn = false;
		matrixType = CubeMatrix.Type.GimmickJailCell2;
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
            releasableGimmick.StartDestroyDirection(Despawn, matrixPosition, 0.3f);
        }
        else
        {
            // A hit that leaves the count above zero only plays the release effect here; e.g. with
            // the default count of 2 the first hit lands here and the second despawns the cage.
            releasableGimmick.StartReleaseDirection( matrixPosition );
        }
	}

	public CubeNormal GetChild()
	{
		return child;
	}
}

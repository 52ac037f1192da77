/*
 * Moves corpse gimmicks across the cube matrix, turning each cube they leave into a zombie. Each
 * corpse holds one matrix cell and hides the normal cube in that cell as its child. A static list
 * tracks every spawned corpse, and the static Move runs DecideMove on each one. DecideMove picks a
 * neighbouring cell and gives the old cell back to the child with a ChangeZombieCube in the
 * corpse's color. It then animates an arc to the new cell and claims that cell. The shared
 * moveCount counts moves not yet finished, and a Match release despawns the corpse after a
 * scale-up and destroy effect.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// デッドリーゾンビの死骸
public class GimmickDeath : CubeBase
{
	// 表示中+選択中に生成されるゾロゾロ
	public GameObject effectAppear;
	// 背面のエフェクト
	public tk2dExtention backEffect;

	// ゾンビのカラー
	public CubeColor zombieColor;
	// 死骸のスプライト
	public GameObject deathSprite;

	/// <summary>
	/// The normal cube under the corpse; it is out of the matrix while the corpse holds the cell,
	/// and it goes back when the corpse moves on or is released.
	/// </summary>
	private CubeNormal child;

	// 移動先位置
	private Vector3 toPosition;
	// 移動中の死骸の位置
	private Vector3 beforeIdlePosition;

	// キューブの移動方向マップ
	private Dictionary<MoveDirection, System.Action> moveDictionary;

	// 移動制御
	private static List<GimmickDeath> gimmicks = new List<GimmickDeath>();
	/// <summary>
	/// Shared seed counter for DecideMoveDirection: each shuffle builds a System.Random from the
	/// current value and then increments it, so the same sequence of calls gives the same direction
	/// orders.
	/// </summary>
	private static int randomSeed = 0;

	void Start()
	{
	}

	void Update()
	{
	}

	/// <summary>
	/// Neighbour steps on the matrix: Left/Right change x by 1, Up is y+1 and Bottom y-1, diagonals
	/// change both axes, and Nop means the corpse stays put.
	/// </summary>
	private enum MoveDirection
	{
		Nop,

		Left,
		Right,
		Up,
		Bottom,

		UpperLeft,
		UpperRight,
		LowerLeft,
		LowerRight,
	}

	// 自身が出現演出中に呼ばれる
	private void StartAppearDirection()
	{
		backEffect.SetAlpha(0);

		var effect = effectAppear.GetComponent<tk2dExtention>();

		// The second tween is delayed by 0.55 with setDelay and runs from 0.85 back to 0,
		// following the first tween's 0 to 0.85 ramp.
		effect.LeanTweenAlpha( 0f, 0.85f, 0.55f );
		effect.LeanTweenAlpha( 0.85f, 0f, 0.55f ).setDelay( 0.55f );

		// Paired with the removals in Despawn and OnDestroy.
		EventChannel.inGameEventReceiver += ReceiveInGameEvent;
	}

	private void ReceiveInGameEvent( InGameEvent eventId, object data )
	{
		switch( eventId )
		{
			case InGameEvent.UserInputStart:
				break;
		}
	}

	public override void Spawn(Vector3 localPosition, Transform parent = null)
	{
		base.Spawn(localPosition, parent);

		// Maps every direction except Nop to its arc animation; DecideMove looks its chosen
		// direction up here.
		moveDictionary = new Dictionary<MoveDirection, System.Action>()
        {
			{ MoveDirection.Left, MoveLeft },
			{ MoveDirection.Right, MoveRight },
			{ MoveDirection.Up, MoveUp },
			{ MoveDirection.Bottom, MoveBottom },

			{ MoveDirection.UpperLeft, MoveUpperLeft },
			{ MoveDirection.UpperRight, MoveUpperRight },
			{ MoveDirection.LowerLeft, MoveLowerLeft },
			{ MoveDirection.LowerRight, MoveLowerRight },
        };

		// 移動制御に追加する
		Add(this);

        // 背面のエフェクトは事前に消しておく
        backEffect.SetAlpha(0);

		// ギミック
		type = CubeType.Gimmick;
        releasableGimmick = GetComponent<ReleasableGimmick>();
        // Removing before adding keeps a single OnRelease subscription when the same object is
        // spawned again.
        releasableGimmick.onRelease -= OnRelease;
        releasableGimmick.onRelease += OnRelease;
        releasableGimmick.SetReleaseSE(AudioClips.Find("SE_P_41"));
        releasableGimmick.InitializeReleaseCount(1);
        releasableGimmick.type = ReleasableGimmick.Type.Match;

        color = CubeColor.Invalid;

		matrixType = CubeMatrix.Type.GimmickDeath;
	
		// Z座標をすこし奥に配置する
		transform.localPosition = new Vector3( transform.localPosition.x, transform.localPosition.y, transform.localPosition.z - 20 );
	}

	/// <summary>
	/// Leaves the static list and drops the event subscription before the base despawn; List.Remove
	/// does nothing if OnRelease already removed this corpse.
	/// </summary>
	public override void Despawn()
	{
		// A corpse despawned by a failed child check leaves the moving set too, as a released one does.
		Remove(this);
		EventChannel.inGameEventReceiver -= ReceiveInGameEvent;
		base.Despawn();
    }

    /// <summary>
    /// Stores the color later given to each zombie the corpse leaves behind, and picks the matching
    /// corpse sprite with ToDeathId.
    /// </summary>
    public void Initialize( CubeColor zombieColor )
    {
        this.zombieColor = zombieColor;

        var deathTk2D = deathSprite.GetComponent<tk2dSprite>();

        deathTk2D.SetSprite(zombieColor.ToDeathId());
    }

	/// <summary>
	/// Takes over the cell at matrixPosition: the normal cube found there becomes the hidden child,
	/// and the corpse is written into the matrix as settled; a cube of any other class logs an
	/// error and despawns the corpse instead.
	/// </summary>
	private void OnStartedAppearDirection()
	{
		// ゾンビの親になっているノーマルキューブを取得
		var cellData = CubeMatrix.Get(matrixPosition.x, matrixPosition.y);
		child = cellData.cube as CubeNormal;
		if (child == null)
		{
			Debug.LogError("Death Child must be Normal Cube");

			Despawn();
			return;
		}

		// DecideMove and OnRelease both undo this before handing the cell back to the child.
		child.EnableJailCellChild(true);

        Audio.PlaySE(AudioClips.Find("SE_P_48"));

        // マトリクスを死骸に設定（子は描画しない）
        CubeMatrix.Set(matrixPosition.x, matrixPosition.y, this);
        CubeMatrix.SetSettled(matrixPosition.x, matrixPosition.y, true);
	}

	// 出現演出終了
	private void OnCompletedAppearDirection()
	{
		// アイドリングモーションを開始
		Idle();
	}

    // 背面のエフェクトを有効
    private void EnableBackEffect( bool enable )
    {
        if( enable )
        {
            backEffect.SetAlpha( 0f );

            // Ping-pong glow between alpha 0 and 1; EnableBackEffect(false) can cut it short.
            backEffect.LeanTweenAlpha( 0f, 1f, 1f ).setLoopPingPong().setRepeat( 2 );
        }
        else
        {
            // Cancels every tween on the effect object, then forces it invisible so a half-faded
            // glow does not linger.
            LeanTween.cancel( backEffect.gameObject );

            backEffect.SetAlpha( 0f );
        }
    }

    // 死骸の移動モーション
    private void MotionIdle()
    {
        // Bobs the sprite 20 units up and back; on completion OnCompletedMotion calls Idle again,
        // so the bob and the glow loop until StopIdle cancels them.
        LeanTween.moveLocalY( deathSprite, deathSprite.transform.localPosition.y + 20,  1 ).setLoopPingPong().setOnComplete( OnCompletedMotion ).setRepeat( 2 );
    }

    // アイドリングモーション
    private void Idle()
    {
        // Recorded so DecideMove can put the sprite back at its rest position after a bob is
        // cancelled midway.
        beforeIdlePosition = deathSprite.transform.localPosition;

        EnableBackEffect( true );

        MotionIdle();
    }

    // アイドリングモーションを終了
    private void StopIdle()
    {
        // Cancelling the sprite's tweens also drops the pending OnCompletedMotion callback, which
        // ends the idle loop.
        LeanTween.cancel( deathSprite );

        EnableBackEffect( false );
    }

    private void OnCompletedMotion()
    {
        Idle();
    }

	// この死骸の移動方向を決定
	public void DecideMove()
	{
		MoveDirection direction = DecideMoveDirection();
		// Staying put still counts as a finished move, so moveCount drops at once.
		if (direction == MoveDirection.Nop)
		{
			OnCompletedMove();
			return;
		}

        // 移動モーションを停止
        StopIdle();

        // 子をゾンビに変える

		// マトリクスから削除
		child.EnableJailCellChild(false);
		// The child gets its cell back, unsettled, before it is turned into a zombie of
		// zombieColor.
		CubeMatrix.Set(matrixPosition.x, matrixPosition.y, child);
		CubeMatrix.SetSettled(matrixPosition.x, matrixPosition.y, false);

		// ゾンビになるコンポーネント
		var change = child.gameObject.AddComponent<ChangeZombieCube>();
		change.color = zombieColor;

		// 移動モーションを再セットで死骸砲台の位置に集約
		deathSprite.transform.localPosition = beforeIdlePosition;

        // SE再生
        Audio.PlaySE(AudioClips.Find("SE_P_49"));

		// 経路探索で見つかった方向に移動
		// 移動完了時にマトリクス上の死骸の座標を更新
		moveDictionary[direction]();

		// マトリクスから子を削除し、死骸を設定
		switch (direction)
		{
			// Same offsets as GetMoveDirection; e.g. UpperLeft from (3,5) gives (2,6). The arc
			// started above only moves the transform, so the matrix is updated now rather than
			// when the animation ends.
			case MoveDirection.Left:
				matrixPosition.x--;
				break;
			case MoveDirection.Right:
				matrixPosition.x++;
				break;
			case MoveDirection.Up:
				matrixPosition.y++;
				break;
			case MoveDirection.Bottom:
				matrixPosition.y--;
				break;
			case MoveDirection.UpperLeft:
				matrixPosition.x--;
				matrixPosition.y++;
				break;
			case MoveDirection.UpperRight:
				matrixPosition.x++;
				matrixPosition.y++;
				break;
			case MoveDirection.LowerLeft:
				matrixPosition.x--;
				matrixPosition.y--;
				break;
			case MoveDirection.LowerRight:
				matrixPosition.x++;
				matrixPosition.y--;
				break;
		}
		// The cube at the new cell becomes the next hidden child, and the corpse claims that cell
		// as settled right away.
		var cellData = CubeMatrix.Get(matrixPosition.x, matrixPosition.y);
		child = cellData.cube as CubeNormal;
		if (child == null)
		{
			Debug.LogError("Death Child must be Normal Cube");

			Despawn();
			return;
		}

		// マトリクスに死骸を設定
		CubeMatrix.Set(matrixPosition.x, matrixPosition.y, this);
		CubeMatrix.SetSettled(matrixPosition.x, matrixPosition.y, true);
	}

	private void MoveHorizontal(int direction)
	{
		Vector3 first = transform.localPosition;
		Vector3 middle = transform.localPosition;
		Vector3 last = transform.localPosition;

		// Half a cube width, signed by direction; with direction -1 and a width of W the middle
		// point sits at x - W/2, 80 units up, and the end point at x - W.
		float width = (PuzzleSettings.CubeWidth * direction) / 2f;
		middle.x += width;
		middle.y += 80;
		last.x += width * 2;
		Vector3[] path = { first, first, middle, last };

		// Kept so OnCompletedMoveInternal can snap to the exact end point.
		toPosition = last;

		var spline = GetComponent<EffectSpline>();
		// OnCompletedMoveInternal runs when the spline finishes.
		spline.MoveByiTween(path, 1, OnCompletedMoveInternal, 0, iTween.EaseType.easeOutQuad );
	}

	private void MoveLeft()
	{
		MoveHorizontal(-1);
	}

	private void MoveRight()
	{
		MoveHorizontal(1);
	}

	/// <summary>
	/// Rises 40 units past the target at the middle point before settling exactly one cube height
	/// up.
	/// </summary>
	private void MoveUp()
	{
		Vector3 first = transform.localPosition;
		Vector3 middle = transform.localPosition;
		Vector3 last = transform.localPosition;
		middle.y += (PuzzleSettings.CubeHeight + 40);
		last.y += PuzzleSettings.CubeHeight;
		Vector3[] path = { first, first, middle, last };

		toPosition = last;

		var spline = GetComponent<EffectSpline>();
		spline.MoveByiTween(path, 1, OnCompletedMoveInternal, 0, iTween.EaseType.easeOutQuad );
	}

	/// <summary>
	/// Hops 40 units up first, then drops one cube height below the start.
	/// </summary>
	private void MoveBottom()
	{
		Vector3 first = transform.localPosition;
		Vector3 middle = transform.localPosition;
		Vector3 last = transform.localPosition;
		middle.y += 40;
		last.y += -PuzzleSettings.CubeHeight;
		Vector3[] path = { first, first, middle, last };

		toPosition = last;

		var spline = GetComponent<EffectSpline>();
		spline.MoveByiTween(path, 1, OnCompletedMoveInternal, 0, iTween.EaseType.easeOutQuad );
	}

	/// <summary>
	/// Upward diagonal arc: the middle point is half a width across and height + 40 up, the end
	/// point one width across and one height up.
	/// </summary>
	private void MoveUpper(int horizontalDirection)
	{
		Vector3 first = transform.localPosition;
		Vector3 middle = transform.localPosition;
		Vector3 last = transform.localPosition;
		float width = (PuzzleSettings.CubeWidth * horizontalDirection) / 2f;
		float height = PuzzleSettings.CubeHeight;
		middle.x += width;
		middle.y += (height + 40);
		last.x += width * 2;
		last.y += height;
		Vector3[] path = { first, first, middle, last };

		toPosition = last;

		var spline = GetComponent<EffectSpline>();
		spline.MoveByiTween(path, 1, OnCompletedMoveInternal, 0, iTween.EaseType.easeOutQuad );
	}

	private void MoveUpperLeft()
	{
		MoveUpper(-1);
	}

	private void MoveUpperRight()
	{
		MoveUpper(1);
	}

	/// <summary>
	/// Downward diagonal arc: a 40-unit hop at half a width across, ending one width across and one
	/// height down.
	/// </summary>
	private void MoveLower(int horizontalDirection)
	{
		Vector3 first = transform.localPosition;
		Vector3 middle = transform.localPosition;
		Vector3 last = transform.localPosition;
		float width = (PuzzleSettings.CubeWidth * horizontalDirection) / 2f;
		float height = PuzzleSettings.CubeHeight;
		middle.x += width;
		middle.y += 40;
		last.x += width * 2;
		last.y -= height;
		Vector3[] path = { first, first, middle, last };

		toPosition = last;

		var spline = GetComponent<EffectSpline>();
		spline.MoveByiTween(path, 1, OnCompletedMoveInternal, 0, iTween.EaseType.easeOutQuad );
	}

	private void MoveLowerLeft()
	{
		MoveLower(-1);
	}

	private void MoveLowerRight()
	{
		MoveLower(1);
	}

	// 移動完了（GimmickDeath内部版）
	private void OnCompletedMoveInternal()
	{
		// EffectSplineが誤差が出るので正しい位置に再設定
		transform.localPosition = toPosition;

		// ゾンビの子が見えないように少し奥に移動
		transform.localPosition = new Vector3( transform.localPosition.x, transform.localPosition.y, -30 );


		// アイドリングモーションもセットで入れ直し
		Idle();

        // 1フレーム遅延して完了
        StartCoroutine( DelayCompletedMove() );
	}
    /// <summary>
    /// Waits one frame before decrementing moveCount, so WithinMove stays true through the frame in
    /// which the corpse is snapped into place and starts idling again.
    /// </summary>
    private IEnumerator DelayCompletedMove()
	{
		yield return null;

		OnCompletedMove();
	}

	// 死骸の移動方向を決める
	// kanni Find shortest path algorithm...
	private MoveDirection DecideMoveDirection()
	{
		//------------------------------------
		// 通常キューブを探す
		//------------------------------------
		List<MoveDirection> checkDirections = new List<MoveDirection>()
		{
			MoveDirection.UpperLeft,
			MoveDirection.UpperRight,
			MoveDirection.LowerLeft,
			MoveDirection.LowerRight,
		};

        Teltetor.Utils.InitializeRandomSeed( 0 );

        // Shuffles the four diagonals: each index i swaps with a random j in [0, i], so the order
        // depends only on the seed.
        var random = new System.Random( randomSeed ++ );
		for ( int i = 0; i < checkDirections.Count; i++)
		{
			int j = random.Next( i + 1 );
			MoveDirection temp = checkDirections[ j ];
			checkDirections[ j ] = checkDirections[ i ];
			checkDirections[ i ] = temp;
		}

		// First pass: diagonal neighbours only, and only plain non-zombie normal cubes.
		MoveDirection dir = GetMoveDirection(checkDirections, IsCubeNormal);
		if (dir != MoveDirection.Nop)
		{
			return dir;
		}

		//------------------------------------
		// 特殊キューブを探す
		//------------------------------------
		checkDirections = new List<MoveDirection>()
		{
			MoveDirection.Left,
			MoveDirection.Right,
			MoveDirection.Up,
			MoveDirection.Bottom,

			MoveDirection.UpperLeft,
			MoveDirection.UpperRight,
			MoveDirection.LowerLeft,
			MoveDirection.LowerRight,
		};

		// Second shuffle, with the next seed, this time over all eight directions.
		random = new System.Random(randomSeed++);
		for (int i = 0; i < checkDirections.Count; i++)
		{
			int j = random.Next(i + 1);
			MoveDirection temp = checkDirections[j];
			checkDirections[j] = checkDirections[i];
			checkDirections[i] = temp;
		}

		// The same eight-direction order is tried against three tests in turn: plain normal cube,
		// then an Area, Cross or Color cube, then a zombie normal cube. E.g. if no neighbour is a
		// plain cube and only the Left one is a Cross cube, Left wins.
		dir = GetMoveDirection(checkDirections, IsCubeNormal);
		if (dir != MoveDirection.Nop)
		{
			return dir;
		}

		dir = GetMoveDirection(checkDirections, IsCubeSpecial);
		if (dir != MoveDirection.Nop)
		{
			return dir;
		}

		dir = GetMoveDirection(checkDirections, IsCubeZombie);
		if (dir != MoveDirection.Nop)
		{
			return dir;
		}

		// 特殊キューブも見つからない時は動かない
		return MoveDirection.Nop;
	}

	/// <summary>
	/// Returns the first direction, in list order, whose neighbouring cell passes checkAction, or
	/// Nop if none does; matrixPosition itself is not changed.
	/// </summary>
	private MoveDirection GetMoveDirection(List<MoveDirection> checkDirections, System.Func<CubePosition, bool> checkAction)
	{
		foreach (MoveDirection direction in checkDirections)
		{
			// A fresh copy for each direction, so the offsets never add up across iterations.
			CubePosition cubePosition = new CubePosition(matrixPosition);

			switch (direction)
			{
				case MoveDirection.Left:
					cubePosition.x--;
					break;
				case MoveDirection.Right:
					cubePosition.x++;
					break;
				case MoveDirection.Up:
					cubePosition.y++;
					break;
				case MoveDirection.Bottom:
					cubePosition.y--;
					break;
				case MoveDirection.UpperLeft:
					cubePosition.x--;
					cubePosition.y++;
					break;
				case MoveDirection.UpperRight:
					cubePosition.x++;
					cubePosition.y++;
					break;
				case MoveDirection.LowerLeft:
					cubePosition.x--;
					cubePosition.y--;
					break;
				case MoveDirection.LowerRight:
					cubePosition.x++;
					cubePosition.y--;
					break;
			}

			// 指定条件と一致した時は方向をもどす
			if (checkAction(cubePosition))
			{
				return direction;
			}
		}

		// 一致しないときは
		return MoveDirection.Nop;
	}

	/// <summary>
	/// True only for a CubeNormal whose type is Normal and that is not a zombie; empty cells,
	/// gimmick-typed cubes and other cube classes all fail.
	/// </summary>
	private bool IsCubeNormal(CubePosition position)
	{
		var data = CubeMatrix.Get(position.x, position.y);
		if (data == null)
		{
			return false;
		}

		var normal = data.cube as CubeNormal;
		if (normal == null)
		{
			return false;
		}

		if (normal.type != CubeType.Normal)
		{
			return false;
		}

		if (normal.isZombie != false)
		{
			return false;
		}

		return true;
	}
	/// <summary>
	/// True for CubeNormal objects of type Area, Cross or Color; there is no zombie check here.
	/// </summary>
	private bool IsCubeSpecial(CubePosition position)
	{
		var data = CubeMatrix.Get(position.x, position.y);
		if (data == null)
		{
			return false;
		}

		var normal = data.cube as CubeNormal;
		if (normal == null)
		{
			return false;
		}


		switch (normal.type)
		{
			case CubeType.Area:
			case CubeType.Cross:
			case CubeType.Color:
				break;
			default:
				return false;
		}


		return true;
	}
	/// <summary>
	/// Same as IsCubeNormal, except that isZombie must be true.
	/// </summary>
	private bool IsCubeZombie(CubePosition position)
	{
		var data = CubeMatrix.Get(position.x, position.y);
		if (data == null)
		{
			return false;
		}

		var normal = data.cube as CubeNormal;
		if (normal == null)
		{
			return false;
		}

		if (normal.type != CubeType.Normal)
		{
			return false;
		}

		if (normal.isZombie == false)
		{
			return false;
		}


		return true;
	}

	void OnRelease(int releaseCount)
	{
        // Acts only once the release count has reached zero or below.
        if (releaseCount <= 0)
        {
            // 制御から削除
            Remove(this);

            // 一緒に集計が行われないように死骸を優先してセットする
            // マトリクスから削除
            child.EnableJailCellChild(false);
            // The cell goes back to the child, unsettled, before the destroy effect starts.
            CubeMatrix.Set(matrixPosition.x, matrixPosition.y, child);
            CubeMatrix.SetSettled(matrixPosition.x, matrixPosition.y, false);

            ScaleUpByDestroy();
        }
	}

	void ScaleUpByDestroy()
	{
        Audio.PlaySE(AudioClips.Find("SE_P_50"));

        var deathTk2D = deathSprite.GetComponent<tk2dExtention>();

        // Scales the corpse sprite from 1 to 1.5, then starts the destroy effect.
        deathTk2D.LeanTweenScale( 1, 1.5f, 0.15f ).setOnComplete( StartDestroyDirection );
	}

	private void StartDestroyDirection()
    {
        releasableGimmick.SetTK2DSprite( deathSprite.GetComponent<tk2dSprite>() );

        // The destroy effect uses the corpse sprite and calls Despawn when it ends.
        releasableGimmick.StartDestroyDirection(Despawn, matrixPosition);
	}

	void OnDestroy()
	{
		// Clears the whole shared list, not just this corpse, so destroying any one instance
		// empties it for all of them.
		gimmicks.Clear();
		EventChannel.inGameEventReceiver -= ReceiveInGameEvent;
	}

	// 制御に追加
	private static void Add(GimmickDeath gimmick)
	{
		gimmicks.Add(gimmick);
	}

	// 制御から削除
	private static void Remove(GimmickDeath gimmick)
	{
		gimmicks.Remove(gimmick);
	}

	// 存在しているか
	public static bool Exists()
	{
		// True while at least one corpse is registered.
		if (gimmicks.Count > 0)
		{
			return true;
		}

		return false;
	}

	// キューブ全部の移動方向を決定して制御下のキューブを移動
	private static int moveCount;
	public static void Move()
	{
		// 「移動中」にする
		moveCount = gimmicks.Count;
		if (moveCount <= 0)
		{
			return;
		}

		// A copy, as a corpse that fails its child check leaves the list in Despawn.
		foreach (GimmickDeath gimmick in gimmicks.ToArray())
		{
			gimmick.DecideMove();
		}

		// Sent as soon as every direction has been decided; the arcs may still be animating, which
		// WithinMove reports.
		EventChannel.SendNotification(PuzzleEvent.OnCompletedMoveGimmickDeath, null);
	}

	// 移動完了
	// 「移動中」から外す
	private static void OnCompletedMove()
	{
		// Decremented once for each finished move, either from a Nop in DecideMove or from
		// DelayCompletedMove.
		moveCount--;
	}

	// 移動完了したか
	public static bool WithinMove()
	{
		if (moveCount <= 0)
		{
			return false;
		}

		return true;
	}

	// (x, y)の座標と一致しているか
	public static bool ComparePosition(int x, int y)
	{
		// True if any registered corpse currently stands at (x, y).
		if (gimmicks.Find((GimmickDeath data) =>
        {
            return (data.matrixPosition.x == x && data.matrixPosition.y == y);
        }) == null)
		{
			return false;
		}

		return true;
	}
}

using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// キューブ降下監視。
/// CubeのX座標ごとに別インスタンスがつくられる。
/// </summary>
public class CubeFallObserver
{
    /// <summary>
    /// Pairs a cube with the slot it is falling to.
    /// </summary>
    public class Data
    {
        public CubeNormal cube;

		public CubePosition	fallPosition;

        public Data( CubeNormal cube, CubePosition fallPosition )
        {
            this.cube = cube;
			this.fallPosition = fallPosition;
        }
    }

	/// <summary>
	/// 降下開始したCube群。
	/// </summary>
	public List<CubeBase> startFallCubes;

	//降下完了したCubeをストック。
	private List<CubeBase> fallCompleteCubes;
	
	//降下が終了するまでのカウント。
    private int fallAmount;

    private bool isRunning;
	
	public Action<CubeFallObserver> onCompleteFall;

	#region PROPERTY

    public int fallPositionX
    {
        get; private set;
    }

	public int newCubeCount
	{
		get; private set;
	}

    public List<CubeBase> fallCubes
    {
        get; private set;
    }

	#endregion

	#region CONSTRUCTOR

	/// <summary>
	/// Initializes a new instance of the <see cref="CubeFallObserver"/> class.
	/// </summary>
	/// <param name="x">The x coordinate.</param>
	public CubeFallObserver(int x)
	{
		fallCubes = new List<CubeBase> ();
		fallCompleteCubes = new List<CubeBase> ();

        this.fallPositionX = x;
	}

	#endregion

	/// <summary>
	/// 降下監視を止める。
	/// </summary>
	public void Stop()
	{
		isRunning = false;
	}

	/// <summary>
	/// 与えられたX座標と、現在の監視しているX座標を調べる。
	/// </summary>
	/// <returns><c>true</c>, if run was ised, <c>false</c> otherwise.</returns>
	/// <param name="x">The x coordinate.</param>
	public bool IsRun(int x)
	{
		return fallPositionX == x;
	}

	/// <summary>
	/// Skips cubes that are already falling or already tracked, so the same cube is never started
	/// twice when Fall events overlap.
	/// </summary>
	public void StartFall( List<CubeBase> startFallCubes , Action<CubeFallObserver> onCompleteFall )
	{
		isRunning = true;

		// 重複降下防止。
		// FallStartイベント＆Fallイベント
		List<CubeBase> willFallCubes = new List<CubeBase>();
		foreach( CubeBase cube in startFallCubes ) 
		{
			CubeNormal normal = cube as CubeNormal;
			// Assumes every cube passed in is a CubeNormal; any other type makes normal null here.
			if( normal.withinFall ) 
			{
				continue;
			}
			// 既に降下中か調べる。
			CubeBase found = this.fallCubes.Find(
			                    (CubeBase data) => 
			                    {
						            return data == cube;
					            });

			if( found != null )
			{
				continue;
			}
			willFallCubes.Add(cube);
		}

		// Fallの対象となるCubeを格納。
		this.fallCubes.AddRange(willFallCubes);

		// コールバックを登録。
		this.onCompleteFall = onCompleteFall;

		// The coroutine runs on a shared proxy because this class is not a MonoBehaviour.
		SingletonMonoBehaviour<CoroutineProxy>.Instance.StartCoroutine(StartFall(willFallCubes));
	}

	public IEnumerator StartFall(List<CubeBase> startFallCubes)
	{
		int loop = 0;
		while(loop < startFallCubes.Count)
		{
            // Starts each cube 0.02s after the previous one, so a column of five begins over 0.1s.
            yield return new WaitForSeconds(0.02f);
            // 落下開始。
            CubeNormal cube = startFallCubes[loop] as CubeNormal;
            // Taken off before it is added, so a cube that falls again in a later run holds it once.
            cube.onCompletedFall -= OnCompleteFall;
            cube.onCompletedFall += OnCompleteFall;
            cube.InitialFall();
			loop++;
		}
	}

	/// <summary>
	/// すべてのCube fallAmount分の処理がが完了したことを得る
	/// </summary>
	/// <param name="fallCompleteCube">Fall complete cube.</param>
	public void OnCompleteFall(CubeBase fallCompleteCube)
	{
        fallCubes.Remove(fallCompleteCube);
        
		// 落下完了してないCubeが0個になるまでスルー。
		CubeMatrix.Lock( fallCompleteCube.matrixPosition.x, fallCompleteCube.matrixPosition.y, false );
        if (!fallCompleteCubes.Contains(fallCompleteCube))
        {
            fallCompleteCubes.Add(fallCompleteCube);
        }
        // Match checks and the callback wait until the last cube in this batch has landed.
        if (fallCubes.Count != 0)
        {
            return;
        }

        // After Stop, cubes still land and the callback still fires, but no match check is made.
        if (isRunning)
        {
            DetectMatch();
        }

        if (onCompleteFall != null)
		{
			// CubeFallManagerからCallback。
			onCompleteFall(this);
			// Cleared so the callback fires only once for each StartFall.
			onCompleteFall = null;
		}

        fallCompleteCubes.Clear();
	}

	/// <summary>
	/// Detects the match.
	/// </summary>
	public void DetectMatch()
	{
		foreach( CubeBase cube in fallCompleteCubes )
		{
			List<CubeMatrix.Data> matched = CubeMatrix.DetectMatch(cube.matrixPosition.x, cube.matrixPosition.y);
			if( matched.Count > 0 )
			{
				PuzzleEventData.Matched data = new PuzzleEventData.Matched();
				data.cubeList = matched;
				EventChannel.SendNotification( PuzzleEvent.Matched, data );
			}
		}
	}
}

/*
 * Singleton that drives the board from removal to the next turn. A Removed event gathers the
 * removed positions and, unless a special cube is still acting or a match is in progress, asks
 * every cube to DecideAction, requests new cubes for columns left empty, and switches the
 * per-frame updator to WaitStable. WaitStable polls every fifth frame until CubeManager is stable
 * and then starts the match check, and the last cube in fallList to finish falling can start it
 * too. WaitAndCheckMatchCoroutine waits 0.3 s, sends Matched events for any chains, and when none
 * are found either shuffles a board with no possible move or arms the deploy-completed handler to
 * start the next turn. startedInGame holds the check back until a user input has ended.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class CubeFallManager : SingletonMonoBehaviour<CubeFallManager>
{
	/// <summary>
	/// Set on each Removed event and cleared only when a check finds no match; read through the
	/// static WithinMatch.
	/// </summary>
	private bool withinMatch;

	private List<CubeNormal> 					fallList = new List<CubeNormal>();

	/// <summary>
	/// Positions stay here across Removed events that leave early and are cleared only once they
	/// are processed.
	/// </summary>
	private List<CubePosition>					removePositionList = new List<CubePosition>();

	private bool								startedInGame;

    public static bool WithinMatch
    {
        get
        {
            return CubeFallManager.Instance.withinMatch;
        }
    }

	/// <summary>
	/// Captured on InGameEvent.Start and indexed [row, column]; the Removed handler relies on it
	/// being set by then.
	/// </summary>
	private CubeMatrix.Data[,]					cubeMatrix;

	/// <summary>
	/// Called every frame; it holds either Nop or WaitStable.
	/// </summary>
	private Action 								updator;

	#region MONO_BEHAVIOUR

	void Start()
	{
		EventChannel.puzzleEventReceiver += ReceivePuzzleEvent;
		EventChannel.inGameEventReceiver += ReceiveInGameEvent;

		this.startedInGame = false;
		this.updator = Nop;
	}

	void Update()
	{
		this.updator();
	}

	void OnDestroy()
	{
		// Unsubscribes so the shared channels do not call into a destroyed instance.
		EventChannel.puzzleEventReceiver -= ReceivePuzzleEvent;
		EventChannel.inGameEventReceiver -= ReceiveInGameEvent;
	}

	#endregion

	#region EventReceiver

	public void ReceiveInGameEvent(InGameEvent eventId, object data)
	{
		switch (eventId) 
		{
		case InGameEvent.Start:
			this.cubeMatrix = CubeMatrix.GetAll();
			break;

		case InGameEvent.UserInputEnd:
			// The first end of user input enables match checks, and Continue disables them until
			// the next input ends.
			if( !startedInGame )
			{
				startedInGame = true;
			}
			break;
		case InGameEvent.Continue:
			startedInGame = false;
			break;
        }
	}

	public void ReceivePuzzleEvent(PuzzleEvent eventId, object data)
	{
        switch( eventId )
        {
            case PuzzleEvent.Removed:
            {

				this.withinMatch = true;
				PuzzleEventData.Removed removed = data as PuzzleEventData.Removed;
                this.removePositionList.AddRange( removed.removedPosition );

				if( this.removePositionList == null )
				{
					break;
				}

				// These early exits keep the positions in the list, so they are handled with a
				// later Removed event.
				if( CubeManager.ExistsAffectingSpecialCube() )
				{
					break;
				}

				if (CubeMatchController.WithinMatch)
				{
					break;
				}
                // Counts removals per column, e.g. removals at (2,0), (2,1) and (4,3) give {2: 2,
                // 4: 1}; only the keys are used below.
                Dictionary<int, int> usedColumnList = new Dictionary<int, int>();

				// fall カラムの部分にUpdateを呼んで、降下を計算してもらう。
				foreach( CubePosition position in removePositionList )
				{
                    if (!usedColumnList.ContainsKey(position.x))
                    {
                        usedColumnList.Add(position.x, 0);
                    }

                    usedColumnList[position.x]++;
				}

				removePositionList.Clear();

				for( int x = 0 ; x < PuzzleSettings.CountColumn ; x++ )
				{
					for( int y = 0 ; y < PuzzleSettings.CountRow ; y++ )
					{
						CubeMatrix.Data cubeData = this.cubeMatrix[y, x];
						if( cubeData.cube != null )
						{
							cubeData.cube.DecideAction();
						}
					}
				}

                // 生成を促進する。
                foreach (KeyValuePair<int, int> key in usedColumnList)
                {
                    // Only a column with no cubes gets new cubes here; other columns are handled
                    // through DecideAction.
                    if (CubeMatrix.IsEmptyColumn(key.Key))
                    {
                        PuzzleCreator.CreateNewCubes(key.Key);
                    }
                }

                // Clears any pending turn start so a turn cannot begin while the board is still
                // resolving.
                FieldBaseAlly.GetInstance().ClearDeployCompletedHandler();

                this.updator = this.WaitStable;
            }

                break;

            case PuzzleEvent.Fall:
			{
				// Unlike the Removed path, this reads a fresh matrix from CubeMatrix instead of
				// the cached one.
				CubeMatrix.Data[,] matrix = CubeMatrix.GetAll();
				for( int x = 0 ; x < PuzzleSettings.CountColumn ; x++ )
				{
					for( int y = 0 ; y < PuzzleSettings.CountRow ; y++ )
					{
						CubeMatrix.Data cubeData = matrix[y, x];
						if( cubeData.cube != null )
						{
							cubeData.cube.DecideAction();
						}
					}
				}
			}
				break;
		}
	}

	#endregion

	/// <summary>
	/// Nop this instance.
	/// </summary>
	private void Nop()
	{
	}

	private void WaitStable()
	{
		// Runs the stability test only on frames whose count is a multiple of 5.
		if (Time.frameCount % 5 != 0)return;
		if (CubeManager.IsStable())
		{
			this.updator = Nop;
			CubeFallManager.Instance.StartCoroutine("WaitAndCheckMatch");
		}
	}

	/// <summary>
	/// CubeをFallに追加する。
	/// </summary>
	/// <param name="cube">Cube.</param>
	public static void Add(CubeNormal cube)
	{
		// A cube already in the list is ignored, so its completion handler is attached only once.
		if( CubeFallManager.Instance.fallList.Find( new Predicate<CubeNormal>( 
		                                                    (CubeNormal data) =>
		                                                    {
															    return data == cube;
		                                                    })) != null )
		{
			return;
		}
		CubeFallManager.Instance.fallList.Add(cube);
		cube.onCompletedFall += OnCompletedFall;
	}

	/// <summary>
	/// Raises the completed fall event.
	/// </summary>
	/// <param name="fallCompletedCube">Fall completed cube.</param>
	public static void OnCompletedFall(CubeBase fallCompletedCube)
	{
		// このRemoveはイベントのトリガーによって呼ばれているので最後にしないとエラーになる。
		CubeFallManager.Instance.fallList.Remove (fallCompletedCube as CubeNormal);


		// The check starts only when the last falling cube finishes and the board is also stable.
		if( CubeFallManager.Instance.fallList.Count <= 0 
			&& CubeManager.IsStable() )
		{
			CubeFallManager.Instance.WaitAndCheckMatch();
		}
	}

	/// <summary>
	/// Waits and checks the match.
	/// </summary>
	public void WaitAndCheckMatch()
	{
		// RemovedイベントでWaitAndCheckMatch()しているので、ここで再度動いているWaitAndCheckMatchCoroutineを止めないと２個実行される羽目になる。
		StopAllCoroutines();
		// Because all coroutines are stopped first, calling this repeatedly restarts the 0.3 s
		// wait rather than stacking checks.
		StartCoroutine("WaitAndCheckMatchCoroutine");
	}

	/// <summary>
	/// Checks the match all.
	/// </summary>
	public static void CheckMatchAll()
	{
		CubeFallManager.Instance.WaitAndCheckMatch();
	}

	/// <summary>
	/// マッチ判定をする。
	/// </summary>
	/// <returns><c>true</c>, if match all was detected, <c>false</c> otherwise.</returns>
	private bool DetectMatchAll()
	{
		bool matched = false;

		CubeMatrix.Data[,] copy = CubeMatrix.GetAll();

		for( int y = 0; y < PuzzleSettings.CountRow; y++ )
		{
			for( int x = 0; x < PuzzleSettings.CountColumn; x++ )
			{
                CubeNormal cube = copy[y, x].cube as CubeNormal;
                if( cube == null ) 
				{
					continue;
				}
				
				// Cubes with an Invalid color are never a starting point for a chain.
				if( cube.color == CubeColor.Invalid )
				{
					continue;
				}
				
                List<CubeMatrix.Data> listMatch = CubeMatrix.DetectChainMatch(cube.matrixPosition.x, cube.matrixPosition.y); 

                // One Matched event is sent for each starting cell that yields a non-empty chain.
                if( listMatch.Count > 0 )
                {
					PuzzleEventData.Matched matchedData = new PuzzleEventData.Matched();
					matchedData.cubeList = listMatch;
					EventChannel.SendNotification(PuzzleEvent.Matched, matchedData);
					matched = true;
				}
			}
		}

		return matched;
	}

	/// <summary>
	/// Waits the and check match coroutine.
	/// </summary>
	/// <returns>The and check match coroutine.</returns>
	private IEnumerator WaitAndCheckMatchCoroutine()
	{
		yield return new WaitForSeconds(0.3f);

		// シャッフルを実行中だから何もしない。
		if( CubeShuffle.withinShuffle )
		{
			Debug.Log("shuffle process executing.");
			yield break;
		}

		if( !startedInGame )
		{
			yield break;
		}

		bool match = false;

		// Cubes still falling or an unstable board send the flow back to polling instead of
		// checking now.
		if (fallList.Count > 0 || !CubeManager.IsStable())
		{
			ResetWaitStable();
			yield break;
		}

		// マッチ判定。
		match = DetectMatchAll ();

		// マッチしていない。
		if (!match)
		{
			this.withinMatch = false;

			// この時点でマッチするキューブ列を持っていないならシャッフルが必要。
			List<CubeMatrix.Data> matchList = HintObserver.Instance.CheckMatch( CubeColor.Invalid, false );
			// A null list from HintObserver means there is no possible move, which calls for a
			// shuffle.
			if( matchList == null )
			{
				// 降下中でないことを確認する。
				bool canShuffle = true;
				yield return StartCoroutine("WaitFrameAndCheckStable");
				if (!CubeManager.IsStable())
				{
					canShuffle = false;
				}
			
				// No shuffle during the last bonus or on an unstable board; in that case the flow
				// falls through and arms the turn start. After a shuffle WaitAndCheckMatch runs
				// again.
				if( canShuffle && ! LastBonus.withinLastBonus)
				{
					// シャッフル実行。
					CubeShuffle.Shuffle(WaitAndCheckMatch);
					yield break;
				}
			}
			else
			{
				yield return StartCoroutine("WaitFrameAndCheckStable");
				if (!CubeManager.IsStable())
				{
					Debug.LogError("wait false");
					// 降下中の場合はWaitingAndCheckMatchをする必要がある。
					ResetWaitStable();
					yield break;
				}
			}

			// In puzzle debug mode the turn never starts from here.
			if( !TurnManager.Instance.puzzleDebug  
			   && this.startedInGame )
			{
				// 待ち状態になっていた場合のみ、Stateの変更が実行される。
				FieldBaseAlly.GetInstance().SetDeployCompletedHandler( () => 
				                                                      {
                    // 待ち状態になっていた場合のみ、Stateの変更が実行される。
					TurnManager.StartTurn();
				});
			}
		}
		else
		{
			ResetWaitStable();
		}
	}

	private IEnumerator WaitFrameAndCheckStable()
	{
		// Yields for at most 15 frames and ends early on the first unstable frame, so the caller
		// must test IsStable again.
		for( int i = 0 ; i < 15 ; i++ )
		{
			if( !CubeManager.IsStable() )
			{
				break;
			}
			yield return null;
		}
	}

	private void ResetWaitStable()
	{
		// Polling is rearmed only in the WaitPuzzleStable state; in any other state nothing
		// restarts the check from here.
		if (TurnManager.GetState() == TurnManager.State.WaitPuzzleStable)
		{
			Debug.Log("ReWait Stable");
			FieldBaseAlly.GetInstance().ClearDeployCompletedHandler();
			updator = WaitStable;
		}
	}
}

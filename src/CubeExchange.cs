/*
 * Swaps two CubeNormal pieces and resolves the swap once both have finished moving. Run calls
 * Exchange, which writes the cubes into each other's cells in CubeMatrix and checks both cells for
 * matches; with no match the matrix is restored and undo is set, otherwise Matched notifications
 * are sent at once. AffectColorBomb is the path for a swap involving a color bomb: it locks both
 * cells and sends one Matched event for the bomb cell only after both moves end. Both paths count
 * move completions in completeMoveCount, which starts at zero and is never reset, so one instance
 * serves one swap.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CubeExchange
{
	private CubeNormal cube1;
	private CubeNormal cube2;

	private Action<CubeExchange> 			onComplete;

	private bool							undo;

	private PuzzleEventData.Matched			matched1;
	
	private PuzzleEventData.Matched			matched2;
	
	private PuzzleEventData.Matched			matchedColorBomb;

	private int								completeMoveCount;

	private PuzzleDirection 				direction;

	private CubeNormal 						colorBomb;

	private CubeNormal 						affectColorCube;

	public CubeExchange(CubeNormal cube1, CubeNormal cube2, PuzzleDirection direction , Action<CubeExchange> onComplete)
	{
		this.cube1 		= cube1;
		this.cube2 		= cube2;
		this.onComplete = onComplete;
		this.completeMoveCount = 0;
		this.direction = direction;
	}

	public void Run()
	{
		Exchange();
	}
	
	/// <summary>
	/// Affects the color bomb.
	/// </summary>
	public void AffectColorBomb()
	{
		// Two color bombs swapped together only animate and then undo; no lock is taken and no
		// event is sent.
		if( this.cube1.type == CubeType.Color 
		   && this.cube2.type == CubeType.Color )
		{
			this.undo = true;
		}
		else
		{
			this.undo = false;

			if( this.cube1.type == CubeType.Color )
			{
				this.colorBomb 		= this.cube1;
				this.affectColorCube 		= this.cube2;
			}
			else
			{
				this.colorBomb		= this.cube2;
				this.affectColorCube		= this.cube1;
			}

			// The partner cube's color goes into a static field on CubeSpecialColor, so a later
			// color-bomb swap overwrites it.
			CubeSpecialColor.removeColor = this.affectColorCube.color;

			CubeMatrix.Lock(this.cube1.matrixPosition.x, this.cube1.matrixPosition.y, true);
			CubeMatrix.Lock(this.cube2.matrixPosition.x, this.cube2.matrixPosition.y, true);

			this.matchedColorBomb = new PuzzleEventData.Matched();
			List<CubeMatrix.Data> matched = new List<CubeMatrix.Data>();
			matched.Add(CubeMatrix.Get(this.colorBomb.matrixPosition.x, this.colorBomb.matrixPosition.y));
			
			this.matchedColorBomb.cubeList = matched;
		}
		
		// Copies are taken before moving, so each cube targets the other's original cell.
		CubePosition currentPositionCube1 = new CubePosition(this.cube1.matrixPosition); 
		CubePosition currentPositionCube2 = new CubePosition(this.cube2.matrixPosition); 
		
		this.cube1.Move(currentPositionCube2, OnCompleteMoveColorBomb);
		this.cube2.Move(currentPositionCube1, OnCompleteMoveColorBomb);
	}

	/// <summary>
	/// Exchange this instance.
	/// </summary>
	public void Exchange()
	{
		// Positions are copied before the matrix is changed, so both targets stay the original
		// cells whatever Set does to the cubes.
		CubePosition currentPositionCube1 = new CubePosition(this.cube1.matrixPosition); 
		CubePosition currentPositionCube2 = new CubePosition(this.cube2.matrixPosition); 
		
		// The swap is written into the matrix first so DetectMatch sees the board as it would be
		// after the move.
		CubeMatrix.Set(currentPositionCube2.x, currentPositionCube2.y, this.cube1);
		CubeMatrix.Set(currentPositionCube1.x, currentPositionCube1.y, this.cube2);

		List<CubeMatrix.Data> matchedCube1 = CubeMatrix.DetectMatch(currentPositionCube2.x, currentPositionCube2.y, direction:direction);
		List<CubeMatrix.Data> matchedCube2 = CubeMatrix.DetectMatch(currentPositionCube1.x, currentPositionCube1.y, direction:direction);

		// Neither cell matches: the matrix is put back, and after both cubes finish their move
		// Undo is called on each.
		if(matchedCube1.Count <= 0 && matchedCube2.Count <= 0)
		{
			CubeMatrix.Set(currentPositionCube1.x, currentPositionCube1.y, this.cube1);
			CubeMatrix.Set(currentPositionCube2.x, currentPositionCube2.y, this.cube2);

			undo = true;
		}
		else
		{
            if( matchedCube1.Count >= 0 )
            {
				this.matched1 = new PuzzleEventData.Matched();
				// The trigger is read back from the matrix at the new cell, which now holds cube1;
				// the cast gives null if that cube is not a CubeNormal.
				CubeMatrix.Data data1 = CubeMatrix.Get (currentPositionCube2.x, currentPositionCube2.y);
				this.matched1.triggerCube = data1.cube as CubeNormal;
				this.matched1.cubeList 	= matchedCube1;
				this.matched1.delay 	= 0.1f;
				this.matched1.isUserOperation	= true;
            }

            if( matchedCube2.Count >= 0 )
            {
				this.matched2 = new PuzzleEventData.Matched();
				CubeMatrix.Data data2 = CubeMatrix.Get (currentPositionCube1.x, currentPositionCube1.y);
				this.matched2.triggerCube = data2.cube as CubeNormal;
				this.matched2.cubeList 	= matchedCube2;
				this.matched2.delay 	= 0.1f;
				this.matched2.isUserOperation	= true;
            }
            
            // Current positions are updated only on the matched path.
            this.cube1.SetCurrentPosition(currentPositionCube2);
            this.cube2.SetCurrentPosition(currentPositionCube1);
            
            if( this.matched1 != null )
            {
            	EventChannel.SendNotification(PuzzleEvent.Matched, this.matched1);
            }
            if( this.matched2 != null )
            {
            	EventChannel.SendNotification(PuzzleEvent.Matched, this.matched2);
            }

			undo = false;
		}
		
		this.cube1.Move(currentPositionCube2, OnCompleteExchange);
		this.cube2.Move(currentPositionCube1, OnCompleteExchange);
	}

	private void Undo()
	{
		Audio.PlaySE(AudioClips.Find("SE_P_04"));
		this.cube1.Undo();
		this.cube2.Undo();
	}

	/// <summary>
	/// Raises the complete exchange event.
	/// </summary>
	public void OnCompleteExchange()
	{
		// Each cube's move calls this once; with the first call the count is 1 and it returns,
		// with the second it is 2 and the swap is resolved.
		this.completeMoveCount++;
		// 移動も成功。
		if( this.completeMoveCount < 2)
		{
			return;
		}

		if( this.undo )
		{
			this.Undo();
		}
		else
		{
			this.cube1.Exchanged();
			this.cube2.Exchanged();
		}

		// onComplete runs once per swap, for both the undo and the matched outcome.
		this.onComplete(this);
	}

	public void OnCompleteMoveColorBomb()
	{
		this.completeMoveCount++;
		
		// 移動も成功。
		if( this.completeMoveCount < 2)
		{
			return;
		}

		// Cells are unlocked before Undo or Exchanged runs, so they can take part in play again.
		CubeMatrix.Lock(this.cube1.matrixPosition.x, this.cube1.matrixPosition.y, false);
		CubeMatrix.Lock(this.cube2.matrixPosition.x, this.cube2.matrixPosition.y, false);

		if( this.undo )
		{
			this.Undo();
		}
		else
		{
			this.cube1.Exchanged();
			this.cube2.Exchanged();
			EventChannel.SendNotification(PuzzleEvent.Matched, this.matchedColorBomb);
		}

		this.onComplete(this);
	}
}

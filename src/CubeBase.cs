using UnityEngine;
using System;

/// <summary>
/// Pooled puzzle piece holding its board slot, its on-screen slot and its colour; Spawn resets
/// per-use state because instances are reused.
/// </summary>
public class CubeBase : PoolBehaviour
{
	public CubeType type;

	public CubePosition matrixPosition
	{
		get; private set;
	}
	public CubePosition currentPosition
	{
		get; protected set;
	}
	public CubeColor color{ get; protected set; }

	public string id{ get; protected set; }

	public bool dontDestroy;

	public bool isDestroy{ get; protected set; }

	public ReleasableGimmick releasableGimmick{ get; set; }

	public CubeMatrix.Type matrixType{ get; protected set; }

	/// <summary>
	/// Awake this instance.
	/// </summary>
	protected void Awake()
	{
	}
	
	/// <summary>
	/// Spawn the specified localPosition and parent.
	/// </summary>
	/// <param name="localPosition">Local position.</param>
	/// <param name="parent">Parent.</param>
	public override void Spawn(Vector3 localPosition, Transform parent = null)
	{
		base.Spawn(localPosition, parent);
		// A fresh id on every spawn, so a reused instance is never mistaken for the piece it was
		// before.
		this.id = Guid.NewGuid().ToString();
		// Pooled instances keep field values, so flags from the previous use must be cleared here.
		this.dontDestroy = false;
		this.releasableGimmick = null;
	}
	
	/// <summary>
	/// Despawn this instance.
	/// </summary>
	public override void Despawn()
	{
		base.Despawn();
	}
	
	/// <summary>
	/// 色を取得する.
	/// </summary>
	/// <returns>The cube color.</returns>
	public CubeColor GetCubeColor()
	{
		return this.color;
	}
	
	/// <summary>
	/// 色を設定する.
	/// </summary>
	/// <param name="color">Color.</param>
	public void SetColor(CubeColor color)
	{
		this.color = color;
	}

	public void SetMatrixPosition(CubePosition matrixPosition)
	{
		// Stores a copy so later changes to the caller's position object do not move this cube.
		this.matrixPosition = new CubePosition(matrixPosition);
	}

	public void SetCurrentPosition(CubePosition currentPosition)
	{
		// Copied for the same reason as the board slot: the caller's object stays independent.
		this.currentPosition = new CubePosition(currentPosition);
	}

	/// <summary>
	/// パズル上の配置場所を取得する.
	/// </summary>
	/// <returns>The position.</returns>
	public CubePosition GetPosition()
	{
		return this.matrixPosition;
	}

	/// <summary>
	/// パズルイベントを受信する.
	/// </summary>
	/// <param name="eventId">Event identifier.</param>
	/// <param name="eventData">Event data.</param>
	protected void ReceivePuzzleFallEvent(PuzzleEvent eventId, object eventData)
	{
		switch (eventId) 
		{
		case PuzzleEvent.Fall:
			DecideAction();
			break;
		}
	}
	
	public virtual void DecideAction()
	{
		CheckUpperCube();
	}

	/// <summary>
	/// チェック上のCubeが消されつつあり、このCubeとの間に無いなら降下生成を促す。
	/// </summary>
	protected void CheckUpperCube()
	{
		// Row y+1 is the slot directly above; a null result means this cube is at the top edge and
		// nothing is done.
		CubeMatrix.Data upperData = CubeMatrix.Get(this.matrixPosition.x, this.matrixPosition.y + 1);
		if( upperData != null 
		   && upperData.removed )
		{
			// Walks upward until a removed top slot is found, which needs new cubes, or a live
			// cube is found, which can still fall into the gap.
			for( int i = this.matrixPosition.y + 1 ; i < PuzzleSettings.CountRow ; i++ )
			{
				upperData = CubeMatrix.Get(this.matrixPosition.x, i);
				// Assumes every row below CountRow exists in this column, since upperData is not
				// null-checked here.
				if( upperData.top 
				   && upperData.removed )
				{
					// トップのCubeが潰れたら生成コンプレッサーを開始。
					PuzzleCreator.CreateNewCubes(this.matrixPosition.x);
					break;
				}
				else if( !upperData.removed )
				{
					// 消してない場合は降下させて良い。
					break;
				}
			}
		}
	}
}

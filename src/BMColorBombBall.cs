/*
 * A spinning ball that cycles colors, flies to a random normal cube away from the matrix edge,
 * spirals in on it and turns it into a color cube. Awake hides it and starts the sprite cycle.
 * Start pops it in, spins it and schedules the flight. The flight's iTween oncomplete swaps the
 * per-frame _updator from Nop to RotateAround, which calls ChangeCube after 64 frames to convert
 * the cube, leave a flash and destroy the ball.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BMColorBombBall : MonoBehaviour
{
	tk2dSprite _sprite;
	tk2dExtention _extention;
	CubeNormal _targetCube;
	System.Action _updator;
	int _frameCounter;
	
	/// <summary>
	/// ChangeSprite shows one name every 0.1 s, so a full pass over the five frames takes 0.5 s.
	/// </summary>
	List<string> spriteNames = new List<string>() { "BM_bomball_R", "BM_bomball_G", "BM_bomball_B", "BM_bomball_P", "BM_bomball_Y" };
	
	//--------------------------------------------------------
	void Awake()
	{
		gameObject.SetLayerRecursively( "Puzzle" );
		_frameCounter = 0;
		_updator = Nop;
		_sprite = GetComponent<tk2dSprite>();
		StartCoroutine( ChangeSprite() );
		
		_extention = GetComponent<tk2dExtention>();
		_extention.SetScale( 0 );
		_extention.SetAlpha( 0 );
	}
	
	//--------------------------------------------------------
	void Start()
	{
		_extention.LeanTweenScale( 0, 1, 0.1f );
		_extention.LeanTweenAlpha( 0, 1, 0.1f );
		
		iTween.RotateAdd( gameObject, iTween.Hash(
		"amount", new Vector3( 0, 0, -1800f ),
		"time", 2.4f,
		"easetype" , iTween.EaseType.easeInOutQuad ) );
		
		// Assigning parent keeps the world position, so the local position is recomputed against
		// the anchor before z is forced to the shared depth.
		gameObject.transform.parent = PuzzleObjects.PuzzleAnchor.transform;
		
		var position = gameObject.transform.localPosition;
		position.z = -600;
		gameObject.transform.localPosition = position;
		
		// Cube choice happens in Start, not at spawn, and the same cube is later the orbit pivot
		// and the one converted.
		_targetCube = CubeMatrix.GetRandomNormalCubeExcludeOuterCubes();
		var targetPosition = _targetCube.matrixPosition.ToLocalPosition();
		targetPosition.z = -600;
		targetPosition.x += 35f;
		
		// The move waits 0.86 s and lasts 0.3 s, so orbiting begins about 1.16 s after Start,
		// while the 2.4 s, five-turn spin is still running.
		iTween.MoveTo( gameObject, iTween.Hash(
			"position", targetPosition,
			"time", 0.3f,
			"delay", 0.86f,
			"islocal", true,
			"easetype" , iTween.EaseType.easeInOutQuad,
			"oncomplete", "OnCompletedMove"
		) );
	}
	
	//--------------------------------------------------------
	void Update()
	{
		_updator();
	}
	
	//--------------------------------------------------------
	void Nop()
	{
	}
	
	//--------------------------------------------------------
	void OnCompletedMove()
	{
		_updator = RotateAround;
	}
	
	//--------------------------------------------------------
	void RotateAround()
	{
		transform.localPosition = RotatePointAroundPivot( transform.localPosition, _targetCube.transform.localPosition, Quaternion.Euler( 0, 0, 720.0f * Time.deltaTime ) );
		_frameCounter++;
		
		// The spiral is counted in frames, not seconds: at 60 fps the 64 frames last about 1.07 s
		// and, at 12 degrees a frame, sweep about 768 degrees.
		if( _frameCounter >= 64 )
		{
			_updator = Nop;
			ChangeCube();
		}
	}
	
	public Vector3 RotatePointAroundPivot( Vector3 point, Vector3 pivot, Quaternion angle )
	{
		var direction = point - pivot;
		// The offset from the pivot is divided by 1 + frames/300 on each call, so the ball closes
		// in while it circles: the divisor is 1.0 on the first frame, 1.1 at frame 30 and 1.21 at
		// frame 63.
		direction = direction / ( 1.0f + _frameCounter / 300.0f );
		return angle * direction + pivot;
	}
	
	//--------------------------------------------------------
	void ChangeCube()
	{
		_targetCube.ForceChangeType( CubeType.Color );
		
		var prefab = Resources.Load( "BoostMonster/EffectChangeFlash" ) as GameObject;
		Teltetor.Utils.InstantiateGameObject( prefab, transform.localPosition, transform.parent );
		Destroy( gameObject );
	}
	
	//--------------------------------------------------------
	IEnumerator ChangeSprite()
	{
		int index = 0;
		
		while( true )
		{
			_sprite.SetSprite( spriteNames[ index++ ] );
			
			if( index >= spriteNames.Count )
			{
				index = 0;
			}
			
			yield return new WaitForSeconds( 0.1f );
		}
	}
} // class end

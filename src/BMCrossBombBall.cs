/*
 * A color-cycling ball that picks a random normal cube off the matrix edge, flies to it, circles
 * it while closing in, then makes it a cross cube. Awake hides it and starts the sprite loop.
 * Start scales and fades it in, spins it and schedules the move, whose oncomplete switches
 * _updator from Nop to RotateAround. After 64 orbit frames, ChangeCube converts the cube, spawns a
 * flash and destroys the ball.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BMCrossBombBall : MonoBehaviour
{
	tk2dSprite _sprite;
	tk2dExtention _extention;
	CubeNormal _targetCube;
	System.Action _updator;
	int _frameCounter;
	
	/// <summary>
	/// One name is shown per 0.1 s, so the five frames loop every 0.5 s.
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

		// Setting parent keeps the world position, so localPosition is re-read relative to the
		// anchor before z is set.
		gameObject.transform.parent = PuzzleObjects.PuzzleAnchor.transform;
		
		var position = gameObject.transform.localPosition;
		position.z = -600;
		gameObject.transform.localPosition = position;
		
		// The chosen cube is both the orbit pivot and the cube converted in ChangeCube.
		_targetCube = CubeMatrix.GetRandomNormalCubeExcludeOuterCubes();
		var targetPosition = _targetCube.matrixPosition.ToLocalPosition();
		targetPosition.z = -600;
		targetPosition.x += 35f;
		// The 0.86 s delay plus 0.3 s travel means orbiting starts about 1.16 s after Start,
		// before the 2.4 s spin finishes.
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
		
		// Frame-based cutoff: at 60 fps this is about 1.07 s and, at 12 degrees a frame, about 768
		// degrees of orbit.
		if( _frameCounter >= 64 )
		{
			_updator = Nop;
			ChangeCube();
		}
	}
	
	public Vector3 RotatePointAroundPivot( Vector3 point, Vector3 pivot, Quaternion angle )
	{
		var direction = point - pivot;
		// The divisor 1 + frames/300 grows each frame, e.g. 1.0 on the first call and 1.21 at
		// frame 63, pulling the ball toward the pivot as it turns.
		direction = direction / ( 1.0f + _frameCounter / 300.0f );
		return angle * direction + pivot;
	}
	
	//--------------------------------------------------------
	void ChangeCube()
	{
		_targetCube.ForceChangeType( CubeType.Cross );
		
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

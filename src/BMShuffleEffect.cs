/*
 * Effect that fades and grows in while spinning, flies along a spline through the inspector-set
 * movePath waypoints in 0.8 s, and on arrival leaves a flash, shuffles the puzzle cubes, then
 * grows and fades out before destroying itself.
 */
using UnityEngine;
using System.Collections.Generic;

public class BMShuffleEffect : MonoBehaviour 
{
	public GameObject prefabFlash;
	public List<Vector3> movePath;
	
	tk2dExtention _extention;
	
	//--------------------------------------------------------
	void Awake()
	{
		_extention = GetComponent<tk2dExtention>();
		_extention.SetScale( 0.5f );
		_extention.SetAlpha( 0 );
	}
	
	//--------------------------------------------------------
	void Start () 
	{
		var effectSpline = GetComponent<EffectSpline>();
		var movePath = new List<Vector3>();
		
		_extention.LeanTweenAlpha( 0, 1, 0.8f );
		_extention.LeanTweenScale( 0.5f, 1.0f, 0.8f );
		
		iTween.RotateAdd( gameObject, iTween.Hash(
			"amount", new Vector3( 0, 0, -4000f ),
			"time", 2.0f,
			"easetype" , iTween.EaseType.linear ) );
		
		// The current position is added twice ahead of the configured waypoints; this local list
		// shadows the movePath field, which this.movePath reads.
		movePath.Add( transform.localPosition );
		movePath.Add( transform.localPosition );
		movePath.AddRange( this.movePath );
		effectSpline.Move( movePath.ToArray(), 0.8f, OnCompltedMove, 0f, LeanTweenType.linear );
	}
	
	//---------------------------------------------------------------
	//---------------------------------------------------------------
	void Update () 
	{
	}
	
	//--------------------------------------------------------
	void OnCompltedMove()
	{
		Teltetor.Utils.InstantiateGameObject( prefabFlash, transform.localPosition, transform.parent );
		CubeShuffle.ShuffleByBoostMonster();
		
		// The scale-up lasts 0.5 s and the fade starts after 0.2 s and lasts 0.3 s, so both end
		// together at 0.5 s, when the object is destroyed.
		_extention.LeanTweenScale( 1f, 5f, 0.5f );
		_extention.LeanTweenAlpha( 1f, 0f, 0.3f ).setDelay( 0.2f ).setOnComplete( () =>
		{
			Destroy( gameObject );
		} );
	}
} // class end

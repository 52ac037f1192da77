/*
 * Base behaviour for a boost monster that slides onto the field, performs its boost and leaves.
 * Start loads the master data by id and sends BoostMonsterDirectionStart. When the deploy tween
 * finishes, WaitAndBoost runs the bone animations and calls the subclass's Boost override at the
 * configured moment. Disappear then slides the monster off, sends BoostMonsterDirectionEnd and
 * destroys it.
 */
using UnityEngine;
using System.Collections;

//-------------------------------------------------------------
//-------------------------------------------------------------
public class BoostMonster : MonoBehaviour
{
	public float boostWaitTime;
	public float boostAnimationTime;
	public string id;

	/// <summary>
	/// Start position off to the left, resting point and exit point, all at height 300.
	/// </summary>
	Vector2 positionInitial = new Vector2( -700, 300 );
	Vector2 positionDeploy = new Vector2( -150, 300 );
	Vector2 positionDisappear = new Vector2( 700, 300 );

	SmoothMoves.BoneAnimation boneAnimation;
	protected MasterBoostMonster.Detail detail;

	//-------------------------------------------------------------
	//-------------------------------------------------------------
	void Awake()
	{
		transform.localPosition = positionInitial;
	}
	
	//-------------------------------------------------------------
	//-------------------------------------------------------------
	void Start() 
	{
		gameObject.SetLayerRecursively( "Field" );
		
		// Subclasses read detail inside Boost, which only runs after this assignment.
		detail = MasterData.BoostMonster.Find( id );
		
		EventChannel.SendNotification( InGameEvent.BoostMonsterDirectionStart, null );

		boneAnimation = GetComponent<SmoothMoves.BoneAnimation>();
		boneAnimation.CrossFade( "Deploy" );
		Audio.PlaySE( AudioClips.Find( "SE_F_19" ) );
		LeanTween.move( gameObject, positionDeploy, 1.5f ).setEase( LeanTweenType.easeOutCubic ).setOnComplete( OnCompletedDeploy );
	}
	
	//-------------------------------------------------------------
	//-------------------------------------------------------------
	void Update() 
	{
	}
	
	//-------------------------------------------------------------
	//-------------------------------------------------------------
	public void OnCompletedDeploy()
	{
		boneAnimation.CrossFade( "Stand" );
		StartCoroutine( WaitAndBoost() );
	}
	
	//-------------------------------------------------------------
	//-------------------------------------------------------------
	IEnumerator WaitAndBoost()
	{
		// Example with boostWaitTime 1 and boostAnimationTime 1: Boost fires 1.3 s after arrival
		// and Disappear starts at 2.6 s, so with the 1.5 s entry and 0.8 s exit the monster lives
		// about 4.9 s.
		yield return new WaitForSeconds( 0.3f );
		boneAnimation.CrossFade( "Boost" );
		yield return new WaitForSeconds( boostWaitTime );
		
		Boost();
		
		yield return new WaitForSeconds( boostAnimationTime );
		boneAnimation.CrossFade( "Stand" );
		yield return new WaitForSeconds( 0.3f );
		Disappear();
	}
	
	//-------------------------------------------------------------
	//-------------------------------------------------------------
	void Disappear()
	{
		// The end notification is sent only after the exit tween completes, so listeners stay in
		// their direction state for the whole exit.
		LeanTween.move( gameObject, positionDisappear, 0.8f ).setEase( LeanTweenType.easeInCubic ).setOnComplete( () => 
		{
			EventChannel.SendNotification( InGameEvent.BoostMonsterDirectionEnd, null );
			Destroy( gameObject );
		} );
	}
	
	//-------------------------------------------------------------
	//-------------------------------------------------------------
	protected virtual void Boost()
	{
	}
}

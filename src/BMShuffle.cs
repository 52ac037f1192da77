/*
 * Boost that spawns the shuffle effect at a fixed point under the Field object instead of near the
 * monster, then shows the description once. The effect performs the actual shuffle when its flight
 * ends.
 */
using UnityEngine;

//---------------------------------------------------------------
//---------------------------------------------------------------
public class BMShuffle : BoostMonster 
{
	public GameObject prefabBMShuffleEffect;
	
	//---------------------------------------------------------------
	//---------------------------------------------------------------
	protected override void Boost()
	{
		Vector3 position = transform.localPosition;
		position.x = 40f;
		position.y = 570f;
		// All three coordinates are overwritten, so the monster's own position has no effect on
		// where the effect appears.
		position.z = -500f;
		
		var prefab = Resources.Load( "BoostMonster/BMShuffleEffect" ) as GameObject;
		Teltetor.Utils.InstantiateEx<BMShuffleEffect>( prefab, position, SingletonMonoBehaviour<Field>.Instance.transform );
		TelopManager.ShowBoostOneShot( detail.GetDescription() );
	}
} // class end

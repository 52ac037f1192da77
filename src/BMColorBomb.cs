/*
 * Runs at the base monster's boost moment: plays a sound, spawns a color bomb ball and shows this
 * monster's description once.
 */
using UnityEngine;

//---------------------------------------------------------------
//---------------------------------------------------------------
public class BMColorBomb : BoostMonster 
{
	//---------------------------------------------------------------
	//---------------------------------------------------------------
	protected override void Boost()
	{
		Vector3 position = transform.localPosition;
		position.x += 250f;
		position.y += 250f;

		Audio.PlaySE( AudioClips.Find( "SE_F_22" ) );
		var prefab = Resources.Load( "BoostMonster/BMColorBombBall" ) as GameObject;
		// The ball is created in this monster's parent space, 250 units right and up, and then
		// moves itself under the puzzle anchor in its own Start.
		Teltetor.Utils.InstantiateEx<BMColorBombBall>( prefab, position, transform.parent );
		TelopManager.ShowBoostOneShot( detail.GetDescription() );
	}
} // class end

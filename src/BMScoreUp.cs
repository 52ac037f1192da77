/*
 * Boost that records a score-up value for the current wave only; BoostData ignores it if a
 * score-up entry is already present, and PrepareNextWave clears it.
 */
using UnityEngine;

//---------------------------------------------------------------
//---------------------------------------------------------------
public class BMScoreUp : BoostMonster 
{
	//---------------------------------------------------------------
	//---------------------------------------------------------------
	protected override void Boost()
	{
		Audio.PlaySE( AudioClips.Find( "SE_F_21" ) );
		BoostData.AddDetail( BoostData.Key.ScoreUp, detail.variation, true );
		
		TelopManager.ShowBoost( detail.GetDescription() );
	}
} // class end

/*
 * Per-stage boost monster slot data, built from a list of monster ids and read by index by the
 * slot buttons. Initialize must run before Get. Before stage number 11, or when offline, every
 * slot is marked locked with no uses and no user record. Otherwise each slot gets the user's
 * monster record and one use if that record shows the monster as ready.
 */
using UnityEngine;
using System.Collections.Generic;

//---------------------------------------------------------------
//---------------------------------------------------------------
public class BMUserData : SingletonMonoBehaviour< BMUserData >
{
	//---------------------------------------------------------------
	//---------------------------------------------------------------
	public class Detail
	{
		public MasterBoostMonster.Detail masterData;
		/// <summary>
		/// Uses left: Initialize sets 0 or 1, and the button decrements it after a use.
		/// </summary>
		public int count;
		/// <summary>
		/// Stays null in the locked branch of Initialize.
		/// </summary>
		public DravaLin.HMonster userData;
		public bool locked;
	}
	
	//---------------------------------------------------------------
	//---------------------------------------------------------------
	List<Detail> details;

	//---------------------------------------------------------------
	//---------------------------------------------------------------
	void Start() 
	{
	}

	//---------------------------------------------------------------
	//---------------------------------------------------------------
	void Update() 
	{
	}
	
	
	//---------------------------------------------------------------
	//---------------------------------------------------------------
	public static bool IsLockedBoostMonster()
	{
		var cachedStageDetail = StageData.cachedStageDetail;
		// Same test as Initialize: stage number 10 is locked, and stage number 11 is locked only
		// while offline.
		if( StageData.GetStageNumber( cachedStageDetail.stageId ) < 11 || DravaLin.HUtil.Onlined == false )
		{
			return true;
		}
		return false;
	}

	//---------------------------------------------------------------
	//---------------------------------------------------------------
	public static void Initialize( List< string > boostMonsterIdList )
	{
		// Rebuilt on every call, replacing all earlier Detail objects.
		SingletonMonoBehaviour< BMUserData >.Instance.details = new List< Detail >();
		
		Teltetor.Utils.InitializeRandomSeed( 0 );
		
		var cachedStageDetail = StageData.cachedStageDetail;
		if( StageData.GetStageNumber( cachedStageDetail.stageId ) < 11 || DravaLin.HUtil.Onlined == false )
		{
			foreach( var id in boostMonsterIdList )
			{
				var detail = new Detail();
				detail.masterData = MasterData.BoostMonster.Find( id );
				detail.count = 0;
				detail.locked = true;
				SingletonMonoBehaviour< BMUserData >.Instance.details.Add( detail );
			}
		}
		else
		{
			foreach( var id in boostMonsterIdList )
			{
				var detail = new Detail();
				detail.masterData = MasterData.BoostMonster.Find( id );
				detail.userData = DravaLin.HMonsterData.Find( id );
				// A remaining time of -1 marks a ready monster; after a use the button sets it to
				// recoveryMinutes * 60, e.g. 30 minutes gives 1800.
				if( ( detail.userData != null ) && ( detail.userData.remainingTime == -1 ) )
				{
					detail.count = 1;
				}
				else
				{
					detail.count = 0;
				}
				SingletonMonoBehaviour< BMUserData >.Instance.details.Add( detail );
			}
		}
	}
	
	//---------------------------------------------------------------
	//---------------------------------------------------------------
	public static Detail Get( int index )
	{
		// Returns null when index is past the end, while a negative index still throws from the
		// list indexer. Before Initialize, details is null.
		if( SingletonMonoBehaviour< BMUserData >.Instance.details.Count <= index )
		{
			return null;
		}
		
		return SingletonMonoBehaviour< BMUserData >.Instance.details[ index ];
	}
} // class end

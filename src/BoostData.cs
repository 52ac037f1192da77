/*
 * Stage-wide store of active boost effects, keyed by effect kind, which boost monsters fill and
 * other code queries. Entries flagged currentWaveOnly are removed when the PrepareNextWave in-game
 * event arrives. Other entries stay for the object's lifetime. The event handler is attached in
 * Start and detached in OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;

public class BoostData : SingletonMonoBehaviour<BoostData> 
{
	public enum Key
	{
		ScoreUp,
		GenerateCoin,
	}
	
	public class Detail
	{
		public int value;
		public bool currentWaveOnly;
		
		public Detail( int value, bool currentWaveOnly )
		{
			this.value = value;
			this.currentWaveOnly = currentWaveOnly;
		}
	}
	
	Dictionary< Key, Detail > details;
	
	void Awake()
	{
		base.Awake();
		details = new Dictionary< Key, Detail >();
	}
	
	// Use this for initialization
	void Start () 
	{
		EventChannel.inGameEventReceiver += ReceiveInGameEvent;
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
	
	void OnDestroy()
	{
		EventChannel.inGameEventReceiver -= ReceiveInGameEvent;
	}
	
	void ReceiveInGameEvent( InGameEvent eventId, object data )
	{
		switch( eventId )
		{
		case InGameEvent.PrepareNextWave:
			// Keys are collected first because removing from a Dictionary while enumerating it
			// throws.
			var additionalKeyList = new List< Key >();
			foreach( var kv in details )
			{
				if( kv.Value.currentWaveOnly == false )
				{
					continue;
				}
				
				additionalKeyList.Add( kv.Key );
			}
			
			foreach( var key in additionalKeyList )
			{
				details.Remove( key );
			}
			break;
		}
	}

	public static void AddDetail( Key key, int value, bool currentWaveOnly )
	{
		// The first value for a key wins; a later add, even with a different value, is ignored
		// until that entry is removed.
		if( HasKey( key ) == true )
		{
			return;
		}
		
		SingletonMonoBehaviour< BoostData >.Instance.details.Add( key, new Detail( value, currentWaveOnly ) );
	}
	
	public static bool HasKey( Key key )
	{
		return SingletonMonoBehaviour< BoostData >.Instance.details.ContainsKey( key );
	}
	
	public static bool Exists()
	{
		if( SingletonMonoBehaviour< BoostData >.Instance.details.Count > 0 )
		{
			return true;
		}
		
		return false;
	}
	
	public static Detail GetDetail( Key key )
	{
		// Throws KeyNotFoundException when the key is absent, so check HasKey first.
		return SingletonMonoBehaviour< BoostData >.Instance.details[ key ];
	}
} // class end

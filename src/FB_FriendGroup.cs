/*
 * Shows a stage's Facebook friends as one main icon that fans out into a ring of smaller icons.
 * AddFriend or AddFriendtoWorldMap records up to nine IDs and builds the main icon from the first,
 * so SetAtlas must come first. OpenGroup spawns one icon per extra friend and tweens each to a
 * ring slot, then schedules CloseGroup, whose tweens shrink them back and end in CloseComplete,
 * which destroys them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FB_FriendGroup : MonoBehaviour {
	public int						stageNum;
	
	public List<GameObject>			friendIconList;
	public List<string>				friendIDList;
	public GameObject				friendIconPrefab;
	
	
	// ptrs
	public GameObject				mainIcon;
	public UISprite					mainFrame;
	public UISprite					frame2;
	
	
	private int						friendCount;
	
	private UIAtlas					atlas;
	
	
	private int						dist;
	private float					delay;
	private List<Vector3>			iconPositionList;
	
	
	
	public float untilCloseTime = 10.0f;
	
	
	
	// Use this for initialization
	void Awake () {
		delay = 0.1f;

		SetDistance( 75 );
	}

	
	/// <summary>
	/// Builds eight offsets clockwise from straight up; with distance 75 the first three are
	/// (0,75), (75,75) and (75,0). Friends two to nine take slots 0 to 7 in Open, so SetSize must
	/// run before OpenGroup.
	/// </summary>
	private void SetDistance( int distance ){
		dist = distance;
		iconPositionList = new List<Vector3>();
		iconPositionList.Add( new Vector3(  0, 		   dist,  0 ) );
		iconPositionList.Add( new Vector3(  dist,  dist,  0 ) );
		iconPositionList.Add( new Vector3(  dist,  0,     0 ) );
		iconPositionList.Add( new Vector3(  dist, -dist,  0 ) );
		iconPositionList.Add( new Vector3(  0,    -dist,  0 ) );
		iconPositionList.Add( new Vector3( -dist, -dist,  0 ) );
		iconPositionList.Add( new Vector3( -dist,  0,     0 ) );
		iconPositionList.Add( new Vector3( -dist,  dist,  0 ) );

	}
	
	// StageMapController呼出元でセット
	// 呼び出さなければ普通にアイコンは飛んでこない
	public void SetAtlas( UIAtlas _atlas ){
		atlas = _atlas;
	}
	
	
	// FB友達ボタンのメインフレームになるFB_FriendGroupへ一度呼ばれる
	public void AddFriend( string fbID ){
		// The check runs before the increment, so at most nine IDs are kept: one main plus one per
		// ring slot.
		if( friendCount >= 9 ){
			return;
		}
		
		Debug.Log ( "AddFriend() : " + fbID );
		
		friendCount ++;
		friendIDList.Add( fbID );
		
		// とりあえずは1コピーにしておく
		if( friendCount == 1 ){
			SetMainFriendIcon( new Vector3( 45, 60, 0 ), Vector3.one );
		}
	}
	
	// WorldMapPanelでの小アイコン版
	public void AddFriendtoWorldMap( string fbID ){
		if( friendCount >= 9 ){
			return;
		}
		
		Debug.Log ( "AddFriend() : " + fbID );
		
		friendCount ++;
		friendIDList.Add( fbID );
		
		// とりあえずは1コピーにしておく
		if( friendCount == 1 ){
			SetMainFriendIcon( Vector3.zero, Vector3.one * 0.5f );
			
			var col = GetComponent<BoxCollider>();
			col.center = Vector3.zero;
			col.size = new Vector3( 30, 30, 0f );
		}
	}
	
	public void SetSize(){
		SetDistance ( 38 );
	}
	
	
	// 1コピー
	private void SetMainFriendIcon( Vector3 position, Vector3 scale ){
		// This moves the whole group, not only the icon; the main sprite uses the first friend's
		// ID as its sprite name in the atlas.
		transform.localPosition = position;
		mainIcon.transform.localScale = scale;
		
		var sprite = mainIcon.GetComponent<UISprite>();
		sprite.atlas = atlas;
		sprite.depth = 40;
		sprite.spriteName = friendIDList[ 0 ];
		
		mainFrame.atlas = atlas;
		mainFrame.spriteName = "frame";
		mainFrame.depth = 41;
	}


	public GameObject MakeFriendIcons( int _order, string id ){
		// Depth is order times two with the frame one above; Open passes i + 10, so the first ring
		// icon gets 22 and 23, below the main icon's 40 and 41.
		var depth = _order * 2;
		
		GameObject	obj = Instantiate( friendIconPrefab ) as GameObject;
		obj.transform.parent = mainIcon.transform;
		obj.transform.localScale = new Vector3( 0.1f, 0.1f, 1 );
		obj.transform.localPosition = Vector3.zero;
		
		var sprite = obj.GetComponent<UISprite>();
		sprite.atlas = atlas;
		sprite.depth = depth;
		sprite.spriteName = id;
		
		var frame = obj.transform.GetChild ( 0 ).GetComponent<UISprite>();
		frame.atlas = atlas;
		frame.spriteName = "frame";
		frame.depth = depth + 1;
		
		friendIconList.Add ( obj );
		
		return obj;
	}
	
	public void OpenGroup(){
		StartCoroutine( "Open" );
	}

	IEnumerator Open(){
		// block
		GetComponent<BoxCollider>().enabled = false;
		
		if( friendCount == 1 ){
			yield break;
		}
		
		Audio.PlaySE( AudioClips.Find("SE_UI_14") );
		Invoke( "CloseGroup", untilCloseTime );
		
		for( var i = 1; i < friendCount ; i ++ ){
			
			if( i == friendCount - 1 ){
				frame2.gameObject.SetActive( false );
			}

			var icon = MakeFriendIcons ( i + 10, friendIDList[i] );
			
			Debug.Log ( icon );
			Debug.Log ( friendCount );
			
			
			var hash = new Hashtable();
			hash.Add ( "position" , iconPositionList[i-1] );
			hash.Add ( "time" , 0.5f );
			hash.Add ( "islocal" , true );
			var hash2 = new Hashtable();
			hash2.Add ( "scale", Vector3.one );
			hash2.Add ( "time", 0.5f );

			iTween.ScaleTo( icon, hash2 );
			iTween.MoveTo( icon, hash );

			// Icons leave one delay apart, so eight ring icons have all started after 0.7 seconds.
			yield return new WaitForSeconds( delay );
		}
		
		
		yield break;
	}

	
	public void CloseGroup(){
		for( var i = 1; i < friendCount ; i ++ ){
			Debug.Log ( friendCount );
			
			
			var hash = new Hashtable();
			hash.Add ( "position" , Vector3.zero );
			hash.Add ( "time" , 0.25f );
			hash.Add ( "islocal", true );
			// Every icon's move calls CloseComplete on this object, so it fires once per icon; the
			// first call destroys them all and later calls find an empty list.
			hash.Add ( "oncomplete", "CloseComplete" );
			hash.Add ( "oncompletetarget", gameObject );
			
			var hash2 = new Hashtable();
			hash2.Add ( "scale", Vector3.zero );
			hash2.Add ( "time", 0.25f );
			
			// Icon i sits at list index i - 1 because Open makes ring icons from the second friend
			// onward.
			iTween.ScaleTo( friendIconList[i-1], hash2 );
			iTween.MoveTo( friendIconList[i-1], hash );
		}
	}
	
	
	// CloseGroupの時に呼んでおく
	public void CheckFriendCount(){
		
		// With two or more friends the second frame and the tap collider are shown; otherwise both
		// stay off, as there is nothing to open.
		if( friendCount > 1 ){
			frame2.atlas = atlas;
			frame2.spriteName = "frame";
			frame2.depth = 1;
			
			frame2.gameObject.SetActive( true );
			GetComponent<BoxCollider>().enabled = true;
		}else{
			frame2.gameObject.SetActive( false );
			GetComponent<BoxCollider>().enabled = false;
		}
		
		
		
		
		
	}
	
	//CloseGroupの後で呼ばれるので、FriendにはEnityでの直接ダイレクトボタン化だけさせる
	private void CloseComplete(){
		if( friendIconList.Count == 0 ){
			return;
		}
		frame2.gameObject.SetActive( true );
		for( var i = 1; i < friendCount ; i ++ ){
			Destroy ( friendIconList[i-1] );
		}
		friendIconList.Clear();
		
		GetComponent<BoxCollider>().enabled = true;
	}
}

/*
 * Keeps four integer player settings in PlayerPrefs behind static properties, and each setter
 * saves at once. Awake runs the singleton base setup and then writes defaults for any key not yet
 * stored.
 */
using UnityEngine;

public class PlayerPrefsUI : SingletonMonoBehaviour<PlayerPrefsUI> {
	void Awake(){
		base.Awake ();
		CheckPlayerPrefs();
	}

	void CheckPlayerPrefs(){
		if( !PlayerPrefs.HasKey("Player_SawOpening") ){
			// PlayerPrefs.GetInt already returns 0 for a missing key, so the zero defaults only
			// create the keys; the map number is the one default that changes what is read.
			Player_SawOpening = 0;
		}
		
		if( !PlayerPrefs.HasKey("Player_SawReviewPanel") ){
			Player_SawReviewPanel = 0;
		}

		if( !PlayerPrefs.HasKey("Player_ClickedChangeButton") ){
			Player_ClickedChangeButton = 0;
		}

		if( !PlayerPrefs.HasKey("Player_MapNumber") ){
			Player_MapNumber = 1;	//なにもなかったら、マップは1から始まるよ
		}
	}

	
	public static int Player_SawOpening{
		get{ return PlayerPrefs.GetInt("Player_SawOpening"); }
		set{ 
			PlayerPrefs.SetInt("Player_SawOpening", value);
			PlayerPrefs.Save();
		}
	}
	
	public static int Player_SawReviewPanel{
		get{ return PlayerPrefs.GetInt("Player_SawReviewPanel"); }
		set{ 
			PlayerPrefs.SetInt("Player_SawReviewPanel", value);
			PlayerPrefs.Save();
		}
	}

	//マップボタンを押したかどうか
	public static int Player_ClickedChangeButton{
		get{ return PlayerPrefs.GetInt("Player_ClickedChangeButton"); }
		set{ 
			PlayerPrefs.SetInt("Player_ClickedChangeButton", value);
			PlayerPrefs.Save();
		}
	}

	//どのマップで遊んでいるか
	public static int Player_MapNumber{
		get{ return PlayerPrefs.GetInt("Player_MapNumber");}
		set{ 
			PlayerPrefs.SetInt("Player_MapNumber", value);
			PlayerPrefs.Save();
		}
	}
	
}

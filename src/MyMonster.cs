/*
 * Drives one boost monster slot. Set loads the monster's master detail, or marks the slot empty or
 * inactive, and must come first, since later calls read detail. OnRecoveryComplete reads the
 * remaining recovery seconds, runs a gauge tween and a countdown tween, and activates the slot
 * when time runs out. Dragging a slot's monster and releasing it over a top-3 slot puts it in that
 * slot.
 */
using UnityEngine;
using System.Collections;

public class MyMonster : MonoBehaviour {
	public int						monsterNum;
	public UISprite					image;
	public UISprite					imageBG;
	public UILabel					monsterName;
	public UISprite					gauge;
	public UILabel					badgeCountLabel;
	public UISprite					leftIcon;
	public UILabel					monsterName_top3;
	public UILabel					monsterDesc_top3;

	public GameObject				badge;
	public GameObject				usingIcon;
	
	private float					fillAmount;
	public int						currentRemainTime;
	public bool						canDrag;
	public bool						isUsing;
	public bool						isTop3;
	public string					monsterId;
	private MasterBoostMonster.Detail	detail;
	private DravaLin.HMonster		monster;

	private int						badgeCount;
	
	public void Set( string _monsterId ){
		monsterId = _monsterId;
		// ｵﾌﾗｲﾝなら、ﾌﾞｰｽﾄを停止
		if( !DravaLin.HUtil.Onlined ){
			DeActiveBM();
			return;
		}
		
		
		
		// 空きなどエラー（簡易）
		if( monsterNum > MasterData.BoostMonster.details.Length ){
			SetEmpty();
			return;
		}
		
		
		
		// 1ﾓﾝｽﾀｰ
		detail = MasterData.BoostMonster.Find ( monsterId );
		SetName();
		SetLeftIcon();
		image.spriteName = detail.iconName;
	}
	
	public void OnRecoveryComplete(){
		if( !DravaLin.HUtil.Onlined ){
			return;
		}
		var monster = DravaLin.HMonsterData.Find ( monsterId );
		
		// Example: a recovery of 5 minutes gives 300 seconds; with 150 seconds left the gauge is
		// set to 0.5, then tweens to 0 over 150 seconds.
		var goalTime = detail.recoveryMinutes * 60;
		currentRemainTime = monster.remainingTime;
		
		Debug.Log ( monster.monsterId + " time: " + currentRemainTime);
		
		fillAmount = (float)currentRemainTime/(float)goalTime;
		
		// Zero still takes the tween branch; only negative remaining times activate the slot at
		// once.
		if( currentRemainTime > -1 ){
			StartGauge();
			StartTimer();
			badgeCount = 0;
			SetBadgeCountLabel();
		}else{
			ActiveBM();
		}
		
		SetGauge( fillAmount );
		
		// Re-enables the taps that DeActiveBM or SetEmpty turned off.
		GetComponent<BoxCollider>().enabled = true;

		// 演出が見えてるならﾘｺﾒﾝﾄﾞの表示を変更する
		if( SingletonMonoBehaviour<PanelController>.Instance.panelMonsterInfo.activeSelf ){
			var panel = SingletonMonoBehaviour<PanelController>.Instance.panelMonsterInfo.GetComponent<Panel_MonsterInfo>();
			if( monsterId == panel.monsterID ){
				SingletonMonoBehaviour<PanelController>.Instance.panelMonsterInfo.GetComponent<Panel_MonsterInfo>().Set( detail, this, true );
			}
		}
	}
	
	private void SetBadgeCountLabel(){
		// Only counts above one are written; otherwise the label keeps its last text.
		if( badgeCountLabel != null && badgeCount > 1 ){
			badgeCountLabel.text = badgeCount.ToString();
		}
	}
	
	public void SetLeftIcon(){
		// Any other currency leaves the icon's sprite as it was but still shows it.
		if( detail.currency == Currency.Coin ){
			leftIcon.spriteName = "badge_BM_coin";
		}else if( detail.currency == Currency.Jewel ){
			leftIcon.spriteName = "badge_BM_ruby";
		}
		
		leftIcon.gameObject.SetActive( true );
	}
	
	public void SetName(){
		if( monsterName != null ){
			if( isUsing ){
				monsterName.text = MasterData.Message.Find( "Loc_Menu197" );
			}else{
				monsterName.text = detail.GetName();
			}
		}
		
		// for monster change panel
		if( monsterName_top3 != null ){
			monsterName_top3.text = detail.GetName();
		}
		if( monsterDesc_top3 != null ){
			monsterDesc_top3.text = detail.GetDescription();
		}
	}
	
	private void StartGauge(){

		Hashtable hash = new Hashtable();
		hash.Add ( "from" , fillAmount );
		hash.Add ( "to" , 0.0f );
		hash.Add ( "time" , currentRemainTime );
		hash.Add ( "onupdate" , "SetGauge" );
		// When the gauge reaches zero iTween calls ActiveBM on this object; the timer tween on the
		// same object ends with no callback.
		hash.Add ( "oncomplete" , "ActiveBM" );
		
		iTween.ValueTo( gameObject, hash );
	}
	
	private void StartTimer(){
		Hashtable hash = new Hashtable();
		hash.Add ( "from" , currentRemainTime );
		hash.Add ( "to" , 0 );
		// Both from and time equal the remaining seconds, so the value falls by one per second and
		// SetTime stores it back.
		hash.Add ( "time" , currentRemainTime );
		hash.Add ( "onupdate" , "SetTime" );
		
		iTween.ValueTo( gameObject, hash );
	}
	
	// 空きスロット
	public void SetEmpty(){
		image.spriteName = "button_BM_soon";
		monsterName.text = MasterData.Message.Find( "Loc_Menu194" );//"Soon..";
		
		GetComponent<BoxCollider>().enabled = false;
	}
	
	public void OpenInfo(){
		var panel = SingletonMonoBehaviour<PanelController>.Instance.panelMonsterInfo;
		panel.SetActive( true );
		panel.GetComponent<Panel_MonsterInfo>().Set ( detail, this, true );
	}
	
	public void ShowBadge(){
		if( badge != null && badgeCount > 1 ){
			badge.SetActive( true );
		}
	}
	
	public void HideBadge(){
		if( badge != null ){
			badge.SetActive( false );
		}
	}
	
	private void SetGauge( float val ){
		gauge.fillAmount = val;
	}
	
	public void ActiveBM(){
		// Stops the gauge and timer tweens together, since both run on this object.
		iTween.Stop( gameObject );
		badgeCount = 1;
		SetBadgeCountLabel();
		SetGauge ( 0.0f );
		ShowBadge();
		imageBG.spriteName = "button_BM_ingame_ON";
	}
	
	public void DeActiveBM(){
		iTween.Stop ( gameObject );
		GetComponent<BoxCollider>().enabled = false;
		SetGauge ( 1.0f );
		HideBadge();
		imageBG.spriteName = "button_BM_ingame_OFF";
	}
	
	private void SetTime( int val ){
		currentRemainTime = val;
	}

	private void OnDrag(){
		// Slots that are in use or not draggable show no cursor.
		if( !canDrag || isUsing ){
			return;
		}
		
		Panel_MonsterChange.instance.ShowCursor( monsterId );
		var col = UICamera.lastHit.collider;
		// Over no collider no slot is lit, as after a drop.
		Panel_MonsterChange.instance.ShowSelectEffect( col != null ? col.name : "empty" );
	}
	
	private void OnPress( bool isDown ){
		
		Debug.Log ( monsterId );
		
		if( isDown ){
			if( !canDrag || isUsing ){
				return;
			}
		}else{
			
			// The cursor is hidden on any release while the change panel is open, before the drag
			// checks run.
			if( SingletonMonoBehaviour<PanelController>.Instance.panelMonsterChange.activeSelf ){
				Panel_MonsterChange.instance.HideCursor();
			}
			
			if( !canDrag || isUsing ){
				return;
			}
			var col = UICamera.lastHit.collider;
			if( col == null ){
				return;
			}
			
			var monster = col.gameObject.GetComponent<MyMonster>();
			if( monster == null ){
				return;
			}
			var swapID = monster.monsterId;
			
			// Dropping on a slot holding the same monster, or on a slot outside the top three,
			// changes nothing.
			if( swapID == monsterId || !monster.isTop3 ){
				return;
			}
			
			
			Audio.PlaySE(AudioClips.Find("SE_UI_18"));
			
			// The target slot takes the dragged monster's ID and refreshes its gauge; then the
			// displaced ID goes to ActiveMonster and the dragged one to DeActiveMonster.
			monster.Set( monsterId );
			
			monster.OnRecoveryComplete();
			Panel_MonsterChange.instance.ActiveMonster ( swapID );
			Panel_MonsterChange.instance.DeActiveMonster( monsterId );
			Panel_MonsterChange.instance.ShowSelectEffect( "empty" );
		}
	}
	
	public void Set_In(){
		// Marks the slot as in use, which blocks dragging and makes SetName show the in-use
		// message.
		isUsing = true;
		
		if( usingIcon != null ){
			usingIcon.SetActive( true );
		}
		
		SetName();
		
	}
	
	public void Set_Out(){
		isUsing = false;
		
		if( usingIcon != null ){
			usingIcon.SetActive( false );
		}
		SetName();
	}
	
}

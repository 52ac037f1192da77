/*
 * A scene-wide singleton that holds references to the game's panels. ChangeScale and MovePosition
 * build iTween hashtables for pop-in, pop-out and slide animations. The Open methods activate a
 * panel, hand it its data and animate it. Completion callbacks are given as a method name plus a
 * target object, and iTween sends that message to the target when the tween ends. Other panels
 * call ChangeScale through Instance for their own opening and closing.
 */
using UnityEngine;
using System.Collections;

//パネル管理のコントローラ
public class PanelController : SingletonMonoBehaviour<PanelController>{
	public GameObject panelMain;//ステージのすべてを含むパネル
	public GameObject panelBlack;
	public GameObject panelResult;
	public GameObject panelPrepare;
	public GameObject panelGate;
	public GameObject panelGate_Require;
	public GameObject panelGate_Helper;
	public GameObject panelCongratulations;
	public GameObject panelMonsterInfo;
	public GameObject panelConfirm;
	public GameObject panelConnectFB;
	public GameObject panelMailbox;
	public GameObject panelBuyHeart;
	public GameObject panelReview;
	public GameObject panelFBFirstConnected;
	public GameObject invisibleCollider;
	public GameObject panelStartTutorial;
	public GameObject panelMonsterChange;
	public GameObject panelQuit;
	public GameObject needHeartPrefab;
	public GameObject panelFBRequest;
	public GameObject panelRuby;
	public GameObject panelShare;
	public GameObject panelDaily;
	public GameObject panelTutorialPrepare;
	public GameObject panelGatherStar;
	public GameObject panelBlackOnPause;
	
	/// <summary>
	/// Because scale is an int, only whole sizes are possible (1 to show, 0 to hide). A positive
	/// scale tweens over 0.5 s with an elastic overshoot; zero or a negative scale tweens over 0.25
	/// s with an expo ease-in. z stays 1.
	/// </summary>
	public void ChangeScale( GameObject target,int scale,float delay = 0f,string onComplete = null, GameObject onCompleteTarget = null){
		Vector3 scaleVec = new Vector3(scale,scale,1);
		
		Hashtable hash = new Hashtable();
		hash.Add("scale",scaleVec);
		hash.Add("delay",delay);
		
		if(scale > 0)
		{
			hash.Add("time",0.5f);
			hash.Add("easetype",iTween.EaseType.easeOutElastic);
		}
		else{
			hash.Add("time",0.25f);
			hash.Add("easetype",iTween.EaseType.easeInExpo);
		}
		
		
		// The callback keys are added only when a name is given, and then the target is added even
		// if it is null.
		if (onComplete!=null) {
			hash.Add("oncomplete",onComplete);
			hash.Add("oncompletetarget",onCompleteTarget);
		}
		
		iTween.ScaleTo(target,hash);
	}
	
	/// <summary>
	/// The move is in local space. isIn picks 0.5 s or 0.25 s, and no ease type is set.
	/// </summary>
	public void MovePosition(GameObject target,Vector3 position,float delay,bool isIn ,string onComplete = null, GameObject onCompleteTarget = null){
		
		Hashtable hash = new Hashtable();
		
		hash.Add("position",position);
		hash.Add("islocal",true);
		hash.Add("delay",delay);
		
		if(isIn)
		{
			hash.Add("time",0.5f);
		}
		else{
			hash.Add("time",0.25f);
		}
		
		
		if (onComplete!=null) {
			hash.Add("oncomplete",onComplete);
			hash.Add("oncompletetarget",onCompleteTarget);
		}
		
		iTween.MoveTo(target,hash);
	}
	
	/// <summary>
	/// wannaClose is handed to Panel_Confirm, which sends it ClosePanel after the confirm has
	/// shrunk away; null closes nothing else.
	/// </summary>
	public void OpenConfirmPanel( string title , string desc , GameObject wannaClose )
	{
		panelConfirm.SetActive(true);
		panelConfirm.GetComponent<Panel_Confirm>().Set( title  , desc ,wannaClose );
		ChangeScale(panelConfirm,1,0,null,null);
	}
	
	public void OpenReviewPanel()
	{
		// Shown only while the stored flag is 0; this method does not change the flag.
		if (PlayerPrefsUI.Player_SawReviewPanel== 0) {
			panelReview.SetActive(true);
			panelReview.SendMessage("Open");
		}
	}
	
	public void OpenQuitPanel()
	{
		panelQuit.SetActive(true);
		ChangeScale(panelQuit,1,0,null,null);
	}
	
	public void OpenStartTutorial()
	{
		panelStartTutorial.SetActive(true);
		panelStartTutorial.GetComponent<Panel_StartTut>().Set();
	}
	
	public void OpenShopPanel()
	{
		TopMenuButtonManager.instance.DisableButtons();
		panelRuby.SetActive(true);
		panelRuby.GetComponent<Panel_Ruby>().Set();
	}

	public void OpenFirstFBConnected()
	{
		// Shows the first-connect panel at most once per flag: it returns when the flag is already
		// FALSE, and otherwise opens the panel, refreshes the mail badge, then clears the flag so
		// later calls do nothing.
		if (DravaLin.HFacebookData.detail.firstLoginReward == DravaLin.HFlg.FALSE)
		{
			return;
		}
		panelFBFirstConnected.SetActive(true);
		panelFBFirstConnected.SendMessage("Open");
		MailButton.instance.RefreshBadge();
		DravaLin.HFacebookData.detail.firstLoginReward = DravaLin.HFlg.FALSE;
	}
	
}

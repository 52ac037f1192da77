/*
 * Shows how many hearts the player has and counts down to the next one, with buttons for recovery,
 * Facebook requests or login, and an advertising offer. Set stores the three callbacks, enables
 * the buttons by online and login state, and calls Refresh, which asks the server for the current
 * hearts and remaining seconds. While hearts are below 5, a repeating one-second Invoke of
 * StartCountDown ticks currentTime down and calls Refresh again at zero. Closing scales the
 * container to zero and then destroys the panel object.
 */
using UnityEngine;
using System;
using DravaLin;

public class Panel_Need_Heart : MonoBehaviour {
	
	public GameObject container;
	public GameObject blackBG;
	public UILabel timeLabel;
	public UILabel rubyCountLabel;
	public UILabel rubyPriceLabel;
	public UILabel heartCountLabel;
	public GameObject recoveryButton;
	public GameObject requestButton;
	public GameObject connectFbButton;
	public GameObject tapjoyButton;
	public GameObject fbLoadingIcon;
	
	public int heartCount;
	private int minute;
	private int second;
	private int currentTime;
	
	private string zeroM;
	private string zeroS;
	
	private bool isManagerStarted;
	
	private RecoveryDele recoveryDele;
	private RequestFbDele requestFbDele;
	private ConnectFbDele connectFbDele;
	private bool inGame;
	
	void Awake() {
		// -1 marks that no count has been read yet, so the first Refresh never plays the gain
		// sound.
		heartCount = -1;
	}
	
	public void RefreshRubyLabel() {
		rubyCountLabel.text = HUserData.detail.ruby.ToString();
	}
	
	/// <summary>
	/// RecoveryHeart, RequestFb and ConnectFb call the delegates stored by Set, so Set must run
	/// before any of them.
	/// </summary>
	public void RecoveryHeart(){
		recoveryDele();
	}
	public void RequestFb() {
		requestFbDele();
	}
	public void ConnectFb() {
		connectFbDele();
	}
	
	public void Set(RecoveryDele recovery, RequestFbDele request, ConnectFbDele connectFb, bool inGame = false) {
		// AddEmpty here and RemoveEmpty at the end bracket the setup, and ClosePanel becomes the
		// back-key handler only after everything is wired.
		BackKeyManager.AddEmpty();
		TweenAlpha.Begin(blackBG, 0.25f, 0.75f);
		SingletonMonoBehaviour<PanelController>.Instance.ChangeScale(container, 1, 0.0f, "ActiveContents", this.gameObject);
		
		RefreshRubyLabel();
		
		rubyPriceLabel.text = MasterData.ItemCost.Find("Cost_HeartMax").cost.ToString();
		
		recoveryDele = new RecoveryDele(recovery);
		requestFbDele = new RequestFbDele(request);
		connectFbDele = new ConnectFbDele(connectFb);
		this.inGame = inGame;
		
		Refresh();
		
		// From here on OnApplicationPause reacts to pause and resume.
		isManagerStarted = true;
		
		if(FacebookManager.IsLoggedIn) {
			requestButton.SetActive(true);
			connectFbButton.SetActive(false);
		} else {
			requestButton.SetActive(false);
			connectFbButton.SetActive(true);
		}
		var isOnline = HUtil.Onlined;
		Debug.Log(isOnline);
		
		// Offline, the action buttons stay visible but disabled.
		recoveryButton.GetComponent<UIButton>().isEnabled = isOnline;
		requestButton.GetComponent<UIButton>().isEnabled = isOnline;
		connectFbButton.GetComponent<UIButton>().isEnabled = isOnline;
		Debug.Log(HUserData.detail.inReview);
		if(TapjoyManager.CanUseAdvertisement() && HUserData.detail.inReview == false) {
			tapjoyButton.gameObject.SetActive(true);
			tapjoyButton.GetComponent<UIButton>().isEnabled = isOnline;
		} else {
			tapjoyButton.gameObject.SetActive(false);
		}
		
		BackKeyManager.AddEventListener(ClosePanel);
		BackKeyManager.RemoveEmpty();
	}
	
	public void Refresh() {
		if(!HUtil.Onlined) {			
			heartCount = HUserData.detail.heart;
			heartCountLabel.text = heartCount.ToString();
			timeLabel.text = MasterData.Message.Find("Loc_Menu133");
			return;
		}
		// Captured before the request so the callback can compare the old count with the server's:
		// 2 before and 3 after plays the sound, while -1 before (first open) does not.
		int prevHeartCount = heartCount;
		Action<HResult> action = (result) => {
			if(result.successful) {
				currentTime = HUserData.detail.remainingTime;
				heartCount = HUserData.detail.heart;
				
				if(heartCount > prevHeartCount && prevHeartCount >= 0) {
					Audio.PlaySE(AudioClips.Find("SE_UI_22"));
				}
				
				UpdateTimerLabel(currentTime);
				SetHeartLabel();
				
				// Five hearts counts as full: the countdown stops, the label reads FULL, and an
				// open buy-heart panel gets its recovery button disabled.
				if(heartCount >= 5) {
					StopTimer();
					if(SingletonMonoBehaviour<PanelController>.Instance.panelBuyHeart.activeSelf){
						SingletonMonoBehaviour<PanelController>.Instance.panelBuyHeart.GetComponent<Panel_Buy_Heart>().buttonRecovery.GetComponent<UIButton>().isEnabled = false;
					}
				} else {
					// Keeps Refresh from stacking a second repeating invoke while the countdown is
					// already running.
					if(!IsInvoking("StartCountDown")) {
						StartTimer();
					}
				}
				UpdateTimerLabel(currentTime);
				SetHeartLabel();
				
				// Inside a game the ruby display is left as it is.
				if(!inGame) {
					Ruby.instance.RefreshRuby();
				}
			}
		};
		HUserData.Recovery(action);
	}
	
	private void SetHeartLabel() {
		
		// A count below zero is shown as 0, and the recovery button appears only when no hearts
		// remain.
		if(heartCount <= 0) {
			heartCount = 0;
			recoveryButton.SetActive(true);
		} else {
			recoveryButton.SetActive(false);
		}
		heartCountLabel.text = heartCount.ToString();
	}
	
	public void StartTimer() {
		if(!HUtil.Onlined) {
			timeLabel.text = MasterData.Message.Find("Loc_Menu133");
			return;
		}
		// Ticks once per second, first after one second.
		InvokeRepeating("StartCountDown", 1.0f, 1.0f);
	}
	public void StopTimer() {
		CancelInvoke("StartCountDown");
	}
	
	void StartCountDown() {
		// At zero the timer stops and Refresh fetches the new state, which restarts the countdown
		// if hearts are still below 5; with currentTime 2 the label shows 00:01, then 00:00, and
		// the third tick refreshes.
		if(currentTime == 0) {
			StopTimer();
			Refresh();
		} else {
			currentTime--;
			
			UpdateTimerLabel(currentTime);
		}
	}
	
	private void UpdateTimerLabel(int sec) {
		if(!HUtil.Onlined) {
			timeLabel.text = MasterData.Message.Find("Loc_Menu133");
			return;
		}
		if(heartCount >= 5) {
			timeLabel.text = "FULL";
			
		} else {
			// Splits seconds into zero-padded minutes and seconds: 125 gives 02:05 and 754 gives
			// 12:34. Minutes are not capped, so 6000 gives 100:00.
			minute = sec / 60;
			second = sec % 60;
			
			if(minute < 10) {
				zeroM = "0";
			} else {
				zeroM = string.Empty;
			}
			if(second < 10) {
				zeroS = "0";
			} else {
				zeroS = string.Empty;
			}
			timeLabel.text = zeroM + minute + ":" + zeroS + second;
		}
	}
	
	void OnApplicationPause(bool isPause) {
		
		// Ignored until Set has run.
		if(!isManagerStarted) {
			return;
		}
		if(isPause) {
			Debug.Log("Pause");
			// The countdown is cancelled on pause, and on resume Refresh rereads the remaining
			// time from the server instead of continuing the local count.
			StopTimer();
		} else {
			Debug.Log("Resume");
			Refresh();
		}
	}
	
	public void OnClickedFbConnect() {
		// The invisible collider and loading icon hold the panel while login runs; on success the
		// ui scene is loaded, on failure the connect button comes back.
		SingletonMonoBehaviour<PanelController>.Instance.invisibleCollider.SetActive(true);
		connectFbButton.SetActive(false);
		fbLoadingIcon.SetActive(true);
		
		Action<bool> action = (isConnected) => {
			if(isConnected) {
				Transition.LoadLevel("ui");
			} else {
				SingletonMonoBehaviour<PanelController>.Instance.invisibleCollider.SetActive(false);
				connectFbButton.SetActive(true);
				fbLoadingIcon.SetActive(false);
			}
		};
		
		FacebookManager.Login(action, true);
		
	}
	
	public void OnTapjoyButtonClicked() {
		Common.DialogDirectPlay.Show();
	}
	
	public void ClosePanel() {
		// Removed first so the back key no longer calls this during the fade; DisablePanel is
		// named as the ChangeScale callback and destroys the object.
		BackKeyManager.RemoveEventListener(ClosePanel);
		
		TweenAlpha.Begin(blackBG, 0.25f, 0.0f);
		SingletonMonoBehaviour<PanelController>.Instance.ChangeScale(container, 0, 0.0f, "DisablePanel", this.gameObject);
	}
	
	private void DisablePanel() {
		Destroy(this.gameObject);
	}
}

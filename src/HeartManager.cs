/*
 * Tracks hearts, capped at 5, and a recovery countdown shown as mm:ss. Refresh asks
 * HUserData.Recovery for the latest state and, on success, updates the count, the timer, the plus
 * button and the ruby display. A once-per-second InvokeRepeating counts the time down and calls
 * Refresh again when it reaches zero. The timer stops while the app is paused and the state is
 * fetched again on resume, but only after Set has run.
 */
using UnityEngine;
using DravaLin;

public class HeartManager : MonoBehaviour {

	public static HeartManager instance;

	public GameObject plusButton;
	public GameObject effect;
	
	public UILabel timeLabel;
	public UILabel countLabel;
	
	public int heartCount;
	int minute;
	int second;
	
	int currentTime;

	string zeroM;
	string zeroS;

	bool isManagerStarted;

	void Awake () {
		// -1 marks that no count has arrived yet, so the first Refresh plays no recovery effect.
		heartCount = -1;
		instance = this;
	}

	public void Set(){
		Refresh();
		isManagerStarted = true;
	}

	public void CheckPlusButton(){
		if(heartCount < 5){
			plusButton.SetActive(true);
		}else{
			plusButton.SetActive(false);
		}
	}

	void SetHeartLabel(){
		if(heartCount < 0){
			heartCount = 0;
		}
		countLabel.text = heartCount.ToString();
	}
	
	//回復タイマーを開始
	public void StartTimer(){
		InvokeRepeating("StartCountDown", 1f, 1f);
	}

	//回復タイマーを停止
	public void StopTimer(){
		CancelInvoke ("StartCountDown");
	}
	
	void StartCountDown(){
		if(currentTime == 0){
			StopTimer();
			Refresh();
		}else{
			currentTime -= 1;
			UpdateTimerLabel(currentTime);
		}
	}
	
	public void Refresh(){
		int prevHeartCount = heartCount;
		System.Action<HResult> onRecovered = delegate(HResult result) {
			if(result.successful){
				currentTime = HUserData.detail.remainingTime;
				heartCount = HUserData.detail.heart;
				// The effect plays only for a real gain after a known count, e.g. 2 to 3, and not
				// for the first load from -1.
				if(heartCount > prevHeartCount && prevHeartCount >= 0) MakeEffectAndSound();
				UpdateTimerLabel(currentTime);
				SetHeartLabel();
				if(heartCount >= 5){
					StopTimer();
					if(PanelController.Instance.panelBuyHeart.activeSelf){
						PanelController.Instance.panelBuyHeart.GetComponent<Panel_Buy_Heart>().buttonRecovery.GetComponent<UIButton>().isEnabled = false;
					}
					CheckPlusButton();
				}else if(!IsInvoking("StartCountDown")){
					StartTimer();
				}
				UpdateTimerLabel(currentTime);
				SetHeartLabel();
				Ruby.instance.RefreshRuby();
			}
		};
		HUserData.Recovery(onRecovered);
	}
	
	//UI更新
	void UpdateTimerLabel(int sec){
		if(HUtil.Onlined) CheckPlusButton();
		if(heartCount >= 5){
			timeLabel.text = "FULL";
			return;
		}
		// Example: 125 seconds gives minute 2 and second 5, shown as 02:05.
		minute = sec / 60;
		second = sec % 60;
		if(minute<10){
			zeroM = "0";
		}else{
			zeroM = string.Empty;
		}
		if(second<10){
			zeroS = "0";
		}else{
			zeroS = string.Empty;
		}
		timeLabel.text = zeroM+minute+":"+zeroS+second;
	}

	void OnApplicationPause(bool isPause){
		if(!isManagerStarted) return;
		if (isPause) {
			//ゲームが中断されたら、タイマーを全て中止
			Debug.Log("Pause");
			StopTimer();
		}else{
			//ゲームが再開されたら、ユーザーに最新のハートの状態を持たせる
			Debug.Log("Resume");
			Refresh();
		}
	}

	//エフェクトと音
	public void MakeEffectAndSound(){
		Audio.PlaySE(AudioClips.Find("SE_UI_22"));
		effect.GetComponent<UISprite>().alpha = 1f;
		TweenAlpha.Begin(effect, 1.0f, 0f);
	}
}

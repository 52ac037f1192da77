/*
 * Drives the boost monster detail window: Show fills labels from the master data, then calls
 * RecoveryMonster and, in its callback, either reveals the use button at once or starts a
 * one-second countdown. While the monster sleeps the player can pay coins or jewels to wake it. A
 * paid wake and a countdown that runs out both end in OnWakeUp, which on success swaps the wake
 * button for the use button, calls onRecovery and plays a white flash. OnClickUse reports through
 * onUse and closes the window, and OnClose stops the countdown before hiding.
 */
using UnityEngine;
using System;

public class BoostMonsterDetail : MonoBehaviour 
{
	public UISprite whiteEffect;
    public GameObject blackScreen;
    public UILabel labelDescription;
    public UILabel labelTime;
	public UILabel labelName;
	public UILabel labelDetail;
	public UILabel labelCost;
	public UISprite spriteCurrency;
    public UISprite spriteMonster;
    public Panel_Ruby shopWindow;

    public UIButton wakeupButton;
    public UIButton useButton;

    /// <summary>
    /// Set by Show; a null userData makes Show stop early, and masterData supplies the name,
    /// description, cost, currency and id used throughout.
    /// </summary>
    private BMUserData.Detail bmDetail;
    /// <summary>
    /// Prefix text for the countdown label, loaded in Show.
    /// </summary>
    private string untilWake;
    /// <summary>
    /// Seconds left until waking, copied from the monster data and then lowered by one on each
    /// SetTimer call; below zero means awake.
    /// </summary>
    private int remainingTime;
    private WindowCommon windowCommon;
    /// <summary>
    /// Padding strings rebuilt on every UpdateTimerLabel call.
    /// </summary>
    private string zeroM;
    private string zeroS;

    /// <summary>
    /// onRecovery runs each time the monster is found awake; onUse receives true when the use
    /// button is pressed.
    /// </summary>
    private Action onRecovery;
    private Action<bool> onUse;

	void Start () 
    {
	}
	
	void Update () 
    {
	}

    public void Show(BMUserData.Detail bmDetail, Action onRecovery, Action<bool> onUse)
    {
        this.onRecovery = onRecovery;
        this.onUse = onUse;
        // Scale is zeroed here, before TweenShow runs further down.
        this.transform.localScale = Vector3.zero;
        this.bmDetail = bmDetail;
        // Switched on before the null check, so it is shown even when Show returns early for an
        // unused slot.
        blackScreen.SetActive(true);
        this.untilWake = MasterData.Message.Find("Loc_Menu21");
        this.labelDescription.text = MasterData.Message.Find("Loc_Menu19");

        // 未使用
        if (this.bmDetail.userData == null)
        {
            return;
        }

		this.labelName.text = this.bmDetail.masterData.GetName();
		this.labelDetail.text = this.bmDetail.masterData.GetDescription();
        this.spriteMonster.spriteName = this.bmDetail.masterData.id + "_art";
		
		if (this.bmDetail.masterData.currency == Currency.Jewel)
		{
			this.spriteCurrency.spriteName = "icon_ruby_L";
		}
		else
		{
			this.spriteCurrency.spriteName = "icon_coin";
		}

		this.labelCost.text = this.bmDetail.masterData.cost.ToString();
        this.windowCommon = this.GetComponent<WindowCommon>();
        this.windowCommon.TweenShow(null, true);
        this.gameObject.SetActive(true);

        // 眠りから目覚めるボタン表示
        this.wakeupButton.isEnabled = true;
        this.wakeupButton.gameObject.SetActive(true);
        // 使用するボタン非表示
        this.useButton.gameObject.SetActive(false);
        this.useButton.isEnabled = true;

        // タイマー表示を消しておく
        this.labelTime.text = string.Empty;
        // The callback may run after the window was closed, so it checks both request success and
        // whether this object is still active before touching the UI; on failure the wake button
        // stays shown and no timer starts.
        DravaLin.HMonsterData.RecoveryMonster((result) => 
        {
            if (result.successful == false)
            {
                return;
            }

            if (this.gameObject.activeSelf == false)
            {
                return;
            }

            // The refreshed entry is looked up by master id, and its remainingTime seeds the local
            // countdown.
            var monster = DravaLin.HMonsterData.Find(this.bmDetail.masterData.id);//ゲームタイマーと参照
            this.remainingTime = monster.remainingTime;
            // A negative time means the monster has already woken. The panel then shows the ready
            // text and the use button, with no countdown.
            if (this.remainingTime < 0)
            {
                this.labelTime.text = string.Empty;//タイマーの表示は消す
                this.labelDescription.text = MasterData.Message.Find("Loc_Menu109");
                this.bmDetail.count = 1;
                this.onRecovery();
                this.blackScreen.SetActive(false);
                this.wakeupButton.gameObject.SetActive(false);
                this.useButton.gameObject.SetActive(true);

                return;
            }

            // タイマーはじめる
            this.StartTimer();
        }, this.bmDetail.masterData.id);
    }

    public void OnClickWakupButton()
    {
        // Coin costs are checked against the coin balance; Jewel and any other currency fall
        // through to the ruby balance. A shortfall shows a dialog and returns without a request,
        // and for jewels that dialog can open the shop.
        switch (this.bmDetail.masterData.currency)
        {
            case Currency.Coin:
                if (DravaLin.HUserData.detail.coin < this.bmDetail.masterData.cost)
                {
                    Common.Dialog.ShowSubmitOnly(MasterData.Message.Find("Loc_Menu121"), MasterData.Message.Find("Loc_Menu122"), null);
                    return;
                }
                break;
            case Currency.Jewel:
            default:
                if (DravaLin.HUserData.detail.ruby < this.bmDetail.masterData.cost)
                {
                    Common.DialogLackOfJewel.Show(this.ShowShop, null, null);
                    return;
                }
                break;
        }

        // Stays disabled until OnWakeUp answers, so repeated taps cannot send more wake requests;
        // OnWakeUp enables it again if the monster is still asleep.
        this.wakeupButton.isEnabled = false;
        DravaLin.HMonsterData.WakeUpMonster(this.OnWakeUp, this.bmDetail.masterData.id);
    }

    private void ShowShop()
    {
        // The shop panel is activated before Set fills it.
        this.shopWindow.gameObject.SetActive(true);
        this.shopWindow.Set();
    }

    public void OnClose()
    {
        // The countdown is cancelled first so SetTimer stops firing while the window hides; the
        // object is deactivated only after the hide tween finishes.
        this.StopTimer();
        this.windowCommon.TweenHide(() => 
        {
            this.gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// This handles both a paid wake-up and a countdown that reached zero. Once the server answers
    /// that the monster is awake it swaps the wake button for the use button; a failed request or
    /// a monster still asleep gives the wake button back.
    /// </summary>
    private void OnWakeUp(DravaLin.HResult result)
    {
        // Re-reads the monster after the request: a remainingTime of 0 or more means it is still
        // asleep, which is handled the same way as a failed request.
        if (result.successful == false || DravaLin.HMonsterData.Find(this.bmDetail.masterData.id).remainingTime >= 0)
        {
            this.wakeupButton.isEnabled = true;
            return;
        }
        this.StopTimer();
        this.labelTime.text = string.Empty;
        this.labelDescription.text = MasterData.Message.Find("Loc_Menu109");
        // Sets count to 1, as the immediate-wake path in Show also does, before onRecovery is
        // called.
        this.bmDetail.count = 1;
        this.onRecovery();
        this.blackScreen.SetActive(false);

        // 目覚めエフェクト
        this.WakeupEffect();

        // 眠りから目覚めるボタン非表示
        this.wakeupButton.gameObject.SetActive(false);
        // 使用するボタン表示
        this.useButton.gameObject.SetActive(true);
    }

    public void OnClickUse()
    {
        // onUse is optional and receives true; the use button is then disabled so a second tap
        // cannot fire it again while the window closes.
        if (this.onUse != null)
        {
            this.onUse(true);
        }

        this.useButton.isEnabled = false;
        this.OnClose();
    }

    void StartTimer()
    {
        // The first call comes after one second and the rest every second after that. SetTimer is
        // named by string, so StopTimer and SetTimer must cancel with the same name.
        InvokeRepeating("SetTimer", 1f, 1f);
    }

    void StopTimer()
    {
        CancelInvoke("SetTimer");
    }

    void SetTimer()
    {
        // Counts down one second per call. Below zero, the repeat is cancelled, the wake button
        // disabled and RecoveryMonster requested again with OnWakeUp as callback, so a natural
        // wake and a paid wake share one handler; otherwise the label is redrawn.
        this.remainingTime--;
        if (this.remainingTime < 0)
        {
            CancelInvoke("SetTimer");
            wakeupButton.isEnabled = false;
            DravaLin.HMonsterData.RecoveryMonster(this.OnWakeUp, this.bmDetail.masterData.id);
        }
        else
        {
            this.UpdateTimerLabel();
        }
    }

    void UpdateTimerLabel()
    {
        // hour/min/seconds 分解
        int sec = this.remainingTime % 60;
        int min = (this.remainingTime / 60) % 60;
        int hour = this.remainingTime / 3600;
        
        // 結果の文字列を作る
        if (min < 10)
        {
            zeroM = "0";
        }
        else
        {
            zeroM = string.Empty;
        }

        if (sec < 10)
        {
            zeroS = "0";
        }
        else
        {
            zeroS = string.Empty;
        }

        this.labelTime.text = untilWake + " " + hour + " : " + zeroM + min + " : " + zeroS + sec;
    }

    void WakeupEffect()
    {
        Audio.PlaySE(AudioClips.Find("SE_P_26"));
        // The white overlay is made fully opaque, then faded to clear over one second.
        whiteEffect.alpha = 1f;
        TweenAlpha.Begin(whiteEffect.gameObject, 1f, 0f);
    }
}

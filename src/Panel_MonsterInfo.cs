/*
 * Shows one boost monster's details and its sleep countdown, and lets the player wake it with
 * coins or jewels. Set fills the labels and scales the panel in, while
 * HMonsterData.RecoveryMonster supplies the remaining time: 0 or more shows the sleeping screen,
 * the wake button and a once-a-second countdown, and a negative value shows the monster awake.
 * When the countdown passes zero or a wake-up succeeds, the MyMonster passed in is refreshed, and
 * so is its other copy when the change panel is open. refreshCalled stops Set from running again
 * until DeactivePanel clears it.
 */
using UnityEngine;
using System;
using DravaLin;

public class Panel_MonsterInfo : MonoBehaviour
{
    public static Panel_MonsterInfo instance;

    public UILabel timeLabel;
    public UILabel nameLabel;
    public UILabel detailLabel;
    public UILabel descLabel;
    public UILabel coinLabel;
    public UISprite monsterImage;
    public GameObject whiteEffect;
    public GameObject BlackScreen;
    public GameObject blackBG;
    public GameObject wakeupButton;
    public GameObject freeWakeupButton;
    public GameObject useButton;

    public bool refreshCalled;
    /// <summary>
    /// Seconds left asleep, counted down by SetTimer; negative means awake.
    /// </summary>
    int remainTime;
   
    MasterBoostMonster.Detail monster;
    int hour;
    int minute;
    int second;
    string zeroM;
    string zeroS;
    string UntilWake;

    MyMonster myMonster;
    public string monsterID;

    void Awake()
    {
        instance = this;
    }

    public void Set(MasterBoostMonster.Detail _monster, MyMonster _myMonster, bool isTuto12Done = true)
    {
        BackKeyManager.AddEmpty();

        if (refreshCalled == true)
        {
            return;
        }

        refreshCalled = true;

        Debug.Log("Panel_MonsterInfo.Set()");
        monster = _monster;
        myMonster = _myMonster;
        monsterID = monster.id;

        remainTime = 1000;
        
        Action<HResult> completionHandler = delegate(HResult result)
        {
            if (result.successful == true)
            {

                // With isTuto12Done false the monster is shown asleep without reading its
                // remaining time, starting the countdown or switching buttons.
                if (!isTuto12Done)
                {
                    //--Monster sleeping
                    BlackScreen.SetActive(true);
                    timeLabel.text = string.Empty;
                    descLabel.text = MasterData.Message.Find("Loc_Menu19");
                }
                else
                {
                    HMonster retMonster = HMonsterData.Find(monsterID);
                    remainTime = retMonster.remainingTime;
                    //-- Monster sleeping
                    if (remainTime >= 0)
                    {                        
                        BlackScreen.SetActive(true);
                        SetButton(true);
                        
                        descLabel.text = MasterData.Message.Find("Loc_Menu19");

                        // Drawn once here because the first SetTimer tick comes a second later.
                        UpdateTimerLabel();
                        StartTimer();
                    }
                    else  //-- Monster awake
                    {
                        BlackScreen.SetActive(false);
                        SetButton(false);
                        timeLabel.text = string.Empty;
                        descLabel.text = MasterData.Message.Find("Loc_Menu109");
                    }
                }
            }
        };

        HMonsterData.RecoveryMonster(completionHandler, monsterID);
        
        UntilWake = MasterData.Message.Find("Loc_Menu21");
        nameLabel.text = monster.GetName();
        coinLabel.text = monster.cost.ToString();        
        detailLabel.text = monster.GetDescription();        
        
        monsterImage.spriteName = monster.id + "_art";
        TweenAlpha.Begin(blackBG, 0.5f, 0.5f);
        PanelController.Instance.ChangeScale(transform.FindChild("Container").gameObject, 1, 0.0f, "OnSetComplete", this.gameObject);
    }
	
    void OnSetComplete()
    {
        Debug.Log("OnSetComplete()");
        // While the prepare tutorial panel is active, ClosePanel is not registered here and the
        // empty entry stays; WakeupMonsterFree registers ClosePanel after its wake-up succeeds.
        if (!PanelController.Instance.panelTutorialPrepare.activeSelf)
        {
            Debug.Log("A");
            BackKeyManager.AddEventListener(ClosePanel);
            BackKeyManager.RemoveEmpty();
        }
    }

    void StartTimer()
    {
        // First tick after one second, then one tick each second.
        InvokeRepeating("SetTimer", 1, 1);
    }

    public void StopTimer()
    {
        CancelInvoke("SetTimer");
    }

    /// <summary>
    /// Counts down one second per call. Example: from 2 the calls give 1, 0 and then -1, which
    /// stops the repeat and asks RecoveryMonster again. That reply, whatever its result, shows the
    /// monster awake and refreshes the MyMonster.
    /// </summary>
    void SetTimer()
    {
        remainTime -= 1;
        if (remainTime < 0)
        {
            CancelInvoke("SetTimer");

            Action<HResult> completionHandler = delegate(HResult result)
            {
                remainTime = 0;
                timeLabel.text = string.Empty;
                descLabel.text = MasterData.Message.Find("Loc_Menu109");
                BlackScreen.SetActive(false);
                SetButton(false);
                myMonster.Set(monsterID);
            };
            HMonsterData.RecoveryMonster(completionHandler, monster.id);
        }

        UpdateTimerLabel();
    }

    void SetTimeLabel()
    {
        if (remainTime < 0)
        {
            timeLabel.text = string.Empty;
        }
        else
        {
            timeLabel.text = MasterData.Message.Find("Loc_Menu21") + "  " + remainTime.ToString();
        }
    }

    //-- touch - 코인, 젬 소모
    public void WakeupMonster()
    {        
        // Checks the balance in the monster's currency first; a balance equal to the cost is
        // enough. Too few coins opens a confirm dialog and too few jewels opens the jewel dialog
        // leading to the shop, and both return without a request. On success the countdown stops,
        // both balances refresh, the flash plays and both copies of the monster update.
        if (monster.currency == Currency.Coin)
        {                        
            if (HUserData.detail.coin < monster.cost)
            {                
                string title = MasterData.Message.Find("Loc_Menu121");
                string message = MasterData.Message.Find("Loc_Menu122");

                PanelController.Instance.OpenConfirmPanel(title, message, null);
                return;
            }
        }
        else if (monster.currency == Currency.Jewel)
        {            
            if (HUserData.detail.ruby < monster.cost)
            {                
                Common.DialogLackOfJewel.Show(PanelController.Instance.OpenShopPanel, null, null);
                return;
            }
        }

        Action<HResult> completionHandler = delegate(HResult result)
        {            
            Debug.Log(result);
            Debug.Log(result.status);
            if (result.successful == true)
            {        
                StopTimer();
                Debug.Log("Success");
                Coin.instance.RefreshCoin();
                Ruby.instance.RefreshRuby();

                BlackScreen.SetActive(false);
                WakeupEffect();
                SetButton(false);
                timeLabel.text = string.Empty;
                descLabel.text = MasterData.Message.Find("Loc_Menu109");
                                
                myMonster.Set(monsterID);
                myMonster.OnRecoveryComplete();


                //-- 패널체인지 열려있는경우 깨운 몬스터 반영
                Panel_MonsterChange pChange = PanelController.Instance.panelMonsterChange.GetComponent<Panel_MonsterChange>();             
                if (pChange.gameObject.activeSelf)
                {                    
                    pChange.WakeupAnotherMonster(myMonster);
                }
            }
           
        };
        HMonsterData.WakeUpMonster(completionHandler, monster.id);
    }

    //==튜토리얼전용==
    public void WakeupMonsterFree(TutoDele onComplete)
    {
        // Tutorial wake-up: no balance check and no StopTimer call. On success it also runs the
        // tutorial callback and registers ClosePanel for the back key, which OnSetComplete skips
        // while the prepare tutorial panel is active.
        Action<HResult> completionHandler = delegate(HResult result)
        {
            if (result.successful == true)
            {
                BlackScreen.SetActive(false);
                WakeupEffect();
                SetButton(false);
                timeLabel.text = string.Empty;
                descLabel.text = MasterData.Message.Find("Loc_Menu109");
                                                
                myMonster.Set(monsterID);
                myMonster.OnRecoveryComplete();

                Panel_MonsterChange pChange = PanelController.Instance.panelMonsterChange.GetComponent<Panel_MonsterChange>();
                if (pChange.gameObject.activeSelf)
                {                    
                    pChange.WakeupAnotherMonster(myMonster);
                }

                //-- 튜토리얼 진행
                onComplete();

                //-- 뒤로가기 이벤트 추가
                BackKeyManager.AddEventListener(ClosePanel);                
            }           
        };

        HTutorialData.WakeUpMonster(completionHandler);
    }

    void WakeupEffect()
    {
        Audio.PlaySE(AudioClips.Find("SE_P_26"));
        // Alpha is set to 1 and then tweened to 0 over one second, giving a white flash.
        whiteEffect.GetComponent<UISprite>().alpha = 1f;
        TweenAlpha.Begin(whiteEffect, 1f, 0);

    }
    
    public void ClosePanel()
    {
        // Only the countdown stops here; the back-key listener and refreshCalled are reset in
        // DeactivePanel after the scale-out.
        CancelInvoke("SetTimer"); 
        TweenAlpha.Begin(blackBG, 0.25f, 0.0f);
        PanelController.Instance.ChangeScale(transform.FindChild("Container").gameObject, 0, 0.0f, "DeactivePanel", this.gameObject);
    }

    void DeactivePanel()
    {
        BackKeyManager.RemoveEventListener(ClosePanel);        
        refreshCalled = false;
        this.gameObject.SetActive(false);        
    }

    /// <summary>
    /// Picks the coin or ruby icon by currency; any other currency leaves the icons as they were.
    /// Sleeping shows the wake button and hides the use button.
    /// </summary>
    void SetButton(bool isSleeping)
    {        
        if (monster.currency == Currency.Coin)
        {
            wakeupButton.transform.FindChild("coin").gameObject.SetActive(true);
            wakeupButton.transform.FindChild("ruby").gameObject.SetActive(false);
        }
        else if (monster.currency == Currency.Jewel)
        {
            wakeupButton.transform.FindChild("coin").gameObject.SetActive(false);
            wakeupButton.transform.FindChild("ruby").gameObject.SetActive(true);
        }
                
        wakeupButton.SetActive(isSleeping);
        useButton.SetActive(!isSleeping);
    }

    /// <summary>
    /// Example: 3725 seconds give second 5, minute 62 % 60 = 2 and hour 1, shown as UntilWake + " 1
    /// : 02 : 05". Hours are neither padded nor wrapped at 24.
    /// </summary>
    void UpdateTimerLabel()
    {
        second = remainTime % 60;
        minute = (remainTime / 60) % 60;
        hour = (remainTime / 3600);

        if (minute < 10)
        {
            zeroM = "0";
        }
        else
        {
            zeroM = string.Empty;
        }

        if (second < 10)
        {
            zeroS = "0";
        }
        else
        {
            zeroS = string.Empty;
        }

        timeLabel.text = UntilWake + " " + hour + " : " + zeroM + minute + " : " + zeroS + second;
    }

    //== MonsterChange용.부스팅몬스터를 다른걸 깨워 정보가 바뀐 경우 갱신용
    public void Refresh()
    {
        // Reuses the stored monster and MyMonster with isTuto12Done left at true; Set's
        // refreshCalled guard still applies.
        Set(monster, myMonster);
    }
}

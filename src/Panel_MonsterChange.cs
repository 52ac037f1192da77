/*
 * Runs the pop-up where the player picks three boost monsters from the full roster. Set scales the
 * panel in, and ActiveContents fills the roster from MasterData, fills the three slots from the
 * saved unit, and asks HMonsterData to update sleep states before letting roster entries be
 * dragged. SetBm puts a monster in a slot, marks its roster copy as in a slot and shows its name
 * and description. ClosePanel saves the three slot monsters and closes only when the save
 * succeeds. A drag cursor, selection highlights and WakeupAnotherMonster keep the slot and roster
 * copies of a monster in step.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DravaLin;

public class Panel_MonsterChange : MonoBehaviour
{
    public static Panel_MonsterChange instance;
             
    public GameObject container;
    public GameObject blackBG;
        
    /// <summary>
    /// Three slot views, indexed by slot number minus one.
    /// </summary>
    public List<MyMonster> bm3List;
    /// <summary>
    /// Roster views in MasterData.BoostMonster.details order; views beyond the number of details
    /// are set to "empty".
    /// </summary>
    public List<MyMonster> bmAllList;
    public List<UILabel> bm3NameLabelList;
    public List<UILabel> bm3DescLabelList;
    public List<GameObject> selectEffectList;
    public GameObject cursor;
    public UIAtlas cursorAtlas;

    /// <summary>
    /// Guards ShowCursor so a drag cannot start again until HideCursor clears it.
    /// </summary>
    public bool isDragging;
          
    void Awake()
    {
        instance = this;
    }

    public void Set()
    {
        PlayerPrefsUI.Player_ClickedChangeButton = 1;

        BackKeyManager.AddEmpty();
        TweenAlpha.Begin(blackBG, 0.25f, 0.75f);
        PanelController.Instance.ChangeScale(container, 1, 0.0f, "ActiveContents", this.gameObject);        
    }

    void ActiveContents()
    {
        // Order matters: SetBm3 marks slot monsters in the roster through DeActiveMonster, which
        // looks them up by the ids SetBmAll has just set.
        SetBmAll();
        SetBm3();
        RefreshBm();
        BackKeyManager.AddEventListener(ClosePanel);
        BackKeyManager.RemoveEmpty();
    }

    void SetBm3()
    {
        // The list must hold at least three monsters; entries 0 to 2 fill slots 1 to 3.
        List<HMonster> myMonsterList = HMonsterData.FindUnit();

        for (int i = 0; i < 3; i++)
        {
            SetBm(myMonsterList[i].monsterId, i + 1);
        }                        
    }

    /// <summary>
    /// slotNumber is 1-based. bmID must exist both in the roster, for DeActiveMonster, and in
    /// MasterData.BoostMonster, for the labels.
    /// </summary>
    public void SetBm(string bmID, int slotNumber)
    {
        MyMonster myMonster = bm3List[slotNumber - 1];
        myMonster.Set(bmID);
        DeActiveMonster(bmID);

        MasterBoostMonster.Detail monster = MasterData.BoostMonster.Find(bmID);
        bm3NameLabelList[slotNumber - 1].text = monster.GetName();
        bm3DescLabelList[slotNumber - 1].text = monster.GetDescription();        
    }
    

    void SetBmAll()
    {
        int bmAllCount = MasterData.BoostMonster.details.Length;

        // Example: 8 roster views and 6 details give ids to views 0 to 5 and "empty" to views 6
        // and 7.
        for (int i = 0, count = bmAllList.Count; i < count; i++)
        {
            if (i < bmAllCount)
            {
                bmAllList[i].Set(MasterData.BoostMonster.details[i].id);                
            }
            else
            {
                bmAllList[i].Set("empty");
            }
        }
    }

    /// <summary>
    /// The handler runs whether or not the reply succeeded. It refreshes the three slots and the
    /// first bmAllCount roster views and lets those views be dragged, so the roster needs at least
    /// as many views as there are details.
    /// </summary>
    public void RefreshBm()
    {
        int bmAllCount = MasterData.BoostMonster.details.Length;

        Action<HResult> completionHandler = delegate(HResult result)
        {            
            for (int i = 0; i < 3; i++)
            {                                
                bm3List[i].OnRecoveryComplete();  
            }

            for (int i = 0; i < bmAllCount; i++)
            {                
                bmAllList[i].OnRecoveryComplete();
                bmAllList[i].canDrag = true;
            }            
        };
          
        HMonsterData.RecoveryMonster(completionHandler);
    }
    

    /// <summary>
    /// Looks up the HMonster for each slot's id in slot order and saves them as the unit. On
    /// failure nothing else happens, so the panel and its back-key listener stay.
    /// </summary>
    public void ClosePanel()
    {
        List<HMonster> monsterList = new List<HMonster>();
        for (int i = 0; i < 3; i++)
        {            
            HMonster monster = HMonsterData.Find((bm3List[i].GetComponent<MyMonster>().monsterId));
            monsterList.Add(monster);
        }

        Action<HResult> completionHandler = delegate(HResult result)
        {
            if (result.successful == true)
            {           
                //--페이드 아웃            
                BackKeyManager.RemoveEventListener(ClosePanel);
                TweenAlpha.Begin(blackBG, 0.25f, 0.0f);
                PanelController.Instance.ChangeScale(container, 0, 0.0f, "DisablePanel", this.gameObject);
                Panel_Prepare.instance.ShowItem();
            }
        };

        HMonsterData.SaveUnit(completionHandler, monsterList);

        
	}

    void DisablePanel()
    {      
		this.gameObject.SetActive(false);
	}

    //== 커서 ==
    public void ShowCursor(string _monsterId)
    {   
        // Returns at once while a drag is shown, so the sound and cursor setup happen once per
        // drag.
        if (isDragging)
        {
            return;
        }
        
        isDragging = true;

        Audio.PlaySE(AudioClips.Find("SE_UI_14"));
       
        string iconName = MasterData.BoostMonster.Find(_monsterId).iconName;

        // A remainingTime of 0 or more counts as asleep, the same test Panel_MonsterInfo uses; the
        // cursor's first child then gets the OFF sprite.
        if (HMonsterData.Find(_monsterId).remainingTime > -1)
        {
            cursor.transform.GetChild(0).GetComponent<UISprite>().spriteName = "button_BM_ingame_OFF";
        }
        else
        {
            cursor.transform.GetChild(0).GetComponent<UISprite>().spriteName = "button_BM_ingame_ON";
        }
        
        UICursor.Set(cursorAtlas, iconName);
        cursor.SetActive(true);   
    }

    public void HideCursor()
    {
        isDragging = false;
        cursor.SetActive(false);
    }

    public void ActiveMonster(string _monsterId)
    {                
        // Both lookups expect the id to be in the roster. SetBm uses DeActiveMonster (Set_In) when
        // a monster enters a slot; ActiveMonster calls Set_Out instead.
        MyMonster m = bmAllList.Find(item => item.monsterId == _monsterId);        
        m.Set_Out();
    }

    public void DeActiveMonster(string _monsterId)
    {
        MyMonster m = bmAllList.Find(item => item.monsterId == _monsterId);
        m.Set_In();
    }
        
    /// <summary>
    /// Given one copy of a monster, refreshes the other copy. A slot copy (isTop3) updates the
    /// roster entry with the same id, and a roster copy updates the slot holding that id. Nothing
    /// happens when the other copy is not found.
    /// </summary>
    public void WakeupAnotherMonster(MyMonster mon)
    {        
        if (mon.isTop3)
        {            
            MyMonster m = bmAllList.Find(item => item.monsterId == mon.monsterId);
            if (m == null)
            {                
                return;
            }
            m.OnRecoveryComplete();
        }
        else
        {            
            MyMonster m = bm3List.Find(item => item.monsterId == mon.monsterId);            
            if (m == null)
            {
                return;
            }
            m.OnRecoveryComplete();
        }
    }
    
    /// <summary>
    /// "1" to "3" light only that slot's highlight; any other string turns all three off.
    /// </summary>
    public void ShowSelectEffect(string name)
    {
        switch (name)
        {
            case "1":
                selectEffectList[0].SetActive(true);
                selectEffectList[1].SetActive(false);
                selectEffectList[2].SetActive(false);
                break;
            case "2":
                selectEffectList[0].SetActive(false);
                selectEffectList[1].SetActive(true);
                selectEffectList[2].SetActive(false);
                break;
            case "3":
                selectEffectList[0].SetActive(false);
                selectEffectList[1].SetActive(false);
                selectEffectList[2].SetActive(true);
                break;
            default:
                selectEffectList[0].SetActive(false);
                selectEffectList[1].SetActive(false);
                selectEffectList[2].SetActive(false);
                break;
        }
    }
}

/*
 * Shows the player's mailbox as a pop-up with two tabs, splitting the messages in
 * HMessageData.list into a claim list and a request list; AREA and GIVE_HEART messages go to the
 * request list. Opening scales the container in, and after that Set or Set_Request splits the
 * messages and builds one row prefab per message on the grid for the current tab. GetAll and
 * RequestAll send the current list to HMessageData.ReceiveSelect, and on success RefreshMessage
 * fetches again, rebuilds the rows and updates the badges and currency displays. containerList
 * holds the rows made here, so tab changes, refreshes and closing can destroy them before
 * rebuilding.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using DravaLin;

public class Panel_MailBox : MonoBehaviour
{
    public static Panel_MailBox instance;
    
    public Transform scrollViewTransform;
    public Transform gridTransform;
    public GameObject containerMailPrefab;
    public UIButton getAllButton;
    public UIButton requestAllButton;

    public GameObject blackBG;
    public GameObject container;
    /// <summary>
    /// Rows instantiated by MakeMessages; tab changes, RefreshMessage and DisableSelf destroy and
    /// clear them before rebuilding or closing.
    /// </summary>
    private List<GameObject> containerList;
    
    public UIButton tab1Button;
    public UIButton tab2Button;
    public UILabel getBadge;
    public UILabel requestBadge;
    /// <summary>
    /// Chooses which list Set, RefreshMessage and DeleteMessage work on and which badge
    /// RefreshBadge updates; DisableSelf does not reset it, so OpenPanel reopens on the last tab
    /// used.
    /// </summary>
    public bool isRequestTab;
    List<HMessage> GetList;
    List<HMessage> RequestList;

    /// <summary>
    /// timeCheck and methodDone must both be true before CheckLoop hides the loading overlay:
    /// SetTimer sets timeCheck after one second, and RefreshMessage's reply sets methodDone.
    /// </summary>
    bool timeCheck;
    bool methodDone;
    bool loop;
    
    void Awake()
    {
        instance = this;
        containerList = new List<GameObject>();  
    }
    
    public void OpenPanel()
    {
        // The empty back-key entry is swapped for ClosePanel in Set once the scale-in has
        // finished.
        BackKeyManager.AddEmpty();
        TweenAlpha.Begin(blackBG, 0.5f, 0.5f);
        // The string names the method on this object that follows the scale-in, so rows are built
        // only after the panel has opened; OpenPanelRequestTab passes Set_Request instead.
        PanelController.Instance.ChangeScale(container, 1, 0.0f, "Set", this.gameObject);
    }

    public void OpenPanelRequestTab()
    {
        BackKeyManager.AddEmpty();
        TweenAlpha.Begin(blackBG, 0.5f, 0.5f);
        PanelController.Instance.ChangeScale(container, 1, 0.0f, "Set_Request", this.gameObject);
    }

    void Set_Request()
    {
        // Smooth grid animation is off so the first layout snaps into place; MakeMessages turns it
        // back on after repositioning.
        gridTransform.GetComponent<UIGrid>().animateSmoothly = false;
        DivideMessageType();
        // ChangeToRequestTab only builds rows when isRequestTab is false, so it is cleared first:
        // the panel may have been closed on the request tab.
        isRequestTab = false;
        ChangeToRequestTab();
        BackKeyManager.AddEventListener(ClosePanel);
        BackKeyManager.RemoveEmpty();
        MailButton.instance.RefreshBadge();
    }

    void Set()
    {
        gridTransform.GetComponent<UIGrid>().animateSmoothly = false;
        DivideMessageType();
        
        // The rows follow the tab left from last time, and the tab sprites and bulk buttons keep
        // their last state.
        if (isRequestTab == false)
        {
            MakeMessages(GetList);
        }
        else
        {
            MakeMessages(RequestList);
        }
        BackKeyManager.AddEventListener(ClosePanel);        
        BackKeyManager.RemoveEmpty();
        MailButton.instance.RefreshBadge();
    }

    /// <summary>
    /// Rebuilds both lists from HMessageData.list on every call, replacing any entries
    /// DeleteMessage removed locally, and sets both badges. Example: messages of types AREA,
    /// GIVE_HEART and one other type give requestBadge 2 and getBadge 1.
    /// </summary>
    void DivideMessageType()
    {
        GetList = new List<HMessage>();
        RequestList = new List<HMessage>();

        foreach(HMessage item in HMessageData.list)
        {            
            Debug.Log(item.messageType + "" + item.fromFbId);
            if (item.messageType == HMessageType.AREA || item.messageType == HMessageType.GIVE_HEART)
            {
                RequestList.Add(item);
            }
            else
            {
                GetList.Add(item);
            }        
        }
        
        getBadge.text = GetList.Count.ToString();
        requestBadge.text = RequestList.Count.ToString();        
    }
    
    /// <summary>
    /// Updates only the current tab's badge; DivideMessageType is what sets both.
    /// </summary>
    void RefreshBadge()
    {        
        if (isRequestTab == false)
        {
            getBadge.text = GetList.Count.ToString();
        }
        else
        {
            requestBadge.text = RequestList.Count.ToString();
        }
    }

    /// <summary>
    /// Appends rows without destroying existing ones, so each caller clears containerList first.
    /// The scroll view goes back to the top before rows are added. After the grid repositions,
    /// smooth animation is switched on so later removals by DeleteMessage slide into place.
    /// </summary>
    void MakeMessages(List<HMessage> messageList)
    {        
        scrollViewTransform.localPosition = Vector3.zero;
        scrollViewTransform.GetComponent<UIPanel>().clipOffset = Vector2.zero;

        foreach (HMessage item in messageList)
        {
            FacebookFriend friend = new FacebookFriend();
            GameObject container = Instantiate(containerMailPrefab) as GameObject;
            // Setting the parent keeps the world transform, so the scale is reset to one under the
            // grid.
            container.transform.parent = gridTransform;
            container.transform.localScale = Vector3.one;

            // A row gets a null friend when the message has no sender id, and also when FindFriend
            // finds no match.
            if (item.fromFbId != null)
            {
                friend = FindFriend(item.fromFbId);
                container.GetComponent<Container_Mail>().Set(item, friend);
            }
            else
            {
                container.GetComponent<Container_Mail>().Set(item, null);
            }            
            containerList.Add(container);
        }

        gridTransform.GetComponent<UIGrid>().animateSmoothly = false;
        gridTransform.GetComponent<UIGrid>().Reposition();
        scrollViewTransform.GetComponent<UIScrollView>().ResetPosition();
        gridTransform.GetComponent<UIGrid>().animateSmoothly = true;
        RefreshBadge();
    }

    /// <summary>
    /// Returns null when not logged in to Facebook or when no friend has this id; List.Find returns
    /// the first match.
    /// </summary>
    FacebookFriend FindFriend(string fbID)
    {
        if (FacebookManager.IsLoggedIn)
        {
            var friend = FacebookManager.Friends.Find(item => item.id == fbID);
            if (friend != null)
            {
                return friend;
            }
            return null;
        }
        return null;
    }
  
    /// <summary>
    /// Claims every message in the claim list in one call, with the invisible collider blocking
    /// input until the reply. On success the button stays disabled until DisableSelf enables it
    /// again, and RefreshMessage rebuilds the rows. On failure the button is enabled again.
    /// </summary>
    public void GetAll()
    {
        Debug.Log("GetAll()");
        Debug.Log(GetList.Count);
        PanelController.Instance.invisibleCollider.SetActive(true);
        Action<HResult> completionHandler = delegate(HResult result)
        {            
            if (result.successful == true)
            {
                getAllButton.isEnabled = false;
                RefreshMessage();
            }
            else
            {
                getAllButton.isEnabled = true;
                Debug.Log("recieve fail");
            }
            PanelController.Instance.invisibleCollider.SetActive(false);
        };
        HMessageData.ReceiveSelect(completionHandler, GetList);

    }

    /// <summary>
    /// Same flow as GetAll, using the request list and its own button.
    /// </summary>
    public void RequestAll()
    {
        Debug.Log("RequestAll()");
        
        PanelController.Instance.invisibleCollider.SetActive(true);
        Action<HResult> completionHandler = delegate(HResult result)
        {            
            if (result.successful == true)
            {
                requestAllButton.isEnabled = false;
                RefreshMessage();
            }
            else
            {
                requestAllButton.isEnabled = true;
                Debug.Log("recieve fail");
            }
            PanelController.Instance.invisibleCollider.SetActive(false);
        };
        HMessageData.ReceiveSelect(completionHandler, RequestList);
    }

    /// <summary>
    /// Unregisters the back key and fades the backdrop. DisableSelf, named for the end of the
    /// scale-out, destroys the rows and hides the panel.
    /// </summary>
    public void ClosePanel()
    {
        BackKeyManager.RemoveEventListener(ClosePanel);
        TweenAlpha.Begin(blackBG, 0.25f, 0.0f);
        PanelController.Instance.ChangeScale(container, 0, 0.0f, "DisableSelf", this.gameObject);
    }

    public void DisableSelf()
    {        
        foreach (GameObject container in containerList)
        {          
            DestroyImmediate(container);
        }
        containerList.Clear();
        // Gifts that arrive later can be claimed at once again.
        getAllButton.isEnabled = true;
        requestAllButton.isEnabled = true;

        TopMenuButtonManager.instance.EnableButtons();
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// methodDone is cleared before ShowLoading so the overlay waits for this refresh's reply.
    /// </summary>
    public void onRefreshButtonClicked()
    {
        methodDone = false;
        ShowLoading();
        RefreshMessage();
    }

    /// <summary>
    /// Destroys the rows at once, then calls ReceiveSelect with an empty list, so no message is
    /// named for claiming. Both reply branches split HMessageData.list again, rebuild the current
    /// tab and set methodDone, so a pending loading overlay can close.
    /// </summary>
    public void RefreshMessage()
    {
        foreach (GameObject container in containerList)
        {
            DestroyImmediate(container);
        }        
        containerList.Clear();

        Action<HResult> completionHandler = delegate(HResult result)
        {            
            if (result.successful == true)
            {
                MailButton.instance.RefreshBadge();
                DivideMessageType();

                if (isRequestTab == false)
                {
                    MakeMessages(GetList);
                }
                else
                {
                    MakeMessages(RequestList);
                }

                HeartManager.instance.Refresh();
                Ruby.instance.RefreshRuby();
                Coin.instance.RefreshCoin();
                methodDone = true;
            }
            else
            {
                Debug.Log("fail");
                // The rows come back from the messages kept here, and the loading overlay ends.
                DivideMessageType();
                MakeMessages(isRequestTab ? RequestList : GetList);
                methodDone = true;
            }
        };
        HMessageData.ReceiveSelect(completionHandler, new List<HMessage>());        
    }

    /// <summary>
    /// Does nothing when the claim tab is already shown. The other tab button is disabled while
    /// rows are rebuilt, then the tab sprites swap, only GetAll's button stays visible, and the
    /// other tab button is enabled again.
    /// </summary>
    public void ChangeToGetTab()
    {
        if (isRequestTab)
        {
            isRequestTab = false;        
            tab2Button.isEnabled = false;

            foreach (GameObject container in containerList)
            {
                DestroyImmediate(container);
            }        
            containerList.Clear();
            MakeMessages(GetList);
            tab1Button.normalSprite = "tab_messe_on";
            tab2Button.normalSprite = "tab_messe_off";
            requestAllButton.gameObject.SetActive(false);
            getAllButton.gameObject.SetActive(true);
            tab2Button.isEnabled = true;
        }

    }

    /// <summary>
    /// Mirror of ChangeToGetTab for the request tab. Set_Request depends on its guard, which is why
    /// it clears isRequestTab first.
    /// </summary>
    public void ChangeToRequestTab()
    {
        if (isRequestTab == false)
        {
            isRequestTab = true;
            tab1Button.isEnabled = false;

            foreach (GameObject container in containerList)
            {
                DestroyImmediate(container);
            }
            containerList.Clear();        
            MakeMessages(RequestList);
            tab1Button.normalSprite = "tab_messe_off";
            tab2Button.normalSprite = "tab_messe_on";
            getAllButton.gameObject.SetActive(false);
            requestAllButton.gameObject.SetActive(true);
            tab1Button.isEnabled = true;
        }

    }

    /// <summary>
    /// Removes the row's message from the current tab's list and badge only; HMessageData.list
    /// keeps it. After 0.2 s, MoveList takes the row out of the grid so the other rows close up.
    /// Meanwhile iTween scales the row to zero over 0.5 s and then calls DestroyGO on this object
    /// with the row as its argument.
    /// </summary>
    public void DeleteMessage(GameObject go)
    {        
        HMessage message = go.GetComponent<Container_Mail>().Message;        
        if (isRequestTab)
        {
            RequestList.Remove(message);
            requestBadge.text = RequestList.Count.ToString();
        }
        else
        {
            GetList.Remove(message);
            getBadge.text = GetList.Count.ToString();
        }
        StartCoroutine("MoveList", go);

        Hashtable hash = new Hashtable();
        hash.Add("scale", new Vector3(0, 0, 0));
        hash.Add("time", 0.5f);
        hash.Add("oncomplete", "DestroyGO");
        hash.Add("oncompletetarget", this.gameObject);
        hash.Add("oncompleteparams", go);        
        iTween.ScaleTo(go, hash);

    }
                    

    void DestroyGO(object obj)
    {
        Debug.Log("destroy()");
        GameObject go = obj as GameObject;
        Destroy(go);
    }

    IEnumerator MoveList(object obj)
    {
        Debug.Log("Movelist()");
        yield return new WaitForSeconds(0.2f);
        GameObject go = obj as GameObject;
        gridTransform.GetComponent<UIGrid>().RemoveChild(go.transform);    
    }

    /// <summary>
    /// Shows the black overlay and loading animation, starts the one-second timer, then starts
    /// polling at once. The overlay therefore stays up for at least one second even when the reply
    /// comes sooner.
    /// </summary>
    void ShowLoading()
    {
        Debug.Log("ShowLoading()");
        
        PanelController.Instance.panelBlack.SetActive(true);

        Loading.Play();
        timeCheck = false;
        Invoke("SetTimer", 1f);

        HideLoading();
    }

    void HideLoading()
    {
        Debug.Log("HideLoading()");
        // CheckLoop runs now and then every 0.1 s until it cancels itself once both flags are
        // true.
        InvokeRepeating("CheckLoop", 0, 0.1f);
    }

    void CheckLoop()
    {
        if (timeCheck && methodDone)
        {
            CancelInvoke("CheckLoop");
            Debug.Log("Done");
            PanelController.Instance.panelBlack.SetActive(false);
            Loading.Stop();
        }
    }

    void SetTimer()
    {
        timeCheck = true;
    }
}

/*
 * Singleton menu holding the boost monster buttons and a light effect, reacting to in-game events
 * from EventChannel. A crisis start shows the light, a crisis end hides it, and a stage clear
 * re-shows and reinitializes every button; other events are ignored. It subscribes in Start and
 * unsubscribes in OnDestroy, and the static helpers act on the current instance.
 */
using UnityEngine;
using System.Collections.Generic;

public class BoostMonsterMenu : SingletonMonoBehaviour<BoostMonsterMenu> 
{
    public List<BoostMonsterButton> buttonList;
    public GameObject lightEffect;
    void Start () 
    {
        EventChannel.inGameEventReceiver += this.ReceiveInGameEvent;
    }
	
	void Update () 
    {
	}

    void OnDestroy()
    {
        EventChannel.inGameEventReceiver -= this.ReceiveInGameEvent;
    }

    public static void SetActive(bool active)
    {
        Instance.gameObject.SetActive(active);
    }

    public static void SetButtonActive(bool active)
    {
        foreach (var button in Instance.buttonList)
        {
            button.gameObject.SetActive(active);
        }
    }

    public void ReceiveInGameEvent(InGameEvent eventId, object eventData)
    {
        switch(eventId)
        {
            // クライシスのみ光演出
            case InGameEvent.CrisisStart:
                lightEffect.SetActive(true);
                break;
            case InGameEvent.CrisisEnd:
                lightEffect.SetActive(false);
                break;
            case InGameEvent.StageClear:
                foreach (var button in this.buttonList)
                {
                    button.gameObject.SetActive(true);
                    button.Initialize();
                }

                break;
        }
    }
}

/*
 * Runs the opening sequence of a stage through EventChannel notifications. Play subscribes to
 * in-game events, initializes the boost monster buttons and starts the chain: when allies finish
 * appearing the stage info label shows and enemy deployment starts; when deployment ends, Ready is
 * sent with false and the Ready label replaces the stage info. A continue skips that chain and
 * sends Ready with true. Showing Go leads to PrepareStart and, one frame later, Start; OnDestroy
 * removes the subscription.
 */
using UnityEngine;
using System.Collections;

public class InGameStartDirection : SingletonMonoBehaviour<InGameStartDirection>
{
    public GameObject labelStageInfomation;
    public GameObject labelReady;
    public GameObject labelGo;

    void Start () 
    {
	}
	
	void Update () 
    {
	}

    void OnDestroy()
    {
        EventChannel.inGameEventReceiver -= ReceiveInGameEvent;
    }

    public static void Play()
    {
        EventChannel.inGameEventReceiver += Instance.ReceiveInGameEvent;
        Instance.Initialize();
        EventChannel.SendNotification(InGameEvent.Initialize);
        EventChannel.SendNotification(InGameEvent.AppearFieldBaseAllyStart);
    }

    private void ReceiveInGameEvent(InGameEvent eventId, object data)
    {
        switch(eventId)
        {
            case InGameEvent.AppearFieldBaseAllyEnd:
                labelStageInfomation.SetActive(true);
                EventChannel.SendNotification(InGameEvent.DeployEnemyStart);
                break;
            case InGameEvent.DeployEnemyEnd:
                EventChannel.SendNotification(InGameEvent.Ready, false);
                labelStageInfomation.SetActive(false);
                labelReady.SetActive(true);
                break;
        }
    }

    // コンティニューをしたら
    public static void SendReadyByContinue()
    {
        EventChannel.SendNotification(InGameEvent.Ready, true);
        Instance.labelStageInfomation.SetActive(false);
        Instance.labelReady.SetActive(true);
    }

    void OnCompleteShowReady()
    {
        labelGo.SetActive(true);
    }

    void OnCompleteShowGo()
    {
        StartCoroutine(this.OnStart());
    }

    IEnumerator OnStart()
    {
        EventChannel.SendNotification(InGameEvent.PrepareStart);
        // One frame separates PrepareStart from Start, so receivers of the first get a frame
        // before play begins.
        yield return null;
        EventChannel.SendNotification(InGameEvent.Start);
    }

    private void Initialize()
    {
        // The unit taken from the prepare panel fills the boost monster slots; locked ones stay off.
        BMUserData.Initialize(DravaLin.HMonsterData.FindUnit().ConvertAll(monster => monster.monsterId));
        foreach (var button in BoostMonsterMenu.Instance.buttonList)
        {
            button.Initialize();
            // IsLockedBoostMonster takes no button argument, so either every button is
            // force-disabled or none is.
            if (BMUserData.IsLockedBoostMonster()) button.SetForceDisable(true);
        }
    }
}

/*
 * Runs the player's leader base: it slides onto the field on an in-game signal, spawns allies from
 * deploy events, and ends the stage on its first fatal hit. Awake registers the singleton and the
 * event handlers. Start gives the base one health point and hooks CheckGameOver onto hits. Each
 * deploy batch runs as a coroutine that spawns allies one at a time; their completion callbacks
 * empty deployingAllys, and once nothing is pending the single stored completion handler runs. A
 * win moves the base forward, makes it jump and broadcasts the win.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FieldBaseAlly : FieldBase
{
    /// <summary>
    /// Local x the base starts at in Awake; AppearFieldBaseAlly later tweens it to AppearPosition.
    /// </summary>
    private const float InitialPosition = -500f;

    private const float AppearPosition = -270f;

    private const string baseId = "LC";

    private const int FollowersDeadHealth = 15;

    /// <summary>
    /// Cap on the deploy counter: DeployCoroutine stops spawning at this count, and
    /// SetDeployCompletedHandler then runs handlers at once.
    /// </summary>
    private const int DeployMax = 99;

    [SerializeField]
    private Transform followersParent;

    /// <summary>
    /// Offset from the base's x where new allies spawn before their deploy motion carries them to
    /// their target.
    /// </summary>
    [NonSerialized]
    public Vector2 deployInitialPosition = new Vector2(-200f, 45f);

    private bool canDeploy;

    private bool withinGameOver;

    /// <summary>
    /// Clip names PlayDeploySE picks from at random, once per deploy batch.
    /// </summary>
    private string[] deploySE = new string[]
    {
        "SE_P_24a",
        "SE_P_24b",
        "SE_P_24c",
        "SE_P_24d"
    };

    /// <summary>
    /// Set in Awake, so GetInstance returns the most recently awakened base.
    /// </summary>
    private static FieldBaseAlly instance;

    /// <summary>
    /// Allies spawned whose deploy motion has not finished; OnCompletedDeploy removes each one as
    /// it arrives.
    /// </summary>
    private List<FieldAlly> deployingAllys;

    private bool withinMove;

    /// <summary>
    /// Handler stored by SetDeployCompletedHandler; cleared after it runs, so it fires at most
    /// once.
    /// </summary>
    private Action onCompletedAllysDeploy;

    private class FlagTransform
    {
        public Vector3 position;

        public Vector3 rotation;

        public FlagTransform(Vector3 position, Vector3 rotation)
        {
            this.position = position;
            this.rotation = rotation;
        }
    }

    public DeployCounter deployCounter;

    public GameObject faceFlag;

    public GameObject faceIcon;

    public GameObject sweat;

    /// <summary>
    /// States without an entry leave the flag where it was, because SetSprite returns early for
    /// them.
    /// </summary>
    private Dictionary<FieldCharacterState, FlagTransform> flagTransforms;
    public static FieldBaseAlly GetInstance()
    {
        return instance;
    }

    protected override void Awake()
    {
        instance = this;
        base.Awake();
        leaderFlag = true;
        base.transform.localPosition = new Vector3(InitialPosition, basePositionY, basePositionZ);
        // Both handlers are removed in OnDestroy, so the static channels keep no reference to a
        // destroyed base.
        EventChannel.fieldEventReceiver += ReceiveFieldEvent;
        EventChannel.inGameEventReceiver += ReceiveInGameEvent;
        canDeploy = true;
        withinMove = false;
        deployingAllys = new List<FieldAlly>();
        flagTransforms = new Dictionary<FieldCharacterState, FlagTransform>()
        {
            {FieldCharacterState.Walk, new FlagTransform(new Vector3(-23f, 0f, -1f), new Vector3(0f, 0f, 0f))},
            {FieldCharacterState.Die, new FlagTransform(new Vector3(10f, 13f, -1f), new Vector3(0f, 0f, 20f))},
            {FieldCharacterState.Win, new FlagTransform(new Vector3(-20f, 30f, -1f), new Vector3(0f, 0f, 0f))},
            {FieldCharacterState.Crisis, new FlagTransform(new Vector3(-72f, 0f, -1f), new Vector3(0f, 0f, -7f))}
        };
    }

    protected override void Start()
    {
        base.Start();
        // A hit shows the Die sprite until the hit motion completes and Walk returns.
        onHit += delegate
        {
            SetSpriteAll(FieldCharacterState.Die);
        };
        onCompletedHitMotion += delegate
        {
            SetSpriteAll(FieldCharacterState.Walk);
        };
        // Added after the sprite handler, so in the multicast order the Die sprite is set before
        // the game-over check runs.
        onHit += CheckGameOver;
        baseSpriteName = baseId;
        // With baseId "LC" the death slot becomes "LC_Dth" and the other slots use "LC".
        spriteData = new SpriteData(baseSpriteName, baseSpriteName, baseSpriteName + "_" + "Dth", baseSpriteName);
        SetSprite(FieldCharacterState.Walk);
        // With one health point and no knockback threshold, the first hit that takes health to
        // zero or below starts the game-over sequence.
        healthMax = 1;
        health = healthMax;
        knockBackHealth = 0;
        TraceCamera.SetTraceFieldBase(this);
        withinGameOver = false;
        horizontalCollider = base.gameObject.GetComponent<HorizontalCollider>();
        horizontalCollider.enabled = true;
        priority = 10;
        // The face icon is downloaded only when a profile is logged in.
        if (FacebookManager.IsLoggedIn)
        {
            SetupFaceIcon();
        }
    }

    public override void Despawn()
    {
    }

    private void OnDestroy()
    {
        EventChannel.fieldEventReceiver -= ReceiveFieldEvent;
        EventChannel.inGameEventReceiver -= ReceiveInGameEvent;
    }

    private void ReceiveInGameEvent(InGameEvent eventId, object data)
    {
        switch (eventId)
        {
            case InGameEvent.AppearFieldBaseAllyStart:
                AppearFieldBaseAlly();
                break;
            case InGameEvent.End:
                // Once the game ends, ReceiveFieldEvent drops every further deploy event.
                canDeploy = false;
                break;
            // Undoes what CheckGameOver changed: one health point, the Walk state, collider on,
            // and deploys allowed again.
            case InGameEvent.Continue:
                withinGameOver = false;
                canDeploy = true;
                health = 1;
                state = FieldCharacterState.Walk;
                SetSprite(FieldCharacterState.Walk);
                horizontalCollider.enabled = true;
                break;
        }
    }
    private void AppearFieldBaseAlly()
    {
        // Tweens to AppearPosition over one second while VerticalMotion bobs the base through
        // updatorInternal.
        LeanTween.moveLocalX(this.gameObject, AppearPosition, 1f).
            setOnComplete(() => OnCompletedAppearFieldBaseAlly());
        walkValueY = 1.2f;
        walkDirectionY = 1f;
        updatorInternal = this.VerticalMotion;
        updatorBackup = Nop;
    }

    private void OnCompletedAppearFieldBaseAlly()
    {
        Vector3 apperFieldBaseAlly = transform.localPosition;
        // Snaps y back to the rest height so that the bobbing leaves no offset.
        apperFieldBaseAlly.y = basePositionY;
        transform.localPosition = apperFieldBaseAlly;

        updatorInternal = Nop;
        updatorBackup = Nop;

        EventChannel.SendNotification(InGameEvent.AppearFieldBaseAllyEnd);
    }

    private void VerticalMotion()
    {
        // Each call moves 1.2 units, and the direction flips once the summed travel reaches 10.
        // Starting from a zero sum, that is nine steps (10.8 units) each way.
        if (walkValueSum >= 10f)
        {
            walkDirectionY *= -1f;
            walkValueSum = 0f;
        }
        walkValueSum += walkValueY;
        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y + walkValueY * walkDirectionY, transform.localPosition.z);		
    }

    private void ReceiveFieldEvent(FieldEvent eventId, object data)
    {
        switch (eventId)
        {
            case FieldEvent.Deployed:
                if (!canDeploy)
                {
                    return;
                }
                List<FieldEventData.DeployAlly> fieldEvent = data as List<FieldEventData.DeployAlly>;
                Deploy(fieldEvent);
                break;
        }
    }

    private void CheckGameOver()
    {
        if (health < 0)
        {
            health = 0;
        }
        // withinGameOver makes the sequence run once per life; Continue clears it.
        if (health <= 0 && !withinGameOver)
        {
            Audio.PlaySE(AudioClips.Find("SE_F_15"));
            withinGameOver = true;
            horizontalCollider.enabled = false;
            EventChannel.SendNotification(FieldEvent.LeaderDown);
            EventChannel.SendNotification(InGameEvent.End);
            StartCoroutine(StageFailDirection());
        }
    }

    private CubeColor DetermineRandomColor()
    {
        Teltetor.Utils.InitializeRandomSeed(0);
        return (CubeColor)UnityEngine.Random.Range(1, 6);
    }

    private IEnumerator StageFailDirection()
    {
        // Shakes, waits two seconds, then polls every 0.1 s until any boss attack motion ends
        // before declaring the loss.
        FieldCamera.StartShake(0f);
        yield return new WaitForSeconds(2f);
        FieldBoss boss = EnemyManager.FindBoss();
        while (boss != null && boss.withinAttackMotion)
        {
            yield return new WaitForSeconds(0.1f);
        }
        EventChannel.SendNotification(InGameEvent.UserLose);
    }

    public void Deploy(List<FieldEventData.DeployAlly> deployDetails)
    {
        StartCoroutine(DeployCoroutine(deployDetails));
    }

    private IEnumerator DeployCoroutine(List<FieldEventData.DeployAlly> deployDetails)
    {
        // At the cap the whole batch is skipped.
        if (deployCounter.GetDeployCount() >= DeployMax)
        {
            yield break;
        }
        // Splits 200 units of height evenly. With 3 allies the space is 50, so they sit 50, 100
        // and 150 above the base offset.
        float deploaySpace = 200f / (deployDetails.Count + 1);	
		PlayDeploySE();
		int count = 0;
        // Reseeds Unity's random generator with the frame count before the x offsets are picked.
        UnityEngine.Random.seed = Time.frameCount;
		FieldAlly ally = null;
		foreach (FieldEventData.DeployAlly detail in deployDetails)
        {
            EffectFlag.DeployFlash();
            // Stops the batch if there is no current enemy; allies already spawned still finish
            // their motion.
            if (null == EnemyManager.GetCurrentEnemy())
            {
                Debug.LogError("Can not find current enemy");
                yield break;
            }

			// Only the enemy's first color is compared with the ally's color.
			FieldCharacterColor currentEnemyColor = EnemyManager.GetCurrentEnemy().colors[0];
			float deployRangeStart = -FieldSettings.DeployAreaWidth / 2f;
            float deployRangeEnd = FieldSettings.DeployAreaWidth / 2f;
            // Rainbow enemies keep the full width. A same-color ally moves its range start right
            // by 48, and any other ally moves its range end left by 30. With a width of 200, those
            // ranges are -52..100 and -100..70.
            if (currentEnemyColor == FieldCharacterColor.Rainbow)
            {
            
            }
            else if ((int)currentEnemyColor == (int)detail.color)
            {
				deployRangeStart += 48f;
			}
			else
			{
				deployRangeEnd -= 30f;
			}
			float adjustPositionX = UnityEngine.Random.Range(deployRangeStart, deployRangeEnd);
            float deployPositionY = transform.localPosition.y + deployOffsetY + deploaySpace * (count + 1);
            // The y value is also used as z, here and at the spawn position.
            Vector3 toPosition = new Vector3(transform.localPosition.x + FieldSettings.DeployPosition + adjustPositionX, deployPositionY, deployPositionY);
			CubeColor color = detail.color;
            // Princess allies come from their own pool and type.
            if (color != CubeColor.Princess)
            {
                ally = ObjectPool.Ally.Spawn<FieldAlly>(new Vector3(transform.localPosition.x + deployInitialPosition.x, deployPositionY, deployPositionY), Field.Instance.transform);
            }
            else
            {
                ally = ObjectPool.AllyPrincess.Spawn<FieldAllyPrincess>(new Vector3(transform.localPosition.x + deployInitialPosition.x, deployPositionY, deployPositionY), Field.Instance.transform);
            }
			ally.SetStatus(detail.color, 1);
			ally.Setup();
			ally.InitializeDeployMotion(toPosition);
			ally.StartDeployMotion();
			// OnCompletedDeploy removes the ally from deployingAllys when its motion ends.
			ally.onCompletedDeploy += OnCompletedDeploy;
			deployingAllys.Add(ally);	
			count++;
			TurnChecker.Add(ally);
			deployCounter.Increment();
			// Checked after each spawn, so a batch stops exactly at the cap.
			if (deployCounter.GetDeployCount() >= DeployMax)
			{
				break;
			}
			// Allies in a batch are spawned 0.1 s apart.
			yield return new WaitForSeconds(0.1f);
		}
		yield break;
	}
	
	private void OnCompletedDeploy(FieldAlly ally)
	{
		deployingAllys.Remove(ally);
        // The handler runs only when no ally is still deploying, the deployer reports no effects
        // and the cubes are stable.
        if (deployingAllys.Count <= 0 && AllyDeployer.GetEffectCount() <= 0 && CubeManager.IsStable())
        {
            if (onCompletedAllysDeploy != null)
            {
                onCompletedAllysDeploy();
                onCompletedAllysDeploy = null;

                Debug.Log("AllyDeployer:start turn");
            }
            else
            {
                Debug.Log("AllyDeployer:start turn null");
            }
        }    
	}
	
	public void SetDeployCompletedHandler(Action onCompleted)
	{
		if (onCompleted == null)
		{
			return;
		}
		// If nothing is pending, the handler runs immediately and is not stored.
		if (deployingAllys.Count <= 0 && AllyDeployer.GetEffectCount() <= 0)
		{
			onCompleted.Invoke();
		}
        else if (deployCounter.GetDeployCount() >= DeployMax)
		{
			// At the cap no further allies are spawned, so the handler runs now instead of
			// waiting.
			onCompleted.Invoke();
		}
		else
		{
			// Replaces any handler that is already stored.
			onCompletedAllysDeploy = onCompleted;
		}
	}
	
	public void ClearDeployCompletedHandler()
	{
		onCompletedAllysDeploy = null;
	}
	
	public void PlayDeploySE()
	{
        int index = UnityEngine.Random.Range(0, deploySE.Length);
		Audio.PlaySE(AudioClips.Find(deploySE[index]));
	}
	
	public void Move(float moveValue)
	{
		withinMove = true;
		transform.localPosition = new Vector3(transform.localPosition.x + moveValue, transform.localPosition.y, transform.localPosition.z);
	}
	
	public void OnCompletedMove()
	{
		if (!withinMove)
		{
			return;
		}
		withinMove = false;
	}
	
	public void SetSpriteAll(FieldCharacterState state)
	{
		SetSprite(state);
	}
	
	public override void SetSprite(FieldCharacterState state)
	{
		// Win and Crisis use fixed LC sprite names; every other state goes through the base sprite
		// data.
		switch(state)
		{
			case FieldCharacterState.Win:
				sprite.SetSprite("LC_Win");
				break;
			case FieldCharacterState.Crisis:
				sprite.SetSprite("LC_Pnc");
				break;
			default:
				base.SetSprite(state);
				break;
		}
		if (!flagTransforms.ContainsKey(state))
		{
			return;
		}
		FlagTransform flagTransform = flagTransforms[state];
		faceFlag.transform.localPosition = flagTransform.position;
		faceFlag.transform.localRotation = Quaternion.Euler(flagTransform.rotation);
	}
	
	public void StartWinnerDirection()
	{
		DisableCollider();
		MoveLeaderByWin();
	}
	
	private void MoveLeaderByWin()
	{
		Vector3 position = transform.localPosition;
		// Moves 300 units right over 1.2 s while bobbing, then JumpLeader runs.
		position.x += 300f;
		walkValueY = 1.2f;
		walkDirectionY = 1f;
		updatorInternal = this.VerticalMotion;
		LeanTween.moveX(this.gameObject, position.x, 1.2f).setOnComplete(this.JumpLeader);
		// Allies are told to move 0.4 s after the base starts.
		StartCoroutine(WaitAndNotifyMoveAlliesByWin());
	}
	
	private IEnumerator WaitAndNotifyMoveAlliesByWin()
	{
		yield return new WaitForSeconds(0.4f);
		EventChannel.SendNotification(InGameEvent.MoveAlliesByWin);
	}
	
	public void JumpLeader()
	{
		updatorInternal = Nop;
		SetSprite(FieldCharacterState.Win);
		EventChannel.SendNotification(InGameEvent.JumpLeader);
		Vector3 position = transform.localPosition;
		// Rises 100 units over 0.6 s and ping-pongs back, then the win is broadcast.
		position.y += 100f;
		LeanTween.move(this.gameObject, position, 0.6f).setLoopPingPong().setRepeat(0).
            setEase(LeanTweenType.easeOutCubic);
		UserWin();
	}
	
	public void UserWin()
	{
		EventChannel.SendNotification(InGameEvent.UserWin);
	}
	
	private void DisableCollider()
	{
		HorizontalCollider horizontalCollider = base.GetComponent<HorizontalCollider>();
		horizontalCollider.enabled = false;
	}

    private void SetupFaceIcon()
    {
        // Downloads the profile picture and sets it as the texture on faceIcon.
        Teltetor.WWW.ImageWWW i_WWW = new Teltetor.WWW.ImageWWW();
        i_WWW.DownloadAndSetupTexture(FacebookManager.MyProfile.pictureUrl, faceIcon);
    }
    public int GetHealth()
    {
        return health;
    }
    /// <summary>
    /// Crisis changes the sprite and flag pose and shows the sweat; DisableCrisis returns to Walk.
    /// </summary>
    public void EnableCrisis()
    {
        SetSprite(FieldCharacterState.Crisis);
        sweat.SetActive(true);
    }

    public void DisableCrisis()
    {
        SetSprite(FieldCharacterState.Walk);
        sweat.SetActive(false);
    }
}

/*
 * An ally unit dropped onto the field. It takes a color and level, loads stats and sprites from
 * master data, flies in an arc to a landing spot, and then walks. Per-frame behavior is switched
 * by assigning updatorInternal (DeployMotion, VerticalMotion, Nop). InitializeDeployMotion must
 * run before StartDeployMotion, which only swaps in DeployMotion using the velocities already
 * computed. Event handlers cover wave end, turn end and the victory run, and LeaderDown strikes
 * every living ally.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

public class FieldAlly : FieldCharacter
{

    public System.Action<FieldAlly> onCompletedDeploy;
    
    /// <summary>
    /// Frame budget for the deploy arc; the arc velocities divide by it times 3.
    /// </summary>
    private const float deployDurationFrameCount = 60;
    MasterAlly.Detail detail;
    private float deployVelocityX;
    private float deployVelocityY;

    private float deployVelocityUnitY;
    private Vector3 movePosition;
    private Vector3 landingPosition;
    private int level;

    #region Overrides
    /// <summary>
    /// Spawn the specified localPosition and parent.
    /// </summary>
    /// <param name='localPosition'>
    /// Local position.
    /// </param>
    /// <param name='parent'>
    /// Parent.
    /// </param>
    /// 
    public override void Spawn(Vector3 localPosition, Transform parent = null)
    {
        base.Spawn(localPosition, parent);
        type = FieldCharacterType.Ally;
        target = FieldCharacterType.Enemy;
        // Positive x is this unit's walking direction.
        moveDirection = 1;
        canHit = CanHit;
        startDeadMotion = StartDeadMotion;
        knockBackAmount=90;
        EventChannel.fieldEventReceiver += ReceiveFieldEvent;

    }

    public override void Despawn()
    {
        base.Despawn();
        EventChannel.fieldEventReceiver -= ReceiveFieldEvent;
    }
    #endregion

    #region methods
    public void SetStatus(CubeColor color, int level )
    {
        FieldCharacterColor characterColor = CubeColorExtension.ConvertToCharactorColor(color);
        colors.Add(characterColor);
        detail = MasterData.Ally.Find(characterColor);
        // A level above 1 picks the sprite names suffixed "2" and triples health and attack: a
        // base health of 40 becomes 120, with knock-back health at 60.
        string id = string.Empty;
        this.level = level;
        int power = 1;
        if (this.level > 1)
        {
            id += "2";
            power = 3;
        }
        spriteData = new FieldCharacter.SpriteData(
            detail.spriteNameWalk + id,
            detail.spriteNameAttack + id,
            detail.spriteNameDie + id,
            detail.spriteNameWin + id);

        healthMax = detail.health * power;
        health = healthMax;
        knockBackHealth = healthMax / 2;
        attackPower = detail.attack * power;
        attackInterval = detail.attackInterval;
        moveValueOriginal = detail.moveValue;
        moveValue = moveValueOriginal;

        // Colliders stay off until the unit lands during an active field turn.
        attackCollider.gameObject.SetActive(false);
        horizontalCollider.enabled = false;


    }

    public virtual bool CanHit(FieldCharacterColor attackCharacterColor)
    {
        return true;
    }

    /// <summary>
    /// Plans the arc. The apex is 200..249 above the start, because the int Range excludes its
    /// maximum. The horizontal step is a twentieth of the x distance per frame, and the vertical
    /// speed falls by a fixed step each frame; height is the rise plus the drop to the landing y.
    /// Example: start y 0, apex 200, landing y -100 gives height 500, and vy starts at 200/7.5 ≈
    /// 26.7 and falls by 500/180 ≈ 2.8 per frame.
    /// </summary>
    public void InitializeDeployMotion(Vector3 toPosition)
    {
        float heightPosition = this.transform.localPosition.y + UnityEngine.Random.Range(200, 250);
        float height = heightPosition - this.transform.localPosition.y + (heightPosition - toPosition.y);

        landingPosition = toPosition;
        deployVelocityX = (toPosition.x - transform.localPosition.x) / deployDurationFrameCount * 3;
        deployVelocityY = (heightPosition - transform.localPosition.y) / (3 * 2.5f);
        deployVelocityUnitY = height / (deployDurationFrameCount * 3);
        movePosition = transform.localPosition;
    }

    public void StartDeployMotion()
    {
        updatorInternal = DeployMotion;
        updatorBackup = null;

    }

    public void DeployMotion()
    {
        movePosition.x += deployVelocityX;
        movePosition.y += deployVelocityY;
        deployVelocityY -= deployVelocityUnitY;
        // Landing is judged on y alone: the unit snaps to the landing y, and x stays where the
        // previous frame left it rather than at landingPosition.x.
        if (landingPosition.y >= movePosition.y)
        {
            transform.localPosition = new Vector3(transform.localPosition.x, landingPosition.y, transform.localPosition.z);
            deployPosition = this.transform.localPosition;
            originalPositionY = transform.localPosition.y;
            if (onCompletedDeploy != null)
            {
                onCompletedDeploy(this);

            }

            // If the field turn isn't active at landing, the colliders stay off as SetStatus left
            // them.
            if (TurnManager.GetState() == TurnManager.State.FieldActive)
            {
                attackCollider.gameObject.SetActive(true);       
                horizontalCollider.enabled = true;
            }
            StartWalk();

        }
        else
        {
            transform.localPosition = movePosition;
        }
    }

    protected override void ReceiveInGameEvent(InGameEvent eventId, object data)
    {
        base.ReceiveInGameEvent(eventId, data);
        switch (eventId)
        {
            case InGameEvent.WaveEnd:
                // A wave can end after its turn (a death motion lasts 1 s): an ally still flying in
                // keeps flying, or it never lands and the turn waits for it forever.
                if (updatorInternal == DeployMotion) break;
                Stand();
                attackCollider.Reset();
                attackCollider.gameObject.SetActive(false);
                horizontalCollider.enabled = false;
                break;
            case InGameEvent.TurnEnd:
                updatorBackup = Walk;
                break;
            case InGameEvent.MoveAlliesByWin:
                MoveByWin();
                break;
        }
    }


    void ReceiveFieldEvent(FieldEvent eventId, object eventData)
    {
        switch (eventId)
        {
            case FieldEvent.LeaderDown:
                // Every ally still alive receives a Hit carrying only the Invalid color and the
                // value 1.
                if (health > 0)
                {
                    List<FieldCharacterColor> list = new List<FieldCharacterColor>();
                    list.Add(FieldCharacterColor.Invalid);
                    Hit(list, 1);
                    Debug.LogWarning("force dead");
                }
                break;
        }
    }
    /// <summary>
    /// Starts the walk.
    /// </summary>
    public override void StartWalk()
    {
        // Between waves StartWalk does nothing, so the unit keeps its current behavior.
        if(TurnManager.GetState() == TurnManager.State.WaitNextWave)
        {
            return;
        }

        base.StartWalk();
    }

    /// <summary>
    /// Bobs the unit while it runs to its victory spot: walkValueY is added each frame, and the
    /// direction flips when the sum reaches 10. From a zero sum at 1.2 per frame, the flip comes on
    /// the 10th call (sum 10.8), giving 9 frames each way.
    /// </summary>
    private void VerticalMotion()
    {
        if (walkValueSum >= 10)
        {
            walkDirectionY = walkDirectionY * -1;
            walkValueSum = 0;
        }
        walkValueSum += walkValueY;

        transform.localPosition = new Vector3(
            transform.localPosition.x, transform.localPosition.y + walkValueY * walkDirectionY, transform.localPosition.z);
    }

    private void MoveByWin()
    {
        // Random int x from -150 to 149; the unit bobs during the 0.8 s slide, and Jump takes over
        // when the tween completes.
        float targetLocalPositionX = UnityEngine.Random.Range(-150, 150);
        walkValueY = 1.2f;
        walkDirectionY = 1;
        updatorInternal = VerticalMotion;

        LeanTween.moveLocalX(gameObject, targetLocalPositionX, 0.8f).setOnComplete(Jump);
    }

    /// <summary>
    /// Stops the bob and bounces the unit 100 units up and back after a random delay of up to 1 s;
    /// the Win sprite switches in after the same delay, so the sprite and the bounce start
    /// together.
    /// </summary>
    private void Jump()
    {
        updatorInternal = Nop;
        Vector3 targetLocalPosition = transform.localPosition;
        targetLocalPosition.y += 100;

        float delay = UnityEngine.Random.Range(0f, 1f);
        LeanTween.moveLocalY(gameObject, targetLocalPosition.y, 0.6f).setLoopPingPong().setRepeat(0).setEase(LeanTweenType.easeOutCubic).setDelay(delay);
        StartCoroutine(DelayChangeSpriteByWin(delay));
    }

    private IEnumerator DelayChangeSpriteByWin(float delay)
    {
        yield return new WaitForSeconds(delay);
        SetSprite(FieldCharacterState.Win);
    }
    #endregion
}

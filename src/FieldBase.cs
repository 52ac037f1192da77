/*
 * A stationary base character that deals no attack, accepts hits of any color and changes its
 * sprite through damage stages as its health falls. CheckAndUpdateSprite advances at most one
 * stage per call, from healthy through small, middle and large damage; once health reaches zero at
 * the last stage, the base shakes, flattens and plays a sound. InstantiateBossEffect spawns a
 * short-lived effect at the base's x.
 */
using UnityEngine;
using System.Collections.Generic;

public class FieldBase : FieldCharacter
{
    protected enum DamageStatus
    {
        Healthiness,
        DamagedSmall,
        DamagedMiddle,
        DamagedLarge
    }

    public const float deployAreaHeight = 200; // depricated
    public const float deployAreaWidth = 120; // depricated

    /// <summary>
    /// Used as the y of the boss deploy effect.
    /// </summary>
    public const float basePositionY = 180 + 60;
    public const float basePositionZ = 240;


    public const float deployOffsetY = -110.0f;
    public const float deployWidth = 45;

    public GameObject prefabBossDeployEffect;

    protected string baseSpriteName;
    protected DamageStatus status;

    #region Unity Hooks
    /// <summary>
    /// Initializes the <see cref="FieldBase"/> object. Script execution order needs to be lower than units. 
    /// </summary>
    protected override void Start()
    {

        base.Start();
        attackPower = 0;
        updator = Nop;
        canHit = CanHit;
        status = DamageStatus.Healthiness;
        colors = new List<FieldCharacterColor>();
        colors.Add(FieldCharacterColor.Invalid);
    }

    #endregion

    #region Methods
    public bool CanHit(FieldCharacterColor attackCharacterColor)
    {
        return true;
    }

    #endregion
    protected override void Update()
    {
        base.Update();
        
    }

    protected void InstantiateBossEffect()
    {
        GameObject bossDeployEffect = Teltetor.Utils.InstantiateGameObject(
            prefabBossDeployEffect, new Vector3(transform.localPosition.x, basePositionY, -100), transform.parent);
        // The effect is destroyed after 3 seconds.
        Destroy(bossDeployEffect, 3);
    }

    /// <summary>
    /// Thresholds are 75%, 50% and 20% of healthMax, one stage per call. With healthMax 100 and
    /// health 60, one call sets DmgS, and nothing more happens until health is 50 or lower; a drop
    /// straight to 10% takes three calls to reach DmgL.
    /// </summary>
    public void CheckAndUpdateSprite()
    {
        switch (status)
        {
            case DamageStatus.Healthiness:
                if (health <= healthMax * 0.75)
                {
                    status = DamageStatus.DamagedSmall;
                    sprite.SetSprite(baseSpriteName + "_DmgS");
                }
                break;

            case DamageStatus.DamagedSmall:
                if (health <= healthMax * 0.50)
                {
                    status = DamageStatus.DamagedMiddle;
                    sprite.SetSprite(baseSpriteName + "_DmgM");
                }
                break;

            case DamageStatus.DamagedMiddle:
                if (health <= healthMax * 0.20)
                {
                    status = DamageStatus.DamagedLarge;
                    sprite.SetSprite(baseSpriteName + "_DmgL");
                }
                break;

            case DamageStatus.DamagedLarge:
                // The status stays DamagedLarge, so every call at zero health starts the tweens
                // and the sound again.
                if (health <= 0)
                {
                    // Shake of 5 units in x at 0.05 s per leg, while scaleY to 0 over 3 s flattens
                    // the base.
                    LeanTween.moveX(gameObject, transform.localPosition.x + 5, 0.05f).setLoopPingPong().setRepeat(0);
                    LeanTween.scaleY(gameObject, 0, 3);

                    Audio.PlaySE(AudioClips.Find("SE_F_08"));
                }
                break;
        }
    }
}

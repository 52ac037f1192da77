/*
 * Runs a monster special cube. On Start it plays an entrance: about 1.35 s of waiting, a shrink to
 * zero, then a 3-frame animation with a pop to 3× scale that settles back to 1 and a halo. On
 * touch it runs the summon direction. When the deploy starts, a pooled effect flies along a
 * spline, and on completion a deploy flag is set. 0.45 s later a Matched event for the cube's own
 * cell is sent.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CubeSpecialMonster : CubeSpecialBase {
    tk2dSprite sprite;
    string spriteName;
    tk2dExtention extention;

    void Awake ()
    {
        base.Awake ();
        sprite = GetComponent<tk2dSprite> ();
        extention = GetComponent<tk2dExtention> ();
        cubeNormal.onAffect += Affect;

        spriteName = "MonsterBlock";
    }

    void Start() {
        StartCoroutine (AppearMonsterCube ());
    }

    void OnDestroy ()
    {
        base.OnDestroy ();

        // Stops only the name-started sprite loop; the entrance coroutine was started by
        // reference.
        StopCoroutine ("AnimateSprite");
    }

    IEnumerator AnimateSprite ()
    {
        var count = 1;
        while (true) {
            yield return new WaitForSeconds (0.1f);
            sprite.SetSprite (spriteName + count.ToString ());
            count++;
            if (count > 3) {
                count = 1;
            }
        }
    }

    IEnumerator AppearMonsterCube() {
        // Three 0.3 s waits plus 0.45 s give 1.35 s before the shrink starts.
        for (int i = 0; i < 3; i++) {
            yield return new WaitForSeconds(0.3f);
        }
        yield return new WaitForSeconds (0.45f);
        extention.LeanTweenScale(1.0f, 0.0f, 0.3f);
        yield return new WaitForSeconds (0.3f);

        // Frame cycling starts while the cube is scaled to zero, so the first frames appear during
        // the pop.
        StartCoroutine ("AnimateSprite");
        var position = transform.localPosition;
        position.z = position.z - 1;
        transform.localPosition = position;
        extention.LeanTweenScale(0.0f, 3.0f, 0.15f);
        yield return new WaitForSeconds (0.15f);
        extention.LeanTweenScale(3.0f, 1.0f, 0.7f);

        // The halo is created as a child of this cube at local position (0, 0, 10).
        Teltetor.Utils.InstantiateGameObject (PuzzleEffect.PrefabEffectMonsterCubeHalo,
            new Vector3(0, 0, 10), transform);
    }

    public void Affect (List<CubeNormal> matchedCubeList)
    {
        PuzzleEffect.ShowTouchEffectMonsterCube (cubeNormal.matrixPosition, transform.parent, gameObject.layer);
        // Hands OnStartedDeployMonster to the summon direction as its callback; nothing further
        // happens here.
        SummonMonsterDirection.StartDirection(OnStartedDeployMonster);
    }

    public void OnStartedDeployMonster() {
        Vector3 basePosition = cubeNormal.matrixPosition.ToLocalPosition();
        // The effect's z is forced to -500, whatever the cell's own depth.
        basePosition.z = -500;
        var parent = SingletonMonoBehaviour<PuzzleEffect>.Instance.transform;

        ParticleObject effectObject = ObjectPool.EffectDeployW.Spawn(basePosition, parent);
        effectObject.StartEffectOneShot(null);
        EffectSpline effectSpline = effectObject.GetComponent<EffectSpline>();

        // The start point is listed twice. The path then rises 200 units above the cell, passes
        // the two DeployPath anchors and ends at Vector3.zero.
        Vector3[] path = new Vector3[]{
            basePosition,
            basePosition,
            new Vector3(basePosition.x, basePosition.y + 200, basePosition.z),
            EffectPosition.DeployPath[0].localPosition,
            EffectPosition.DeployPath[1].localPosition,
            Vector3.zero
        };
        effectSpline.MoveAndStopEffect(path, 0.5f, OnCompletedDeployEffect, 0f);
    }

    /// <summary>
    /// The three numbers are passed unchanged to EffectFlag.DeployMonster, after which the monster
    /// cell is submitted.
    /// </summary>
    void OnCompletedDeployEffect() {
        EffectFlag.DeployMonster(0.55f, 0.35f, 0.75f);
        StartCoroutine(WaitAndDeployMonster());
    }

    IEnumerator WaitAndDeployMonster() {
        // waiting for deploy animation
        yield return new WaitForSeconds(0.45f);
        var cubeData = CubeMatrix.Get(cubeNormal.matrixPosition.x, cubeNormal.matrixPosition.y);
        var cubeList = new List<CubeMatrix.Data>();
        cubeList.Add(cubeData);

        // The handler is removed only here; a second touch before the deploy finishes does not
        // reach it, as OnTouchDown takes only the cube's first touch.
        cubeNormal.onAffect -= Affect;

        var eventData = new PuzzleEventData.Matched();
        eventData.triggerCube = cubeNormal;
        eventData.cubeList = cubeList;
        eventData.isUserOperation = true;
        eventData.specialCube = true;
        EventChannel.SendNotification(PuzzleEvent.Matched, eventData);
    }
}

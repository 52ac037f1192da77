/*
 * Runs a cross-bomb special cube. It cycles "CrossLine" sprite frames until its color turns
 * zombie. On affect it locks and collects affectable cells in its row and column, then recolors
 * itself to a random creatable color. It adds its own cell and sends a single Matched event with a
 * 0.8 s delay. The effects play only after the event has been sent, and StackOn/StackOff enclose
 * the run from the collected cells to the end.
 */
using LitJson;
using System.Collections;
using System.Collections.Generic;
using Teltetor;
using UnityEngine;

public class CubeSpecialCross : CubeSpecialBase
{
    tk2dSprite sprite;

    void Awake ()
    {
        base.Awake ();
        sprite = GetComponent<tk2dSprite> ();
        cubeNormal.onAffect += Affect;

        StartCoroutine ("AnimateSprite");
    }

    void OnDestroy ()
    {
        base.OnDestroy ();
        cubeNormal.onAffect -= Affect;
        StopCoroutine ("AnimateSprite");
    }

    /// <summary>
    /// Cycles frames 1 to 3 every 0.1 s and stops only when the cube's color becomes zombie; unlike
    /// the color bomb, touching does not stop it.
    /// </summary>
    IEnumerator AnimateSprite ()
    {
        var count = 1;
        while (true) {
            yield return new WaitForSeconds (0.1f);
            if (cubeNormal.color.IsZombie()) {
                break;
            }
            string spriteName = "CrossLine" + count.ToString ();
            sprite.SetSprite (spriteName);
            count++;
            if (count > 3) {
                count = 1;
            }
        }
    }

    public void Affect (List<CubeNormal> matchedCubeList)
    {
        affected = true;
        CubeManager.AddAffectingSpecialCube (cubeNormal);
        Debug.Log ("Affect Start");
        StartCoroutine (AffectCoroutine (matchedCubeList));
    }

    IEnumerator AffectCoroutine (List<CubeNormal> matchedCubeList)
    {
        Debug.Log ("Affect StartCoroutine");

        // Locks its own cell and drops the handler first, so a repeated onAffect does not start a
        // second run.
        CubeMatrix.Lock (cubeNormal.matrixPosition.x, cubeNormal.matrixPosition.y, true);
        cubeNormal.onAffect -= Affect;

        Audio.PlaySE(AudioClips.Find("SE_P_19"));

        var affectCubes = new List<CubeMatrix.Data>();
        // Only this row pass checks CanRemovePosition; the column pass below filters with
        // CanAffectCube alone.
        for (int x = 0; x < PuzzleSettings.CountColumn; x++) {
            if (CanRemovePosition (x, cubeNormal.matrixPosition.y) == false) {
                continue;
            }
            var y = cubeNormal.matrixPosition.y;
            if (CanAffectCube (x, y, matchedCubeList) == false) {
                continue;
            }
            // Each locked cell goes into the event list with the bomb's own.
            CubeMatrix.Lock (x, y, true);
            affectCubes.Add (CubeMatrix.Get (x, y));
            // During the end phase each cleared cell gets a BonusScore of type Area.
            if (InGameEnd.isEnd) {
                var cubeData = CubeMatrix.Get (x, y);
                var bonus = cubeData.cube.gameObject.AddComponent <BonusScore> ();
                bonus.triggerCubeType = CubeType.Area;
            }
        }

        for (int y = 0; y < PuzzleSettings.CountRow; y++) {
            var x = cubeNormal.matrixPosition.x;
            if (CanAffectCube (x, y, matchedCubeList) == false) {
                continue;
            }
            CubeMatrix.Lock (x, y, true);
            affectCubes.Add (CubeMatrix.Get (x, y));
            if (InGameEnd.isEnd) {
                var cubeData = CubeMatrix.Get (x, y);
                var bonus = cubeData.cube.gameObject.AddComponent <BonusScore> ();
                bonus.triggerCubeType = CubeType.Area;
            }
        }

        AllyDeployer.StackOn();

        // The first enemy color, if there is one, is passed with the creatable-color list when the
        // bomb picks its new color; with no enemy colors Invalid is passed.
        var colors = EnemyManager.GetColors();
        var excludeColor = CubeColor.Invalid;
        if (colors.Count > 0) {
            excludeColor = (CubeColor)colors[0];
        }
        cubeNormal.SetColor(Utils.GetRandomInList<CubeColor>(PuzzleCreator.GetCreateCubeList(), excludeColor));
        // The bomb's own cell is appended last, after its recolor.
        affectCubes.Add(CubeMatrix.Get(cubeNormal.matrixPosition.x, cubeNormal.matrixPosition.y));

        var eventData = new PuzzleEventData.Matched();
        eventData.triggerCube = cubeNormal;
        eventData.cubeList = affectCubes;
        eventData.isUserOperation = true;
        eventData.specialCube = true;
        // The event is sent immediately with a 0.8 s delay, while the visuals run 0.6 s and then
        // 0.7 s, about 1.3 s in total.
        eventData.delay = 0.8f;
        affected = false;
        EventChannel.SendNotification(PuzzleEvent.Matched, eventData);

        PuzzleEffect.ShowTouchEffect(cubeNormal.matrixPosition);
        yield return new WaitForSeconds(0.6f);
        PuzzleEffect.ShowTouchCross(cubeNormal.matrixPosition);
        PuzzleEffect.ShowLineH (cubeNormal.matrixPosition);
        PuzzleEffect.ShowLineV (cubeNormal.matrixPosition);
        yield return new WaitForSeconds(0.7f);

        if (InGameEnd.isEnd) {
            LastBonus.AddSpecialCubeBonus(cubeNormal);
        }

        AllyDeployer.StackOff();
    }
}

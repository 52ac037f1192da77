/*
 * Runs a color-bomb special cube. While idle it cycles three "ColorBomb" sprite frames. When its
 * cube is affected, it picks one puzzle color and locks every affectable cell of that color. It
 * then plays the bomb effects and finally sends a Matched event for the bomb's own cell. The
 * chosen color is kept in the static removeColor, shared by every instance, and
 * previousRemoveColor carries the last pick into the next fallback draw. Affect is reached through
 * cubeNormal.onAffect, which is subscribed in Awake and unsubscribed as soon as the coroutine
 * starts.
 */
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using Teltetor;
using UnityEngine;

public class CubeSpecialColor : CubeSpecialBase
{
    tk2dSprite sprite;
    public static CubeColor removeColor;
    static CubeColor previousRemoveColor;
    bool isTouch;
    void Awake ()
    {
        base.Awake ();
        isTouch = false;
        // removeColor is static, so every new color bomb resets the shared value to Invalid,
        // including one picked by an earlier bomb.
        removeColor = CubeColor.Invalid;
        sprite = GetComponent<tk2dSprite> ();
        cubeNormal.onAffect += Affect;
        // Started by name so that OnDestroy can stop it by the same string; the string form of
        // StopCoroutine only stops coroutines started this way.
        StartCoroutine ("AnimateSprite");
    }

    void OnDestroy ()
    {
        cubeNormal.onAffect -= Affect;
        base.OnDestroy ();
        StopCoroutine ("AnimateSprite");
    }

    /// <summary>
    /// Advances every 0.1 s through frames 1, 2, 3, 1, … and ends for good once the bomb is touched
    /// or its color turns zombie, leaving the last frame shown.
    /// </summary>
    IEnumerator AnimateSprite ()
    {
        var count = 1;
        while (true) {
            yield return new WaitForSeconds (0.1f);
            if (isTouch) {
                    break;
            }
            if (cubeNormal.color.IsZombie()) {
                break;
            }
            string spriteName = "ColorBomb" + count.ToString ();
            sprite.SetSprite (spriteName);
            count++;
            if (count > 3) {
                count = 1;
            }
        }
    }

    /// <summary>
    /// Setting isTouch makes AnimateSprite exit at its next 0.1 s tick, so the line sprite set
    /// later is not overwritten.
    /// </summary>
    public void Affect (List<CubeNormal> matchedCubeList)
    {
        affected = true;
        isTouch = true;
        CubeManager.AddAffectingSpecialCube (cubeNormal);
        StartCoroutine (AffectCoroutine (matchedCubeList));
    }

    IEnumerator AffectCoroutine (List<CubeNormal> matchedCubeList)
    {
        // The bomb's own cell is locked before any waiting, and the handler is removed, so a later
        // onAffect raise does not start a second run.
        CubeMatrix.Lock (cubeNormal.matrixPosition.x, cubeNormal.matrixPosition.y, true);
        cubeNormal.onAffect -= Affect;

        var colors = new List<CubeColor>();
        var currentEnemy = EnemyManager.GetCurrentEnemy();
        if (currentEnemy != null) {
            var enemyColors = currentEnemy.colors;
            foreach (CubeColor enemyColor in enemyColors) {
                colors.Add(enemyColor);
            }
        }

        // Falls back to the board when there is no enemy, the enemy lists no colors, or its first
        // color is Invalid.
        if (colors.Count == 0 || colors[0] == CubeColor.Invalid) {
            var dictCubeRate = CubeManager.CountColors();
            // With three or more colors on the board, the least frequent one is dropped. For
            // example, {Red:10, Blue:3, Green:7} removes Blue and draws from Red and Green.
            // minCount starts at 64, so a color with 64 or more cubes is never the minimum. On
            // ties the first color in enumeration order stays, because the test is strict.
            if (dictCubeRate.Count > 2) {
                var minColor = CubeColor.Invalid;
                var minCount = 64;
                foreach (KeyValuePair<CubeColor, int> kvp in dictCubeRate) {
                    if (minCount > kvp.Value) {
                        minCount = kvp.Value;
                        minColor = kvp.Key;
                    }
                }
                if (minColor != CubeColor.Invalid) {
                    dictCubeRate.Remove(minColor);
                }
                colors = new List<CubeColor>(dictCubeRate.Keys);
            } else {
                // With two or fewer board colors, the keys of the second cube-rate table are used
                // instead.
                var cubeRates = PuzzleCreator.GetCubeRate2nd();
                colors = new List<CubeColor>(cubeRates.Keys);
            }

            // Only this fallback path hands previousRemoveColor to the random pick; enemy colors
            // are drawn without it.
            removeColor = Utils.GetRandomInList<CubeColor>(colors, previousRemoveColor);
        } else {
            removeColor = Utils.GetRandomInList<CubeColor>(colors);
        }

        previousRemoveColor = removeColor;

        var cubeList = new List<CubeNormal>();
        Audio.PlaySE(AudioClips.Find("SE_P_21"));
        // Scans every cell row by row and keeps cells that CanAffectCube accepts and whose puzzle
        // color equals removeColor. Each kept cell is locked at once so nothing else can move it
        // during the animation.
        for (int y = 0; y < PuzzleSettings.CountRow; y++) {
            for (int x = 0; x < PuzzleSettings.CountColumn; x++) {
                if (CanAffectCube(x, y, matchedCubeList) == false) {
                    continue;
                }
                var cubeData = CubeMatrix.Get(x, y);
                if (cubeData.cube.color.GetPuzzleColor() != removeColor) {
                    continue;
                }
                CubeMatrix.Lock(x, y, true);
                // At game end each swept cube is tagged with a BonusScore of type Color.
                if (InGameEnd.isEnd) {
                    var bonus = cubeData.cube.gameObject.AddComponent<BonusScore>();
                    bonus.triggerCubeType = CubeType.Color;
                }

                cubeList.Add(cubeData.cube as CubeNormal);
            }
        }

        // The bomb shows the line texture of the chosen color, before the rotation and line
        // effects play.
        cubeNormal.SetSpriteBySpriteName(removeColor.ToTextureNameColorBombLine());
        AllyDeployer.StackOn();

        PuzzleEffect.ShowTouchEffect(cubeNormal.matrixPosition);
        PuzzleEffect.ShowTouchColor(cubeNormal.matrixPosition);
        PuzzleEffect.ShowColorBombRotation(cubeNormal.matrixPosition, removeColor);
        yield return new WaitForSeconds(1.0f);

        PuzzleEffect.ShowColorBombLines(cubeNormal.matrixPosition, cubeList);
        // The wait grows with the sweep: 5 cubes give 0.2 + 0.5 = 0.7 s.
        yield return new WaitForSeconds(0.2f + 0.1f * cubeList.Count);

        // ==== Affecting Animation
        cubeNormal.SetColor(removeColor);
        // The event lists only the bomb's own cell, now recolored to removeColor; the swept cubes
        // appear only in the ShowColorBombLines call.
        var matchedCubeDataList = new List<CubeMatrix.Data>();
        matchedCubeDataList.Add(CubeMatrix.Get(cubeNormal.matrixPosition.x, cubeNormal.matrixPosition.y));

        var eventData = new PuzzleEventData.Matched();
        eventData.triggerCube = cubeNormal;
        eventData.cubeList = matchedCubeDataList;
        eventData.isUserOperation = true;
        eventData.specialCube = true;
        // affected is cleared just before the notification is sent.
        affected = false;
        EventChannel.SendNotification(PuzzleEvent.Matched, eventData);

        if (InGameEnd.isEnd) {
            LastBonus.AddSpecialCubeBonus(cubeNormal);
        }

        // Closes the StackOn call made before the effects, after the whole sequence has run.
        AllyDeployer.StackOff();
    }
}

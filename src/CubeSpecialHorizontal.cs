/*
 * Clears one row. Awake sets the sprite from the cube's color and type and subscribes Affect.
 * Affect runs synchronously: it collects each occupied cell in the row that is not in the
 * triggering match, is not dontDestroy and passes CanRemove. It then shows the horizontal line,
 * sends a Matched event with no trigger cube, and despawns itself.
 */
using LitJson;
using System.Collections.Generic;
using Teltetor;
using UnityEngine;

public class CubeSpecialHorizontal : CubeSpecialBase
{
    void Awake ()
    {
        base.Awake ();
        var textureName = cubeNormal.color.ToTextureName(cubeNormal.type);
        var sprite = GetComponent<tk2dSprite> ();
        sprite.SetSprite (textureName);
        cubeNormal.onAffect += Affect;
    }

    public void Affect (List<CubeNormal> matchedCubeList)
    {
        Audio.PlaySE(AudioClips.Find("SE_P_19"));
        var cubeDataList = new List<CubeMatrix.Data> ();
        for (int x = 0; x < PuzzleSettings.CountColumn; x++) {
            var cubeData = CubeMatrix.Get (x, cubeNormal.matrixPosition.y);
            if (cubeData == null || cubeData.cube == null) {
                continue;
            }
            // Matching by id leaves cubes already in the triggering match to that match, so they
            // are not listed again.
            var matchedCube = matchedCubeList.Find ((CubeNormal data) => {
                return data.id == cubeData.cube.id;
            }
            );
            if (matchedCube != null) {
                continue;
            }
            var normal = cubeData.cube.GetComponent<CubeNormal> ();
            if (normal.dontDestroy == false && cubeData.CanRemove ()) {
                cubeDataList.Add (cubeData);
            }
        }

        PuzzleEffect.ShowLineH (cubeNormal.matrixPosition);

        var eventData = new PuzzleEventData.Matched ();
        eventData.cubeList = cubeDataList;
        EventChannel.SendNotification (PuzzleEvent.Matched, eventData);

        // Called after the event is sent, so the event is built while this cube is still on the
        // board.
        DespawnWhenAffected ();
    }
}

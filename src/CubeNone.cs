/*
 * Spawns like any piece, then marks itself as type None with an Invalid color.
 */
using UnityEngine;

public class CubeNone : CubeBase {
    public override void Spawn( Vector3 localPosition, Transform parent = null ) {
        base.Spawn ( localPosition, parent );
        this.type = CubeType.None;
        this.color = CubeColor.Invalid;
    }
}

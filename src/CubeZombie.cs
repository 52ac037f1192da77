/*
 * A CubeNormal that sets isZombie after every base spawn.
 */
using UnityEngine;

public class CubeZombie : CubeNormal {
	public override void Spawn (Vector3 localPosition, Transform parent = null)
	{
		base.Spawn (localPosition, parent);
		isZombie = true;
	}
}

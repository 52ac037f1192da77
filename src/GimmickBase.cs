/*
 * @brief  Base of Gimmick class, See CubeBase.
 */

using UnityEngine;
using Teltetor;

public class GimmickBase : CubeBase {
	public bool isDespawn { get; protected set; }


	/// <summary>
	/// Each spawn registers the gimmick with CubeManager and clears isDespawn.
	/// </summary>
	public override void Spawn (Vector3 localPosition, Transform parent = null)
	{
		base.Spawn (localPosition, parent);

		CubeManager.AddGimmick (this); 
		isDespawn = false;
	}


	/// <summary>
	/// Unregisters before the base teardown runs.
	/// </summary>
	public override void Despawn ()
	{
		CubeManager.RemoveGimmick (this);
		base.Despawn();
	}
}

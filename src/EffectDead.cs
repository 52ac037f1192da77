using UnityEngine;
using System.Collections;

/// <summary>
/// The puff where a character falls; it returns to its pool after its time.
/// </summary>
public class EffectDead : PoolBehaviour
{
	public float time = 0.6f;

	public override void Spawn(Vector3 localPosition, Transform parent = null)
	{
		base.Spawn(localPosition, parent);
		StartCoroutine(WaitAndDespawn());
	}

	private IEnumerator WaitAndDespawn()
	{
		yield return new WaitForSeconds(time);
		Despawn();
	}
}

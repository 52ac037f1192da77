using UnityEngine;
using System.Collections;

/// <summary>
/// The spark where a blow lands; it returns to its pool after its time.
/// </summary>
public class EffectHit : PoolBehaviour
{
	public float time = 0.3f;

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

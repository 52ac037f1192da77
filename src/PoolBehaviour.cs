using UnityEngine;

/// <summary>
/// A component whose GameObject is reused through a BehaviourPool. Spawn places and activates it,
/// Despawn deactivates it and hands it back; subclasses reset their per-use state in Spawn.
/// </summary>
public class PoolBehaviour : MonoBehaviour
{
	// Set by the pool that made this instance; null for an object that no pool made.
	internal System.Action<PoolBehaviour> returnToPool;

	/// <summary>
	/// localPosition is relative to parent. The local scale is kept across the reparenting, as
	/// Teltetor.Utils.InstantiateGameObject does.
	/// </summary>
	public virtual void Spawn(Vector3 localPosition, Transform parent = null)
	{
		var originalScale = transform.localScale;
		transform.parent = parent;
		transform.localScale = originalScale;
		transform.localPosition = localPosition;
		// Activated last, so OnEnable and coroutines started by subclasses see the new place.
		gameObject.SetActive(true);
	}

	public virtual void Despawn()
	{
		gameObject.SetActive(false);
		if (returnToPool != null)
		{
			returnToPool(this);
		}
		else
		{
			Destroy(gameObject);
		}
	}
}

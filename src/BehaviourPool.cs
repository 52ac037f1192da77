using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pool of copies of one prefab. Spawn reuses a despawned copy or clones the prefab when none is
/// free; despawned copies wait inactive under the pool's root.
/// </summary>
public class BehaviourPool<T> where T : PoolBehaviour
{
	private GameObject prefab;
	private Transform root;
	private List<T> pooled;

	public BehaviourPool(GameObject prefab, Transform root)
	{
		this.prefab = prefab;
		this.root = root;
		this.pooled = new List<T>();
	}

	public T Spawn(Vector3 localPosition, Transform parent = null)
	{
		T item = Take();
		item.Spawn(localPosition, parent);
		return item;
	}

	public U Spawn<U>(Vector3 localPosition, Transform parent = null) where U : T
	{
		return Spawn(localPosition, parent) as U;
	}

	private T Take()
	{
		if (pooled.Count > 0)
		{
			T item = pooled[pooled.Count - 1];
			pooled.RemoveAt(pooled.Count - 1);
			return item;
		}
		var clone = Object.Instantiate(prefab) as GameObject;
		T created = clone.GetComponent<T>();
		created.returnToPool = Return;
		return created;
	}

	private void Return(PoolBehaviour item)
	{
		T pooledItem = (T)item;
		// A second Despawn of the same copy must not hand it out twice.
		if (pooled.Contains(pooledItem))
		{
			return;
		}
		var originalScale = item.transform.localScale;
		item.transform.parent = root;
		item.transform.localScale = originalScale;
		pooled.Add(pooledItem);
	}
}

/// <summary>
/// Pool of any PoolBehaviour prefab; Spawn&lt;T&gt; returns the spawned component as T.
/// </summary>
public class BehaviourPool : BehaviourPool<PoolBehaviour>
{
	public BehaviourPool(GameObject prefab, Transform root) : base(prefab, root)
	{
	}
}

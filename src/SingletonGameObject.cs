using UnityEngine;

/// <summary>
/// Base of a component that owns its own GameObject and exists once for the whole run. Instance
/// creates the object when none exists; a later copy destroys itself in Awake, and isInstance
/// tells the subclass whether it is the one that survived.
/// </summary>
public class SingletonGameObject<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T instance;

	protected bool isInstance;

	public static T Instance
	{
		get
		{
			if (instance == null)
			{
				instance = (T)FindObjectOfType(typeof(T));
			}
			if (instance == null)
			{
				// AddComponent runs Awake at once, which registers the new component.
				var go = new GameObject(typeof(T).Name);
				instance = go.AddComponent<T>();
			}
			return instance;
		}
	}

	protected void Awake()
	{
		if (instance != null && instance != (this as T))
		{
			isInstance = false;
			Destroy(gameObject);
			return;
		}
		instance = this as T;
		isInstance = true;
	}
}

using UnityEngine;

/// <summary>
/// Base of a scene component that exists once. Awake registers the object as the instance, so a
/// subclass calls base.Awake() from its own Awake; before that Instance looks the live one up.
/// </summary>
public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T instance;

	public static T Instance
	{
		get
		{
			// A destroyed instance compares equal to null, so after a scene change the new
			// scene's object is found again.
			if (instance == null)
			{
				instance = (T)FindObjectOfType(typeof(T));
			}
			return instance;
		}
	}

	/// <summary>
	/// True when the scene holds no live instance.
	/// </summary>
	public static bool IsNullInstance()
	{
		return Instance == null;
	}

	protected void Awake()
	{
		// The newest object wins: the scene that is being built replaces the one going away.
		instance = this as T;
	}
}

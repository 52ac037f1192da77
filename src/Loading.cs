using UnityEngine;

/// <summary>
/// The "Loading..." indicator over the screen (its object holds a LoadingLabel). Play shows it and
/// Stop hides it; without one in the scene both do nothing.
/// </summary>
public class Loading : MonoBehaviour
{
	private static Loading instance;

	public GameObject indicator;

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	public static void Play()
	{
		if (instance != null)
		{
			instance.indicator.SetActive(true);
		}
	}

	public static void Stop()
	{
		if (instance != null)
		{
			instance.indicator.SetActive(false);
		}
	}
}
